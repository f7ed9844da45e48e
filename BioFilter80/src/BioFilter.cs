using Peldador.TransApplet80.UnsupervisedFilter80;
using System;
using System.Collections.Generic;

namespace Peldador.TransApplet80.BioFilter80
{
    /// <summary>
    /// Trained with signatures of other pictures of the key object; scores a signature by its best
    /// unsupervised score against the key and each of them.
    /// </summary>
    public class BioFilter : UnsupervisedFilter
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
            double best = base.getScore(key, signature);
            foreach (int[] t in trained)
            {
                best = Math.Max(best, base.getScore(t, signature));
            }
            return best;
        }
    }
}
