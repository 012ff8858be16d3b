/*
 * Builds the hub, the DB manager, the quiz settings, progress, word viewer, listbox and result
 * slip apps, the shell apps with no code of their own, and the reusable drag tile, colour picker
 * and search filter box. Each is a tree of named GameObjects under the given parent. Most parts
 * come from the Gui, GuiButton, Field and Rect helpers. A GUIObject's arrays are then replaced
 * whole: element 0 from the helper is kept and named children are appended, so the position of
 * each child in those arrays is fixed here. Each builder returns the component it added, so Build
 * can store it on WordCrow.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The hub, the DB manager and the small apps and overlays, with the prefabs others reuse (drag
/// tile, colour picker, search filter box).
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// A GUIObject whose rects[1] is a content rect the app stacks its rows in.
    /// </summary>
    static GUIObject RowView( string n, Transform parent, float w, float h )
    {
        GUIObject g = Gui( n, parent, w, h );
        // Keeps the view's own rect at index 0 and appends, as rects[1], a child named Content
        // that is as wide as the view and starts zero high.
        g.rects = new RectTransform[] { g.rects[0], Rect( "Content", g.transform, w, 0 ) };
        return g;
    }

    static TMP_InputField IntField( string n, Transform parent, float w = 100 )
    {
        TMP_InputField f = Field( n, parent, w );
        // Restricts the field to whole numbers; the colour picker's R, G and B fields and the
        // search filter's Left and Right bounds are built with it.
        f.contentType = TMP_InputField.ContentType.IntegerNumber;
        return f;
    }

    /// <summary>
    /// Rows are named by the app after what they show: DB_name, W_WORD, ChoiceN (the command or
    /// operator list), and the filter boxes FilterN.
    /// </summary>
    public static DBManager BuildDBManager( Transform parent )
    {
        // Sized to the full 1920 by 1080 canvas, like the other full-screen apps built here.
        DBManager app = Add<DBManager>( "DBManager", parent, 1920, 1080 );
        Transform t = app.transform;

        RowView( "DBView", t, 400, 300 );
        RowView( "FilterView", t, 800, 300 );
        GUIObject words = RowView( "WordView", t, 400, 600 );
        // Gui starts texts empty, so Count becomes the word view's only text, texts[0].
        words.texts = new TextMeshProUGUI[] { Text( "Count", words.transform ) };
        GUIObject choices = RowView( "ChoiceList", t, 300, 720 );
        // ChoiceList's single button, buttons[0], is CancelChoice.
        choices.buttons = new Button[] { Btn( "CancelChoice", choices.transform ) };

        // images[1] is the toggle that marks the active database.
        GUIObject row = GuiButton( "RowPrefab", t, "", 400, 30 );
        // Keeps images[0], the background GuiButton put on the row itself, and adds the 30 by 30
        // toggle as a child.
        row.images = new Image[] { row.images[0], Img( "Toggle", row.transform, 30, 30 ) };
        // The row template starts with its toggle switched off.
        row.images[1].gameObject.SetActive( false );

        // Each button is named and labelled with the same word and sits directly under the app, so
        // it is clicked by that word, for example click Search.
        foreach ( string n in new string[] { "AddFilter", "Search", "QuickQuiz", "Listboxes", "Nest", "Resume" } )
        {
            GuiButton( n, t, n );
        }
        return app;
    }

    public static GameObject BuildSearchFilterPrefab( Transform parent )
    {
        // Built under the prefabs holder that Build switches off, so this box is inactive from the
        // start.
        SearchFilterBox box = Add<SearchFilterBox>( "SearchFilter", parent, 800, 40 );
        Transform t = box.transform;
        box.mainRect = (RectTransform)t;

        // The colours the and / or / not buttons show when on.
        box.andButton = GuiButton( "AndButton", t, "AND", 50 );
        box.andButton.images[0].color = new Color( .5f, .8f, 1f );
        box.orButton = GuiButton( "OrButton", t, "OR", 50 );
        box.orButton.images[0].color = new Color( 1f, .8f, .4f );
        box.notButton = GuiButton( "NotButton", t, "NOT", 50 );
        box.notButton.images[0].color = new Color( 1f, .5f, .5f );
        box.deleteButton = GuiButton( "DeleteButton", t, "X", 40 );
        box.mainCommandButton = GuiButton( "CommandButton", t, "", 200 );
        box.operatorButton = GuiButton( "OperatorButton", t, "", 50 );

        // Two input groups: Single holds one 200-wide text field, and Dual holds two 100-wide
        // integer fields, Left and Right.
        box.singleInputParent = Obj( "Single", t, 200 );
        box.singleInput = Field( "Input", box.singleInputParent.transform, 200 );
        box.dualInputParent = Obj( "Dual", t, 200 );
        box.dualInputLeft = IntField( "Left", box.dualInputParent.transform );
        box.dualInputRight = IntField( "Right", box.dualInputParent.transform );
        box.warningText = Text( "Warning", t, 200 );
        return box.gameObject;
    }

    /// <summary>
    /// A button per app the hub opens, named Open + the app, its index the app's code.
    /// </summary>
    public static CrowsNest BuildCrowsNest( Transform parent )
    {
        CrowsNest app = Add<CrowsNest>( "CrowsNest", parent, 1920, 1080 );
        // codes and names are parallel arrays of 15 entries, and entry i pairs an app code with
        // its button's name. The loop runs over codes.Length, so both arrays must grow together.
        int[] codes = { WordCrow.DB_MANAGER, WordCrow.LISTBOX_MANAGER, WordCrow.WORD_JUDGE, WordCrow.TILEBAG_EDITOR,
            WordCrow.CROSSWORD, WordCrow.WORD_BOARD, WordCrow.RESULT_SLIP, WordCrow.CHESSWORDS, WordCrow.LOST_SLOT_LOTS,
            WordCrow.GRIDLOCK, WordCrow.SCORESHEET, WordCrow.DIGITAL_CLOCK, WordCrow.BOARD_EDITOR, WordCrow.DICTIONARY,
            WordCrow.CAWPAIR };
        string[] names = { "DBManager", "Listboxes", "WordJudge", "TilebagEditor", "Crossword", "WordBoard", "ResultSlip",
            "Chesswords", "LostSlotLots", "Gridlock", "Scoresheet", "DigitalClock", "BoardEditor", "Dictionary", "CawPair" };
        for ( int i = 0; i < codes.Length; i++ )
        {
            // Example: i = 2 gives a button named OpenWordJudge, labelled WordJudge, with index
            // WordCrow.WORD_JUDGE, placed at y = -80.
            GUIObject b = GuiButton( "Open" + names[i], app.transform, names[i], 200 );
            b.index = codes[i];
            // Buttons stack downward 40 units apart, the default button height, from y = 0 for the
            // first to y = -560 for the fifteenth.
            b.rects[0].anchoredPosition = new Vector2( 0, -40 * i );
        }
        return app;
    }

    public static QuizSettings BuildQuizSettings( Transform parent )
    {
        // A bare QuizSettings component with no children of its own.
        return Add<QuizSettings>( "QuizSettings", parent, 800, 600 );
    }

    public static ProgressDialog BuildProgressDialog( Transform parent )
    {
        ProgressDialog app = Add<ProgressDialog>( "ProgressDialog", parent, 1920, 1080 );

        GUIObject progress = Gui( "Progress", app.transform, 600, 200 );
        progress.texts = new TextMeshProUGUI[] { Text( "Title", progress.transform, 600 ), Text( "Status", progress.transform, 600 ) };
        // The bar is rects[1] of Progress, a 500 by 20 child beside its Title and Status texts.
        progress.rects = new RectTransform[] { progress.rects[0], Rect( "Bar", progress.transform, 500, 20 ) };

        // Popup is a separate panel with one Message text and one OK button.
        GUIObject popup = Gui( "Popup", app.transform, 600, 200 );
        popup.texts = new TextMeshProUGUI[] { Text( "Message", popup.transform, 600 ) };
        popup.buttons = new Button[] { Btn( "OK", popup.transform ) };
        return app;
    }

    public static WordViewer BuildWordViewer( Transform parent )
    {
        WordViewer app = Add<WordViewer>( "WordViewer", parent, 800, 600 );

        GUIObject word = Gui( "WordBox", app.transform, 600, 60 );
        // The texts are in this order: FrontHooks as texts[0], the 400-wide Word as texts[1] and
        // BackHooks as texts[2].
        word.texts = new TextMeshProUGUI[] { Text( "FrontHooks", word.transform ), Text( "Word", word.transform, 400 ), Text( "BackHooks", word.transform ) };
        GUIObject figures = Gui( "Figures", app.transform, 300, 200 );
        figures.texts = new TextMeshProUGUI[] { Text( "Numbers", figures.transform, 300, 200 ) };
        // Definition is both a GUIObject and an input field, 600 by 200.
        FieldGui( "Definition", app.transform, 600, 200 );
        GuiButton( "Close", app.transform, "Close" );
        return app;
    }

    /// <summary>
    /// Rows are named LB_ + the listbox name; typing into NameInput saves the shown words.
    /// </summary>
    public static ListboxManager BuildListboxManager( Transform parent )
    {
        ListboxManager app = Add<ListboxManager>( "ListboxManager", parent, 800, 600 );
        RowView( "ListboxView", app.transform, 400, 400 );
        // RowPrefab sits directly under the app, beside ListboxView, not under the prefabs holder.
        GuiButton( "RowPrefab", app.transform, "", 400, 30 );
        GuiButton( "BackButton", app.transform, "Back" );
        FieldGui( "NameInput", app.transform, 300 );
        return app;
    }

    /// <summary>
    /// Three banners, Banner0 to Banner2; a banner is clicked by its name.
    /// </summary>
    public static ResultSlip BuildResultSlip( Transform parent )
    {
        ResultSlip app = Add<ResultSlip>( "ResultSlip", parent, 800, 600 );
        GuiButton( "BackButton", app.transform, "Back" );
        GuiButton( "DeleteButton", app.transform, "Delete" );

        for ( int i = 0; i < 3; i++ )
        {
            // Each banner is a 600 by 60 ResultBannerBox. The loop places Banner0 at y = 0,
            // Banner1 at -60 and Banner2 at -120, so the three stack without overlap.
            ResultBannerBox b = Add<ResultBannerBox>( "Banner" + i, app.transform, 600, 60 );
            Transform t = b.transform;
            b.mainRect = (RectTransform)t;
            b.mainRect.anchoredPosition = new Vector2( 0, -60 * i );
            // The Button sits on the banner object itself, so a click on the banner's name finds
            // it and invokes its onClick.
            b.button = t.gameObject.AddComponent<Button>();
            b.metricInput = Field( "Metric", t, 200, 60 );
            // Each rect field is the transform of the object built just before it, cast to
            // RectTransform.
            b.metricRect = (RectTransform)b.metricInput.transform;
            b.extraInput = Field( "Extra", t, 200, 60 );
            b.extraRect = (RectTransform)b.extraInput.transform;
            b.resultParent = Obj( "Result", t, 60, 60 );
            b.resultRect = (RectTransform)b.resultParent.transform;
            // Result holds three 60 by 60 children in sibling order background, text, icon, so the
            // icon is drawn over the text and the text over the background.
            b.resultBG = Img( "ResultBG", b.resultRect, 60, 60 );
            b.resultText = Text( "ResultText", b.resultRect, 60, 60 );
            b.resultIcon = Img( "ResultIcon", b.resultRect, 60, 60 );
            // DeleteIcon is a child of the banner, not of Result.
            b.deleteIcon = Img( "DeleteIcon", t, 60, 60 );
        }
        return app;
    }

    /// <summary>
    /// An app with no code of its own: a title and a Back button wired to its ShutdownCall, as
    /// the engine's scene wires it.
    /// </summary>
    public static T BuildShell<T>( string name, Transform parent ) where T : App
    {
        T app = Add<T>( name, parent, 1920, 1080 );
        // The title's text is the name passed in, so show prints a line such as
        // LayerApp/Dictionary/Title: Dictionary.
        Text( "Title", app.transform, 400 ).SetText( name );
        GUIObject back = GuiButton( "BackButton", app.transform, "Back" );
        back.buttons[0].onClick.AddListener( app.ShutdownCall );
        return app;
    }

    public static DragTile BuildDragTile( string name, Transform parent )
    {
        // The tile is 60 by 60 and carries its Image on the tile object itself; Letter fills the
        // tile and Number is a 20 by 20 child.
        DragTile tile = Add<DragTile>( name, parent, 60, 60 );
        tile.rect = (RectTransform)tile.transform;
        tile.image = tile.gameObject.AddComponent<Image>();
        tile.letterText = Text( "Letter", tile.transform, 60, 60 );
        tile.numberText = Text( "Number", tile.transform, 20, 20 );
        return tile;
    }

    /// <summary>
    /// A GUIObject holding the picker and its R, G and B fields.
    /// </summary>
    public static ColorPicker BuildColorPicker( string name, Transform parent )
    {
        GUIObject g = Gui( name, parent, 300, 40 );
        // The ColorPicker shares its GameObject with the GUIObject, so the object Find returns for
        // this name carries both.
        ColorPicker picker = g.gameObject.AddComponent<ColorPicker>();
        picker.R = IntField( "R", g.transform );
        picker.G = IntField( "G", g.transform );
        picker.B = IntField( "B", g.transform );
        return picker;
    }
}
