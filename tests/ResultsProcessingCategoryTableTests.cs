/*
 * Tests ResultsProcessingCategoryTable, which loads a tab-separated table of number, image name
 * and category. It keeps from a Results_1N only the entries whose image has the requested
 * category, along with their score and key. Names not in the table have category -1. A category
 * that is not a number, or a missing file, makes setList return false.
 */
using System.IO;
using Peldador.TransApplet80.ResultsProcessing;
using Peldador.TransApplet80.Results_1N80;
using Xunit;

public class ResultsProcessingCategoryTableTests
{
    /// <summary>
    /// Match i gets ID "id" + i, score 90 - i and key "k" + i, so its position can be read from its
    /// score and key.
    /// </summary>
    static Results_1N matches(params string[] names)
    {
        Results_1N r = new Results_1N();
        for (int i = 0; i < names.Length; i++)
        {
            r.addImageName(names[i]);
            r.addImageID("id" + i);
            r.addScore("" + (90 - i));
            r.addKey0("k" + i);
        }
        return r;
    }

    static string table(string text)
    {
        string f = Path.GetTempFileName();
        File.WriteAllText(f, text);
        return f;
    }

    [Fact]
    public void KeepsTheResultsOfOneCategory()
    {
        ResultsProcessingCategoryTable t = new ResultsProcessingCategoryTable();
        Assert.True(t.setList(table("1\ta.jpg\t2\n2\tb.jpg\t3\n3\tc.jpg\t2\n")));

        // Category 2 holds a.jpg and c.jpg; c.jpg was third, so it carries score 88 and key k2.
        Results_1N r = t.getResults(matches("a.jpg", "b.jpg", "c.jpg", "d.jpg"), 2);

        Assert.Equal(2, r.getNumberOfMatches());
        Assert.Equal("c.jpg", r.getImageName(1));
        Assert.Equal("88", r.getScore(1));
        Assert.Equal("k2", r.getKey0(1));
        Assert.Equal(-1, t.getCategory("d.jpg"));
        // Asking for category -1 keeps the unlisted d.jpg.
        Assert.Equal("d.jpg", t.getResults(matches("a.jpg", "d.jpg"), -1).getImageName(0));
    }

    [Fact]
    public void ALineWithoutACategoryFailsTheLoad()
    {
        ResultsProcessingCategoryTable t = new ResultsProcessingCategoryTable();
        Assert.False(t.setList(table("1\ta.jpg\tx\n")));
        Assert.False(t.setList(Path.GetTempPath() + "/missing-table.txt"));
    }
}
