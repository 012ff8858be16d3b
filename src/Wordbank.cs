/*
 * Keeps a list of word databases, one per folder under the persistent data path, created unloaded
 * by StartCall in ordinal name order. LoadDatabase is a coroutine that reads each .txt file into a
 * wordlist group, showing progress and yielding a frame per file. It then links the database and
 * marks it loaded, so later calls return at once. StartCall must run before the other methods,
 * since it fills the list and fetches the WordCrow component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the databases found under Databases/ (one folder each, sorted by name); each is read
/// and linked only when LoadDatabase is first called for it.
/// </summary>
public class Wordbank : MonoBehaviour
{
    public List<WordDB> databases;
    WordCrow wordCrow;
    /// <summary>
    /// Database whose active flag NotUsing cleared; GetActiveDB falls back to it when no database
    /// is flagged.
    /// </summary>
    WordDB notUsed;

    public void StartCall()
    {
        wordCrow = GetComponent<WordCrow>();
        databases = new List<WordDB>();
        string[] dirs = Directory.GetDirectories(Application.persistentDataPath + WordCrow.DATABASES_FOLDER);
        Array.Sort(dirs, StringComparer.Ordinal);
        foreach (string d in dirs)
            databases.Add(new WordDB(Path.GetFileName(d)));
    }

    string Folder(WordDB db)
    {
        return Application.persistentDataPath + WordCrow.DATABASES_FOLDER + db.name + "/";
    }

    public IEnumerator LoadDatabase(int i)
    {
        WordDB db = databases[i];
        // Returning early stops a second call from adding the same groups again.
        if (db.loaded)
            yield break;

        string[] files = Directory.GetFiles(Folder(db), "*.txt");
        Array.Sort(files, StringComparer.Ordinal);
        for (int f = 0; f < files.Length; f++)
        {
            // The 1f keeps the division from being integer division; the third of four files gives
            // 2 / 4 = 0.5.
            wordCrow.UpdateProgressDialog("Reading " + Path.GetFileName(files[f]) + " (" + (f + 1) + " / " + files.Length + ")", 1f * f / files.Length);
            yield return null;
            db.lists.Add(new WordlistGroup(Path.GetFileNameWithoutExtension(files[f]), File.ReadAllLines(files[f])));
        }
        wordCrow.UpdateProgressDialog("Linking words...", .99f);
        yield return null;
        db.Link();
        db.loaded = true;
        wordCrow.RemoveDBProgress();
    }

    public WordDB GetDatabase(int i)
    {
        return databases[i];
    }

    /// <summary>
    /// A listbox is now the word source: the active database loses its flag but is remembered
    /// for GetActiveDB.
    /// </summary>
    public void NotUsing()
    {
        WordDB db = databases.Find(d => d.active);
        if (db != null)
        {
            db.active = false;
            notUsed = db;
        }
    }

    public WordDB GetActiveDB()
    {
        return databases.Find(d => d.active) ?? notUsed;
    }

    public IEnumerator SaveDatabase(WordDB db)
    {
        foreach (WordlistGroup g in db.lists)
        {
            // Each group overwrites the file named after it, one file per frame.
            File.WriteAllLines(Folder(db) + g.name + ".txt", g.SaveStrings());
            yield return null;
        }
    }

    public IEnumerator ImageToFile(byte[] bytes, string path)
    {
        File.WriteAllBytes(path, bytes);
        yield return null;
    }
}
