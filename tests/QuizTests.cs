/*
 * Drives whole quizzes through the program and asserts on what they show and save. Most tests
 * start a Play with one database called Db and load it with a click. They then build a quiz,
 * either with QuickQuiz or with a changed quick-quiz profile, and answer by keys and buttons. The
 * helpers read back the rack tiles, the history bars and the quizzed, correct and wrong figures
 * written to word files. The last test uses Quiz alone, without the program, to check how its
 * question pool is drawn from and refilled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuizTests
{
    // One alphagram, ACER, with three anagrams: every question of a quiz over it is known.
    const string ACER = "CARE\nRACE\nACRE";

    /// <summary>
    /// The database is named Db, so its button is DB_Db and its file is Databases/Db/words.txt.
    /// </summary>
    static Play Start(string words)
    {
        Play p = new Play("Db", words);
        p.Do("click DB_Db");
        return p;
    }

    static QuizSettingsProfile Profile(Play p, int questions)
    {
        // Starts from the quick-quiz settings and changes only the question count. Tests change
        // other fields of the returned profile before Run.
        QuizSettingsProfile prof = p.wc.quizSettings.QuickQuiz();
        prof.numQuestions = questions;
        return prof;
    }

    static void Run(Play p, QuizSettingsProfile prof)
    {
        // The wait lets the quiz finish generating before the test reads the quizzer.
        p.wc.GenerateQuiz(prof);
        p.Do("wait 1");
    }

    /// <summary>
    /// Types the letters; a full word is then judged, and its result shown for two seconds.
    /// </summary>
    static void Type(Play p, string letters)
    {
        foreach (char c in letters)
        {
            p.Do("key " + c);
        }
        p.Do("wait 2");
    }

    static bool Shown(string path)
    {
        // Program.Find throws ArgumentException when nothing is at the path, and this helper reads
        // that as not shown.
        try
        {
            Program.Find(path);
            return true;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    static List<DragTile> Rack(WordCrow wc)
    {
        // Only children whose names start with DragTile count as rack tiles, and any other
        // DragTile under the quizzer is left out.
        return wc.quizzer.GetComponentsInChildren<DragTile>().Where(t => t.name.StartsWith("DragTile")).ToList();
    }

    /// <summary>
    /// The rack's letters in order: the question's alphagram.
    /// </summary>
    static string Letters(WordCrow wc)
    {
        // Sorting undoes any shuffle, so a rack of CARE reads ACER however the tiles lie.
        return string.Concat(Rack(wc).Select(t => t.letter).OrderBy(c => c));
    }

    /// <summary>
    /// The history bars shown, newest first.
    /// </summary>
    static List<GUIObject> History(Play p)
    {
        // Each history bar is a clone of the history prefab under the quizzer.
        return p.wc.quizzer.GetComponentsInChildren<GUIObject>().Where(g => g.name == "HistoryBar(Clone)").ToList();
    }

    /// <summary>
    /// quizzed_correct_wrong of the word's line in a word file.
    /// </summary>
    static string Figures(string file, string word)
    {
        // The word and an underscore are matched together, so looking up CARE never picks the
        // CARES line.
        string line = File.ReadAllLines(file).First(l => l.StartsWith(word + "_"));
        // Keeps the three fields after the word: CARE_1_1_0_0_0___ gives 1_1_0.
        return string.Join("_", line.Split('_').Skip(1).Take(3));
    }

    [Fact]
    public void QuickQuizAsksTheShownWordsTheListboxOrTheWholeDatabase()
    {
        Play p = Start(ACER);
        // Three words of one alphagram make one question.
        p.Do("click QuickQuiz");
        Assert.Equal("1/1", p.Text("QuestionNumber/Text"));
        Assert.Equal("Anagrams: 0 / 3", p.Text("NumAnagrams/Text"));
        // The rack is read unsorted here, so its first layout is in alphagram order.
        Assert.Equal("ACER", string.Concat(Rack(p.wc).Select(t => t.letter)));

        p = Start(Play.WORDS);
        // Filtering on qi shows only QI, typing a name saves it as a box, and clicking LB_Box
        // opens that box as the source.
        p.Do("click AddFilter", "type Filter0/Input qi", "click Search", "click Listboxes", "type NameInput Box", "click LB_Box");
        // The listener is invoked directly so that the generation frames can be watched one step
        // at a time.
        Program.Find("QuickQuiz").GetComponent<GUIObject>().buttons[0].onClick.Invoke();
        Program.Frames(2);
        // Two frames in, the progress panel is up. After sixty it is gone and the first question
        // is shown.
        Assert.Equal("Generating Quiz...", p.Text("Progress/Title"));
        Program.Frames(60);
        Assert.False(Shown("Progress/Title"));
        Assert.Equal("1/1", p.Text("QuestionNumber/Text"));
        Type(p, "QI");
        Assert.Equal("Quiz Complete!", p.Text("QuizHeader"));
        // QI's figures go to the listbox file, as the box was the quiz's source.
        Assert.Equal("1_1_0", Figures(p.data + "/Listboxes/Box.txt", "QI"));

        // With no source at all the empty quiz has nothing to save.
        new Play().Do("click QuickQuiz");
    }

    [Fact]
    public void AQuizAsksAsManyAlphagramsAsItsQuestions()
    {
        // 120 anagrams of ABCDE and QI: drawing words until two questions are made reaches QI.
        IEnumerable<string> words = new string[] { "" };
        for (int i = 0; i < 5; i++)
        {
            words = words.SelectMany(w => "ABCDE".Where(c => !w.Contains(c)).Select(c => w + c));
        }
        Play p = Start(string.Join("\n", words) + "\nQI");
        Run(p, Profile(p, 2));
        // ABCDE and QI make the two questions, so the count reads 1/2.
        Assert.Equal("1/2", p.Text("QuestionNumber/Text"));
    }

    [Fact]
    public void KeysHintsMarksAndSkipsAnswerTheQuestion()
    {
        Play p = Start(ACER);
        // No key answers while the history of words is up.
        p.Do("click QuickQuiz", "click HistoryButton", "key C", "key A", "key R", "key E", "wait 2", "click Resume");
        Assert.Equal("Anagrams: 0 / 3", p.Text("NumAnagrams/Text"));
        // Keys add letters to the answer area, and Backspace removes the last one.
        p.Do("key C", "key A", "key R");
        Assert.Equal("CAR", p.Text("AnswerArea/Text"));
        p.Do("key Backspace");
        Assert.Equal("CA", p.Text("AnswerArea/Text"));
        // CA plus RE makes CARE, which is judged correct: one of three is found and CARE is the
        // only history bar.
        Type(p, "RE");
        Assert.Equal("Anagrams: 1 / 3", p.Text("NumAnagrams/Text"));
        Assert.Equal("CARE", History(p).Single().texts[0].text);

        // The hint follows the remaining word that matches most typed letters in place.
        p.Do("key A", "key C", "click HintButton");
        // With AC typed, ACRE matches both letters in place while CARE and RACE match neither, so
        // the hint adds ACRE's third letter, R.
        Assert.Equal("ACR", p.Text("AnswerArea/Text"));
        // Recall empties the answer and deselects every tile.
        p.Do("click RecallButton");
        Assert.Equal("", p.Text("AnswerArea/Text"));
        Assert.DoesNotContain(Rack(p.wc), t => t.selected);

        // The typed R stays selected through four shuffles. Each tile keeps its letter and shows
        // that letter's value.
        p.Do("key R");
        for (int i = 0; i < 4; i++)
        {
            p.Do("click ShuffleButton");
            Assert.Equal("ACER", Letters(p.wc));
            Assert.All(Rack(p.wc), t => Assert.Equal(Utility.LetterValue(t.letter[0]).ToString(), t.numberText.text));
        }
        Assert.Equal("R", Rack(p.wc).Single(t => t.selected).letter);

        // CorrectButton credits RACE here, with RA typed, and the history lists the newest word
        // first.
        p.Do("key A", "click CorrectButton", "wait 2");
        Assert.Equal("Anagrams: 2 / 3", p.Text("NumAnagrams/Text"));
        Assert.Equal(new string[] { "RACE", "CARE" }, History(p).Select(g => g.texts[0].text));
        // Skipping ends the question with ACRE unanswered.
        p.Do("click SkipButton", "wait 2");
        // Two of three full credits: the question is wrong.
        Assert.Equal("1", p.Text("QuizComplete/Wrong"));
        Assert.Equal("1", p.Text("QuizComplete/Skips"));
        // ACRE was asked but neither right nor wrong: 1 quizzed, 0 correct, 0 wrong.
        Word acre = p.wc.activeDatabase.FindWord("ACRE");
        Assert.Equal(new int[] { 1, 0, 0 }, new int[] { acre.quizzed, acre.correct, acre.wrong });
    }

    [Fact]
    public void SingleRowLaysTheRackInOneRowInsteadOfTheColumnsForItsLength()
    {
        // CANTER's six tiles lie in columns of three on two rows, and single row puts all six on
        // one row.
        Play p = Start("CANTER");
        p.Do("click QuickQuiz");
        Assert.Equal(3, Rack(p.wc).Select(t => t.rect.anchoredPosition.x).Distinct().Count());
        Assert.Equal(2, Rack(p.wc).Select(t => t.rect.anchoredPosition.y).Distinct().Count());
        p.Do("click SingleRowButton");
        Assert.Equal(6, Rack(p.wc).Select(t => t.rect.anchoredPosition.x).Distinct().Count());
        Assert.Single(Rack(p.wc).Select(t => t.rect.anchoredPosition.y).Distinct());

        Quizzer q = p.wc.quizzer;
        // The column count grows with the rack length, from 4 for up to 8 tiles, to 5 for 9, and 6
        // for 16 or 18.
        Assert.Equal(new int[] { 4, 4, 5, 6, 6 }, new int[] { q.CalculateColumns(4), q.CalculateColumns(8), q.CalculateColumns(9), q.CalculateColumns(16), q.CalculateColumns(18) });
    }

    [Fact]
    public void ResultsRightAfterWrongUncreditedAndDuplicate()
    {
        Play p = Start(ACER);
        // Allows two wrong answers per answer, one hint per answer and one hint per quiz.
        QuizSettingsProfile prof = Profile(p, 1);
        prof.wrongPerAns = 2;
        prof.hintPerAns = 1;
        prof.hintPerQuiz = 1;
        Run(p, prof);
        // CARE is correct, the second CARE is a duplicate, ACER is a wrong try, and RACE is still
        // correct after it.
        Type(p, "CARE");
        // A duplicate is no wrong answer: with one wrong after it, RACE is still open to answer.
        Type(p, "CARE");
        Type(p, "ACER");
        Type(p, "RACE");
        // The quiz's one hint is used, so the hint button is hidden at once.
        p.Do("click HintButton");
        Assert.False(Shown("Quizzer/HintButton"));
        // CRE completes ACRE after the hinted letter, yet ACRE is marked X and written as wrong.
        Type(p, "CRE");

        Assert.Equal("O\nO\nX", p.Text("ResultColumn/ResultColumn"));
        Assert.Equal("1", p.Text("QuizComplete/Wrong"));
        Assert.Equal("1", p.Text("QuizComplete/Hints"));
        string file = p.data + "/Databases/Db/words.txt";
        Assert.Equal(new string[] { "1_1_0", "1_1_0", "1_0_1" }, new string[] { Figures(file, "CARE"), Figures(file, "RACE"), Figures(file, "ACRE") });
        // History reads newest first: ACRE wrong, then RACE and CARE correct.
        Assert.Equal(new string[] { "WrongIcon", "CorrectIcon", "CorrectIcon" },
            History(p).Select(g => g.images[1].sprite.name));
    }

    [Theory]
    [InlineData(true, "1", "0")]
    [InlineData(false, "0", "1")]
    public void AllowWrongPassesAQuestionAtTwoThirdsOfTheCredit(bool allowWrong, string correct, string wrong)
    {
        Play p = Start(ACER);
        QuizSettingsProfile prof = Profile(p, 1);
        prof.allowWrong = allowWrong;
        Run(p, prof);
        // 1 + a half after a wrong try + 1: 2.5 of 3.
        Type(p, "CARE");
        Type(p, "ACER");
        Type(p, "RACE");
        Type(p, "ACRE");
        // 2.5 of 3 is over two thirds, so with allowWrong the question counts correct. Without it,
        // the wrong try makes the question wrong.
        Assert.Equal(correct, p.Text("QuizComplete/Correct"));
        Assert.Equal(wrong, p.Text("QuizComplete/Wrong"));
    }

    [Theory]
    [InlineData("all", "Quiz Complete!")]
    [InlineData("back", "Quiz has been terminated")]
    [InlineData("wrong", "Oops, Quiz Over. Too Many Wrong Answers...")]
    [InlineData("time", "Oops, Quiz Over. Ran Outta Time...")]
    public void TheQuizEndsOnTheCompleteScreen(string how, string header)
    {
        // All five words drawn make three questions.
        Play p = Start(ACER + "\nQI\nZA");
        // Five questions are asked for but only three alphagrams exist. wrongPerQuiz is 1, and
        // totalTime is set only for the timed case.
        QuizSettingsProfile prof = Profile(p, 5);
        prof.wrongPerQuiz = 1;
        prof.totalTime = how == "time" ? 1 : 0;
        Run(p, prof);
        switch (how)
        {
            case "all":
                // Question order is random, so each question is answered by a whole-question
                // button. The counts are then fixed at 2 wrong and 1 correct, and the word column
                // lists all five words.
                p.Do("click WrongAllButton", "wait 8", "click WrongAllButton", "wait 8", "click CorrectAllButton", "wait 8");
                Assert.Equal("2", p.Text("QuizComplete/Wrong"));
                Assert.Equal("1", p.Text("QuizComplete/Correct"));
                Assert.Equal(5, p.Text("WordColumn/WordColumn").Split('\n').Length);
                break;
            case "back":
                // Back on the quizzer ends the quiz early.
                p.Do("click BackButton");
                break;
            case "wrong":
                // The alphagram is no word of these: two wrongs, then the next question is lost.
                string rack = Letters(p.wc);
                Type(p, rack);
                Type(p, rack);
                p.Do("click SkipAllButton", "wait 8");
                Assert.Equal(rack == "ACER" ? "3" : "1", p.Text("QuizComplete/Skips"));
                break;
            case "time":
                // totalTime 1 ends the quiz at about sixty seconds, as the time shown between 59
                // and 61 confirms.
                p.Do("wait 61");
                Assert.InRange(float.Parse(p.Text("QuizComplete/Time")), 59, 61);
                break;
        }
        Assert.Equal(header, p.Text("QuizHeader"));
    }

    [Fact]
    public void RemarksFlipTheTalliesAndSaveWritesThem()
    {
        Play p = Start(ACER);
        Run(p, Profile(p, 1));
        Type(p, "CARE");
        // CARE is typed correct. With RA typed, WrongButton makes RACE wrong, and the skip leaves
        // ACRE unanswered.
        p.Do("key R", "key A", "click WrongButton", "wait 2", "click SkipButton", "wait 2");
        Assert.Equal("O\nX\n-", p.Text("ResultColumn/ResultColumn"));
        string file = p.data + "/Databases/Db/words.txt";
        Assert.Equal(new string[] { "1_1_0", "1_0_1", "1_0_0" }, new string[] { Figures(file, "CARE"), Figures(file, "RACE"), Figures(file, "ACRE") });

        // A row's height is 20, from the top of the 400 high view.
        p.Do("click Quizzer/WordView 0 390");
        // y 390 falls in the first row, CARE's. 370 and 350 fall in the second and third rows.
        Assert.Equal("CARE", p.Text("wordRemark"));
        // Each remark flips one result: CARE to wrong, RACE to skipped and ACRE to correct.
        p.Do("click wrongRemark", "click Quizzer/WordView 0 370", "click skipRemark", "click Quizzer/WordView 0 350", "click correctRemark");
        Assert.Equal("X\n-\nO", p.Text("ResultColumn/ResultColumn"));
        Assert.Equal("O", p.Text("resultRemark"));
        // validateRemarks writes the flipped figures to the file and marks RACE as skipped.
        p.Do("click validateRemarks");
        Assert.Equal(new string[] { "1_0_1", "1_0_0", "1_1_0" }, new string[] { Figures(file, "CARE"), Figures(file, "RACE"), Figures(file, "ACRE") });
        Assert.True(p.wc.activeDatabase.FindWord("RACE").skipped);
    }

    [Fact]
    public void RepeatRegenerateViewWordsAndBack()
    {
        // Each word is its own alphagram, so the rack spells it.
        Play p = Start("AB\nEH\nOX");
        Run(p, Profile(p, 2));
        // Each word has one tile order, so typing the rack's letters answers the question.
        Type(p, Letters(p.wc));
        // Repeat restarts the same quiz at question 1 of 2.
        p.Do("click BackButton", "click Repeat");
        Assert.False(Shown("QuizHeader"));
        Assert.Equal("1/2", p.Text("QuestionNumber/Text"));

        // The first quiz took two of the three words: Remaining asks the last, Refresh all again.
        p.Do("click BackButton", "click Regenerate", "click RegenPrompt/Cancel");
        Assert.False(Shown("RegenPrompt"));
        // Remaining asks the one word the first quiz left out. Refresh then builds a quiz of two
        // again.
        p.Do("click Regenerate", "click Remaining", "wait 1");
        Assert.Equal("1/1", p.Text("QuestionNumber/Text"));
        p.Do("click BackButton", "click Regenerate", "click Refresh", "wait 1");
        Assert.Equal("1/2", p.Text("QuestionNumber/Text"));

        string word = Letters(p.wc);
        Type(p, word);
        p.Do("click BackButton", "click ViewWords");
        // Only one question was answered, so View Words lists that single word in the manager.
        Assert.Equal("1 word", p.Text("DBManager/WordView/Count"));
        Assert.True(Shown("DBManager/W_" + word));
        // Resume returns from the word view. Back on the complete screen closes the quizzer into
        // the manager, with no Resume button left.
        p.Do("click Resume", "click QuizComplete/Back");
        Assert.False(Shown("Quizzer"));
        Assert.True(Shown("LayerFocusedApp/DBManager"));
        Assert.False(Shown("DBManager/Resume"));
    }

    [Fact]
    public void PauseScreenSettingsDressTheTilesAndAreReadAtTheNextStart()
    {
        Play p = Start("QI");
        // Picks the first tile design, makes the tile blue and the letters yellow by zeroing
        // single channels, then types 9 and a minus into hangtime.
        p.Do("click QuickQuiz", "click SettingsButton", "click TileDesignView/TileDesignPrefab(Clone)",
            "type TileColor/R 0", "type TileColor/G 0", "type LetterColor/B 0", "type HangtimeSetting/Input 9", "type HangtimeSetting/Input -");
        Assert.Equal("5", p.Text("HangtimeSetting/Input/Text"));
        DragTile tile = Rack(p.wc)[0];
        Assert.Equal("Classic", tile.image.sprite.name);
        Assert.True(tile.image.color == new Color(0, 0, 1));
        Assert.True(tile.letterText.color == new Color(1, 1, 0));
        p.Do("click PauseBack");
        Assert.False(Shown("PauseScreen"));
        // Leaving the pause screen writes four lines: the design, the tile color, the letter color
        // and the hangtime, each color as its channels joined by underscores.
        Assert.Equal(new string[] { "Classic", "0_0_1", "1_1_0", "5" }, File.ReadAllLines(p.data + "/Settings/QuizzerSettings.txt"));

        p.Restart();
        WordCrow wc = p.wc;
        Program.Run("click DB_Db");
        // The quiz is started on WordCrow directly instead of by its button.
        wc.QuickQuiz();
        p.Do("wait 1", "click SettingsButton");
        tile = Rack(wc)[0];
        Assert.Equal("Classic", tile.image.sprite.name);
        Assert.True(tile.image.color == new Color(0, 0, 1));
        Assert.Equal("0", Program.Find("TileColor").GetComponent<ColorPicker>().G.text);
        Assert.Equal("0", Program.Find("LetterColor").GetComponent<ColorPicker>().B.text);
        Assert.Equal("5", p.Text("HangtimeSetting/Input/Text"));

        // A line that fails to read closes the file and shows the lines read before it.
        string file = p.data + "/Settings/QuizzerSettings.txt";
        // The fourth line is no number, so hangtime shows 1 while the colors read before it still
        // apply.
        File.WriteAllLines(file, new string[] { "Classic", "0_0_1", "1_1_0", "slow" });
        p.Restart();
        Program.Run("click DB_Db");
        p.wc.QuickQuiz();
        p.Do("wait 1", "click SettingsButton");
        Assert.Equal("0", Program.Find("TileColor").GetComponent<ColorPicker>().G.text);
        Assert.Equal("1", p.Text("HangtimeSetting/Input/Text"));
        // Opening the file with no sharing succeeds only if the program closed it after the failed
        // read.
        File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
    }

    [Fact]
    public void TilesHiddenAfterALongerWordTakeNoKeyAndNoShuffle()
    {
        Play p = Start("SCARE\nARE");
        p.Do("click AddFilter", "type Filter0/Input scare", "click Search", "click QuickQuiz");
        Type(p, "SCARE");
        // A quiz on SCARE, then one on ARE, leaves two tiles hidden from the longer rack. The
        // second R finds no shown tile, so the answer stays R.
        p.Do("click QuizComplete/Back", "type Filter0/Input are", "click Search", "click QuickQuiz", "click RecallButton", "key R", "key R");
        Assert.Equal("R", p.Text("AnswerArea/Text"));
        p.Do("click RecallButton");
        for (int i = 0; i < 4; i++)
        {
            p.Do("click ShuffleButton");
            // Shuffling keeps to the three shown tiles, so the sorted letters stay AER.
            Assert.Equal("AER", Letters(p.wc));
        }
    }

    [Fact]
    public void RandomQuestionRunsDryAndPrepareRefillsIt()
    {
        // Quiz is used here without the program: two alphagrams are added and then prepared.
        Quiz quiz = new Quiz();
        quiz.AddQuestion(new Alphagram("AB"));
        quiz.AddQuestion(new Alphagram("IQ"));
        quiz.Prepare();
        // A draw with false leaves its question in the pool, so the two draws with true still give
        // both questions.
        Assert.NotNull(quiz.RandomQuestion(false));
        Question a = quiz.RandomQuestion(true);
        Question b = quiz.RandomQuestion(true);
        Assert.NotSame(a, b);
        // Once both are taken a draw returns null, yet numQuestions still counts two, and Prepare
        // refills the pool.
        Assert.Null(quiz.RandomQuestion(true));
        Assert.Equal(2, quiz.numQuestions);
        quiz.Prepare();
        Assert.NotNull(quiz.RandomQuestion(true));
    }
}
