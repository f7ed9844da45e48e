using System;
using System.Drawing;
using System.Windows.Forms;

using Peldador.TransApplet80.Results_1N80;

namespace Peldador.TransApplet80.SampleSegments
{
    /// <summary>
    /// Finds, in each source image, the place that looks most like a sample image: both are scaled
    /// down by one factor to at most 100 pixels a side and the sample is slid over the source.
    /// </summary>
    public class SampleSegments
    {
        internal RichTextBox d;
        internal PictureBox pictureBox1;
        internal EntryPoint80.EntryPoint80 script;
        internal Helper80.Helper80 h80;

        public SampleSegments(RichTextBox d1, PictureBox p1, EntryPoint80.EntryPoint80 script1)
        {
            d = d1; pictureBox1 = p1; script = script1;
            h80 = new Helper80.Helper80(d);
        }

        /// <summary>
        /// One region per source image that is not smaller than the sample, scored
        /// 100 - difference * 100 / 255, the difference being the mean absolute difference of red,
        /// green and blue.
        /// </summary>
        public Results_1N getSampleSegment(String[] sSource, Bitmap sample)
        {
            Results_1N r = new Results_1N();
            foreach (String s in sSource)
            {
                Bitmap b = (Bitmap)Image.FromFile(s);
                pictureBox1.Image = b;
                pictureBox1.Refresh();
                if (b.Width < sample.Width || b.Height < sample.Height)
                    continue;
                double f = Math.Min(1.0, 100.0 / Math.Max(b.Width, b.Height));
                int bw, bh, sw, sh;
                int[] src = getPixels(b, f, out bw, out bh);
                int[] smp = getPixels(sample, f, out sw, out sh);
                long best = long.MaxValue; int bx = 0, by = 0;
                for (int y = 0; y + sh <= bh; y++)
                    for (int x = 0; x + sw <= bw; x++)
                    {
                        long diff = 0;
                        for (int j = 0; j < sh && diff < best; j++)
                            for (int i = 0; i < sw * 3; i++)
                                diff += Math.Abs(src[((y + j) * bw + x) * 3 + i] - smp[j * sw * 3 + i]);
                        if (diff < best) { best = diff; bx = x; by = y; }
                    }
                String fileName = h80.getFileName(s);
                r.addImageID(h80.getIDFromFileName(fileName)); r.addImageName(fileName); r.addImagePath(h80.getDirectory(s));
                r.addX("" + Math.Min((int)Math.Round(bx / f), b.Width - sample.Width)); r.addY("" + Math.Min((int)Math.Round(by / f), b.Height - sample.Height));
                r.addW("" + sample.Width); r.addH("" + sample.Height);
                r.addScore("" + (int)(100 - best * 100.0 / (sw * sh * 3) / 255));
            }
            return r;
        }

        /// <summary>
        /// Red, green and blue of each pixel of b scaled by f.
        /// </summary>
        int[] getPixels(Bitmap b, double f, out int w, out int h)
        {
            w = Math.Max(1, (int)Math.Round(b.Width * f)); h = Math.Max(1, (int)Math.Round(b.Height * f));
            Bitmap scaled = ImageProcessing80.ImageProcessing80.getBitmap24(b, w, h);
            int[] p = new int[w * h * 3];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color c = scaled.GetPixel(x, y);
                    p[(y * w + x) * 3] = c.R; p[(y * w + x) * 3 + 1] = c.G; p[(y * w + x) * 3 + 2] = c.B;
                }
            return p;
        }
    }
}
