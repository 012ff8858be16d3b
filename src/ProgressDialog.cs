using UnityEngine;

/// <summary>
/// A progress box (title, status, a bar) and a popup with a close button, shown on the dialog
/// layer. The app stays up while either is shown.
/// </summary>
public class ProgressDialog : App
{
    GUIObject progressBox;
    GUIObject popup;

    float barWidth;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        // rects[1] is the bar, full width at 100%.
        barWidth = progressBox.rects[1].sizeDelta.x;
        popup.buttons[0].onClick.AddListener(() => { ClosePopup(); });
    }

    public override void ShutdownCall()
    {
        base.ShutdownCall();

        progressBox.Active(false);
        popup.Active(false);
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for (int a = 0; a < objects.Count; a++)
        {
            g = objects[a];

            switch (g.name)
            {
                case "Progress":
                    progressBox = g;
                    break;

                case "Popup":
                    popup = g;
                    break;
            }
        }
    }

    public override void UpdateProgressDialog(string statusText, float perc, string title = "Generating Database...")
    {
        // Started again on every update, so a dialog that was shut down comes back up.
        StartupCall();
        MoveToLayer(wordCrow.layerDialog);

        progressBox.Active(true);
        progressBox.texts[0].SetText(title);
        progressBox.texts[1].SetText(statusText);
        // perc is a fraction of the full width: a 400 wide bar at 0.25 becomes 100 wide. It is not
        // clamped.
        progressBox.rects[1].sizeDelta = new Vector2(barWidth * perc, progressBox.rects[1].sizeDelta.y);
    }

    public override void RemoveDBProgress()
    {
        progressBox.Active(false);

        // Shut down only when the popup is not up too; ClosePopup keeps the same rule the other
        // way round.
        if (!popup.gameObject.activeSelf)
        {
            ShutdownCall();
        }
    }

    public void SummonPopup(string text)
    {
        StartupCall();
        MoveToLayer(wordCrow.layerDialog);

        popup.Active(true);
        popup.texts[0].SetText(text);
    }

    public void ClosePopup()
    {
        popup.Active(false);

        if (!progressBox.gameObject.activeSelf)
        {
            ShutdownCall();
        }
    }
}
