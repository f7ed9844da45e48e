using System.Drawing;
using System.Drawing.Imaging;

namespace Peldador.TransApplet80.ImageHelper
{
    public class ImageHelper
    {
        /// <summary>
        /// A new 24bpp bitmap of the part of the region x, y, w, h that lies in the image; null
        /// when none of it does.
        /// </summary>
        public Bitmap getCroppedImagePixels(int x, int y, int w, int h, Bitmap bInput)
        {
            Rectangle region = Rectangle.Intersect(new Rectangle(x, y, w, h), new Rectangle(0, 0, bInput.Width, bInput.Height));
            if (region.Width <= 0 || region.Height <= 0)
            {
                return null;
            }
            Bitmap cropped = new Bitmap(region.Width, region.Height, PixelFormat.Format24bppRgb);
            Graphics g = Graphics.FromImage(cropped);
            g.DrawImage(bInput, new Rectangle(0, 0, region.Width, region.Height), region, GraphicsUnit.Pixel);
            g.Dispose();
            return cropped;
        }
    }
}
