/*
 * Tests the tilebag editor through the Play harness and the Tilebag, TileInfo and TileInfoBox
 * classes directly. The UI tests open the editor, add, edit and delete tile boxes, load presets
 * and save files, and read the bag back through Shown. The direct tests pin the rules: AddTileInfo
 * replaces a tile with the same letters, while AddTileInfoFast appends. LoadStrings replaces the
 * bag, and parsing throws on short or non-numeric parts. A box's fields restore their last good
 * value when given an unusable one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TilebagTests
{
    // The presets as shared/tilebags.md gives them, "letters_value_amount" a tile.
    const string ENGLISH = "?_0_2 A_1_9 B_3_2 C_3_2 D_2_4 E_1_12 F_4_2 G_2_3 H_4_2 I_1_9 J_8_1 K_5_1 L_1_4 M_3_2 "
        + "N_1_6 O_1_8 P_3_2 Q_10_1 R_1_6 S_1_4 T_1_6 U_1_4 V_4_2 W_4_2 X_8_1 Y_4_2 Z_10_1";

    /// <summary>
    /// Builds the Japanese preset: the blank first, then every character of group g with values[g]
    /// and amounts[g]. Each character of the first group therefore gets value 1 and amount 4.
    /// </summary>
    static string Japanese()
    {
        string s = "?_0_2";
        string[] groups = { "いうかしたてとのん", "きくこつなにはよる", "あけすせそまりれ", "お", "さちもら", "えみめやわ", "ひふほゆろ", "ねへむ", "ぬを" };
        int[] values = { 1, 2, 3, 4, 4, 5, 6, 8, 10 };
        int[] amounts = { 4, 3, 2, 2, 1, 1, 1, 1, 1 };
        for (int g = 0; g < groups.Length; g++)
        {
            foreach (char c in groups[g])
            {
                s += " " + c + "_" + values[g] + "_" + amounts[g];
            }
        }
        return s;
    }

    static Play Open()
    {
        Play p = new Play("Small", Play.WORDS);
        p.Do("click Nest", "click OpenTilebagEditor");
        return p;
    }

    /// <summary>
    /// The tiles the bag view shows, in order, as "letter_number_count" from their labels.
    /// </summary>
    static string Shown()
    {
        List<string> r = new List<string>();
        foreach (Transform t in Program.Find("TileView/Content").transform.children)
        {
            // Inactive children are skipped, so only boxes in use are read.
            if (t.gameObject.activeSelf)
            {
                GUIObject g = t.GetComponent<GUIObject>();
                // texts[0] holds the count, which is why it comes last.
                r.Add(g.texts[1].text + "_" + g.texts[2].text + "_" + g.texts[0].text);
            }
        }
        return string.Join(" ", r);
    }

    [Fact]
    public void AddEditDeleteAndClearTiles()
    {
        Play p = Open();
        Assert.Equal("A", p.Text("TileAddBox/Letter"));
        Assert.Equal("1", p.Text("TileAddBox/Number"));
        Assert.Equal("9", p.Text("TileAddBox/Count"));

        // The first Add puts in the default A_1_9. q_u is uppercased with its underscore dropped,
        // giving QU.
        p.Do("click Add", "type TileAddBox/Letters q_u", "type TileAddBox/Value 10", "type TileAddBox/Amount 1", "click Add");
        Assert.Equal("A_1_9 QU_10_1", Shown());
        // A letter already in the bag is not added again.
        p.Do("type TileAddBox/Letters a", "type TileAddBox/Value 5", "click Add");
        Assert.Equal("A_1_9 QU_10_1", Shown());

        // The last drawn box is QU's: its refused amount and emptied letters come back.
        p.Do("type TileView/Amount 0", "type TileView/Letters ", "type TileView/Value 8");
        // Amount 0 is refused and stays 1, the emptied letters come back as QU, and value 8 is
        // taken.
        Assert.Equal("A_1_9 QU_8_1", Shown());
        // Renamed to B, the tile keeps the add box's B out.
        p.Do("type TileView/Letters b", "type TileAddBox/Letters b", "click Add");
        Assert.Equal("A_1_9 B_8_1", Shown());

        // Delete acts on B, the last drawn box, leaving A.
        p.Do("click TileView/Delete");
        Assert.Equal("A_1_9", Shown());
        p.Do("click Clear");
        Assert.Equal("", Shown());
    }

    [Fact]
    public void DefaultMenuLoadsThePresetsInColumns()
    {
        Play p = Open();
        p.Do("click Default");
        string shown = p.Show();
        Assert.Contains("DefaultMenu/Presets/DefaultPrefab(Clone)/Label: English", shown);
        Assert.Contains("DefaultMenu/Presets/DefaultPrefab(Clone)/Label: Japanese", shown);

        // The host clicks the last drawn of the two: Japanese.
        p.Do("click DefaultPrefab(Clone)", "click Load");
        Assert.Equal(Japanese(), Shown());
        Assert.DoesNotContain("DefaultMenu/", p.Show());

        p.Do("click Default");
        List<Transform> presets = Program.Find("Presets").transform.children;
        // Invoked on the list's children directly: index 1 is English, which turns green while
        // Japanese at index 2 stays white.
        presets[1].GetComponent<Button>().onClick.Invoke();
        Assert.Equal(Color.green, presets[1].GetComponent<GUIObject>().images[0].color);
        Assert.Equal(Color.white, presets[2].GetComponent<GUIObject>().images[0].color);
        p.Do("click Load");
        Assert.Equal(ENGLISH, Shown());

        // A 400 high view holds 10 boxes of 40 a column: tile 12 is column 1, row 2.
        RectTransform content = (RectTransform)Program.Find("TileView/Content").transform;
        RectTransform box = (RectTransform)content.children[12];
        // Column 1 at width 120 gives x 120; row 2 at height 40 gives y -80.
        Assert.Equal(120f, box.anchoredPosition.x);
        Assert.Equal(-80f, box.anchoredPosition.y);
        // English holds 27 tiles, so three columns of 120 make the width 360.
        Assert.Equal(360f, content.sizeDelta.x);
        Assert.Equal(400f, content.sizeDelta.y);
    }

    [Fact]
    public void SaveListLoadAndDeleteFiles()
    {
        Play p = Open();
        string file = p.data + "/Tilebags/mine.txt";
        // The first Add uses the defaults. The second takes the add box's B with value 3, and
        // TileView/Amount then sets B, the last box, to 2.
        p.Do("click Add", "type TileAddBox/Letters B", "type TileAddBox/Value 3", "click Add",
            "type TileView/Amount 2", "type FilenameInput mine", "click Save");
        Assert.Equal(new[] { "A_1_9", "B_3_2" }, File.ReadAllLines(file));

        // Clicking the saved file's box puts its name into the filename field in place of "other".
        p.Do("click Manager", "type FilenameInput other", "click SavefileBox(Clone)");
        Assert.Equal("mine", p.Text("SaveFileManager/SavefileBox(Clone)/Name"));
        Assert.True(DateTime.TryParse(p.Text("SaveFileManager/SavefileBox(Clone)/Date"), out _));
        Assert.Equal("mine", Program.Find("FilenameInput").GetComponent<TMP_InputField>().text);

        // Loading the name just saved, twice, shows each tile once.
        p.Do("click Clear", "click ManagerLoad", "click ManagerLoad");
        Assert.Equal("A_1_9 B_3_2", Shown());

        p.Do("click ManagerDelete");
        // Deleting removes both the file and its box in the list.
        Assert.False(File.Exists(file));
        Assert.DoesNotContain("SavefileBox(Clone)", p.Show());

        p.Do("click ManagerBack");
        Assert.DoesNotContain("SaveFileManager/", p.Show());
        p.Do("click Back");
        Assert.DoesNotContain("/TilebagEditor/", p.Show());
    }

    [Fact]
    public void AddOverwritesALetterWhereFastAppends()
    {
        Tilebag bag = new Tilebag();
        TileInfo info = new TileInfo("A", 1, 9);
        bag.AddTileInfo(info);
        bag.AddTileInfo("A_2_3");
        // B_4 has no amount part and adds no tile.
        bag.AddTileInfo("B_4");
        info.amount = 50;
        // A_2_3 replaced the tile added from info, so setting info.amount to 50 afterwards does
        // not reach the bag.
        Assert.Equal(new[] { "A_2_3" }, bag.SaveStringsArray());

        bag.AddTileInfo("B", 3, 2);
        // The same letters replace again: B_3_2 becomes B_4_1.
        bag.AddTileInfo(new TileInfo("B", 4, 1));
        bag.AddTileInfoFast("A", 5, 5);
        bag.AddTileInfoFast("B_6_6");
        // Fast adds append even when the letters exist, so A and B each appear twice, in both the
        // strings and tileLetters.
        Assert.Equal(new[] { "A_2_3", "B_4_1", "A_5_5", "B_6_6" }, bag.SaveStringsArray());
        Assert.Equal(new List<string> { "A", "B", "A", "B" }, bag.tileLetters);
    }

    [Fact]
    public void TileInfoSaveStringAndParseErrors()
    {
        Assert.Equal("QU_10_1", new TileInfo("QU", 10, 1).SaveString());
        TileInfo t = new TileInfo("?_0_2");
        Assert.Equal(("?", 0, 2), (t.letters, t.value, t.amount));
        // A string with only two parts throws IndexOutOfRange; a part that is not a number throws
        // Format.
        Assert.Throws<IndexOutOfRangeException>(() => new TileInfo("A_1"));
        Assert.Throws<FormatException>(() => new TileInfo("A_x_1"));
    }

    [Fact]
    public void SyncTextsRestoresAndRefuses()
    {
        Open();
        // A copy of the add box, whose fields start with no listeners but the new box's.
        GameObject copy = UnityEngine.Object.Instantiate(Program.Find("TileAddBox"));
        TileInfo info = new TileInfo("A", 1, 9);
        TileInfoBox box = new TileInfoBox(copy.GetComponent<GUIObject>());
        box.Sync(info);

        box.amountInput.Type("");
        box.amountInput.Type("-2");
        // Neither the empty text nor -2 is taken; the field goes back to 9 and info keeps 9.
        Assert.Equal(("9", 9), (box.amountInput.text, info.amount));
        box.amountInput.Type("4");
        Assert.Equal(4, info.amount);

        // Underscores are dropped and the letters uppercased, in both the field and info.
        box.letterInput.Type("c_h");
        Assert.Equal(("CH", "CH"), (box.letterInput.text, info.letters));
        // An underscore alone leaves no letters, so CH is restored.
        box.letterInput.Type("_");
        Assert.Equal(("CH", "CH"), (box.letterInput.text, info.letters));

        box.valueInput.Type("");
        Assert.Equal(("1", 1), (box.valueInput.text, info.value));
        box.valueInput.Type("0");
        // Unlike an amount, a value of 0 is taken.
        Assert.Equal(0, info.value);
        // The box's labels follow the values synced into info.
        Assert.Equal(("4", "CH", "0"), (box.countText.text, box.letterText.text, box.numberText.text));
        // A field that holds no number is restored.
        box.valueInput.Type("x");
        box.amountInput.Type("-");
        Assert.Equal(("0", 0, "4", 4), (box.valueInput.text, info.value, box.amountInput.text, info.amount));
    }

    [Fact]
    public void FileRoundTripReplacesTheBag()
    {
        Tilebag bag = new Tilebag();
        bag.AddTileInfoFast("A", 1, 9);
        bag.AddTileInfoFast("A", 2, 1);
        string[] lines = bag.SaveStringsArray();

        // Loading into a bag that already holds tiles, as a save file's data does, replaces them.
        Tilebag loaded = new Tilebag(bag);
        loaded.LoadStrings(lines);
        loaded.LoadStrings(lines);
        Assert.Equal(lines, loaded.SaveStringsArray());
        // Two loads give two A tiles, not four, so each load replaces the bag instead of
        // appending.
        Assert.Equal(new List<string> { "A", "A" }, loaded.tileLetters);
        // A non-numeric amount makes the load throw.
        Assert.Throws<FormatException>(() => loaded.LoadStrings(new[] { "A_1_x" }));
    }
}
