using System;

namespace Peldador.TransApplet80.UnsupervisedFilter80
{
    /// <summary>
    /// Scores a signature against the key's without training: 100 less the root mean square of
    /// their differences, scaled so that 255 is 100.
    /// </summary>
    public class UnsupervisedFilter
    {
        public virtual double getScore(int[] key, int[] signature)
        {
            double sum = 0;
            for (int i = 0; i < key.Length; i++)
            {
                double d = key[i] - signature[i];
                sum += d * d;
            }
            return 100 - Math.Sqrt(sum / key.Length) * 100 / 255;
        }
    }
}
