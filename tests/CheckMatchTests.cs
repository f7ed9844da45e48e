/*
 * Each test creates its files in a new temporary folder and drives CheckMatch only through its
 * public members: check, getThreshold, getStatus, threadStart and stop. The images are 2 by 2 and
 * of a single colour, so reading one pixel tells which file a picture box holds.
 */
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Peldador.TransApplet80.Utility80;
using Xunit;

public class CheckMatchTests
{
    static string folder()
    {
        string d = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(d);
        return d;
    }

    static void image(string file, Color c)
    {
        using (Bitmap b = new Bitmap(2, 2))
        {
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(c);
            b.Save(file);
        }
    }

    [Fact]
    public void CheckShowsEachPairAndLeavesTheLastInTheBoxes()
    {
        string d = folder();
        image(d + "/a.png", Color.Red);
        image(d + "/b.png", Color.Green);
        image(d + "/c.png", Color.Blue);
        // The blank line between the two pairs is skipped, which is why the expected count is 2.
        File.WriteAllText(d + "/match.txt", "a.png\tb.png\t0.9\n\na.png\tc.png\t0.7\n");
        RichTextBox t = new RichTextBox();
        PictureBox p1 = new PictureBox(), p2 = new PictureBox();
        CheckMatch cm = new CheckMatch(t, p1, p2, d, d + "/match.txt");
        // A delay of 0 keeps check from sleeping between pairs.
        cm.DelayTime = 0;

        cm.check();

        Assert.Contains("a.png - b.png\t0.9\na.png - c.png\t0.7\nPairs shown: 2\n", t.Text);
        // The boxes hold the last pair shown, a.png in red and c.png in blue.
        Assert.Equal(Color.Red.ToArgb(), ((Bitmap)p1.Image).GetPixel(1, 1).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)p2.Image).GetPixel(1, 1).ToArgb());
    }

    [Fact]
    public void GetThresholdCountsFoundMissedAndWrongPairs()
    {
        string d = folder();
        // The output pairs are a-b, c-d and e-f; the answer pairs are a-b, c-d and g-h. That gives
        // found 2, g-h missed, e-f wrong, and 2 * 100 / 3 = 66.67%.
        File.WriteAllText(d + "/out.txt", "a\tb\t0.9\nc\td\t0.8\ne\tf\t0.5\n");
        File.WriteAllText(d + "/answer.txt", "a\tb\nc\td\ng\th\n");
        RichTextBox t = new RichTextBox();
        // The match file is given as "" because getThreshold takes both of its files as arguments.
        CheckMatch cm = new CheckMatch(t, new PictureBox(), new PictureBox(), d, "");

        Assert.True(cm.getThreshold(d + "/out.txt", d + "/answer.txt"));

        Assert.Contains("Missed: g - h\nAnswers: 3, found: 2, missed: 1, wrong: 1\nAccuracy: 66.67%", t.Text);
    }

    [Fact]
    public void GetStatusFailsForAMissingFolderOrMatchFile()
    {
        string d = folder();
        PictureBox p = new PictureBox();
        // The status is false for a missing folder and for a missing match file, and true once an
        // empty match file exists.
        Assert.False(new CheckMatch(new RichTextBox(), p, p, d + "/none", d + "/m.txt").getStatus());
        Assert.False(new CheckMatch(new RichTextBox(), p, p, d, d + "/m.txt").getStatus());
        File.WriteAllText(d + "/m.txt", "");
        Assert.True(new CheckMatch(new RichTextBox(), p, p, d, d + "/m.txt").getStatus());
    }

    [Fact]
    public void StopEndsACheckRunningOnAThread()
    {
        string d = folder();
        image(d + "/a.png", Color.Red);
        File.WriteAllText(d + "/match.txt", "a.png\ta.png\t1\na.png\ta.png\t2\na.png\ta.png\t3\n");
        RichTextBox t = new RichTextBox();
        CheckMatch cm = new CheckMatch(t, new PictureBox(), new PictureBox(), d, d + "/match.txt");
        // With a one-second delay and three lines, the loop below waits up to 5 seconds for the
        // first pair to appear. stop is then called during the sleep, so run sees the flag before
        // the second line and reports one pair.
        cm.DelayTime = 1000;
        Thread worker = new Thread(cm.threadStart);
        worker.Start(null);
        for (int i = 0; i < 50 && !t.Text.Contains(" - "); i++)
            Thread.Sleep(100);

        Assert.True(cm.stop());
        Assert.True(worker.Join(5000));
        Assert.Contains("Pairs shown: 1\n", t.Text);
    }

    [Fact]
    public void StopIsFalseWhenNoCheckRuns()
    {
        PictureBox p = new PictureBox();
        // The test expects false when stop is called and no check has been started.
        Assert.False(new CheckMatch(new RichTextBox(), p, p, Path.GetTempPath(), "m.txt").stop());
    }
}
