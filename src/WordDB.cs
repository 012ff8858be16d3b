using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A database: a folder under Databases/ whose .txt files become the groups in lists. It is
/// filled and linked by Wordbank.LoadDatabase; fullWordList is built by WordCrow.FindWordsCRT.
/// </summary>
public class WordDB : WordSource
{
    public string name;
    public bool active;
    public bool loaded;
    public List<WordlistGroup> lists = new List<WordlistGroup>();
    public List<int> lengths = new List<int>();
    public List<Word> fullWordList = new List<Word>();

    public WordDB(string n)
    {
        name = n;
    }

    public void Link()
    {
        IEnumerable<Wordlist> all = lists.SelectMany(g => g.lists);
        lengths = all.Select(l => l.length).Distinct().OrderBy(l => l).ToList();
        Link(all.Select(l => l.words));
    }
}

/// <summary>
/// The linking and word lookup that databases and listboxes share.
/// </summary>
public class WordSource
{
    Dictionary<string, Word> index;

    public Word FindWord(string str)
    {
        Word w;
        index.TryGetValue(str, out w);
        return w;
    }

    /// <summary>
    /// Gives each word its alphagram (one Alphagram object for all its anagrams, counted),
    /// its 1-based order in its list, its front and back hook letters (sorted) and whether
    /// dropping its first or last letter leaves a listed word. A repeated text counts once.
    /// </summary>
    protected void Link(IEnumerable<List<Word>> lists)
    {
        index = new Dictionary<string, Word>();
        Dictionary<string, Alphagram> alphas = new Dictionary<string, Alphagram>();
        foreach (List<Word> list in lists)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Word w = list[i];
                w.order = i + 1;
                w.alphagram = Utility.Alphagram(w.word);
                if (!alphas.TryGetValue(w.alphagram, out w.linkedAlphagram))
                {
                    w.linkedAlphagram = new Alphagram(w.alphagram);
                    alphas.Add(w.alphagram, w.linkedAlphagram);
                }
                if (index.TryAdd(w.word, w))
                {
                    w.linkedAlphagram.words.Add(w);
                    w.linkedAlphagram.number++;
                }
            }
        }

        Word s;
        foreach (Word w in index.Values)
        {
            if (index.TryGetValue(w.word.Substring(1), out s))
            {
                s.front += w.word[0];
                w.removeFront = true;
            }
            if (index.TryGetValue(w.word.Substring(0, w.word.Length - 1), out s))
            {
                s.back += w.word[w.word.Length - 1];
                w.removeBack = true;
            }
        }
        foreach (Word w in index.Values)
        {
            w.front = Utility.Alphagram(w.front);
            w.back = Utility.Alphagram(w.back);
        }
    }
}
