/*
 * Makes 24bpp RGB copies of bitmaps: checkBitmap keeps the size, and getBitmap24 locks both
 * bitmaps, reads the source into a managed buffer, fills a second buffer pixel by pixel, then
 * writes it into the new bitmap before unlocking.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Peldador.TransApplet80.ImageProcessing80
{
    public class ImageProcessing80
    {
        /// <summary>
        /// A Format24bppRgb copy of the bitmap; null for null.
        /// </summary>
        public Bitmap checkBitmap(Bitmap b)
        {
            if (b == null)
            {
                return null;
            }
            return getBitmap24(b, b.Width, b.Height);
        }

        /// <summary>
        /// A Format24bppRgb copy of the bitmap at the size w by h, each pixel taken from the
        /// nearest source pixel.
        /// </summary>
        internal static Bitmap getBitmap24(Bitmap b, int w, int h)
        {
            Bitmap b24 = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            BitmapData from = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            BitmapData to = b24.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // Both buffers are sized by stride, not width times three, because locked rows may
            // carry padding bytes.
            byte[] source = new byte[from.Stride * b.Height];
            byte[] copy = new byte[to.Stride * h];
            Marshal.Copy(from.Scan0, source, 0, source.Length);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    // Integer division picks the nearest lower source pixel; for a source 300 high
                    // scaled to h of 100, row 5 reads source row 15.
                    int s = (y * b.Height / h) * from.Stride + (x * b.Width / w) * 3;
                    int d = y * to.Stride + x * 3;
                    copy[d] = source[s];
                    copy[d + 1] = source[s + 1];
                    copy[d + 2] = source[s + 2];
                }
            }
            // This write must come before the unlock, as Scan0 points at pixel memory only while
            // the bitmap is locked.
            Marshal.Copy(copy, 0, to.Scan0, copy.Length);
            b.UnlockBits(from);
            b24.UnlockBits(to);
            return b24;
        }
    }
}
