/*
 * Drives word search end to end through the Play harness. Each test loads a database built from
 * LINES, sets filter boxes by clicking command and operator choices and typing input, clicks
 * Search, and compares the word rows on the canvas against a list sorted the same ordinal way. The
 * helpers chain together: Search adds one box, fills it through Set, reads the rows through Shown
 * (which also checks the count label), then deletes the box. Each call therefore starts from no
 * boxes and always works on Filter0. Later tests cover the word judge, writing a database back to
 * its files, the pattern and letter utilities, and the filter save string.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SearchTests
{
    // Three words carry quiz figures; each length's order is the file order.
    const string LINES = "AA\nAB\nARE\nCARE_3_2_1_5_7_2024-01-02 10:00_noun_to feel concern\nCARES\nSCARE\n" +
        "RACE_1_1_0_2_3_2023-05-06 11:00_verb_a contest\nACRE\nRACES\nACRES\nCARS\nCAR\nARC\nSCAR\nEAR\nERA\nEARS\nQI\nZA\n" +
        "JAZZ_4_0_4_6_9_2024-03-03 09:00_music_a kind of music";

    /// <summary>
    /// Each word with its figures cut off, in file order. Tests filter this array with a predicate
    /// to build the expected rows.
    /// </summary>
    static readonly string[] ALL = LINES.Split('\n').Select(l => l.Split('_')[0]).ToArray();

    /// <summary>
    /// The command and operator numbers equal the Choice indices in their lists, so Choice23 is
    /// Rank and Choice4 is &gt;=.
    /// </summary>
    const int ANAGRAM = 0, SUBANAGRAM = 1, PATTERN = 2, CONTAINS = 3, FRONT = 4, BACK = 5, REMOVE_FRONT = 6,
        REMOVE_BACK = 7, LAST = 8, DEFINITION = 9, TAG = 10, LENGTH = 11, VALUE = 12, NUM_ANAGRAMS = 13, VOWELS = 14,
        CONSONANTS = 15, LIGHT = 16, HEAVY = 17, ORDER = 18, SEEN = 19, RIGHT = 20, WRONG = 21, SCORE = 22, RANK = 23;
    const int EQ = 0, LT = 1, LE = 2, GT = 3, GE = 4, RANGE = 5;
    const string VALID = "Yes, this play is valid!", INVALID = "Sorry, this play is invalid.";

    /// <summary>
    /// Clicks the Small entry so that every later search runs on the LINES words.
    /// </summary>
    static Play Loaded()
    {
        Play p = new Play("Small", LINES);
        p.Do("click DB_Small");
        return p;
    }

    // Sets box i by its buttons: command c, operator op (-1: left as is), input ("LEFT RIGHT" for a range).
    static void Set(Play p, int i, int c, int op, string input, bool not = false, bool or = false)
    {
        // Every path starts with a space so it can follow "click" or "type" directly.
        string b = " Filter" + i + "/";
        string[] lr = input.Split(' ');
        p.Do("click" + b + "CommandButton", "click Choice" + c);
        // A negative op clicks nothing, which text commands need because they show no operator
        // button.
        p.Do(op < 0 ? new string[0] : new[] { "click" + b + "OperatorButton", "click Choice" + op });
        // A range types its two halves into Left and Right; every other operator types the whole
        // input into Input.
        p.Do(op == RANGE ? new[] { "type" + b + "Left " + lr[0], "type" + b + "Right " + lr[1] } : new[] { "type" + b + "Input " + input });
        // A toggle that is not asked for is passed as an empty string.
        p.Do(not ? "click" + b + "NotButton" : "", or ? "click" + b + "OrButton" : "");
    }

    // The shown word rows, sorted, once the count text is seen to agree.
    static string Shown(Play p)
    {
        // Rows are found by their W_ name prefix and sorted ordinally, like Sorted, so the two
        // strings compare directly.
        string[] words = Scene.canvas.GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("W_"))
            .Select(t => t.name.Substring(2)).OrderBy(w => w, StringComparer.Ordinal).ToArray();
        // One row reads "1 word"; any other count, 0 included, reads "N words".
        Assert.Equal(words.Length + (words.Length == 1 ? " word" : " words"), p.Text("WordView/Count"));
        return string.Join(" ", words);
    }

    static string Sorted(params string[] words)
    {
        return string.Join(" ", words.OrderBy(w => w, StringComparer.Ordinal));
    }

    static string Field(string path)
    {
        return Program.Find(path).GetComponent<TMP_InputField>().text;
    }

    /// <summary>
    /// Using box index 0 holds only because no box exists when this is called. Deleting the box
    /// afterwards keeps that true for the next call.
    /// </summary>
    static string Search(Play p, int c, int op, string input, bool not = false)
    {
        p.Do("click AddFilter");
        Set(p, 0, c, op, input, not);
        p.Do("click Search");
        string shown = Shown(p);
        p.Do("click Filter0/DeleteButton");
        return shown;
    }

    static string Judge(Play p, string input)
    {
        // The verdict is read straight after the click, and the judge is closed so the next call
        // can type again.
        p.Do("type WordJudge/WordInput " + input, "click WordJudge/CheckButton");
        string verdict = p.Text("ResultScreen/Verdict");
        p.Do("click WordJudge/Close");
        return verdict;
    }

    [Fact]
    public void DatabasesLoadWithProgressAndOneIsActive()
    {
        Play p = new Play("Big", "CAT\nACT\nCATS", "Small", LINES);
        // Invoked directly so the progress status can be read before it clears; the next Show
        // lists no Progress entry.
        Program.Find("DB_Small").GetComponent<Button>().onClick.Invoke();
        Assert.Contains("Progress/Status: Reading words.txt (1 / 1)", p.Show());
        Assert.DoesNotContain("Progress/", p.Show());
        Func<string, string> mark = n => Program.Find("DB_" + n + "/Toggle").GetComponent<Image>().sprite.name;
        Assert.Equal(("Small", "ToggleOn", "Big (not loaded)", "ToggleOff"), (p.Text("DB_Small/Label"), mark("Small"), p.Text("DB_Big/Label"), mark("Big")));

        // A second load leaves Small active; a click on the loaded Big makes it active.
        p.Do("click DB_Big");
        Assert.Equal(("Big", "ToggleOn", "ToggleOff"), (p.Text("DB_Big/Label"), mark("Small"), mark("Big")));
        // Still Small's words, because the first click on Big loaded it without making it active.
        Assert.Equal("ACRE CARE RACE", Search(p, ANAGRAM, -1, "care"));
        p.Do("click DB_Big");
        Assert.Equal(("ToggleOff", "ToggleOn"), (mark("Small"), mark("Big")));
        // ACT and CAT are the anagrams of tac; CATS is one letter too long.
        Assert.Equal("ACT CAT", Search(p, ANAGRAM, -1, "tac"));
    }

    [Fact]
    public void FilterBoxesChooseCommandsOperatorsAndCheckTheirInput()
    {
        Play p = Loaded();
        p.Do("click AddFilter", "click Filter0/CommandButton");
        Assert.Contains("Choice23/Label: Rank", p.Show());
        p.Do("click Choice13", "click Filter0/OperatorButton");
        // Choosing Number Anagrams (13) opens an operator list with no Choice6, so only EQ to
        // RANGE are offered.
        Assert.DoesNotContain("Choice6", p.Show());
        p.Do("click Choice4");
        string shown = p.Show();
        Assert.Contains("CommandButton/Label: Number Anagrams", shown);
        Assert.Contains("OperatorButton/Label: >=", shown);
        Assert.DoesNotContain("ChoiceList", shown);

        // An empty field stops the search; a negative number is refused.
        p.Do("click Search");
        // Each refused input leaves the count label empty, showing that no search ran.
        Assert.Equal(("Input cannot be empty.", ""), (p.Text("Filter0/Warning"), p.Text("WordView/Count")));
        p.Do("type Filter0/Input -3", "click Search");
        Assert.Equal(("Input cannot be negative.", ""), (p.Text("Filter0/Warning"), p.Text("WordView/Count")));
        p.Do("type Filter0/Input -", "click Search");
        Assert.Equal(("Invalid range", ""), (p.Text("Filter0/Warning"), p.Text("WordView/Count")));
        p.Do("type Filter0/Input 4", "click Search");
        // The anagram count includes the word itself: ACRES, CARES, RACES and SCARE form a set of
        // four, while ACRE, CARE and RACE form only three.
        Assert.Equal("ACRES CARES RACES SCARE", Shown(p));

        // A reversed range is swapped and searched; a negative end is refused.
        Set(p, 0, LENGTH, RANGE, "5 3");
        p.Do("click Search");
        Assert.Equal(("3", "5"), (Field("Filter0/Left"), Field("Filter0/Right")));
        // LINES holds lengths 2 to 5, so 3 to 5 keeps every word except the two-letter ones.
        Assert.Equal(Sorted(ALL.Where(w => w.Length >= 3).ToArray()), Shown(p));
        p.Do("type Filter0/Right -5", "click Search");
        Assert.Equal("Input cannot be negative.", p.Text("Filter0/Warning"));
        p.Do("type Filter0/Right -", "click Search");
        Assert.Equal("Invalid range", p.Text("Filter0/Warning"));

        // A text command hides the operator; the anagram input is shown as its alphagram.
        Set(p, 0, ANAGRAM, -1, "race");
        Assert.DoesNotContain("Filter0/OperatorButton", p.Show());
        p.Do("click Search");
        Assert.Equal("ACER", Field("Filter0/Input"));
        Assert.Equal("ACRE CARE RACE", Shown(p));

        // NOT toggles; with the box deleted a search finds every word.
        p.Do("click Filter0/NotButton", "click Filter0/NotButton", "click Search");
        Assert.Equal("ACRE CARE RACE", Shown(p));
        p.Do("click Filter0/DeleteButton", "click Search");
        Assert.Equal(Sorted(ALL), Shown(p));
    }

    [Fact]
    public void EveryCommandReachesItsWords()
    {
        // Worked cases: car? takes one letter of any kind besides C, A and R, so CARS and SCAR
        // come in. As a subanagram it also reaches AA and ZA, but not QI, which needs two letters
        // outside C, A, R. FRONT s keeps CAR and CARE because SCAR and SCARE exist. VALUE 11 is QI
        // and ZA at 10 + 1. ORDER 1 keeps the first word of each length.
        Play p = Loaded();
        (int c, int op, string input, string words)[] cases =
        {
            (ANAGRAM, -1, "car?", "ACRE CARE CARS RACE SCAR"),
            (SUBANAGRAM, -1, "race", "ACRE ARC ARE CAR CARE EAR ERA RACE"),
            (SUBANAGRAM, -1, "car?", "AA AB ACRE ARC ARE CAR CARE CARS EAR ERA RACE SCAR ZA"),
            (PATTERN, -1, "?a*s", "CARES CARS EARS RACES"),
            (PATTERN, -1, "*c?r*", "CAR CARE CARES CARS SCAR SCARE"),
            (CONTAINS, -1, "zz", "JAZZ"),
            (FRONT, -1, "s", "CAR CARE"),
            (BACK, -1, "e", "CAR SCAR"),
            (REMOVE_FRONT, -1, "x", "CARE SCAR SCARE"),
            (REMOVE_BACK, -1, "x", "ACRES CARE CARES CARS EARS RACES SCARE"),
            (LAST, -1, "2024", "CARE JAZZ"),
            (DEFINITION, -1, "music", "JAZZ"),
            (TAG, -1, "verb", "RACE"),
            (LENGTH, EQ, "2", "AA AB QI ZA"),
            (VALUE, EQ, "11", "QI ZA"),
            (NUM_ANAGRAMS, EQ, "4", "ACRES CARES RACES SCARE"),
            (VOWELS, LT, "2", "AB ARC CAR CARS JAZZ QI SCAR ZA"),
            (CONSONANTS, EQ, "3", "ACRES CARES CARS JAZZ RACES SCAR SCARE"),
            (LIGHT, EQ, "0", "AA JAZZ QI ZA"),
            (HEAVY, GE, "1", "JAZZ QI ZA"),
            (ORDER, EQ, "1", "AA ARE CARE CARES"),
            (SEEN, GT, "3", "JAZZ"),
            (RIGHT, EQ, "2", "CARE"),
            (WRONG, GE, "1", "CARE JAZZ"),
            (SCORE, RANGE, "2 5", "CARE RACE"),
            (RANK, GT, "5", "CARE JAZZ"),
        };
        foreach (var k in cases)
        {
            // On failure the message names the case and the rows actually listed.
            Assert.True(k.words == Search(p, k.c, k.op, k.input), k + ": " + Shown(p));
        }

        // A negative figure fails a number filter, whatever the operator.
        p = new Play("Neg", "CARE_1_1_0_-2_1_2024_noun_x\nRACE_1_1_0_3_1_2024_verb_y");
        p.Do("click DB_Neg");
        // CARE's score of -2 is below 5, yet only RACE is listed.
        Assert.Equal("RACE", Search(p, SCORE, LT, "5"));
    }

    [Fact]
    public void OperatorsNotAndTheLengthPruningKeepTheRightWords()
    {
        // Each expectation is ALL run through the predicate, so NOT must give the exact
        // complement. With only lengths 2 to 5 present, NOT 3 to 4 leaves lengths 2 and 5.
        Play p = Loaded();
        (int c, int op, string input, bool not, Func<string, bool> keep)[] cases =
        {
            (LENGTH, LT, "3", false, w => w.Length < 3),
            (LENGTH, LE, "2", false, w => w.Length <= 2),
            (LENGTH, GT, "4", false, w => w.Length > 4),
            (LENGTH, GE, "5", false, w => w.Length >= 5),
            (LENGTH, RANGE, "3 4", false, w => w.Length == 3 || w.Length == 4),
            (LENGTH, EQ, "2", true, w => w.Length != 2),
            (LENGTH, LT, "5", true, w => w.Length >= 5),
            (LENGTH, LE, "2", true, w => w.Length > 2),
            (LENGTH, GT, "3", true, w => w.Length <= 3),
            (LENGTH, GE, "3", true, w => w.Length < 3),
            (LENGTH, RANGE, "3 4", true, w => w.Length == 2 || w.Length == 5),
            (VOWELS, RANGE, "2 2", false, w => w.Count(ch => "AEIOU".IndexOf(ch) >= 0) == 2),
            (SUBANAGRAM, -1, "race", true, w => !"ACRE ARC ARE CAR CARE EAR ERA RACE".Split(' ').Contains(w)),
            (ANAGRAM, -1, "car?", true, w => !"ACRE CARE CARS RACE SCAR".Split(' ').Contains(w)),
        };
        foreach (var k in cases)
        {
            Assert.True(Sorted(ALL.Where(k.keep).ToArray()) == Search(p, k.c, k.op, k.input, k.not),
                k + ": " + Shown(p));
        }
    }

    [Fact]
    public void BoxesAreAndedInAGroupAndGroupsOred()
    {
        Play p = Loaded();
        // Three boxes, Filter0 to Filter2.
        p.Do("click AddFilter", "click AddFilter", "click AddFilter");
        Set(p, 0, LENGTH, EQ, "2");
        Set(p, 1, CONTAINS, -1, "a", true);
        Set(p, 2, ANAGRAM, -1, "care", false, true);
        p.Do("click Search");
        // Filter0 and Filter1 form one group: two-letter words without A leave only QI. OR on
        // Filter2 starts a second group, the anagrams of care, and the two groups' words are
        // joined.
        Assert.Equal("ACRE CARE QI RACE", Shown(p));

        // Each group prunes its own lengths: to 2, or to 2 and up.
        p.Do("click Filter2/DeleteButton", "click Filter1/DeleteButton", "click AddFilter");
        // After the two deletes the new box is Filter1; OR puts it in its own group.
        Set(p, 1, PATTERN, -1, "*zz", false, true);
        p.Do("click Search");
        // The two-letter words, plus JAZZ as the only word ending in ZZ.
        Assert.Equal("AA AB JAZZ QI ZA", Shown(p));
    }

    [Fact]
    public void WordJudgeJudgesAgainstTheActiveSourceAndFades()
    {
        Play p = Loaded();
        // The typed text holds a backslash and n between the two words; the result shows them
        // uppercased on two lines.
        p.Do("click Nest", "click OpenWordJudge", "type WordJudge/WordInput care\\nrace");
        Program.Find("WordJudge/CheckButton").GetComponent<Button>().onClick.Invoke();
        // Stepping one frame after a direct invoke catches the fade part way through.
        Program.Frames(1);
        GUIObject result = Program.Find("WordJudge/ResultScreen").GetComponent<GUIObject>();
        Assert.InRange(result.texts[1].color.a, 0.01f, 0.99f);
        Assert.False(result.buttons[0].gameObject.activeSelf);
        Program.Frames(60);
        Assert.Equal(("CARE\nRACE", VALID, 1f), (result.texts[0].text, result.texts[1].text, result.texts[1].color.a));
        // After 60 more frames the fade is complete: full alpha, a green image and the close
        // button shown.
        Assert.True(result.images[0].color == Color.green && result.buttons[0].gameObject.activeSelf);

        Program.Find("WordJudge/Close").GetComponent<Button>().onClick.Invoke();
        Program.Frames(1);
        // Closing fades out the same way before the screen is deactivated.
        Assert.InRange(result.texts[1].color.a, 0.01f, 0.99f);
        Program.Frames(60);
        Assert.False(result.gameObject.activeSelf);

        // One bad word among several makes the whole play invalid, and JAZ is not in the list.
        Assert.Equal((INVALID, VALID, INVALID), (Judge(p, "CARE\\nRACX"), Judge(p, "jazz"), Judge(p, "JAZ")));

        // With no database loaded, an opened listbox is the word source.
        p = new Play();
        File.WriteAllText(p.data + WordCrow.LISTBOXES_FOLDER + "Box.txt", "CARE\nRACE");
        // The file is written first, so the restarted program finds it in the listbox folder.
        p.Restart();
        p.Do("click Nest", "click OpenListboxes", "click LB_Box");
        Assert.Equal("CARE RACE", Shown(p));
        p.Do("click Nest", "click OpenWordJudge");
        // ACRE is in LINES but not in the listbox, so it is refused.
        Assert.Equal((VALID, INVALID), (Judge(p, "race"), Judge(p, "ACRE")));
    }

    [Fact]
    public void SaveDBWritesEachFileBackAndARestartReadsTheSame()
    {
        Play p = new Play("Small", LINES);
        string folder = p.data + WordCrow.DATABASES_FOLDER + "Small/";
        // Written before the click, so the load reads it as a second word file of Small.
        File.WriteAllText(folder + "more.txt", "zax\n");
        p.Do("click DB_Small");
        Search(p, ANAGRAM, -1, "care");
        p.Do("click W_CARE");
        string figures = p.Text("Figures/Numbers");
        p.Do("type WordViewer/Definition to mind");

        // No save button is clicked: editing the definition is enough for both files to be
        // written. ZAX comes back uppercased, with zero figures and empty date, tag and
        // definition.
        Assert.Equal(new[] { "ZAX_0_0_0_0_0___" }, File.ReadAllLines(folder + "more.txt"));
        Assert.Contains("CARE_3_2_1_5_7_2024-01-02 10:00_noun_to mind", File.ReadAllLines(folder + "words.txt"));

        p.Restart();
        p.Do("click DB_Small");
        Assert.Equal("CARE", Search(p, DEFINITION, -1, "to mind"));
        p.Do("click W_CARE");
        // The quiz figures read the same after the restart as before it.
        Assert.Equal(figures, p.Text("Figures/Numbers"));
        Assert.Equal("CARE JAZZ", Search(p, WRONG, GE, "1"));
        // ZAX is worth 10 + 1 + 8 = 19, so the extra file's word survived the restart.
        Assert.Equal("ZAX", Search(p, VALUE, EQ, "19"));
    }

    [Fact]
    public void UtilityPatternAndLetterRules()
    {
        SearchFilter f = new SearchFilter();
        (string pattern, int least, string yes, string no)[] cases =
        {
            ("CAR", 3, "CAR", "CARE"),
            ("A*A", 2, "AA ABBA", "A ABAB"),
            ("*A?E*", 3, "ACE CAPER", "AE CAR"),
            ("A**B?", 3, "ABC AXBY", "ABXC"),
        };
        foreach (var k in cases)
        {
            f.input = k.pattern;
            // The least length counts each letter and each ?, and each * as nothing, so A**B?
            // needs A, B and one more letter: 3.
            Assert.Equal(k.least, Utility.PreparePatternMatch(f));
            foreach (string w in (k.yes + " " + k.no).Split(' '))
            {
                // A*A needs A at both ends, so ABAB fails. A**B? needs exactly one letter after B,
                // so ABXC fails.
                Assert.True(k.yes.Split(' ').Contains(w) == Utility.PatternMatch(f, w), k.pattern + " " + w);
            }
        }

        Assert.True(Utility.Contains("BANANA", "NAN"));
        Assert.False(Utility.Contains("BANANA", "NNN"));
        // All seven letters of RETAINS are one-point tiles, giving 7.
        Assert.Equal(("AEINRST", 7), (Utility.Alphagram("RETAINS"), Utility.EnglishScrabbleWordValue(new Word("RETAINS"))));
        // B C D G L M N P R S T are light (1 to 3 points); F H J K Q V W X Y Z are heavy.
        const string AZ = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // Only AEIOU count as vowels, so Y counts as a consonant: 5 + 21 = 26, and light 11 +
        // heavy 10 = 21.
        Assert.Equal((87, 5, 21, 11, 10), (Utility.EnglishScrabbleWordValue(new Word(AZ)), Utility.NumberOfVowels(AZ),
            Utility.NumberOfConsonants(AZ), Utility.NumberOfLightConsonants(AZ), Utility.NumberOfHeavyConsonants(AZ)));
    }

    [Fact]
    public void SearchFilterSaveStringRoundTrips()
    {
        SearchFilter f = new SearchFilter("2_0_True_False_A?*S_0_0");
        // Fields run command, operator, NOT, AND, input and two numbers; command 2 is Pattern.
        Assert.Equal((SearchFilterCommand.Pattern, true, false, "A?*S", false), (f.command, f.not, f.and, f.input, f.useNumber));
        Assert.Equal("2_0_True_False_A?*S_0_0", f.SaveString());
        f = new SearchFilter("22_5_False_True__3_9");
        // The empty input sits between two underscores. Command 22 is Score and operator 5 is
        // Range. useNumber is not in the string, yet it comes out true here and false for Pattern.
        Assert.Equal((SearchFilterOperator.Range, 3, 9, true), (f.opcode, f.firstNumber, f.secondNumber, f.useNumber));
        Assert.Equal("22_5_False_True__3_9", f.SaveString());
    }
}
