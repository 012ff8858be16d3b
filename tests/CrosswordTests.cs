/*
 * Tests drive the crossword app through the Play harness, which runs scripted "click", "type" and
 * "key" commands, and then read the resulting GUI state back through Program.Find. The helpers
 * find the shown square clones, look up a square by its x and y, and press a button directly,
 * which runs one frame and fails on any logged error. Later tests call CrosswordPuzzle with no
 * GUI, covering resizing, save lines and the corner order of texts. Each test builds a fresh Play,
 * so no state carries between tests.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class CrosswordTests
{
    /// <summary>
    /// Each test starts on the crossword screen by going through the hub: first Nest, then
    /// OpenCrossword.
    /// </summary>
    static Play Open()
    {
        Play p = new Play();
        p.Do("click Nest", "click OpenCrossword");
        return p;
    }

    /// <summary>
    /// The shown clones beside the one named; the host can only click the last clone by name.
    /// </summary>
    static GUIObject[] Shown(string clone)
    {
        // Goes from one clone up to its parent and keeps only the active siblings, so hidden
        // children never count. Squares and Palette both rely on this.
        return Program.Find(clone).transform.parent.children
            .Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<GUIObject>()).ToArray();
    }

    static GUIObject[] Squares()
    {
        return Shown("CrosswordSquare(Clone)");
    }

    static GUIObject Square(int x, int y)
    {
        // Single throws when no shown square, or more than one, has these coordinates, so each
        // lookup also checks that coordinates are unique.
        return Squares().Single(s => s.x == x && s.y == y);
    }

    static void Press(GUIObject g)
    {
        // Invoking the first button's onClick reaches any square or palette clone, not just the
        // last one that a click by name can hit.
        g.buttons[0].onClick.Invoke();
        // One frame runs so the click's effects apply, and the errors check then makes any
        // exception logged in that frame fail the test.
        Program.Frames(1);
        Assert.Empty(PlayerLoop.errors);
    }

    static string Texts(GUIObject square)
    {
        // The texts stay in corner order SW, SE, NW, NE, C, so an empty square gives "||||" and NE
        // 7 with C Q gives "|||7|Q".
        return string.Join("|", square.texts.Select(t => t.text));
    }

    static string Input(string corner)
    {
        // The name finds a child inside the input field, so the TMP_InputField is read from that
        // child's parent.
        return Program.Find("SquareEditingBox/" + corner).transform.parent.GetComponent<TMP_InputField>().text;
    }

    static string Field(string path)
    {
        return Program.Find(path).GetComponent<TMP_InputField>().text;
    }

    static Transform Selected()
    {
        // The arrow is parented under the selected square, so its parent is the selection.
        return Program.Find("ArrowParent").transform.parent;
    }

    static GUIObject[] Palette()
    {
        return Shown("ColorButton(Clone)");
    }

    [Fact]
    public void GridSelectsTurnsTheArrowAndAdvancesWrapping()
    {
        Play p = Open();
        // The default grid is 15 by 15, which gives 225 squares.
        Assert.Equal(225, Squares().Length);
        Assert.All(Squares(), s => Assert.Equal(Color.white, s.images[0].color));

        // Clicking by name hits the last clone, square (14, 14), and the five corners are then
        // filled in.
        p.Do("click CrosswordSquare(Clone)", "type SquareEditingBox/NE 1", "type SquareEditingBox/NW 2",
            "type SquareEditingBox/SE 3", "type SquareEditingBox/SW 4", "type SquareEditingBox/C 5");
        // East from the last column wraps to column 0.
        p.Do("click Advance");
        // Advancing east from (14, 14) keeps row 14 and wraps x to 0.
        Assert.Same(Square(0, 14).transform, Selected());
        Assert.Equal("", Input("C"));

        // Reselecting (14, 14) loads its five texts back into the inputs.
        Press(Square(14, 14));
        Assert.Equal("1 2 3 4 5", string.Join(" ", new[] { "NE", "NW", "SE", "SW", "C" }.Select(Input)));
        // Pressing the square that is already selected turns the arrow to 270 degrees, and Return
        // then moves south by lowering y, from (14, 14) to (14, 13).
        Press(Square(14, 14));
        Assert.Equal(270, Program.Find("Arrow").transform.localRotation.eulerAngles.z);
        p.Do("key Return");
        Assert.Same(Square(14, 13).transform, Selected());
        // South from row 0 wraps to the last row.
        Press(Square(3, 0));
        // Selecting a new square keeps the south direction, so Return from y 0 wraps to y 14.
        p.Do("key Return");
        Assert.Same(Square(3, 14).transform, Selected());
    }

    [Fact]
    public void TypingWritesTheSquareAndThePuzzleAndClearEmptiesAll()
    {
        Play p = Open();
        p.Do("click CrosswordSquare(Clone)", "type SquareEditingBox/NE 7", "type SquareEditingBox/C Q",
            "type FilenameInput t", "click Save");
        // NE sits at index 3 and C at index 4 of the texts.
        Assert.Equal("|||7|Q", Texts(Square(14, 14)));
        string file = p.data + "/Crosswords/t.txt";
        // The last line holds square (14, 14): five texts joined by "_", then two colour triples.
        Assert.Equal("___7_Q_1,1,1_0,0,0", File.ReadLines(file).Last());

        Press(Square(2, 2));
        p.Do("type SquareEditingBox/SW 9", "click Clear", "click Save");
        Assert.All(Squares(), s => Assert.Equal("||||", Texts(s)));
        // Skip(1) passes over the header line of columns and rows, and every square line after
        // Clear is empty.
        Assert.All(File.ReadLines(file).Skip(1), l => Assert.Equal("_____1,1,1_0,0,0", l));
        // The inputs are emptied too, so an edit writes only what is typed.
        Assert.All(new[] { "NE", "NW", "SE", "SW", "C" }.Select(Input), t => Assert.Equal("", t));
        p.Do("type SquareEditingBox/SE 3");
        // The selection is still (2, 2), and SE is index 1.
        Assert.Equal("|3|||", Texts(Square(2, 2)));
    }

    [Fact]
    public void PickerAndPaletteColourTheSelectedSquare()
    {
        Play p = Open();
        // The palette starts with two buttons, gray then white.
        Assert.Equal(new[] { Color.gray, Color.white }, Palette().Select(b => b.images[0].color));

        p.Do("click CrosswordSquare(Clone)", "type ColorPicker/R 300", "type ColorPicker/G 0", "type ColorPicker/B 0");
        GUIObject sq = Square(14, 14);
        // A picker value of 300 is clamped to 255.
        Assert.Equal("255", Field("ColorPicker/R"));
        Assert.Equal(new Color(1, 0, 0), sq.images[0].color);
        Assert.Equal(Color.white, sq.texts[Crossword.CENTER].color);
        p.Do("type ColorPicker/G 255");
        Assert.Equal(Color.black, sq.texts[Crossword.CENTER].color);

        // Color adds the current picker colour, yellow, as a third palette button, and ColorMinus
        // brings the count back to 2.
        p.Do("click Color");
        Assert.Equal(new Color(1, 1, 0), Palette()[2].images[0].color);
        p.Do("click ColorMinus");
        Assert.Equal(2, Palette().Length);

        // A palette button gives the picker, and so the selected square, its colour.
        Press(Palette()[0]);
        // Gray's blue of 0.5 times 255 is 127.5, which the field shows as "128".
        Assert.Equal("128", Field("ColorPicker/B"));
        Assert.Equal(Color.gray, sq.images[0].color);
        // Only the selected square takes the colour, so (0, 0) stays white.
        Assert.Equal(Color.white, Square(0, 0).images[0].color);
    }

    [Fact]
    public void RecolorPaintsTheEmptySquaresAndHideTogglesTheLetters()
    {
        Play p = Open();
        p.Do("click CrosswordSquare(Clone)", "type SquareEditingBox/C A");
        Press(Square(0, 0));
        p.Do("type ColorPicker/R 0", "type ColorPicker/G 0", "type ColorPicker/B 0", "click Recolor");
        // All 225 squares except the lettered (14, 14) turn black, which is 224, and their first
        // text turns white.
        Assert.Equal(224, Squares().Count(s => s.images[0].color == Color.black && s.texts[0].color == Color.white));
        Assert.Equal(Color.white, Square(14, 14).images[0].color);

        p.Do("click Hide");
        // Hide deactivates the centre texts, and since Show lists only active objects, the letter
        // A drops out until a second Hide.
        Assert.All(Squares(), s => Assert.False(s.texts[Crossword.CENTER].gameObject.activeSelf));
        Assert.DoesNotContain("CrosswordSquare(Clone)/C: A", p.Show());
        p.Do("click Hide");
        Assert.Contains("CrosswordSquare(Clone)/C: A", p.Show());
    }

    [Fact]
    public void ResizeKeepsTheOverlapAndRefusesAnEmptyOrZeroSize()
    {
        Play p = Open();
        Press(Square(1, 1));
        // An empty Rows value, and then a Columns value of "-", are both refused: the grid stays
        // at 225 squares and both fields return to "15".
        p.Do("type SquareEditingBox/C K", "type Columns 3", "type Rows ", "click Resize");
        Assert.Equal(225, Squares().Length);
        p.Do("type Columns -", "type Rows 2", "click Resize");
        Assert.Equal(225, Squares().Length);
        Assert.Equal("15", Field("Columns"));
        Assert.Equal("15", Field("Rows"));

        p.Do("type Columns 3", "type Rows 2", "click Resize");
        // Shrinking to 3 by 2 leaves 6 squares and keeps K at (1, 1), and growing to 4 by 4 leaves
        // 16 with the new (3, 3) empty.
        Assert.Equal(6, Squares().Length);
        Assert.Equal("K", Square(1, 1).texts[Crossword.CENTER].text);
        p.Do("type Columns 4", "type Rows 4", "click Resize");
        Assert.Equal(16, Squares().Length);
        Assert.Equal("K", Square(1, 1).texts[Crossword.CENTER].text);
        Assert.Equal("||||", Texts(Square(3, 3)));
        Assert.Equal("4", Field("Rows"));
    }

    [Fact]
    public void ManagerSavesLoadsAndDeletes()
    {
        Play p = Open();
        // The manager save writes the "15_15" header (columns, then rows) and adds a box named cw.
        p.Do("click CrosswordSquare(Clone)", "type SquareEditingBox/C W", "type FilenameInput cw", "click Manager", "click ManagerSave");
        string file = p.data + "/Crosswords/cw.txt";
        Assert.Equal("15_15", File.ReadLines(file).First());
        Assert.Contains("SavefileBox(Clone)/Name: cw", p.Show());

        // Loading cw after a shrink to 3 by 2 brings back the 15 by 15 grid, its letter and the
        // size fields.
        p.Do("type Columns 3", "type Rows 2", "click Resize", "type ManagerInput cw", "click ManagerLoad");
        Assert.Equal("W", Square(14, 14).texts[Crossword.CENTER].text);
        Assert.Equal(("15", "15"), (Field("Columns"), Field("Rows")));

        // Delete removes both the file and its box, and Back hides the manager input.
        p.Do("click ManagerDelete");
        Assert.False(File.Exists(file));
        Assert.DoesNotContain("SavefileBox(Clone)", p.Show());
        p.Do("click ManagerBack");
        Assert.DoesNotContain("ManagerInput", p.Show());
    }

    static int[] PngSize(string path)
    {
        // By the PNG standard, bytes 1 to 3 read "PNG", and the IHDR width and height are
        // big-endian ints at offsets 16 and 20.
        byte[] b = File.ReadAllBytes(path);
        Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(b, 1, 3));
        return new[] { b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
    }

    [Fact]
    public void ScreenshotWritesOnePngOfTheGridToTheChosenOrFixedFile()
    {
        Play p = Open();
        p.Do("type Columns 3", "type Rows 2", "click Resize");
        string path = p.data + "/shot.png";
        // Each Screenshot click reads one console line: first this path, then an empty line, after
        // which the fixed testCrossword.png is expected.
        Console.SetIn(new StringReader(path + "\n\n"));
        p.Do("click Screenshot");
        // A 3 by 2 grid renders at 192 by 128, which is 64 pixels per square.
        Assert.Equal(new[] { 192, 128 }, PngSize(path));
        // No "Rendering Crossword" text stays shown after the click.
        Assert.DoesNotContain("Rendering Crossword", p.Show());

        p.Do("click Screenshot");
        Assert.Equal(new[] { 192, 128 }, PngSize(p.data + "/testCrossword.png"));
    }

    [Fact]
    public void BackReturnsToTheHub()
    {
        Play p = Open();
        p.Do("click Back");
        string shown = p.Show();
        Assert.Contains("CrowsNest/OpenCrossword", shown);
        Assert.DoesNotContain("Crossword/Back", shown);
    }

    [Fact]
    public void SameRecoloursOnlyTheExactColour()
    {
        Play p = Open();
        Press(Square(0, 0));
        p.Do("type ColorPicker/B 10");
        Press(Square(1, 0));
        p.Do("type ColorPicker/B 11");
        Press(Square(14, 14));
        p.Do("type ColorPicker/B 10", "click Same");
        // Blues of 10 and 11 differ by one step out of 255, so Same selects only (0, 0) and (14,
        // 14), and gray leaves 225 - 3 = 222 white squares.
        Press(Palette()[0]);
        Assert.Equal(Color.gray, Square(0, 0).images[0].color);
        Assert.Equal(new Color(1, 1, 11 / 255f), Square(1, 0).images[0].color);
        Assert.Equal(222, Squares().Count(s => s.images[0].color == Color.white));
    }

    [Fact]
    public void PuzzleResizeRefusesAndKeepsTheOverlap()
    {
        CrosswordPuzzle c = new CrosswordPuzzle(3, 2);
        c.squares[1, 1].texts[Crossword.CENTER] = "X";
        // Zero columns, zero rows, or an unchanged size each make Resize return false and keep the
        // size at 3 by 2.
        foreach ((int cols, int rows) in new[] { (0, 4), (4, 0), (3, 2) })
        {
            c.newCols = cols;
            c.newRows = rows;
            Assert.False(c.Resize());
            Assert.Equal((3, 2), (c.columns, c.rows));
        }

        c.newCols = 2;
        c.newRows = 5;
        Assert.True(c.Resize());
        // The first dimension of squares is columns.
        Assert.Equal(new[] { 2, 5 }, new[] { c.squares.GetLength(0), c.squares.GetLength(1) });
        Assert.Equal("X", c.squares[1, 1].texts[Crossword.CENTER]);
        // Squares added at (1, 4) are empty and white.
        Assert.True(c.squares[1, 4].Empty());
        Assert.Equal(Color.white, c.squares[1, 4].color);
    }

    [Fact]
    public void PuzzleSaveLinesRoundTrip()
    {
        CrosswordPuzzle c = new CrosswordPuzzle(2, 3);
        c.squares[0, 1].texts = new[] { "a_", "b", "c", "d", "e" };
        c.squares[1, 2].SetColor(new Color(0.1f, 10 / 255f, 1 / 3f));
        string[] lines = c.SaveStringsArray();
        // A 2 by 3 puzzle gives one header plus 6 square lines.
        Assert.Equal(7, lines.Length);
        Assert.Equal("2_3", lines[0]);
        // lines[2] holds square [0, 1], so y varies fastest, and the text "a_" is written as "a"
        // so that it does not add a "_" separator.
        Assert.Equal("a_b_c_d_e_1,1,1_0,0,0", lines[2]);

        CrosswordPuzzle d = new CrosswordPuzzle();
        d.LoadStrings(lines);
        Assert.Equal((2, 3), (d.columns, d.rows));
        Assert.Equal(lines, d.SaveStringsArray());
        // Loading keeps the colour exactly, 1/3 included, and the text colour on this dark square
        // comes back white.
        Assert.Equal(new Color(0.1f, 10 / 255f, 1 / 3f), d.squares[1, 2].color);
        Assert.Equal(Color.white, d.squares[1, 2].texColor);
    }

    [Fact]
    public void RearrangeTextsOrdersByCorner()
    {
        Play p = new Play();
        GUIObject g = Scene.Gui("Sq", null);
        g.texts = new[] { "C", "X", "NE", "SW", "NW", "SE" }.Select(n => Scene.Text(n, g.transform)).ToArray();
        // Texts are picked by name into the order SW, SE, NW, NE, C, and "X" is dropped.
        p.wc.crossword.RearrangeTexts(g);
        Assert.Equal(new[] { "SW", "SE", "NW", "NE", "C" }, g.texts.Select(t => t.name));

        g.texts = new[] { Scene.Text("C", g.transform) };
        p.wc.crossword.RearrangeTexts(g);
        // With only C present, the four corner slots are null and C stays last.
        Assert.Equal(new[] { true, true, true, true, false }, g.texts.Select(t => t == null));
    }
}
