using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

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
        /// A Format24bppRgb copy of the bitmap drawn at the size w by h.
        /// </summary>
        internal static Bitmap getBitmap24(Bitmap b, int w, int h)
        {
            Bitmap b24 = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(b24);
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            g.DrawImage(b, new Rectangle(0, 0, w, h), new Rectangle(0, 0, b.Width, b.Height), GraphicsUnit.Pixel);
            g.Dispose();
            return b24;
        }
    }
}
