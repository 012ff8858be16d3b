using UnityEngine;
using TMPro;

/// <summary>
/// Red, green and blue fields of 0 to 255. Editing a field or SetColor tells the app the new
/// colour and the text colour that reads on it.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    public TMP_InputField R, G, B;

    App app;
    Color color = Color.white;

    public void StartCall(App a)
    {
        app = a;

        R.onEndEdit.AddListener((string s) => { FieldsEdited(); });
        G.onEndEdit.AddListener((string s) => { FieldsEdited(); });
        B.onEndEdit.AddListener((string s) => { FieldsEdited(); });
    }

    /// <summary>
    /// A field that is empty or not a number reads as 0; values are held to 0-255.
    /// </summary>
    int ReadField(TMP_InputField field)
    {
        int v;
        int.TryParse(field.text, out v);
        v = System.Math.Clamp(v, 0, 255);
        field.text = v.ToString();
        return v;
    }

    public void FieldsEdited()
    {
        color = new Color(ReadField(R) / 255f, ReadField(G) / 255f, ReadField(B) / 255f);
        app.ColorChanged(this, GetColor(), GetTextColor());
    }

    /// <summary>
    /// The colour is kept exactly as given; the fields show it rounded.
    /// </summary>
    public void SetColor(Color c)
    {
        color = c;
        R.text = Mathf.RoundToInt(c.r * 255).ToString();
        G.text = Mathf.RoundToInt(c.g * 255).ToString();
        B.text = Mathf.RoundToInt(c.b * 255).ToString();
        app.ColorChanged(this, GetColor(), GetTextColor());
    }

    public Color GetColor()
    {
        return color;
    }

    public Color GetTextColor()
    {
        return Utility.TextColorFor(color);
    }
}
