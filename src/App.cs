using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of every app. The scene holds each app as a GameObject whose GUIObject children are found
/// by name in AssignObjects.
/// </summary>
public class App : MonoBehaviour
{
    [HideInInspector]
    public WordCrow wordCrow;
    [HideInInspector]
    public List<GUIObject> objects;

    public RectTransform verticalResizer;

    /// <summary>
    /// Collects every GUIObject below the app, inactive ones included, before AssignObjects runs.
    /// </summary>
    public virtual void StartCall(WordCrow wc)
    {
        wordCrow = wc;
        objects = new List<GUIObject>(gameObject.GetComponentsInChildren<GUIObject>(true));
        AssignObjects();
    }

    public virtual void StartupCall()
    {
        gameObject.SetActive(true);
    }

    public virtual void ShutdownCall()
    {
        gameObject.SetActive(false);
    }

    public void MoveToLayer(RectTransform layer)
    {
        transform.SetParent(layer);
    }

    public virtual void AssignObjects() { }
    public virtual void ButtonClicked(string str) { }
    public virtual void ButtonClicked(int ind) { }
    public virtual void ButtonClicked(int ind, string code) { }
    public virtual void ColorChanged(ColorPicker picker, Color col, Color texCol) { }
    public virtual void TileDown(DragTile tile) { }
    public virtual void LoadSaveFile(SaveFile file, string[] lines) { }

    public virtual void UpdateProgressDialog(string statusText, float perc, string title = "Generating Database...")
    {
        wordCrow.UpdateProgressDialog(statusText, perc, title);
    }

    public virtual void RemoveDBProgress()
    {
        wordCrow.RemoveDBProgress();
    }

    /// <summary>
    /// Row i of a list, reused when it exists, else made from prefab with a click listener that
    /// passes its index. Rows stack downward from the top of content by the prefab's height.
    /// </summary>
    protected GUIObject Row(List<GUIObject> rows, GUIObject prefab, int i, RectTransform content, UnityAction<int> clicked)
    {
        GUIObject g;

        if (i < rows.Count)
        {
            g = rows[i];
        }
        else
        {
            g = Instantiate(prefab, content);
            rows.Add(g);

            int ind = i;
            g.buttons[0].onClick.AddListener(() => { clicked(ind); });
        }

        g.Active(true);
        g.rects[0].anchoredPosition = new Vector2(0, -prefab.rects[0].sizeDelta.y * i);
        return g;
    }

    /// <summary>
    /// Hides the rows from count on and sizes content to the rows shown.
    /// </summary>
    protected void EndRows(List<GUIObject> rows, GUIObject prefab, int count, RectTransform content)
    {
        for (int i = count; i < rows.Count; i++)
        {
            rows[i].Active(false);
        }

        content.sizeDelta = new Vector2(content.sizeDelta.x, prefab.rects[0].sizeDelta.y * count);
    }
}
