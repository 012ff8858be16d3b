using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the program on fresh folders, driven with the host's typed commands.
/// </summary>
public class Play
{
    public const string WORDS = "AA\nAB\nARE\nCARE\nCARES\nSCARE\nRACE\nACRE\nRACES\nACRES\nCARS\nCAR\nARC\nSCAR\nEAR\nERA\nEARS\nQI\nZA\nJAZZ";

    public WordCrow wc;
    public string data;

    /// <summary>
    /// Each pair of arguments is a database name and the text of its words.txt.
    /// </summary>
    public Play(params string[] databases)
    {
        string root = Path.Combine(Path.GetTempPath(), "wordgame-tests", Guid.NewGuid().ToString("N"));
        data = root + "/data";
        Application.persistentDataPath = data;
        Application.temporaryCachePath = root + "/cache";
        for (int i = 0; i + 1 < databases.Length; i += 2)
        {
            Directory.CreateDirectory(data + "/Databases/" + databases[i]);
            File.WriteAllText(data + "/Databases/" + databases[i] + "/words.txt", databases[i + 1]);
        }
        Restart();
    }

    /// <summary>
    /// Starts the program again on the same folders, so files written before are found at start.
    /// </summary>
    public void Restart()
    {
        PlayerLoop.behaviours.Clear();
        PlayerLoop.errors.Clear();
        wc = Scene.Build();
        Program.Frames(60);
    }

    public void Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            Program.Run(c);
        }
        Assert.Empty(PlayerLoop.errors);
    }

    public string Text(string path)
    {
        return Program.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    /// <summary>
    /// What the host's show command prints.
    /// </summary>
    public string Show()
    {
        TextWriter old = Console.Out;
        StringWriter o = new StringWriter();
        Console.SetOut(o);
        try
        {
            Program.Run("show");
        }
        finally
        {
            Console.SetOut(old);
        }
        return o.ToString();
    }
}
