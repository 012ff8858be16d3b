using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds what the engine's scene would hold: the WordCrow object, its layers, every app with the
/// named children its AssignObjects looks up, the prefabs and the placeholder sprites.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// A GameObject named n under parent, sized w by h.
    /// </summary>
    public static GameObject Obj( string n, Transform parent, float w = 100, float h = 40 )
    {
        GameObject go = new GameObject( n );
        if ( parent != null )
        {
            go.transform.SetParent( parent );
        }
        ( (RectTransform)go.transform ).sizeDelta = new Vector2( w, h );
        return go;
    }

    public static T Add<T>( string n, Transform parent, float w = 100, float h = 40 ) where T : Component
    {
        return Obj( n, parent, w, h ).AddComponent<T>();
    }

    public static TextMeshProUGUI Text( string n, Transform parent, float w = 100, float h = 40 )
    {
        return Add<TextMeshProUGUI>( n, parent, w, h );
    }

    public static Image Img( string n, Transform parent, float w = 100, float h = 40 )
    {
        return Add<Image>( n, parent, w, h );
    }

    public static Button Btn( string n, Transform parent, float w = 100, float h = 40 )
    {
        Button b = Add<Button>( n, parent, w, h );
        b.gameObject.AddComponent<Image>();
        return b;
    }

    /// <summary>
    /// An input field with a placeholder graphic, typed into by the host's "type" command.
    /// </summary>
    public static TMP_InputField Field( string n, Transform parent, float w = 100, float h = 40 )
    {
        return Fill( Add<TMP_InputField>( n, parent, w, h ) );
    }

    /// <summary>
    /// A GUIObject that is itself an input field, as the apps' FilenameInput and WordInput are.
    /// </summary>
    public static TMP_InputField FieldGui( string n, Transform parent, float w = 100, float h = 40 )
    {
        return Fill( Gui( n, parent, w, h ).gameObject.AddComponent<TMP_InputField>() );
    }

    static TMP_InputField Fill( TMP_InputField f, string textName = "Text" )
    {
        f.placeholder = Text( "Placeholder", f.transform );
        f.textComponent = Text( textName, f.transform );
        return f;
    }

    /// <summary>
    /// A GUIObject whose rects[0] is its own RectTransform; the other arrays start empty.
    /// </summary>
    public static GUIObject Gui( string n, Transform parent, float w = 100, float h = 40 )
    {
        GUIObject g = Add<GUIObject>( n, parent, w, h );
        g.rects = new RectTransform[] { (RectTransform)g.transform };
        g.buttons = new Button[0];
        g.texts = new TextMeshProUGUI[0];
        g.images = new Image[0];
        return g;
    }

    /// <summary>
    /// A GUIObject that is a button: buttons[0] on itself, images[0] its background and texts[0]
    /// its label.
    /// </summary>
    public static GUIObject GuiButton( string n, Transform parent, string label = "", float w = 100, float h = 40 )
    {
        GUIObject g = Gui( n, parent, w, h );
        g.buttons = new Button[] { g.gameObject.AddComponent<Button>() };
        g.images = new Image[] { g.gameObject.AddComponent<Image>() };
        g.texts = new TextMeshProUGUI[] { Text( "Label", g.transform, w, h ) };
        g.texts[0].SetText( label );
        return g;
    }

    public static RectTransform Rect( string n, Transform parent, float w = 100, float h = 40 )
    {
        return (RectTransform)Obj( n, parent, w, h ).transform;
    }
}
