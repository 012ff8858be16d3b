/*
 * StartCall collects every ResultBannerBox below this object, inactive ones too, numbers them in
 * the order found, hands each this slip and starts each with deletion off, then hooks the Back
 * button to ShutdownCall and the Delete button to ToggleDeletion. Those two buttons come from
 * AssignObjects, which picks them out of objects by name.
 */
using UnityEngine;

/// <summary>
/// A slip of result banners. A click on a banner cycles its result, or removes it while deletion
/// is on; the Delete button turns deletion on or off for every banner.
/// </summary>
public class ResultSlip : App
{
    public static readonly Color WIN_COLOR = new Color(0.45f, 0.8f, 0.45f);
    public static readonly Color LOSS_COLOR = new Color(0.9f, 0.4f, 0.4f);
    public static readonly Color DRAW_COLOR = new Color(0.85f, 0.85f, 0.45f);

    GUIObject backButton;
    GUIObject deleteButton;

    ResultBannerBox[] banners;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        banners = gameObject.GetComponentsInChildren<ResultBannerBox>(true);
        for (int i = 0; i < banners.Length; i++)
        {
            banners[i].boxIndex = i;
            banners[i].StartCall(this);
            // Every banner starts in the same state so that they stay in step, since the Delete
            // button only flips each one.
            banners[i].ToggleDeletion(false);
        }

        backButton.buttons[0].onClick.AddListener(() => { ShutdownCall(); });
        deleteButton.buttons[0].onClick.AddListener(() => { ToggleDeletion(); });
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for (int a = 0; a < objects.Count; a++)
        {
            g = objects[a];

            switch (g.name)
            {
                case "BackButton":
                    backButton = g;
                    break;

                case "DeleteButton":
                    deleteButton = g;
                    break;
            }
        }
    }

    public void ButtonClicked(ResultBannerBox box)
    {
        if (box.deletionActive)
        {
            // The banner is hidden, not destroyed, and stays in banners, so later deletion toggles
            // still reach it.
            box.gameObject.SetActive(false);
        }
        else
        {
            box.ToggleWinStatus();
        }
    }

    public void ToggleDeletion()
    {
        for (int i = 0; i < banners.Length; i++)
        {
            banners[i].ToggleDeletion();
        }
    }
}
