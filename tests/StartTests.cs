/*
 * On start with one database, checks that the manager lists Small, the quizzer stays hidden, every
 * data folder exists and no errors are logged.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheDBManagerAndMakesTheFolders()
    {
        Play p = new Play("Small", Play.WORDS);
        string shown = p.Show();
        Assert.Contains("LayerApp/DBManager/", shown);
        Assert.Contains("Small", shown);
        Assert.DoesNotContain("Quizzer/", shown);
        foreach (string f in WordCrow.ALL_DIRECTORIES)
        {
            Assert.True(Directory.Exists(p.data + f), f);
        }
        Assert.Empty(UnityEngine.PlayerLoop.errors);
    }
}
