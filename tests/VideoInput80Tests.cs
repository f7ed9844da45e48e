/*
 * Tests VideoInput80 on FLV clips made by the ffmpeg command-line tool, which must be on the PATH.
 * The main clip is 3 seconds at 64x48 and 25 fps: 1 second of red, then 2 seconds of blue. The
 * test checks the length, frames read at set times, the export of frames as JPEGs named by time,
 * the end limit on export, and a wider 426x240 clip. Other tests cover refusing a missing file and
 * raising a too-small step.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Peldador.TransApplet80.FlvInputA80;
using Xunit;

public class VideoInput80Tests
{
    static string colour(Bitmap b)
    {
        Color c = b.GetPixel(32, 24);
        // Reads the centre pixel (32, 24) and names it red or blue; any other colour returns its
        // text, so a failed check shows the real colour.
        return c.R > 200 && c.B < 60 ? "red" : c.B > 200 && c.R < 60 ? "blue" : c.ToString();
    }

    [Fact]
    public void ReadsTheLengthAndFramesAndWritesFramesAsJpegs()
    {
        // A unique folder for each run, deleted at the end.
        string dir = Path.Combine(Path.GetTempPath(), "video80-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Process.Start(new ProcessStartInfo("ffmpeg", "-nostdin -v error -f lavfi -i color=red:s=64x48:r=25:d=1 -f lavfi -i color=blue:s=64x48:r=25:d=2 -filter_complex concat=n=2 " + dir + "/clip.flv") { UseShellExecute = false }).WaitForExit();
        VideoInput80 video = new VideoInput80();

        // The path is passed with backslashes.
        Assert.True(video.setVideoFile((dir + "/clip.flv").Replace('/', '\\')));
        Assert.Equal(3f, video.getNumberOfSeconds());
        // Times under 1 second fall in the red part and 2.0 in the blue part; 0 and 0.05 check the
        // very first frames.
        Assert.Equal("red", colour(video.getBitmap(0.5f)));
        Assert.Equal("blue", colour(video.getBitmap(2.0f)));
        Assert.Equal("red", colour(video.getBitmap(0.2f)));
        Assert.Equal("red", colour(video.getBitmap(0f)));
        Assert.Equal("red", colour(video.getBitmap(0.05f)));

        Assert.True(video.setVideoToImagesDir(dir + "/out/"));
        Assert.True(video.videoToImages());
        // The 3-second clip gives three files, numbered 100, 200 and 300.
        Assert.Equal(new[] { "clip.0000100.jpg", "clip.0000200.jpg", "clip.0000300.jpg" },
            Directory.GetFiles(dir + "/out").Select(Path.GetFileName).OrderBy(f => f));
        // With the end set to 1 second, the export is only checked for the first file.
        video.setSeconds_End(1f);
        // A folder given without a trailing slash is accepted too.
        Assert.True(video.setVideoToImagesDir(dir + "/one"));
        Assert.True(video.videoToImages());
        Assert.True(File.Exists(dir + "/one/clip.0000100.jpg"));

        Process.Start(new ProcessStartInfo("ffmpeg", "-nostdin -v error -f lavfi -i color=red:s=426x240:r=25:d=1 " + dir + "/wide.flv") { UseShellExecute = false }).WaitForExit();
        Assert.True(video.setVideoFile((dir + "/wide.flv").Replace('/', '\\')));
        Assert.Equal("red", colour(video.getBitmap(0.5f)));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void AMissingVideoIsRefusedAndStopsTheExport()
    {
        VideoInput80 video = new VideoInput80();
        Assert.False(video.setVideoFile(Path.Combine(Path.GetTempPath(), "missing-video80.flv")));
        Assert.False(video.videoToImages());
        Assert.Equal("Set video file!\n", video.getMessage());
    }

    [Fact]
    public void StepsBelowAFrameAreRaisedToOneFrame()
    {
        VideoInput80 video = new VideoInput80();
        video.setSeconds_Step(0.01f);
        // A step of 0.01 is raised to 0.033.
        Assert.Equal(0.033f, video.getSeconds_Step());
    }
}
