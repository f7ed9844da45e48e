/*
 * Tests ModelBasedSegments.getModelSegment, which gathers the regions found in an image into one
 * Results_1N. The results must be ordered by non-increasing score, and every entry must carry the
 * image's ID, name and folder. draw writes a test image, and around accepts a found box that fits
 * one shape. Other cases are a list of images, a missing file, a plain white image for
 * HistogramSegment, and the Overlap percentage of two boxes.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Peldador.TransApplet80.EntryPoint80;
using Peldador.TransApplet80.HistogramSegment;
using Peldador.TransApplet80.ImagePacket80;
using Peldador.TransApplet80.ImagePreProcessing80;
using Peldador.TransApplet80.ImageProcessing80;
using Peldador.TransApplet80.ModelBasedSegments;
using Peldador.TransApplet80.ReductionFilter80;
using Peldador.TransApplet80.Results_1N80;
using Peldador.TransApplet80.SmallSegment80;
using Xunit;

public class ModelBasedSegmentsTests
{
    RichTextBox box = new RichTextBox();

    /// <summary>
    /// Writes a 200x150 white image with the given filled rectangle and a blue 40x40 circle at
    /// (130, 90) into the seg007 temp folder.
    /// </summary>
    static string draw(string name, Brush brush, Rectangle shape)
    {
        string dir = Path.Combine(Path.GetTempPath(), "seg007");
        Directory.CreateDirectory(dir);
        using (Bitmap b = new Bitmap(200, 150))
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.White);
            g.FillRectangle(brush, shape);
            g.FillEllipse(Brushes.Blue, 130, 90, 40, 40);
            b.Save(dir + "/" + name);
        }
        return dir + "/" + name;
    }

    /// <summary>
    /// A box passes if it contains the shape shrunk by 2 pixels per side and its area is under
    /// twice the shrunk area plus 2000. For 80x60, the shape shrinks to 76x56 (4256), so the found
    /// area must stay under 10512.
    /// </summary>
    static bool around(Results_1N r, int i, Rectangle shape)
    {
        Rectangle found = new Rectangle(int.Parse(r.getX(i)), int.Parse(r.getY(i)), int.Parse(r.getW(i)), int.Parse(r.getH(i)));
        // Inflate(-2, -2) moves each edge inward by 2, so a box that is off by up to 2 pixels
        // still contains it.
        shape.Inflate(-2, -2);
        return found.Contains(shape) && found.Width * found.Height < 2 * shape.Width * shape.Height + 2000;
    }

    [Fact]
    public void MergesTheRegionsOfTheFourSegmentersSortedByScore()
    {
        string path = draw("red.png", Brushes.Red, new Rectangle(20, 20, 80, 60));
        Results_1N r = new ModelBasedSegments(box, new PictureBox(), new EntryPoint80(box)).getModelSegment(path);

        int n = r.getNumberOfMatches();
        Assert.True(n >= 4);
        for (int i = 0; i < n; i++)
        {
            Assert.Equal("red", r.getImageID(i));
            Assert.Equal("red.png", r.getImageName(i));
            Assert.Equal(Path.GetDirectoryName(path), r.getImagePath(i));
            if (i > 0)
                Assert.True(int.Parse(r.getScore(i - 1)) >= int.Parse(r.getScore(i)));
        }
        // The red rectangle is expected at index 1, and the last, lowest-scored entry around the
        // circle's 40x40 bounding box.
        Assert.True(around(r, 1, new Rectangle(20, 20, 80, 60)));
        Assert.True(around(r, n - 1, new Rectangle(130, 90, 40, 40)));
    }

    [Fact]
    public void SegmentsEveryImageOfAList()
    {
        string[] paths = { draw("a.png", Brushes.Red, new Rectangle(20, 20, 80, 60)), draw("b.png", Brushes.Green, new Rectangle(10, 10, 40, 100)) };
        Results_1N r = new ModelBasedSegments(box, new PictureBox(), new EntryPoint80(box)).getModelSegment(paths);

        int[] perImage = new int[2];
        for (int i = 0; i < r.getNumberOfMatches(); i++)
            perImage[r.getImageID(i) == "a" ? 0 : 1]++;
        Assert.True(perImage[0] > 0 && perImage[1] > 0);
        // The message in the box reports the merged count.
        Assert.Contains(r.getNumberOfMatches() + " matches!", box.Text);
    }

    [Fact]
    public void MissingFilePlainImageAndOverlap()
    {
        Assert.Null(new ModelBasedSegments(box, new PictureBox(), new EntryPoint80(box)).getModelSegment(Path.GetTempPath() + "/none.png"));

        HistogramSegment h = new HistogramSegment(box, new ImagePacket80(), new ImagePreProcessing80(box), new ImageProcessing80(), new ReductionFilter80());
        Bitmap white = new Bitmap(50, 40);
        using (Graphics g = Graphics.FromImage(white))
            g.Clear(Color.White);
        // A plain white image yields nothing to segment, so the status is false.
        Assert.False(h.getHistogramSegment(white).getStatus());

        // Two 10x10 boxes at x 0 and x 5 share a 5x10 strip, which is 50 of their 100 pixels,
        // giving 50.
        Assert.Equal(50, new Overlap().getPercentage("0", "0", "10", "10", "5", "0", "10", "10"));
    }
}
