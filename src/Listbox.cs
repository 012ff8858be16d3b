using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// A named word list kept in Listboxes/NAME.txt, a word line each. It holds its own Word
/// objects, linked among themselves like a database (order is the place in words).
/// </summary>
public class Listbox : WordSource
{
    public string name;
    public List<Word> words;

    /// <summary>
    /// Copies the given words, so linking the box never changes the words of a database.
    /// </summary>
    public Listbox(string n, List<Word> list)
    {
        name = n;
        words = list.ConvertAll(w => new Word(w.SaveString()));
        Link(new List<Word>[] { words });
    }

    public static Listbox Load(string path)
    {
        List<Word> list = File.ReadAllLines(path).Where(l => !string.IsNullOrWhiteSpace(l)).Select(l => new Word(l)).ToList();
        return new Listbox(Path.GetFileNameWithoutExtension(path), list);
    }

    public void Save(string folder)
    {
        File.WriteAllLines(Path.Combine(folder, name + ".txt"), words.ConvertAll(w => w.SaveString()));
    }
}
