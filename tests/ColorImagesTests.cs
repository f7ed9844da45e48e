/*
 * Checks the colour-correcting ColorImages class on plain single-colour bitmaps: setImage takes
 * the input, a process call corrects it, and getColorImage and the average getters report the
 * result. The first test checks one corrected pixel, the whole-image and 3-by-3 averages, and that
 * the source bitmap is left unchanged. The second checks that corrections going below zero end at
 * black for process2, process3 and process3_old.
 */
using System.Drawing;
using Peldador.TransApplet80.ImageHelper;
using Xunit;

public class ColorImagesTests
{
    /// <summary>
    /// Builds a w-by-h bitmap filled with one colour, so every pixel starts equal; the Graphics is
    /// disposed, but the bitmap goes back to the caller.
    /// </summary>
    static Bitmap plain(int w, int h, Color c)
    {
        Bitmap b = new Bitmap(w, h);
        using (Graphics g = Graphics.FromImage(b))
            g.Clear(c);
        return b;
    }

    [Fact]
    public void Process2CorrectsEachPixelAndReportsTheAverages()
    {
        Bitmap source = plain(5, 3, Color.FromArgb(100, 50, 20));
        ColorImages ci = new ColorImages();
        Assert.True(ci.setImage(source));

        Assert.True(ci.process2(3, 1.44, 0.002, 2, 1.44, 0.0006, 4, 1.7, 0));

        // (4, 2) is the bottom-right corner of the 5x3 image; because all pixels start equal, the
        // whole-image averages below must match this pixel.
        Assert.Equal(Color.FromArgb(167, 75, 38), ci.getColorImage().GetPixel(4, 2));
        Assert.Equal(new[] { 167, 75, 38 }, new[] { ci.getRedAvg(), ci.getGreenAvg(), ci.getBlueAvg() });
        // Only the red 3-by-3 average is expected to be set; green and blue stay 0.
        Assert.Equal(new[] { 167, 0, 0 }, new[] { ci.getRedAvg_3_3(), ci.getGreenAvg_3_3(), ci.getBlueAvg_3_3() });
        Assert.Equal(Color.FromArgb(100, 50, 20).ToArgb(), source.GetPixel(4, 2).ToArgb());
    }

    [Fact]
    public void CorrectionsBelowZeroGiveBlack()
    {
        ColorImages ci = new ColorImages();
        ci.setImage(plain(4, 2, Color.FromArgb(20, 20, 20)));

        // A -40 offset on a channel of 20 would give -20, which must end at 0.
        Assert.True(ci.process2(-40, 1, 0, -40, 1, 0, -40, 1, 0));
        Assert.Equal(Color.Black.ToArgb(), ci.getColorImage().GetPixel(0, 0).ToArgb());
        Assert.Equal(0, ci.getRedAvg());

        // The same -40 offsets go through process3 and then process3_old, and each must also give
        // black.
        Assert.True(ci.process3(-40, -40, -40, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0));
        Assert.Equal(Color.Black.ToArgb(), ci.getColorImage().GetPixel(0, 0).ToArgb());
        Assert.Equal(0, ci.getGreenAvg());

        Assert.True(ci.process3_old(-40, -40, -40, 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0));
        Assert.Equal(Color.Black.ToArgb(), ci.getColorImage().GetPixel(0, 0).ToArgb());
    }
}
