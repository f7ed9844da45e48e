/*
 * Tests NeuralNetTwo80, whose findMatch1N and findMatch11 run a match through the filter picked by
 * their last argument. build trains a NeuralNet80 on the unshifted red square, using the shared
 * signature generator, and wires it together with this instance's BioFilter and NeuralFilter. With
 * 1, the key and the square shifted by 2 match, but the circle does not. With 2, the BioFilter
 * matches only after training. With 3, an untrained NeuralFilter gives null and a message, as does
 * a null generator.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Peldador.PolyApplet80;
using Peldador.TransApplet80.BioFilter80;
using Peldador.TransApplet80.Helper80;
using Peldador.TransApplet80.NeuralFilter80;
using Peldador.TransApplet80.NeuralNet80;
using Peldador.TransApplet80.NeuralNetTwo80;
using Peldador.TransApplet80.Results_1N80;
using Peldador.TransApplet80.UnsupervisedFilter80;
using Xunit;

public class NeuralNetTwo80Tests
{
    /// <summary>
    /// A 60x60 white image holding either a blue circle or a 20x20 red square at 20 + shift.
    /// </summary>
    static Bitmap draw(int shift, bool circle)
    {
        Bitmap b = new Bitmap(60, 60);
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.White);
            if (circle) g.FillEllipse(Brushes.Blue, 10, 10, 40, 40);
            else g.FillRectangle(Brushes.Red, 20 + shift, 20 + shift, 20, 20);
        }
        return b;
    }

    /// <summary>
    /// A static generator shared by all tests; the net and the BioFilter both get their signatures
    /// from it.
    /// </summary>
    static NNSignatureGenerator80 gen = new NNSignatureGenerator80();
    BioFilter bf = new BioFilter();
    NeuralFilter nf = new NeuralFilter();
    RichTextBox box = new RichTextBox();

    NeuralNetTwo80 build(NNSignatureGenerator80 g)
    {
        NeuralNet80 nn = new NeuralNet80();
        nn.setSignatureFilter2(gen);
        nn.train(draw(0, false));
        NeuralNetTwo80 two = new NeuralNetTwo80(g, new UnsupervisedFilter(), bf, nf, nn);
        // msg is set after construction, so messages such as the untrained-filter notice go to
        // box.
        two.msg = new MessageWindow(box);
        return two;
    }

    [Fact]
    public void FindMatch1NReturnsTheKeyAndTheMovedSquareNotTheCircle()
    {
        // Backslashes are turned into slashes so this dir matches the folder that getImagePath
        // reports.
        string dir = Path.Combine(Path.GetTempPath(), "nn80test").Replace('\\', '/');
        Directory.CreateDirectory(dir);
        string[] files = { dir + "/circle.png", dir + "/moved.png", dir + "/key.png" };
        draw(0, true).Save(files[0]);
        draw(2, false).Save(files[1]);
        draw(0, false).Save(files[2]);

        Results_1N r = build(gen).findMatch1N(files, 1);

        Assert.Equal(2, r.getNumberOfMatches());
        // The exact key scores 100, with a box covering the whole 60x60 image at (0, 0) and r of
        // 0.
        Assert.Equal(new[] { "key", "key.png", dir, "100", "0", "0", "60", "60", "0" },
            new[] { r.getImageID(0), r.getImageName(0), r.getImagePath(0), r.getScore(0), r.getX(0), r.getY(0), r.getW(0), r.getH(0), r.getR(0) });
        Assert.Equal("moved", r.getImageID(1));
    }

    [Fact]
    public void FindMatch11MatchesTheMovedSquare()
    {
        Results_1N r = build(gen).findMatch11(draw(2, false), 1);

        Assert.Equal(1, r.getNumberOfMatches());
        // An in-memory bitmap has no ID, name or path, so these are empty; the shifted square
        // scores 93.
        Assert.Equal(new[] { "", "", "", "93" }, new[] { r.getImageID(0), r.getImageName(0), r.getImagePath(0), r.getScore(0) });
    }

    [Fact]
    public void BioFilterMatchesOnlyOnceTrained()
    {
        NeuralNetTwo80 two = build(gen);
        Assert.Null(two.findMatch11(draw(2, false), 2));

        // The BioFilter is trained on the signature of the same shifted square, so the next call
        // scores 100.
        bf.train(gen.getSignature(draw(2, false)));

        Assert.Equal("100", two.findMatch11(draw(2, false), 2).getScore(0));
    }

    [Fact]
    public void UntrainedNeuralFilterAndNullGeneratorReturnNull()
    {
        NeuralNetTwo80 two = build(gen);
        Assert.Null(two.findMatch11(draw(2, false), 3));
        Assert.Equal("Please train Neural Net Filter!\n", box.Text);
        // A null generator gives null even for the image the net was trained on.
        Assert.Null(build(null).findMatch11(draw(0, false), 1));
    }
}
