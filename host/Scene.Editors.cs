/*
 * Builds three editor-style apps under a given parent: the word board, the tile bag editor and the
 * crossword editor. Each is a tree of GUIObjects whose rects, texts and buttons arrays are filled
 * in a fixed order, so an index always names the same child. The shared SaveFileManager,
 * FilenameInput and ColorPicker builders are reused where an editor saves files or picks colours.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scene
{
    /// <summary>
    /// The board only looks up its objects so far; its back button is wired here, as the scene
    /// does in the engine.
    /// </summary>
    public static WordBoard BuildWordBoard( Transform parent )
    {
        WordBoard app = Add<WordBoard>( "WordBoard", parent, 1920, 1080 );
        GUIObject back = GuiButton( "BackButton", app.transform, "Back" );
        back.buttons[0].onClick.AddListener( app.ShutdownCall );
        GUIObject board = Gui( "Board", app.transform, 900, 900 );
        // rects[1] to rects[3] are Content, Squares and Tiles, each a default 100 by 40 child of
        // Board.
        board.rects = new RectTransform[] { board.rects[0], Rect( "Content", board.transform ), Rect( "Squares", board.transform ), Rect( "Tiles", board.transform ) };
        Gui( "AdminBox", app.transform );
        // p runs over 1 and 2, giving Player1 and Player2 and the racks P1Rack and P2Rack.
        for ( int p = 1; p <= 2; p++ )
        {
            GUIObject box = Gui( "Player" + p, app.transform );
            // The player box's rects[1] and rects[2] are the transforms of its Name and Score
            // input fields.
            box.rects = new RectTransform[] { box.rects[0], (RectTransform)Field( "Name", box.transform ).transform, (RectTransform)Field( "Score", box.transform ).transform };
            GUIObject rack = Gui( "P" + p + "Rack", app.transform );
            rack.rects = new RectTransform[] { rack.rects[0], Rect( "TileArea", rack.transform ) };
        }
        return app;
    }

    public static TilebagEditor BuildTilebagEditor( Transform parent )
    {
        TilebagEditor app = Add<TilebagEditor>( "TilebagEditor", parent, 1920, 1080 );

        // Fields and labels are told apart by the first letter of their names.
        GUIObject add = Gui( "TileAddBox", app.transform, 120, 40 );
        // rects[1] to rects[3] are the transforms of the Value, Letters and Amount fields, and the
        // Count, Letter and Number texts follow in texts.
        add.rects = new RectTransform[] { add.rects[0], (RectTransform)Field( "Value", add.transform ).transform, (RectTransform)Field( "Letters", add.transform ).transform, (RectTransform)Field( "Amount", add.transform ).transform };
        add.texts = new TextMeshProUGUI[] { Text( "Count", add.transform ), Text( "Letter", add.transform ), Text( "Number", add.transform ) };
        add.buttons = new Button[] { Btn( "Delete", add.transform ) };

        GUIObject view = Gui( "TileView", app.transform, 600, 400 );
        view.rects = new RectTransform[] { view.rects[0], Rect( "Content", view.transform ) };

        // Six buttons named and labelled alike and placed directly under the app, for example
        // click Default.
        foreach ( string n in new string[] { "Add", "Manager", "Save", "Back", "Clear", "Default" } )
        {
            GuiButton( n, app.transform, n );
        }
        FieldGui( "FilenameInput", app.transform );
        // Adds ManagerSave, ManagerLoad and the other prefixed controls beside this app's own Save
        // and Back.
        BuildSaveFileManager( app.transform );

        GUIObject menu = Gui( "DefaultMenu", app.transform, 300, 200 );
        menu.buttons = new Button[] { Btn( "Close", menu.transform ), Btn( "Load", menu.transform ) };
        // Presets is rects[1], 300 by 160, and holds the DefaultPrefab template button.
        menu.rects = new RectTransform[] { menu.rects[0], Rect( "Presets", menu.transform, 300, 160 ) };
        GuiButton( "DefaultPrefab", menu.rects[1], "", 100, 40 );
        return app;
    }

    public static Crossword BuildCrossword( Transform parent )
    {
        Crossword app = Add<Crossword>( "Crossword", parent, 1920, 1080 );

        // The view shares the name Crossword with the app object. The path Crossword/Crossword
        // matches only the view, since only the view has an ancestor of that name.
        GUIObject view = Gui( "Crossword", app.transform, 800, 800 );
        view.rects = new RectTransform[] { view.rects[0], Rect( "Content", view.transform ) };

        // The square template sits in the view's Content, with its Button and Image on itself and
        // the five corner texts from SquareTexts.
        GUIObject square = Gui( "CrosswordSquare", view.rects[1], 40, 40 );
        square.buttons = new Button[] { square.gameObject.AddComponent<Button>() };
        square.images = new Image[] { square.gameObject.AddComponent<Image>() };
        square.texts = SquareTexts( square.transform );

        GUIObject size = Gui( "SizeBox", app.transform );
        TMP_InputField cols = Field( "Columns", size.transform );
        TMP_InputField rows = Field( "Rows", size.transform );
        // Both size fields take whole numbers only; Columns is rects[1] and Rows is rects[2].
        cols.contentType = TMP_InputField.ContentType.IntegerNumber;
        rows.contentType = TMP_InputField.ContentType.IntegerNumber;
        size.rects = new RectTransform[] { size.rects[0], (RectTransform)cols.transform, (RectTransform)rows.transform };

        // The arrow holder is a child of the view, not of the app, with the Arrow rect as
        // rects[1].
        GUIObject arrow = Gui( "ArrowParent", view.transform );
        arrow.rects = new RectTransform[] { arrow.rects[0], Rect( "Arrow", arrow.transform ) };

        // Each corner input shows its text through a label of the same name, which
        // RearrangeTexts orders by corner.
        GUIObject editing = Gui( "SquareEditingBox", app.transform, 200, 200 );
        editing.images = new Image[] { editing.gameObject.AddComponent<Image>() };
        string[] corners = new string[] { "NE", "NW", "SE", "SW", "C" };
        // Six rects: index 0 is the box itself and indices 1 to 5 are the corner inputs. texts has
        // five entries, one per input.
        editing.rects = new RectTransform[6];
        editing.rects[0] = (RectTransform)editing.transform;
        editing.texts = new TextMeshProUGUI[5];
        for ( int i = 0; i < 5; i++ )
        {
            // Fill names each input's text child after its corner. For i = 0 this gives an input
            // NE whose text child is also NE, stored as rects[1] and texts[0]. So type
            // SquareEditingBox/NE may find either object, and the type command falls back to the
            // parent's field.
            TMP_InputField input = Fill( Add<TMP_InputField>( corners[i], editing.transform ), corners[i] );
            editing.rects[i + 1] = (RectTransform)input.transform;
            editing.texts[i] = input.textComponent;
        }

        // Twelve buttons named and labelled alike and placed directly under the app.
        foreach ( string n in new string[] { "Manager", "Save", "Back", "Clear", "Resize", "Color", "ColorMinus", "Advance", "Recolor", "Same", "Screenshot", "Hide" } )
        {
            GuiButton( n, app.transform, n );
        }
        BuildSaveFileManager( app.transform );
        FieldGui( "FilenameInput", app.transform );
        BuildColorPicker( "ColorPicker", app.transform );

        GUIObject colors = Gui( "ColorBox", app.transform, 400, 40 );
        // Palette is rects[1] and holds the 40 by 40 ColorButton template.
        colors.rects = new RectTransform[] { colors.rects[0], Rect( "Palette", colors.transform ) };
        GuiButton( "ColorButton", colors.rects[1], "", 40, 40 );
        return app;
    }
}
