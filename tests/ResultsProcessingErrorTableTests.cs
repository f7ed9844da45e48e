/*
 * Tests ResultsProcessingErrorTable, which holds pairs of key image and result image, read from a
 * tab-separated file of number, key and result. It drops from a Results_1N every result paired
 * with the given key. Without a table, or when the two lists given to setList differ in length,
 * isError returns false.
 */
using System.Collections.Generic;
using System.IO;
using Peldador.TransApplet80.ResultsProcessing;
using Peldador.TransApplet80.Results_1N80;
using Xunit;

public class ResultsProcessingErrorTableTests
{
    static Results_1N matches(params string[] names)
    {
        Results_1N r = new Results_1N();
        foreach (string n in names)
        {
            r.addImageName(n);
            r.addScore("50");
        }
        return r;
    }

    [Fact]
    public void DropsTheListedPairs()
    {
        string f = Path.GetTempFileName();
        // Only the first pair belongs to key.jpg, so only b.jpg is dropped; c.jpg is paired with
        // other.jpg and stays.
        File.WriteAllText(f, "1\tkey.jpg\tb.jpg\n2\tother.jpg\tc.jpg\n");
        ResultsProcessingErrorTable t = new ResultsProcessingErrorTable();
        Assert.True(t.setList(f));

        Results_1N r = t.getResults(matches("a.jpg", "b.jpg", "c.jpg"), "key.jpg");

        Assert.Equal(2, r.getNumberOfMatches());
        Assert.Equal("a.jpg", r.getImageName(0));
        Assert.Equal("c.jpg", r.getImageName(1));
    }

    [Fact]
    public void NothingIsAnErrorWithoutATableOrWithUnevenLists()
    {
        ResultsProcessingErrorTable t = new ResultsProcessingErrorTable();
        Assert.False(t.isError("key.jpg", "b.jpg"));
        // Two keys against one result: the lengths differ, so no pair counts as an error.
        t.setList(new List<string> { "key.jpg", "key.jpg" }, new List<string> { "b.jpg" });
        Assert.False(t.isError("key.jpg", "b.jpg"));
    }
}
