using System.Collections.Generic;
using UnityEngine;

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
}
