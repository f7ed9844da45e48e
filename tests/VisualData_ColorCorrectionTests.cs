/*
 * Tests VisualData_ColorCorrection and its _Key variant on a dark 40x30 image with a lighter 10x10
 * square at the top left. For the full version, setImage takes the image, and getImage must return
 * a brighter one with "avg = " in the message. getImageKey must be brighter still. The _Key
 * version corrects only the given region and returns images of its size. A null image gives false,
 * no output and a fixed message.
 */
using System.Drawing;
using Peldador.TransApplet80.VisualData_ColorCorrection;
using Xunit;

public class VisualData_ColorCorrectionTests
{
    // A dark image with a lighter square in its top left corner.
    static Bitmap dark()
    {
        Bitmap b = new Bitmap(40, 30);
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.FromArgb(60, 50, 40));
            g.FillRectangle(new SolidBrush(Color.FromArgb(150, 150, 150)), 0, 0, 10, 10);
        }
        return b;
    }

    static int brightness(Color c)
    {
        // The sum of the three channels, from 0 to 765, serves as a simple brightness measure.
        return c.R + c.G + c.B;
    }

    [Fact]
    public void CorrectionBrightensADarkImage()
    {
        Bitmap input = dark();
        VisualData_ColorCorrection v = new VisualData_ColorCorrection();
        Assert.True(v.setImage(input));

        Bitmap output = v.getImage();

        // (30, 20) lies in the dark background, outside the light square.
        Assert.True(brightness(output.GetPixel(30, 20)) > brightness(input.GetPixel(30, 20)));
        Assert.Contains("avg = ", v.message);
        Assert.True(brightness(v.getImageKey().GetPixel(30, 20)) > brightness(output.GetPixel(30, 20)));
    }

    [Fact]
    public void KeyCorrectionWorksOnTheRegionOnly()
    {
        VisualData_ColorCorrection_Key v = new VisualData_ColorCorrection_Key();
        Assert.True(v.setImage(dark(), 0, 0, 10, 10));

        Bitmap output = v.getImage();

        Assert.Equal(new Size(10, 10), output.Size);
        // The region was grey 150, so the corrected red must end above that.
        Assert.True(output.GetPixel(5, 5).R > 150);
        Assert.Equal(new Size(10, 10), v.getImageKey().Size);
    }

    [Fact]
    public void NothingToCorrectWithoutAnImage()
    {
        VisualData_ColorCorrection v = new VisualData_ColorCorrection();
        Assert.False(v.setImage(null));
        Assert.Null(v.getImage());
        Assert.Equal("Set message \n", v.message);
    }
}
