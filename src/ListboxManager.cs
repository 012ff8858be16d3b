using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;

/// <summary>
/// Lists the listbox files found at start (a row each; a click opens that listbox), and saves the
/// words it was opened with as a new listbox when a name is typed.
/// </summary>
public class ListboxManager : App
{
    GUIObject listView;
    GUIObject rowPrefab;
    GUIObject backButton;

    TMP_InputField nameInput;

    List<Listbox> listboxes;
    List<GUIObject> rows;
    List<Word> wordsToSave;

    string saveFolder;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        saveFolder = Application.persistentDataPath + WordCrow.LISTBOXES_FOLDER;
        listboxes = new List<Listbox>();
        rows = new List<GUIObject>();

        foreach (string path in Directory.GetFiles(saveFolder, "*.txt"))
        {
            listboxes.Add(Listbox.Load(path));
        }

        backButton.buttons[0].onClick.AddListener(() => { ShutdownCall(); });
        nameInput.onEndEdit.AddListener((string a) => { SaveNewListbox(); });
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for (int a = 0; a < objects.Count; a++)
        {
            g = objects[a];

            switch (g.name)
            {
                case "ListboxView":
                    listView = g;
                    break;

                case "RowPrefab":
                    rowPrefab = g;
                    rowPrefab.Active(false);
                    break;

                case "BackButton":
                    backButton = g;
                    break;

                case "NameInput":
                    nameInput = g.GetComponent<TMP_InputField>();
                    break;
            }
        }
    }

    public override void StartupCall()
    {
        StartupCall(null);
    }

    /// <summary>
    /// words are what a typed name saves; with none given, nothing can be saved.
    /// </summary>
    public void StartupCall(List<Word> words = null)
    {
        base.StartupCall();

        wordsToSave = words;
        nameInput.text = "";
        SyncListboxes();
    }

    public void SyncListboxes()
    {
        for (int i = 0; i < listboxes.Count; i++)
        {
            GUIObject g = Row(rows, rowPrefab, i, listView.rects[1], OpenListbox);
            g.name = "LB_" + listboxes[i].name;
            g.texts[0].SetText(listboxes[i].name + " (" + listboxes[i].words.Count + ")");
        }

        EndRows(rows, rowPrefab, listboxes.Count, listView.rects[1]);
    }

    public void OpenListbox(int ind)
    {
        ShutdownCall();
        wordCrow.ViewListbox(listboxes[ind]);
    }

    /// <summary>
    /// A listbox of the same name is replaced, in memory and on disk.
    /// </summary>
    public void SaveNewListbox()
    {
        string n = nameInput.text.Trim();

        if (n.Length <= 0 || wordsToSave == null || wordsToSave.Count <= 0)
        {
            return;
        }

        Listbox box = new Listbox(n, wordsToSave);
        int old = listboxes.FindIndex((Listbox l) => l.name == n);

        if (old >= 0)
        {
            listboxes[old] = box;
        }
        else
        {
            listboxes.Add(box);
        }

        StartCoroutine(SaveListboxCRT(box));
        SyncListboxes();
    }

    public IEnumerator SaveListboxCRT(Listbox box)
    {
        box.Save(saveFolder);
        yield return null;
    }
}
