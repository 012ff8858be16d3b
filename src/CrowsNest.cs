using UnityEngine;

/// <summary>
/// The hub. Every GUIObject below it is a button whose index is the code of the app it opens,
/// layered over the hub.
/// </summary>
public class CrowsNest : App
{
    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        for (int a = 0; a < objects.Count; a++)
        {
            // A copy of the code, so each listener keeps its own.
            int code = objects[a].index;
            objects[a].buttons[0].onClick.AddListener(() => { wordCrow.OpenApp(code, false); });
        }
    }
}
