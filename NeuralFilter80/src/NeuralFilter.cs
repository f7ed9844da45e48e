using Peldador.TransApplet80.UnsupervisedFilter80;
using System.Collections.Generic;

namespace Peldador.TransApplet80.NeuralFilter80
{
    /// <summary>
    /// Trained with signatures of other pictures of the key object; scores a signature by its
    /// unsupervised score against the mean of the key and them.
    /// </summary>
    public class NeuralFilter : UnsupervisedFilter
    {
        internal List<int[]> trained = new List<int[]>();

        public void train(int[] signature)
        {
            trained.Add(signature);
        }

        public bool isTrained()
        {
            return trained.Count > 0;
        }

        public override double getScore(int[] key, int[] signature)
        {
            int[] mean = new int[key.Length];
            for (int i = 0; i < key.Length; i++)
            {
                int sum = key[i];
                foreach (int[] t in trained)
                {
                    sum += t[i];
                }
                mean[i] = sum / (trained.Count + 1);
            }
            return base.getScore(mean, signature);
        }
    }
}
