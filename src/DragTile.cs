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
        Utility.SetAlpha(image, a);
        Utility.SetAlpha(letterText, a);
        Utility.SetAlpha(numberText, a);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        app.TileDown(this);
    }
}
