/*
 * Checks listboxes, which are named word lists kept as text files in the data folder's Listboxes
 * directory, one saved word line each. Each test starts a Play, which runs a fresh program on
 * temporary folders. It drives the Play with typed commands or direct WordCrow calls, then asserts
 * on the texts shown, on the Word objects and on the lines of the files written. The tests cover
 * where words come from: the shown search results, an open listbox, or the loaded database, and
 * which of these takes edits, updates and CheckWord lookups.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ListboxTests
{
    /// <summary>
    /// The Listboxes folder must already exist from the first start, as File.WriteAllText does not
    /// create directories.
    /// </summary>
    static Play WithListbox(string name, string lines)
    {
        Play p = new Play("Small", Play.WORDS);
        File.WriteAllText(p.data + "/Listboxes/" + name + ".txt", lines);
        // Restart rebuilds the program on the same folders, so the file just written is read at
        // start like one saved in an earlier run.
        p.Restart();
        return p;
    }

    static string[] Lines(Play p, string file)
    {
        // file is relative to the data folder and starts with a slash, e.g.
        // "/Listboxes/mybox.txt".
        return File.ReadAllLines(p.data + file);
    }

    static List<Word> Words(params string[] lines)
    {
        // Each line goes to the Word constructor as it stands, so both a bare word such as "CARE"
        // and a full save line are accepted.
        return lines.Select(l => new Word(l)).ToList();
    }

    /// <summary>
    /// Runs one of WordCrow's coroutines to its end, as the engine would.
    /// </summary>
    static void Run(Play p, System.Collections.IEnumerator crt)
    {
        // The wait command gives the started coroutine time to advance, and Do then asserts that
        // no errors were logged meanwhile.
        p.wc.StartCoroutine(crt);
        p.Do("wait 1");
    }

    [Fact]
    public void ShownWordsAreSavedAsAListboxThatIsListedAtTheNextStart()
    {
        Play p = new Play("Small", Play.WORDS);
        // Filtering Small on care shows its three anagrams ACRE, CARE and RACE. Typing a name in
        // the listbox panel saves the shown words under that name.
        p.Do("click DB_Small", "click AddFilter", "type Filter0/Input care", "click Search", "click Listboxes",
            "type NameInput mybox");

        // Each bare word is saved with zeroed figures. The line order in the file is not fixed, so
        // the lines are sorted before comparing.
        Assert.Equal(new[] { "ACRE_0_0_0_0_0___", "CARE_0_0_0_0_0___", "RACE_0_0_0_0_0___" },
            Lines(p, "/Listboxes/mybox.txt").OrderBy(l => l));
        Assert.Equal("mybox (3)", p.Text("LB_mybox/Label"));

        // After the restart the box is found again from its file alone.
        p.Restart();
        p.Do("click Listboxes");
        Assert.Equal("mybox (3)", p.Text("LB_mybox/Label"));
    }

    [Fact]
    public void AnOpenedListboxIsTheWordSourceAndAQuizFromItWritesItsFile()
    {
        // The file holds bare words only. Its lines are rewritten as full save lines once the box
        // saves.
        Play p = WithListbox("acer", "CARE\nRACE\nACRE\n");
        p.Do("click Listboxes", "click LB_acer");
        Assert.Equal("3 words", p.Text("WordView/Count"));
        Assert.Equal("ACRE", p.Text("W_ACRE/Label"));

        // Every question is ACER, so one CorrectAll answers the first; Back ends the quiz and saves.
        p.Do("click QuickQuiz", "wait 2", "click CorrectAllButton", "wait 5", "click Quizzer/BackButton");
        // All three words were answered by CorrectAll, so each line counts one quiz and one
        // correct answer, and the field after the zeros now starts with a digit.
        Assert.All(Lines(p, "/Listboxes/acer.txt"), l => Assert.Matches("^[A-Z]{4}_1_1_0_0_0_[0-9]", l));

        // No database is loaded, so only the listbox can make these valid.
        p.Do("click QuizComplete/Back", "click Nest", "click OpenWordJudge",
            "type WordJudge/WordInput RACE\\nACRE", "click CheckButton");
        // RACE and ACRE are both in the box, so the two-word play is valid.
        Assert.Equal("Yes, this play is valid!", p.Text("WordJudge/Verdict"));
        // CARES is not in the box, so this play is invalid.
        p.Do("type WordJudge/WordInput CARES", "click CheckButton");
        Assert.Equal("Sorry, this play is invalid.", p.Text("WordJudge/Verdict"));
    }

    [Fact]
    public void TheViewerShowsAWordAndStoresAnEditOnlyWhenAllowed()
    {
        // SCARE's figures read 2 quizzed, 1 correct and 1 wrong, as the viewer text checked below
        // shows.
        Play p = WithListbox("hooks", "CARE\nCARES\nSCARE_2_1_1_0_0_2024-01-01 10:00__\n");
        p.Do("click Listboxes", "click LB_hooks", "click W_CARE");
        // Hooks are taken from the box's own words: SCARE gives CARE its front S, and CARES gives
        // its back S.
        Assert.Equal("S", p.Text("WordViewer/FrontHooks"));
        Assert.Equal("CARE", p.Text("WordViewer/Word"));
        Assert.Equal("S", p.Text("WordViewer/BackHooks"));

        p.Do("click Close", "click W_SCARE");
        Assert.Contains("Quizzed: 2 | Correct: 1 | Wrong: 1", p.Show());
        // The typed \n is a line break in the input, yet the saved line joins it with a space, so
        // the file keeps one line per word.
        p.Do("type WordViewer/Definition to frighten\\nsuddenly");
        Assert.Contains("SCARE_2_1_1_0_0_2024-01-01 10:00__to frighten suddenly", Lines(p, "/Listboxes/hooks.txt"));

        // Opened without editing (as a quiz's words are), the edit is undone and nothing saved.
        Word care = p.wc.activeListbox.FindWord("CARE");
        // false opens the viewer with editing not allowed.
        p.wc.DisplayWord(care, false);
        p.Do("type WordViewer/Definition nope");
        // The edit is reverted both on the Word and in the input field.
        Assert.Equal("", care.definition);
        Assert.Equal("", Program.Find("WordViewer/Definition").GetComponent<TMP_InputField>().text);
        Assert.Contains("CARE_0_0_0_0_0___", Lines(p, "/Listboxes/hooks.txt"));
    }

    [Fact]
    public void AddRedundancyTellsWhetherTheBoxHoldsEveryShownWord()
    {
        Play p = new Play("Small", Play.WORDS);
        p.Do("click DB_Small", "click AddFilter", "type Filter0/Input care", "click Search");

        // True: the box holds all three shown words, and the extra SCARE does not matter.
        Assert.True(p.wc.ListboxAddRedundancy(new Listbox("all", Words("SCARE", "ACRE", "RACE", "CARE"))));
        // False: ACRE is shown but missing from this box, whatever CARES adds.
        Assert.False(p.wc.ListboxAddRedundancy(new Listbox("some", Words("CARE", "RACE", "CARES"))));
    }

    [Fact]
    public void AListboxFileKeepsItsWordsAndTheBoxLinksOnlyItsOwnCopies()
    {
        // The box is saved to its own temporary folder, so no program is started for this test.
        string folder = Path.Combine(Path.GetTempPath(), "wordgame-tests", "lb-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // The definition itself contains an underscore, and the round trip must keep it whole.
        // Correct is the second figure, 2.
        List<Word> source = Words("CARE_3_2_1_4_5_2024-01-01 10:00_noun_to mind_or heed", "SCARE", "CARES");
        // A front hook set by hand on the source SCARE shows whether linking the box touches the
        // source words.
        source[1].front = "X";

        // Only CARE and SCARE go into the box, and CARES is left out.
        Listbox box = new Listbox("round", source.GetRange(0, 2));
        box.Save(folder);
        Listbox back = Listbox.Load(folder + "/round.txt");

        Assert.Equal("round", back.name);
        Assert.Equal(box.words.Select(w => w.SaveString()), back.words.Select(w => w.SaveString()));
        Assert.Equal("to mind_or heed", back.FindWord("CARE").definition);
        Assert.Equal(2, back.FindWord("CARE").correct);
        // Linked within the box: SCARE hooks CARE at the front; CARES is not in it.
        Assert.Equal("S", back.FindWord("CARE").front);
        Assert.Equal("", back.FindWord("CARE").back);
        // The box holds its own copies, so linking them left the source SCARE's X unchanged.
        Assert.NotSame(source[0], box.words[0]);
        Assert.Equal("X", source[1].front);
    }

    [Fact]
    public void CheckWordTakesTheDatabaseFirstAndClearingTheListboxGoesBackToIt()
    {
        Play p = new Play("Small", Play.WORDS);
        p.Do("click DB_Small");
        WordDB db = p.wc.activeDatabase;
        // XYZ exists only in this box, and JAZZ only in the Small database.
        Listbox box = new Listbox("odd", Words("XYZ", "CARE"));

        // Viewing a listbox leaves the database set in WordCrow, though no longer flagged active.
        p.wc.ViewListbox(box);
        Assert.Same(db, p.wc.activeDatabase);
        Assert.False(db.active);
        // While the database is still set, CheckWord looks there and not in the box, so XYZ is not
        // found.
        Assert.Null(p.wc.CheckWord("XYZ"));
        Assert.NotNull(p.wc.CheckWord("JAZZ"));
        // The array form is false as soon as one word fails.
        Assert.False(p.wc.CheckWord(new[] { "CARE", "XYZ" }));

        // SetActiveDB(-1) unsets the database and the listbox with it, so the next ViewListbox
        // leaves the box as the only source.
        p.wc.SetActiveDB(-1);
        Assert.Null(p.wc.activeListbox);
        p.wc.ViewListbox(box);
        // The word found is now the box's own object.
        Assert.Same(box.FindWord("XYZ"), p.wc.CheckWord("XYZ"));
        Assert.Null(p.wc.CheckWord("JAZZ"));
        // An empty entry does not make the play invalid.
        Assert.True(p.wc.CheckWord(new[] { "CARE", "", "XYZ" }));
        Assert.False(p.wc.CheckWord(new[] { "CARE", "JAZZ" }));

        // Clearing the listbox makes the set database active again.
        p.wc.SetActiveListbox(null);
        Assert.Null(p.wc.activeListbox);
        Assert.Same(db, p.wc.activeDatabase);
        Assert.True(db.active);
        Assert.NotNull(p.wc.CheckWord("JAZZ"));
    }

    [Fact]
    public void TheQuizWordsAreTheShownOnesElseTheListboxBeforeTheDatabase()
    {
        Play p = new Play("Small", Play.WORDS);
        p.Do("click DB_Small", "click AddFilter", "type Filter0/Input care", "click Search");
        Listbox box = new Listbox("two", Words("CARE", "XYZ"));
        p.wc.SetActiveListbox(box);

        // Shown words win over the box: the three search results are used, as the database's
        // objects rather than the box's CARE.
        Run(p, p.wc.UpdateActiveWordListCRT());
        Assert.Equal(3, p.wc.activeWordList.Count);
        Assert.Same(p.wc.activeDatabase.FindWord("CARE"), p.wc.activeWordList.Find(w => w.word == "CARE"));

        // Showing an empty list leaves nothing shown, so the box's list is used as it is.
        p.wc.dbManager.ShowWords(new List<Word>(), true);
        Run(p, p.wc.UpdateActiveWordListCRT());
        Assert.Equal(box.words, p.wc.activeWordList);

        p.wc.SetActiveListbox(null);
        Run(p, p.wc.UpdateActiveWordListCRT());
        // With neither shown words nor a box, the whole database is used: all 20 words of
        // Play.WORDS.
        Assert.Equal(20, p.wc.activeWordList.Count);
    }

    [Fact]
    public void ASearchWithAListboxOpenRunsOnItsWordsUntilADatabaseIsClicked()
    {
        Play p = WithListbox("two", "CARE\nXYZ\n");
        // The database is loaded before the box is opened, so the search runs on the box's two
        // words and finds only CARE.
        p.Do("click DB_Small", "click Listboxes", "click LB_two", "click AddFilter", "type Filter0/Input care", "click Search");
        Assert.Equal("1 word", p.Text("WordView/Count"));
        Assert.Same(p.wc.activeListbox.FindWord("CARE"), p.wc.dbManager.ActiveWordList()[0]);

        // Clicking the database again makes it the source, and the same search finds its three
        // anagrams.
        p.Do("click DB_Small", "click Search");
        Assert.Equal("3 words", p.Text("WordView/Count"));

        // The first database loaded with a listbox open becomes the source too.
        p = WithListbox("two", "CARE\nXYZ\n");
        // Here the database is loaded after the box is opened, and the search runs on the
        // database.
        p.Do("click Listboxes", "click LB_two", "click DB_Small", "click AddFilter", "type Filter0/Input care", "click Search");
        Assert.Equal("3 words", p.Text("WordView/Count"));
    }

    [Fact]
    public void EditsAndWordUpdatesGoToTheListboxFirst()
    {
        Play p = new Play("Small", Play.WORDS);
        p.Do("click DB_Small");
        WordDB db = p.wc.activeDatabase;
        Listbox box = new Listbox("b", Words("CARE", "RACE"));
        p.wc.ViewListbox(box);
        string boxFile = "/Listboxes/b.txt";

        // The database stays set, but the listbox is the word source.
        p.Do("click W_CARE", "type WordViewer/Definition heed");
        // The definition is saved to the box's file, not to the database.
        Assert.Contains("CARE_0_0_0_0_0___heed", Lines(p, boxFile));

        // The update replaces the figures of the box's CARE only and keeps the definition typed
        // before, while the database's CARE stays at zero.
        p.wc.UpdateWord(new Word("CARE_5_3_2_0_0_x__"), true);
        p.Do("wait 1");
        Assert.Equal(5, box.FindWord("CARE").quizzed);
        Assert.Equal(0, db.FindWord("CARE").quizzed);
        Assert.Contains("CARE_5_3_2_0_0_x__heed", Lines(p, boxFile));

        // A quiz on the database's words also updates the listbox's copy.
        db.FindWord("RACE").Answer(false, box);
        // Passing the box to Answer records the wrong answer on the box's RACE as well.
        Assert.Equal(1, box.FindWord("RACE").wrong);

        p.wc.SetActiveListbox(null);
        // With the listbox cleared, the update goes to the database and its words file, and the
        // box's CARE keeps its 5.
        p.wc.UpdateWord(new Word("CARE_7_3_4_0_0_y__"), true);
        p.Do("wait 1");
        Assert.Equal(7, db.FindWord("CARE").quizzed);
        Assert.Equal(5, box.FindWord("CARE").quizzed);
        Assert.Contains("CARE_7_3_4_0_0_y__", Lines(p, "/Databases/Small/words.txt"));
    }
}
