using System.Drawing;
using System.Windows.Forms;

namespace Peldador.TransApplet80.ImagePreProcessing80
{
    /// <summary>
    /// Brings an image to a fixed size before the filters run on it.
    /// </summary>
    public class ImagePreProcessing80
    {
        internal RichTextBox display;
        internal int fixedW = 0;
        internal int fixedH = 0;

        public ImagePreProcessing80(RichTextBox display1)
        {
            display = display1;
        }

        public void setFixedPixelSizeW(int w)
        {
            fixedW = w;
        }

        public void setFixedPixelSizeH(int h)
        {
            fixedH = h;
        }

        /// <summary>
        /// A 24bpp copy scaled to the fixed width and height; a size that is not set stays the
        /// image's own.
        /// </summary>
        public Bitmap getPreProcessingImageColor(Bitmap b)
        {
            int w = fixedW > 0 ? fixedW : b.Width;
            int h = fixedH > 0 ? fixedH : b.Height;
            return ImageProcessing80.ImageProcessing80.getBitmap24(b, w, h);
        }
    }
}
