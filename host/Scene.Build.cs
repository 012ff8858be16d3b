/*
 * Assembles the whole scene once. It makes a canvas root with six drawing layers, an inactive
 * holder for templates, the EventSystem, the sprites and render objects, and the WordCrow
 * component whose fields point at every app. Build creates each app under its layer and stores it
 * on WordCrow. The WordCrow root stays inactive throughout and is switched on as the last step.
 * SquareTexts and BuildSaveFileManager are shared with the other builders, and BuildWordJudge sits
 * beside them here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public static partial class Scene
{
    /// <summary>
    /// The layers under which the apps are drawn, in drawing order; the host prints and clicks
    /// what is active under them.
    /// </summary>
    public static RectTransform canvas;

    public static WordCrow Build()
    {
        // The canvas has no parent. Find and show search only under it, so objects built with a
        // null parent, such as the prefabs holder and the render objects, are out of their reach.
        canvas = Rect( "Canvas", null, 1920, 1080 );
        Transform prefabs = Obj( "Prefabs", null ).transform;
        // Switched off, so every template built below it is inactive as well.
        prefabs.gameObject.SetActive( false );

        // Program.Click builds its pointer event from EventSystem.current, so this must be set
        // before any click.
        EventSystem.current = Add<EventSystem>( "EventSystem", null );

        GameObject root = Obj( "WordCrow", null );
        // Kept inactive until the end of Build, so WordCrow and Wordbank are added and every field
        // is filled before the root is switched on.
        root.SetActive( false );
        WordCrow wc = root.AddComponent<WordCrow>();
        wc.wordbank = root.AddComponent<Wordbank>();

        // The layers are created in drawing order, so LayerApp is drawn first and LayerDialog
        // last, on top. Find's choice of the last match among same-named objects follows this same
        // order.
        wc.layerApp = Rect( "LayerApp", canvas, 1920, 1080 );
        wc.layerGames = Rect( "LayerGames", canvas, 1920, 1080 );
        wc.layerFocusedApp = Rect( "LayerFocusedApp", canvas, 1920, 1080 );
        wc.layerOverlay = Rect( "LayerOverlay", canvas, 1920, 1080 );
        wc.layerFocusedOverlay = Rect( "LayerFocusedOverlay", canvas, 1920, 1080 );
        wc.layerDialog = Rect( "LayerDialog", canvas, 1920, 1080 );

        wc.toggleOn = new Sprite( "ToggleOn" );
        wc.toggleOff = new Sprite( "ToggleOff" );
        wc.correctIcon = new Sprite( "CorrectIcon" );
        wc.wrongIcon = new Sprite( "WrongIcon" );
        wc.skipIcon = new Sprite( "SkipIcon" );
        // Design index 0 is Plain and index 1 is Classic.
        wc.tileDesigns = new Sprite[] { new Sprite( "Plain" ), new Sprite( "Classic" ) };

        wc.squarePrefab = Obj( "Square", prefabs );
        wc.consPrefab = Obj( "Cons", prefabs );
        wc.dragTilePrefab = BuildDragTile( "DragTile", prefabs ).gameObject;
        wc.searchFilterPrefab = BuildSearchFilterPrefab( prefabs );

        wc.renderCamera = Obj( "RenderCamera", null );
        wc.renderCamera.SetActive( false );
        // The crossword render object is 64 by 64, the size of renderTex. It holds the five square
        // texts, with images[0] its own Image and images[1] a Letters child.
        wc.renderCrossword = Gui( "RenderCrossword", null, 64, 64 );
        wc.renderCrossword.texts = SquareTexts( wc.renderCrossword.transform );
        wc.renderCrossword.images = new Image[] { wc.renderCrossword.gameObject.AddComponent<Image>(), Img( "Letters", wc.renderCrossword.transform ) };
        // A 64 by 64 render texture with a 24-bit depth buffer.
        wc.renderTex = new RenderTexture( 64, 64, 24 );

        // Within one layer, later apps are later siblings and so are drawn on top. In LayerApp the
        // order is DBManager, CrowsNest, Quizzer, Dictionary, CawPair, then Crossword, Scoresheet,
        // WordJudge, DigitalClock and ResultSlip.
        wc.dbManager = BuildDBManager( wc.layerApp );
        wc.crowsNest = BuildCrowsNest( wc.layerApp );
        wc.quizzer = BuildQuizzer( wc.layerApp );
        wc.listboxManager = BuildListboxManager( wc.layerOverlay );
        wc.dictionary = BuildShell<Dictionary>( "Dictionary", wc.layerApp );
        wc.cawPair = BuildShell<CawPair>( "CawPair", wc.layerApp );

        wc.quizSettings = BuildQuizSettings( wc.layerOverlay );
        wc.tilebagEditor = BuildTilebagEditor( wc.layerOverlay );
        wc.boardEditor = BuildShell<BoardEditor>( "BoardEditor", wc.layerOverlay );
        wc.progressDialog = BuildProgressDialog( wc.layerDialog );
        wc.wordViewer = BuildWordViewer( wc.layerOverlay );

        wc.lostSlotLots = BuildShell<LostSlotLots>( "LostSlotLots", wc.layerGames );
        wc.chesswords = BuildShell<Chesswords>( "Chesswords", wc.layerGames );
        wc.gridlock = BuildShell<Gridlock>( "Gridlock", wc.layerGames );
        wc.wordBoard = BuildWordBoard( wc.layerGames );

        wc.crossword = BuildCrossword( wc.layerApp );

        wc.scoresheet = BuildShell<Scoresheet>( "Scoresheet", wc.layerApp );
        wc.wordJudge = BuildWordJudge( wc.layerApp );
        wc.digitalClock = BuildShell<DigitalClock>( "DigitalClock", wc.layerApp );
        wc.resultSlip = BuildResultSlip( wc.layerApp );

        root.SetActive( true );
        return wc;
    }

    /// <summary>
    /// The five texts of a crossword square, named after its corners and centre.
    /// </summary>
    public static TextMeshProUGUI[] SquareTexts( Transform parent )
    {
        // This order fixes the indices: NE is texts[0], NW texts[1], SE texts[2], SW texts[3] and
        // C texts[4]. Both the render object and the crossword square use it.
        return new TextMeshProUGUI[] { Text( "NE", parent ), Text( "NW", parent ), Text( "SE", parent ), Text( "SW", parent ), Text( "C", parent ) };
    }

    /// <summary>
    /// A save file manager as the editors find it: a GUIObject named SaveFileManager holding the
    /// manager and its list, input and buttons.
    /// </summary>
    public static SaveFileManager BuildSaveFileManager( Transform parent )
    {
        GUIObject g = Gui( "SaveFileManager", parent, 600, 400 );
        SaveFileManager m = g.gameObject.AddComponent<SaveFileManager>();
        m.mainRect = g.rects[0];
        // The list content is a 600 by 300 child, and the SavefileBox template is placed inside
        // it.
        m.contentRect = Rect( "Content", g.transform, 600, 300 );

        GUIObject box = Gui( "SavefileBox", m.contentRect, 600, 50 );
        // The box's Button is on its own object, with Name and Date as texts[0] and texts[1] and
        // Selected as images[0].
        box.buttons = new Button[] { box.gameObject.AddComponent<Button>() };
        box.texts = new TextMeshProUGUI[] { Text( "Name", box.transform ), Text( "Date", box.transform ) };
        box.images = new Image[] { Img( "Selected", box.transform ) };
        m.savefileBoxPrefab = box.gameObject;

        // The Manager prefix keeps these names apart from the owning app's own Back and Save
        // buttons, since Find matches whole names.
        m.savefileInput = Field( "ManagerInput", g.transform );
        m.backButton = Btn( "ManagerBack", g.transform );
        m.deleteButton = Btn( "ManagerDelete", g.transform );
        m.saveButton = Btn( "ManagerSave", g.transform );
        m.loadButton = Btn( "ManagerLoad", g.transform );
        return m;
    }

    public static WordJudge BuildWordJudge( Transform parent )
    {
        WordJudge app = Add<WordJudge>( "WordJudge", parent, 800, 600 );
        GuiButton( "BackButton", app.transform, "Back" );
        GuiButton( "CheckButton", app.transform, "Check" );
        Gui( "JudgeScreen", app.transform, 800, 600 );
        FieldGui( "WordInput", app.transform, 600, 200 );
        // The result screen has texts Words then Verdict, images Background then Icon, and one
        // Close button.
        GUIObject result = Gui( "ResultScreen", app.transform, 800, 600 );
        result.texts = new TextMeshProUGUI[] { Text( "Words", result.transform ), Text( "Verdict", result.transform ) };
        result.images = new Image[] { Img( "Background", result.transform ), Img( "Icon", result.transform ) };
        result.buttons = new Button[] { Btn( "Close", result.transform ) };
        return app;
    }
}
