/*
 * Runs ColorSegmentHSG on generated PNG files and checks the Results_1N it returns: each region's
 * bounding box as strings, the image's ID, name and folder, a score, and the order of the regions.
 * drawShapes writes a fixed test image, and assertBox allows a few pixels of slack around each
 * expected box. Other tests cover the area threshold, a region of over two million pixels, a
 * missing file, and the text listing from toString4. The RichTextBox gathers the segmenter's
 * messages, so tests can read them back.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Peldador.TransApplet80.ColorSegment;
using Peldador.TransApplet80.ImagePreProcessing80;
using Peldador.TransApplet80.ImageProcessing80;
using Peldador.TransApplet80.ReductionFilter80;
using Peldador.TransApplet80.Results_1N80;
using Xunit;

public class ColorSegmentHSGTests
{
    RichTextBox box = new RichTextBox();

    ColorSegmentHSG segmenter()
    {
        return new ColorSegmentHSG(box, new ImagePreProcessing80(box), new ImageProcessing80(), new ReductionFilter80());
    }

    // A white 200x150 image with a large red and a small blue rectangle.
    static string drawShapes()
    {
        // A fixed folder under the temp path; each call overwrites the same shapes.png.
        string dir = Path.Combine(Path.GetTempPath(), "seg001");
        Directory.CreateDirectory(dir);
        string path = dir + "/shapes.png";
        using (Bitmap b = new Bitmap(200, 150))
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.White);
            g.FillRectangle(Brushes.Red, 20, 20, 80, 60);
            g.FillRectangle(Brushes.Blue, 130, 90, 40, 40);
            b.Save(path, ImageFormat.Png);
        }
        return path;
    }

    static void assertBox(Results_1N r, int i, int x, int y, int w, int h)
    {
        // Results_1N holds coordinates as strings, so each is parsed back to int.
        int rx = int.Parse(r.getX(i)), ry = int.Parse(r.getY(i));
        int rw = int.Parse(r.getW(i)), rh = int.Parse(r.getH(i));
        // The found left and top edges may lie 0 to 8 pixels outside the drawn edge, and the right
        // and bottom edges from 2 inside to 8 outside; for x = 20, rx may be 12 to 20.
        Assert.InRange(x - rx, 0, 8);
        Assert.InRange(y - ry, 0, 8);
        Assert.InRange(rx + rw - (x + w), -2, 8);
        Assert.InRange(ry + rh - (y + h), -2, 8);
    }

    [Fact]
    public void FindsTheColouredRectanglesLargestFirst()
    {
        string path = drawShapes();
        Results_1N r = segmenter().getConnectionSegment(path, 0);

        // The red 80x60 region (4800 pixels) must come first and the blue 40x40 one (1600 pixels)
        // second, so regions are ordered largest first.
        Assert.Equal(2, r.getNumberOfMatches());
        assertBox(r, 0, 20, 20, 80, 60);
        assertBox(r, 1, 130, 90, 40, 40);
        // The ID is the file name without its extension; the path is the folder only.
        Assert.Equal("shapes", r.getImageID(1));
        Assert.Equal("shapes.png", r.getImageName(1));
        Assert.Equal(Path.GetDirectoryName(path), r.getImagePath(1));
    }

    [Fact]
    public void AreaThresholdLeavesOutSmallRegions()
    {
        ColorSegmentHSG s = segmenter();
        // 12 percent of the 30000-pixel image is 3600: the red rectangle (4800) passes and the
        // blue one (1600) does not.
        s.setAreaThresholdInPercent(12);
        Results_1N r = s.getConnectionSegment(drawShapes(), 0);

        Assert.Equal(1, r.getNumberOfMatches());
        assertBox(r, 0, 20, 20, 80, 60);
    }

    [Fact]
    public void ScoresARegionOfMillionsOfPixels()
    {
        string path = Path.Combine(Path.GetTempPath(), "seg001", "large.png");
        using (Bitmap b = new Bitmap(2000, 1500))
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.White);
            g.FillRectangle(Brushes.Blue, 100, 100, 1800, 1300);
            b.Save(path, ImageFormat.Png);
        }
        Results_1N r = segmenter().getConnectionSegment(path, 0);

        // The area is computed in long. For an exact 1800x1300 box, area × 1000 is 2,340,000,000,
        // which is beyond int range; the expected score is then 2,340,000,000 / 3,000,000 = 780.
        long area = long.Parse(r.getW(0)) * long.Parse(r.getH(0));
        Assert.True(area > 2200000);
        Assert.Equal(area * 1000 / (2000 * 1500), long.Parse(r.getScore(0)));
    }

    [Fact]
    public void ReportsAMissingFileAndListsTheRegions()
    {
        ColorSegmentHSG s = segmenter();
        // A missing file gives null, and the message is written to the box.
        Assert.Null(s.getConnectionSegment(Path.GetTempPath() + "/none.png", 0));
        Assert.Contains("Please enter a valid image!", box.Text);

        s.getConnectionSegment(drawShapes(), 0);
        string[] lines = s.toString4().Split('\n');
        Assert.Equal("Count = 2", lines[0]);
        Assert.StartsWith("1\t", lines[12]);
    }
}
