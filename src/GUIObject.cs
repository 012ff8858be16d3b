using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A named group of scene parts; the arrays are filled by the scene. rects[0] is its own
/// RectTransform.
/// </summary>
public class GUIObject : MonoBehaviour
{
    public RectTransform[] rects;
    public Button[] buttons;
    public TextMeshProUGUI[] texts;
    public Image[] images;

    [HideInInspector]
    public int index, x, y;

    public void Active(bool b)
    {
        gameObject.SetActive(b);
    }

    public void SetAlpha(float a)
    {
        for (int i = 0; i < images.Length; i++)
        {
            Utility.SetAlpha(images[i], a);
        }
        for (int i = 0; i < texts.Length; i++)
        {
            Utility.SetAlpha(texts[i], a);
        }
    }

    public void ClearTexts(Color col)
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].SetText("");
            texts[i].color = col;
        }
    }
}
