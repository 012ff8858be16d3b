/*
 * Tests cover the hub (CrowsNest) and the apps it opens, the ResultSlip banners, backing up and
 * restoring data files, the F11 screenshot, and the tournament types. The tournament types are
 * used directly with no GUI: SortPlayer orders the standings, Round and RoundGame report pairing
 * and completion, and TournamentPlayer.Snapshot copies a player. The file tests check that backups
 * go to Application.temporaryCachePath with line endings turned into "\n", and that only some
 * levels of folders are copied.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HubTests
{
    [Fact]
    public void EveryHubButtonOpensItsAppOverTheHubAndBackLeavesTheHub()
    {
        // The Small database is set up with the Play.WORDS list.
        Play p = new Play("Small", Play.WORDS);
        p.Do("click Nest");
        // Nest shows the hub with no app open.
        Assert.True(p.wc.crowsNest.gameObject.activeInHierarchy);
        Assert.False(p.wc.dbManager.gameObject.activeSelf);

        // Hub button, the app it opens, and that app's own way back.
        var apps = new (string, App, string)[]
        {
            ("DBManager", p.wc.dbManager, "DBManager/Nest"),
            ("Listboxes", p.wc.listboxManager, "ListboxManager/BackButton"),
            ("WordJudge", p.wc.wordJudge, "WordJudge/BackButton"),
            ("TilebagEditor", p.wc.tilebagEditor, "TilebagEditor/Back"),
            ("Crossword", p.wc.crossword, "Crossword/Back"),
            ("WordBoard", p.wc.wordBoard, "WordBoard/BackButton"),
            ("ResultSlip", p.wc.resultSlip, "ResultSlip/BackButton"),
            ("Chesswords", p.wc.chesswords, "Chesswords/BackButton"),
            ("LostSlotLots", p.wc.lostSlotLots, "LostSlotLots/BackButton"),
            ("Gridlock", p.wc.gridlock, "Gridlock/BackButton"),
            ("Scoresheet", p.wc.scoresheet, "Scoresheet/BackButton"),
            ("DigitalClock", p.wc.digitalClock, "DigitalClock/BackButton"),
            ("BoardEditor", p.wc.boardEditor, "BoardEditor/BackButton"),
            ("Dictionary", p.wc.dictionary, "Dictionary/BackButton"),
            ("CawPair", p.wc.cawPair, "CawPair/BackButton"),
        };
        foreach ((string button, App app, string back) in apps)
        {
            // Each app opens over the hub, which stays active, under layerFocusedApp; its own back
            // control then deactivates it, and the hub's labels are still shown.
            p.Do("click Open" + button);
            Assert.True(app.gameObject.activeInHierarchy, button);
            Assert.True(p.wc.crowsNest.gameObject.activeSelf, button);
            Assert.Same(p.wc.layerFocusedApp, app.transform.parent);
            p.Do("click " + back);
            Assert.False(app.gameObject.activeSelf, button);
            Assert.Contains("CrowsNest/OpenWordJudge/Label: WordJudge", p.Show());
        }
    }

    static Color BannerColor(string banner)
    {
        // A banner's colour is read from the Image on its ResultBG child.
        return Program.Find(banner + "/ResultBG").GetComponent<Image>().color;
    }

    [Fact]
    public void BannersStartAsWinsCycleWinDrawLossAndAreRemovedWhileDeleting()
    {
        Play p = new Play();
        p.Do("click Nest", "click OpenResultSlip");
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("W", p.Text("Banner" + i + "/ResultText"));
            Assert.Equal(ResultSlip.WIN_COLOR, BannerColor("Banner" + i));
        }

        // Each click cycles one banner from W to D to L and back to W with the matching colour,
        // and leaves the other banners as they are.
        p.Do("click Banner1");
        Assert.Equal("D", p.Text("Banner1/ResultText"));
        Assert.Equal(ResultSlip.DRAW_COLOR, BannerColor("Banner1"));
        p.Do("click Banner1");
        Assert.Equal("L", p.Text("Banner1/ResultText"));
        Assert.Equal(ResultSlip.LOSS_COLOR, BannerColor("Banner1"));
        p.Do("click Banner1");
        Assert.Equal("W", p.Text("Banner1/ResultText"));
        Assert.Equal(ResultSlip.WIN_COLOR, BannerColor("Banner1"));
        Assert.Equal("W", p.Text("Banner0/ResultText"));

        // While deleting, the result areas hide, the delete icons show, and a click removes the banner.
        p.Do("click DeleteButton");
        Assert.True(Program.Find("Banner0/DeleteIcon").activeSelf);
        Assert.DoesNotContain("ResultText", p.Show());
        // A click on Banner2 while deleting removes it, and a second DeleteButton click shows the
        // result texts again for the other banners.
        p.Do("click Banner2", "click DeleteButton");
        string shown = p.Show();
        Assert.DoesNotContain("Banner2", shown);
        Assert.Contains("Banner0/Result/ResultText: W", shown);
        Assert.Contains("Banner1/Result/ResultText: W", shown);
    }

    [Fact]
    public void StartBacksUpTheDatabasesAndTheTopFoldersFilesAndRestoreBringsThemBack()
    {
        Play p = new Play("Small", Play.WORDS);
        File.WriteAllText(p.data + "/Tilebags/Bag.txt", "A_1_9");
        // Restart backs up the databases and the tilebag file, with a "\n" added after the last
        // line.
        p.Restart();
        string cache = Application.temporaryCachePath;
        Assert.Equal(Play.WORDS.Split('\n'), File.ReadAllLines(cache + "/Databases/Small/words.txt"));
        Assert.Equal("A_1_9\n", File.ReadAllText(cache + "/Tilebags/Bag.txt"));

        File.WriteAllText(p.data + "/Databases/Small/words.txt", "CHANGED");
        File.WriteAllText(p.data + "/Tilebags/Bag.txt", "B_3_2");
        // RestoreFiles copies the backup over the changed files.
        p.wc.RestoreFiles();
        Assert.Equal(Play.WORDS.Split('\n'), File.ReadAllLines(p.data + "/Databases/Small/words.txt"));
        Assert.Equal("A_1_9\n", File.ReadAllText(p.data + "/Tilebags/Bag.txt"));

        // DeleteBackup leaves no folders in the cache, and DeleteFiles leaves none in the data
        // folder.
        p.wc.DeleteBackup();
        Assert.Empty(Directory.GetDirectories(cache));
        p.wc.DeleteFiles();
        Assert.Empty(Directory.GetDirectories(p.data));
    }

    [Fact]
    public void CopyFilesSkipsTheRootFilesAndDeeperFolders()
    {
        Play p = new Play("Small", Play.WORDS);
        string cache = Application.temporaryCachePath;
        Directory.CreateDirectory(p.data + "/Databases/Small/Deep");
        File.WriteAllText(p.data + "/Databases/Small/Deep/deep.txt", "AA");
        File.WriteAllText(p.data + "/root.txt", "AA");
        Directory.CreateDirectory(p.data + "/Databases/Big");
        File.WriteAllText(p.data + "/Databases/Big/a.txt", "AA\r\nAB");
        File.WriteAllText(p.data + "/Databases/Big/b.txt", "QI");

        p.wc.BackupFiles();
        // "\r\n" becomes "\n" and a final "\n" is added.
        Assert.Equal("AA\nAB\n", File.ReadAllText(cache + "/Databases/Big/a.txt"));
        Assert.Equal("QI\n", File.ReadAllText(cache + "/Databases/Big/b.txt"));
        // The Deep folder under Databases/Small and the file at the data root are not copied.
        Assert.False(Directory.Exists(cache + "/Databases/Small/Deep"));
        Assert.False(File.Exists(cache + "/root.txt"));
    }

    [Fact]
    public void F11WritesAScreenshot()
    {
        Play p = new Play();
        string shot = p.data + "/screenshot.png";
        Assert.False(File.Exists(shot));
        p.Do("key F11");
        // F11 writes a non-empty screenshot.png into the data folder.
        Assert.True(new FileInfo(shot).Length > 0);
    }

    static TournamentPlayer Player(string name, int wins, int games, int spread, float avg, float rating)
    {
        return new TournamentPlayer() { name = name, wins = wins, games = games, spread = spread, avgScore = avg, rating = rating };
    }

    [Fact]
    public void SortPlayerPutsTheStandingsInOrderOfEachTieBreak()
    {
        // Each player ties the one before on every key above the one that parts them.
        List<TournamentPlayer> expected = new List<TournamentPlayer>()
        {
            Player("Zed", 5, 9, -400, 300, 1000),
            Player("Yan", 4, 8, -400, 300, 1000),
            Player("Xia", 4, 9, 100, 300, 1000),
            Player("Wim", 4, 9, -50, 420, 1000),
            Player("Vic", 4, 9, -50, 410, 1900),
            Player("Uma", 4, 9, -50, 410, 1500),
            Player("Ann", 3, 9, -50, 410, 1500),
            Player("Bob", 3, 9, -50, 410, 1500),
        };
        List<TournamentPlayer> sorted = new List<TournamentPlayer>(expected);
        sorted.Reverse();
        // The list is reversed first so the sort has to move every player. The keys run as
        // follows: more wins first; then Yan's 8 games ahead of Xia's 9; then higher spread;
        // higher average; higher rating; and at the end Ann before Bob by name.
        sorted.Sort(new SortPlayer());
        Assert.Equal(expected, sorted);
    }

    static RoundGame Game(TournamentPlayer a, TournamentPlayer b, bool scored)
    {
        // When scored is false both scores stay null, and b may be null to stand for a bye.
        return new RoundGame()
        {
            starter = a, responder = b,
            starterScore = scored ? new RoundScore() : null,
            responderScore = scored ? new RoundScore() { score = 400 } : null,
        };
    }

    [Fact]
    public void ARoundIsPairedWithHalfAsManyGamesAsPlayersAndCompleteWhenPairedAndScored()
    {
        TournamentPlayer[] nine = new TournamentPlayer[9];
        for (int i = 0; i < 9; i++)
        {
            nine[i] = Player("P" + i, 0, 0, 0, 0, 0);
        }
        Round r = new Round() { players = nine };
        for (int i = 0; i < 3; i++)
        {
            r.games.Add(Game(nine[2 * i], nine[2 * i + 1], true));
        }
        // Three games cover only 6 of the 9 players, so the round is not paired, yet its three
        // scored games count as complete.
        Assert.False(r.IsPaired());
        Assert.False(r.IsComplete());
        Assert.Equal(3, r.NumComplete());

        r.games.Add(Game(nine[6], null, false));
        // Four games, 9 / 2 rounded down, make the round paired, while NumPaired stays 3 because
        // the bye game has no responder.
        Assert.True(r.IsPaired());
        Assert.Equal(3, r.NumPaired());
        Assert.False(r.games[3].IsComplete());
        Assert.False(r.IsComplete());
        Assert.Equal(3, r.NumComplete());

        // A game with both players but one null score is paired and not complete, and adding that
        // score completes the round.
        r.games[3] = Game(nine[6], nine[7], true);
        r.games[3].starterScore = null;
        Assert.True(r.games[3].IsPaired());
        Assert.False(r.games[3].IsComplete());
        r.games[3].starterScore = new RoundScore();
        Assert.True(r.IsComplete());
        Assert.Equal(4, r.NumPaired());
        Assert.Equal(4, r.NumComplete());

        // A round with no games is unpaired, so never complete, once there are two players.
        Round empty = new Round() { players = new TournamentPlayer[] { nine[0], nine[1] } };
        Assert.False(empty.IsPaired());
        Assert.False(empty.IsComplete());
    }

    [Fact]
    public void ASnapshotKeepsThePlayerAsItWas()
    {
        TournamentPlayer live = Player("Ann", 3, 5, 120, 401.5f, 1600);
        live.rank = 2;
        TournamentPlayer snap = live.Snapshot();
        live.name = "Bob";
        live.wins = 4;
        live.games = 6;
        live.spread = 90;
        live.avgScore = 399;
        live.rating = 1610;
        live.rank = 1;
        // The snapshot is a separate object that keeps the old values, rank included.
        Assert.NotSame(live, snap);
        Assert.Equal(("Ann", 3, 5, 120, 401.5f, 1600f, 2), (snap.name, snap.wins, snap.games, snap.spread, snap.avgScore, snap.rating, snap.rank));
    }
}
