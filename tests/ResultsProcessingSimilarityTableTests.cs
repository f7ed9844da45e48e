/*
 * Tests ResultsProcessingSimilarityTable, which appends the related images listed in a table after
 * each result. Short lines hold number, image, related image and similarity. The added entry gets
 * the related name, that name without its last extension as ID, the source result's path and x,
 * and its score scaled by the similarity. Long lines add a path and an ID before the similarity,
 * and getResults can take a threshold.
 */
using System.IO;
using Peldador.TransApplet80.ResultsProcessingSimilarityTable;
using Peldador.TransApplet80.Results_1N80;
using Xunit;

public class ResultsProcessingSimilarityTableTests
{
    static Results_1N match()
    {
        Results_1N r = new Results_1N();
        r.addImageName("a.jpg");
        r.addImagePath("/img");
        r.addScore("87");
        r.addX("5");
        return r;
    }

    static string table(string text)
    {
        string f = Path.GetTempFileName();
        File.WriteAllText(f, text);
        return f;
    }

    [Fact]
    public void AddsTheRelatedImagesOfEachResult()
    {
        ResultsProcessingSimilarityTable t = new ResultsProcessingSimilarityTable();
        Assert.True(t.setListShort(table("1\ta.jpg\tb.v2.jpg\t60\n2\tz.jpg\tc.jpg\t90\n")));

        Results_1N r = t.getResults(match());

        Assert.Equal(2, r.getNumberOfMatches());
        Assert.Equal("b.v2.jpg", r.getImageName(1));
        // Only the last extension is cut, so "b.v2.jpg" gives ID "b.v2".
        Assert.Equal("b.v2", r.getImageID(1));
        Assert.Equal("/img", r.getImagePath(1));
        // 87 × 60 / 100 = 52.2, reported as 52.
        Assert.Equal("52", r.getScore(1));
        Assert.Equal("5", r.getX(1));
    }

    [Fact]
    public void LongFormatKeepsItsPathAndIdAndTheThresholdDropsLowScores()
    {
        ResultsProcessingSimilarityTable t = new ResultsProcessingSimilarityTable();
        Assert.True(t.setListLong(table("1\ta.jpg\tb.jpg\t/other\tB\t60\n2\ta.jpg\tc.jpg\t/third\tC\t40\n")));

        // With threshold 40, only one of the two related images is added; the one kept is b.jpg,
        // with its own path and ID from the table.
        Results_1N r = t.getResults(match(), 40);

        Assert.Equal(2, r.getNumberOfMatches());
        Assert.Equal("/other", r.getImagePath(1));
        Assert.Equal("B", r.getImageID(1));
        // A four-field line is not accepted in the long format.
        Assert.False(t.setListLong(table("1\ta.jpg\tb.jpg\t60\n")));
    }
}
