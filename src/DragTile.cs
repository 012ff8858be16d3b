using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// A letter tile; a pointer down on it is passed to its app's TileDown.
/// </summary>
public class DragTile : MonoBehaviour, IPointerDownHandler
{
    public Image image;
    public TextMeshProUGUI letterText;
    public TextMeshProUGUI numberText;
    public RectTransform rect;

    [HideInInspector]
    public bool selected;
    [HideInInspector]
    public string letter;

    App app;

    public void StartCall(App a)
    {
        app = a;
    }

    /// <summary>
    /// Shows the letter and its English tile value; a blank shows no value.
    /// </summary>
    public void Set(char c)
    {
        letter = c.ToString();
        letterText.SetText(letter);

        int value = Utility.LetterValue(c);
        numberText.SetText(value > 0 ? value.ToString() : "");
    }

    public void SetAlpha(float a)
    {
        Color c = image.color;
        c.a = a;
        image.color = c;

        c = letterText.color;
        c.a = a;
        letterText.color = c;

        c = numberText.color;
        c.a = a;
        numberText.color = c;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        app.TileDown(this);
    }
}
