/*
 * TileInfo describes one kind of tile, with its letters, point value and count, and a
 * "letters_value_amount" string form. TileInfoBox ties one TileInfo to the input fields and labels
 * of a GUI box. Sync binds the box to the given TileInfo object itself, not a copy. Every end of
 * edit in an input runs SyncTexts, which checks the text, writes accepted values back into that
 * object and restores rejected ones.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TileInfo
{
    public string letters;
    public int value;
    public int amount;

    public TileInfo()
    {
        this.letters = "";
        this.value = 0;
        this.amount = 0;
    }

    public TileInfo(string l, int v, int a )
    {
        this.letters = l;
        this.value = v;
        this.amount = a;
    }

    public TileInfo( string str )
    {
        LoadString( str );
    }

    public string SaveString()
    {
        return this.letters + "_" + this.value.ToString() + "_" + this.amount.ToString();
    }

    /// <summary>
    /// Needs three parts separated by '_': fewer throws IndexOutOfRangeException, and non-numeric
    /// parts make int.Parse throw. Letters containing '_' would split wrongly, which is why
    /// SyncTexts strips underscores.
    /// </summary>
    public void LoadString( string str )
    {
        string[] strs = str.Split( '_' );
        this.letters = strs[0];
        this.value = int.Parse( strs[1] );
        this.amount = int.Parse( strs[2] );
    }
}

public class TileInfoBox
{
    /// <summary>
    /// Position of the bound tile in the bag, set by the editor on each sync.
    /// </summary>
    public int index;

    public GUIObject box;
    public TileInfo tileInfo;

    public TextMeshProUGUI letterText; 
    public TextMeshProUGUI numberText;
    public TextMeshProUGUI countText;

    public Button deleteButton;

    public TMP_InputField letterInput;
    public TMP_InputField valueInput;
    public TMP_InputField amountInput;

    public TileInfoBox( GUIObject b )
    {
        this.box = b;

        // Which field each input fills is decided by its GameObject name, not by its position
        // among the rects.
        AssignInputField( b.rects[1].GetComponent<TMP_InputField>() );
        AssignInputField( b.rects[2].GetComponent<TMP_InputField>() );
        AssignInputField( b.rects[3].GetComponent<TMP_InputField>() );

        AssignText( b.texts[0] );
        AssignText( b.texts[1] );
        AssignText( b.texts[2] );

        deleteButton = b.buttons[0];
    }

    private void AssignInputField( TMP_InputField input )
    {
        // The name's first character decides: 'V' for value, 'L' for letters, anything else for
        // amount.
        switch ( input.name[0] )
        {
            case 'V':
                this.valueInput = input;
                break;
            case 'L':
                this.letterInput = input;
                break;
            default:
                this.amountInput = input;
                break;
        }

        // Any finished edit re-runs the whole check, not just the edited field.
        input.onEndEdit.AddListener( ( string a ) => { SyncTexts(); } );
    }

    private void AssignText( TextMeshProUGUI txt )
    {
        // 'C' for count, 'L' for letters, anything else for the value label.
        switch ( txt.name[0] )
        {
            case 'C':
                this.countText = txt;
                break;
            case 'L':
                this.letterText = txt;
                break;
            default:
                this.numberText = txt;
                break;
        }
    }

    public string SaveString()
    {
        return this.tileInfo.SaveString();
    }

    public void LoadString( string str )
    {
        Sync( new TileInfo( str ) );
    }

    public void Sync( TileInfo info )
    {
        // Keeps the reference, so later edits change the caller's object.
        tileInfo = info;

        amountInput.text = info.amount.ToString();
        letterInput.text = info.letters;
        valueInput.text = info.value.ToString();

        SyncTexts();
    }

    /// <summary>
    /// Writes edits back into tileInfo. An empty field, or one that is not a number, is restored
    /// from the stored value. Amounts of zero or less are rejected and the previous amount is
    /// restored.
    /// </summary>
    public void SyncTexts()
    {
        if (amountInput.text.Length <= 0)
        {
            amountInput.text = tileInfo.amount.ToString();
        }
        else
        {
            // A non-number leaves value at 0, so "abc" falls into the restore branch just as "0"
            // or "-2" do.
            int.TryParse( amountInput.text, out int value );
            if ( value > 0 )
            {
                tileInfo.amount = value;
            }
            else
            {
                amountInput.text = tileInfo.amount.ToString();
            }
        }

        // For example, "q_u" becomes "QU".
        letterInput.text = letterInput.text.ToUpper();
        letterInput.text = letterInput.text.Replace( "_", "" );

        if (letterInput.text.Length <= 0)
        {
            letterInput.text = tileInfo.letters;
        }
        else
        {
            tileInfo.letters = letterInput.text;
        }

        // Unlike amount, any integer is kept here, including zero and negatives.
        if (!int.TryParse( valueInput.text, out int newValue ))
        {
            valueInput.text = tileInfo.value.ToString();
        }
        else
        {
            tileInfo.value = newValue;
        }

        // Labels mirror the corrected inputs.
        countText.SetText( amountInput.text );
        letterText.SetText( letterInput.text );
        numberText.SetText( valueInput.text );
    }
}
