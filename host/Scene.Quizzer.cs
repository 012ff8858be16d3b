/*
 * Builds the quizzer under a given parent. It makes the control buttons and counters, the divider,
 * rack and workspace, a save file manager, the pause screen with colour pickers and tile designs,
 * the quiz complete screen and the regenerate prompt. Most parts are GUIObjects whose arrays are
 * filled in a fixed order, so each index names one child.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scene
{
    /// <summary>
    /// The quizzer's panels. The complete screen's texts and buttons are told apart by the first
    /// letters of their names, so those names are chosen to fit.
    /// </summary>
    public static Quizzer BuildQuizzer( Transform parent )
    {
        Quizzer app = Add<Quizzer>( "Quizzer", parent, 1920, 1080 );
        Transform t = app.transform;
        // The resizer is assigned straight to the app's field rather than left to be found by
        // name.
        app.verticalResizer = Rect( "VerticalResizer", t );

        Gui( "UpperPanel", t );
        Gui( "LowerPanel", t );
        foreach ( string n in new string[] { "SettingsButton", "BackButton", "WrongButton", "WrongAllButton", "CorrectButton", "CorrectAllButton",
            "SkipButton", "SkipAllButton", "HintButton", "HistoryButton", "SingleRowButton", "RecallButton", "ShuffleButton" } )
        {
            // Each label is the name without Button; for example WrongAllButton is labelled
            // WrongAll.
            GuiButton( n, t, n.Replace( "Button", "" ) );
        }
        foreach ( string n in new string[] { "QuestionNumber", "Correct", "Wrong", "TotalTime", "AnswerTime", "AnswerArea" } )
        {
            GUIObject g = Gui( n, t );
            // All six share the child name Text, so each is reached by path, for example
            // AnswerArea/Text.
            g.texts = new TextMeshProUGUI[] { Text( "Text", g.transform ) };
        }
        GUIObject anagrams = Gui( "NumAnagrams", t );
        anagrams.texts = new TextMeshProUGUI[] { Text( "Text", anagrams.transform ) };
        // images[0] is the NumAnagrams object's own Image, followed by CorrectDisplay and
        // WrongDisplay.
        anagrams.images = new Image[] { anagrams.gameObject.AddComponent<Image>(), Img( "CorrectDisplay", anagrams.transform ), Img( "WrongDisplay", anagrams.transform ) };

        GUIObject divider = Gui( "Divider", t );
        // rects[1] to rects[3] are Top, Bottom and Blocker.
        divider.rects = new RectTransform[] { divider.rects[0], Rect( "Top", divider.transform ), Rect( "Bottom", divider.transform ), Rect( "Blocker", divider.transform ) };
        Gui( "RackArea", t, 600, 200 );
        GUIObject workspace = Gui( "Workspace", t, 600, 200 );
        workspace.rects = new RectTransform[] { workspace.rects[0], Rect( "Content", workspace.transform ) };
        // HistoryBar is the template row inside the workspace's Content, with an Icon child as
        // images[1].
        GUIObject bar = GuiButton( "HistoryBar", workspace.rects[1], "", 200, 40 );
        bar.images = new Image[] { bar.images[0], Img( "Icon", bar.transform ) };

        BuildSaveFileManager( t );

        GUIObject pause = Gui( "PauseScreen", t, 800, 600 );
        pause.buttons = new Button[] { Btn( "PauseBack", pause.transform ), Btn( "PauseSaves", pause.transform ) };
        // rects[1] and rects[2] are the objects of the TileColor and LetterColor pickers, each a
        // GUIObject holding a ColorPicker.
        pause.rects = new RectTransform[] { pause.rects[0], (RectTransform)BuildColorPicker( "TileColor", pause.transform ).transform, (RectTransform)BuildColorPicker( "LetterColor", pause.transform ).transform };
        GUIObject designs = Gui( "TileDesignView", pause.transform, 400, 100 );
        designs.rects = new RectTransform[] { designs.rects[0], Rect( "Content", designs.transform ) };
        GUIObject design = GuiButton( "TileDesignPrefab", designs.rects[1], "", 100, 100 );
        design.images = new Image[] { design.images[0], Img( "Design", design.transform ) };
        // The design template keeps its label as texts[0] and adds Number as texts[1], just as it
        // adds the Design image as images[1].
        design.texts = new TextMeshProUGUI[] { design.texts[0], Text( "Number", design.transform ) };
        // HangtimeSetting holds one input field named Input.
        Field( "Input", Gui( "HangtimeSetting", pause.transform ).transform );

        GUIObject complete = Gui( "QuizComplete", t, 800, 600 );
        Transform c = complete.transform;
        complete.images = new Image[] { Img( "NoRemark", c ) };
        // Columns, WordColumn and ResultColumn start zero high. WordColumn and ResultColumn are
        // rects[2] and rects[3], and each holds a text of the same name, reached by a path such as
        // WordColumn/WordColumn.
        complete.rects = new RectTransform[] { complete.rects[0], Rect( "Columns", c, 400, 0 ), Rect( "WordColumn", c, 300, 0 ), Rect( "ResultColumn", c, 100, 0 ), Rect( "RemarkPanel", c ) };
        complete.texts = new TextMeshProUGUI[] { Text( "QuizHeader", c ), Text( "Correct", c ), Text( "Wrong", c ), Text( "Time", c ), Text( "Hints", c ),
            Text( "Skips", c ), Text( "WordColumn", complete.rects[2] ), Text( "ResultColumn", complete.rects[3] ), Text( "wordRemark", c ), Text( "resultRemark", c ) };
        complete.buttons = new Button[] { Btn( "Back", c ), Btn( "Repeat", c ), Btn( "Regenerate", c ), Btn( "ViewWords", c ),
            Btn( "correctRemark", c ), Btn( "skipRemark", c ), Btn( "wrongRemark", c ), Btn( "validateRemarks", c ) };

        // The word list of the complete screen is a tile the pointer goes down on; the row is
        // found from the pointer's height.
        DragTile view = BuildDragTile( "WordView", complete.rects[1] );
        // Enlarged from the tile's 60 by 60 to 400 by 400.
        view.rect.sizeDelta = new Vector2( 400, 400 );
        // This GUIObject is added by hand, so its arrays are set here as Gui would set them:
        // rects[0] is the tile, rects[1] is the Columns rect that holds it, and the rest are
        // empty.
        GUIObject viewObject = view.gameObject.AddComponent<GUIObject>();
        viewObject.rects = new RectTransform[] { view.rect, complete.rects[1] };
        viewObject.buttons = new Button[0];
        viewObject.texts = new TextMeshProUGUI[0];
        viewObject.images = new Image[0];

        GUIObject regen = Gui( "RegenPrompt", t );
        // Three choices, Cancel, Remaining and Refresh, as buttons[0] to buttons[2].
        regen.buttons = new Button[] { Btn( "Cancel", regen.transform ), Btn( "Remaining", regen.transform ), Btn( "Refresh", regen.transform ) };
        return app;
    }
}
