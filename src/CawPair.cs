using UnityEngine;

/// <summary>
/// Empty app shell; all behavior comes from the App base class.
/// </summary>
public class CawPair : App
{
    public CawPair()
    {

    }
}
