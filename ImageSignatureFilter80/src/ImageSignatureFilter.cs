using System.Drawing;

namespace Peldador.TransApplet80.ImageSignatureFilter80
{
    /// <summary>
    /// The signature of an image: a 3 by 3 grid of equal cells and, for each cell in row order,
    /// its average red, green and blue.
    /// </summary>
    public class ImageSignatureFilter
    {
        public int[] getSignature(Bitmap b)
        {
            int[] signature = new int[27];
            for (int cy = 0; cy < 3; cy++)
            {
                for (int cx = 0; cx < 3; cx++)
                {
                    long r = 0, g = 0, bl = 0, n = 0;
                    for (int y = cy * b.Height / 3; y < (cy + 1) * b.Height / 3; y++)
                    {
                        for (int x = cx * b.Width / 3; x < (cx + 1) * b.Width / 3; x++)
                        {
                            Color c = b.GetPixel(x, y);
                            r += c.R;
                            g += c.G;
                            bl += c.B;
                            n++;
                        }
                    }
                    int k = 3 * (cx + 3 * cy);
                    if (n > 0)
                    {
                        signature[k] = (int)(r / n);
                        signature[k + 1] = (int)(g / n);
                        signature[k + 2] = (int)(bl / n);
                    }
                }
            }
            return signature;
        }
    }
}
