/*
 * Tests batchSave, which writes nine parallel ImageList80 lists to a numbered file gui70_N.txt,
 * and load reads them back. Relative image paths come back prefixed with Application.StartupPath
 * and a backslash, and absolute ones are kept. Numbers from 100 go into data/example. Lists of
 * uneven length make save return false and write just "0". Loading a missing number returns false
 * with a message.
 */
using System.IO;
using System.Windows.Forms;
using ImageFinder_Lite;
using Peldador.TransApplet80.ImageList80;
using Xunit;

public class batchSaveTests
{
    RichTextBox box = new RichTextBox();

    static ImageList80 list(params string[] s)
    {
        ImageList80 l = new ImageList80();
        l.setList(s);
        return l;
    }

    bool save(batchSave b, ImageList80 ids, int n)
    {
        // Only the ID list and the file number vary; the paths, names, folders and the four
        // numeric lists are fixed.
        return b.save(list("img\\a.png", "C:\\x\\b.png", ".\\c.png"), ids, list("a.png", "b.png", "c.png"),
            list("img", "C:\\x", "."), list("1", "2", "3"), list("4", "5", "6"), list("7", "8", "9"), list("10", "11", "12"), n);
    }

    [Fact]
    public void SavedRecordsLoadBack()
    {
        Assert.True(save(new batchSave(box), list("a", "b", "c"), 5));

        batchSave loaded = new batchSave(box);
        Assert.True(loaded.load(5));
        ImageList80 paths = loaded.getImageAbsoultePathList();
        Assert.Equal(3, paths.getN());
        // "img\\a.png" and ".\\c.png" are relative, so both get the startup folder in front;
        // "C:\\x\\b.png" is kept as it is.
        Assert.Equal(Application.StartupPath + "\\img\\a.png", paths.getFirst());
        Assert.Equal("C:\\x\\b.png", paths.getNext());
        Assert.Equal(Application.StartupPath + "\\c.png", paths.getNext());
        ImageList80 heights = loaded.getImageHList();
        Assert.Equal("10", heights.getFirst());
        heights.getNext();
        // The lists are read with a getFirst/getNext cursor, and getNext gives null once past the
        // last item.
        Assert.Equal("12", heights.getNext());
        Assert.Null(heights.getNext());
    }

    [Fact]
    public void NumbersFrom100GoToTheExampleFolder()
    {
        Assert.True(save(new batchSave(box), list("a", "b", "c"), 100));
        Assert.True(File.Exists(Path.Combine(Application.StartupPath, "data", "example", "gui70_100.txt")));
    }

    [Fact]
    public void UnevenListsAndMissingFilesDoNotLoad()
    {
        Assert.False(save(new batchSave(box), list("a", "b"), 6));
        // The failed save still writes a file for number 6, holding "0", which load then refuses.
        Assert.Equal("0", File.ReadAllText(Path.Combine(Application.StartupPath, "data", "gui70_6.txt")));
        Assert.False(new batchSave(box).load(6));

        Assert.False(new batchSave(box).load(77));
        Assert.Contains("gui70_77.txt, does not exist!", box.Text);
    }
}
