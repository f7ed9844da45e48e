/*
 * Exercises ImageSignatureFilterSegment80, which cuts regions out of images either by finding a
 * sample image in them (sample-based) or by segmenting on its own (model-based), and writes the
 * results as tab-separated text files. The Library methods write one 34-field row per region, and
 * its first seven fields are ID, file name, folder and x, y, w, h. The ImageFiles methods save
 * each region as a JPEG in the source folder and list its file name, the source path and the box.
 * Each method also has an array form. A missing sample or source returns false with a message,
 * before any output file is written.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Peldador.TransApplet80.EntryPoint80;
using Peldador.TransApplet80.ImageSignatureFilterSegment80;
using Xunit;

public class ImageSignatureFilterSegment80Tests
{
    RichTextBox box = new RichTextBox();
    /// <summary>
    /// All tests write into this one temp folder, so generated images such as a.png are reused
    /// between tests.
    /// </summary>
    static string dir = Path.Combine(Path.GetTempPath(), "seg006");

    ImageSignatureFilterSegment80 segmenter()
    {
        return new ImageSignatureFilterSegment80(box, new PictureBox(), new EntryPoint80(box));
    }

    // A white 100x80 image with a red and a blue rectangle, moved right by dx.
    static string draw(string name, int dx)
    {
        Directory.CreateDirectory(dir);
        // dx shifts both rectangles to the right, so "b" drawn with dx 10 is image "a" moved right
        // by 10 pixels.
        string path = dir + "/" + name + ".png";
        using (Bitmap b = new Bitmap(100, 80))
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.White);
            g.FillRectangle(Brushes.Red, 20 + dx, 15, 40, 30);
            g.FillRectangle(Brushes.Blue, 65 + dx, 45, 25, 25);
            b.Save(path, ImageFormat.Png);
        }
        return path;
    }

    // The part of image "a" at 30, 20, 40, 30.
    static string drawSample()
    {
        string path = dir + "/sample.png";
        // Calling draw("a", 0) also rewrites a.png, which the sample-based tests search. The
        // sample is copied from it, so an exact match exists at (30, 20).
        using (Bitmap b = new Bitmap(draw("a", 0)))
        using (Bitmap s = b.Clone(new Rectangle(30, 20, 40, 30), b.PixelFormat))
        {
            s.Save(path, ImageFormat.Png);
        }
        return path;
    }

    static string[][] read(string file)
    {
        // Each line is split on tabs, so every row becomes an array of fields.
        return File.ReadAllLines(file).Select(l => l.Split('\t')).ToArray();
    }

    [Fact]
    public void SampleBasedLibraryHasTheBoxWhereTheSampleWasCut()
    {
        string sample = drawSample();
        Assert.True(segmenter().getSegmentLibrary_Samplebased(dir + "/a.png", sample, dir + "/s1.txt"));

        string[][] lines = read(dir + "/s1.txt");
        Assert.Single(lines);
        // Only the first seven fields are compared; the ID is the image name plus "_" and the
        // region index.
        Assert.Equal(new[] { "a_0", "a.png", dir, "30", "20", "40", "30" }, lines[0].Take(7));
        Assert.Equal(34, lines[0].Length);
    }

    [Fact]
    public void SampleBasedImageFilesHoldTheCutRegion()
    {
        string sample = drawSample();
        Assert.True(segmenter().getImageFiles_Samplebased(dir + "/a.png", sample, dir + "/s2.txt"));

        // An image-files row has six fields: the JPEG name, the full source path and the box.
        Assert.Equal(new[] { "a_0.jpg", dir + "/a.png", "30", "20", "40", "30" }, read(dir + "/s2.txt")[0]);
        using (Bitmap b = new Bitmap(dir + "/a_0.jpg"))
        {
            Assert.Equal(new Size(40, 30), b.Size);
        }

        // A red ramp 250x120 is searched scaled down; its sample lies at the right edge.
        string wide = dir + "/w.png", edge = dir + "/edge.png";
        using (Bitmap b = new Bitmap(250, 120))
        using (Graphics g = Graphics.FromImage(b))
        {
            for (int x = 0; x < 250; x++)
                g.FillRectangle(new SolidBrush(Color.FromArgb(x, 0, 0)), x, 0, 1, 120);
            b.Save(wide, ImageFormat.Png);
            using (Bitmap s = b.Clone(new Rectangle(197, 45, 53, 30), b.PixelFormat))
                s.Save(edge, ImageFormat.Png);
        }
        Assert.True(segmenter().getImageFiles_Samplebased(wide, edge, dir + "/s3.txt"));
        string[] row = read(dir + "/s3.txt")[0];
        Assert.True(int.Parse(row[2]) + int.Parse(row[4]) <= 250);
        using (Bitmap b = new Bitmap(dir + "/w_0.jpg"))
        {
            Assert.Equal(new Size(53, 30), b.Size);
        }
    }

    [Fact]
    public void ModelBasedLibraryWritesEachDistinctRegionOnce()
    {
        Assert.True(segmenter().getSegmentLibrary_Modelbased(draw("m", 0), dir + "/m1.txt"));

        string[][] lines = read(dir + "/m1.txt");
        Assert.NotEmpty(lines);
        Assert.All(lines, l => Assert.Equal(34, l.Length));
        // IDs must run m_0, m_1 and so on in file order.
        Assert.Equal(Enumerable.Range(0, lines.Length).Select(i => "m_" + i), lines.Select(l => l[0]));
        // The four box fields of each row are joined and the distinct strings counted; this must
        // equal the row count, so no box is written twice.
        Assert.Equal(lines.Length, lines.Select(l => string.Join(",", l.Skip(3).Take(4))).Distinct().Count());
    }

    [Fact]
    public void ModelBasedImageFilesAreListed()
    {
        Assert.True(segmenter().getImageFiles_Modelbased(draw("n", 0), dir + "/m2.txt"));

        string[][] lines = read(dir + "/m2.txt");
        Assert.NotEmpty(lines);
        // Each listed JPEG name is resolved in the shared folder, where the file must exist.
        Assert.All(lines, l => Assert.True(File.Exists(dir + "/" + l[0])));
    }

    [Fact]
    public void ArrayFormsCoverEveryImage()
    {
        string sample = drawSample();
        // b.png is a.png shifted by 10, so the sample is expected at x 40 there instead of 30.
        string[] images = { dir + "/a.png", draw("b", 10) };
        ImageSignatureFilterSegment80 s = segmenter();

        Assert.True(s.getSegmentLibrary_Samplebased(images, sample, dir + "/n1.txt"));
        // Field 3 is the x coordinate of each row.
        Assert.Equal(new[] { "a_0 30", "b_0 40" }, read(dir + "/n1.txt").Select(l => l[0] + " " + l[3]));
        Assert.True(s.getImageFiles_Samplebased(images, sample, dir + "/n2.txt"));
        Assert.Equal(2, read(dir + "/n2.txt").Length);
        Assert.True(s.getSegmentLibrary_Modelbased(images, dir + "/n3.txt"));
        Assert.Contains(read(dir + "/n3.txt"), l => l[0] == "b_0");
        Assert.True(s.getImageFiles_Modelbased(images, dir + "/n4.txt"));
        Assert.Contains(read(dir + "/n4.txt"), l => l[0] == "b_0.jpg");
    }

    [Fact]
    public void MissingSampleOrSourceStopsBeforeSegmentation()
    {
        ImageSignatureFilterSegment80 s = segmenter();
        // A missing sample reports "Enter Tagging Keys!", and a missing source reports "Enter
        // Source Images!".
        Assert.False(s.getSegmentLibrary_Samplebased(draw("a", 0), dir + "/none.png", dir + "/x1.txt"));
        Assert.Contains("Enter Tagging Keys!", box.Text);
        Assert.False(s.getSegmentLibrary_Modelbased(dir + "/none.png", dir + "/x2.txt"));
        Assert.Contains("Enter Source Images!", box.Text);
        Assert.False(File.Exists(dir + "/x1.txt") || File.Exists(dir + "/x2.txt"));
    }
}
