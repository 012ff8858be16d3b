using UnityEngine;

/// <summary>
/// Empty app shell; all behavior comes from the App base class.
/// </summary>
public class BoardEditor : App
{
    public BoardEditor()
    {

    }
}
