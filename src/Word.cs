using System;
using System.Collections.Generic;

/// <summary>
/// A word's file line is WORD_quizzed_correct_wrong_score_rank_last_tags_definition; the
/// definition is all after the eighth separator, and a line with only the word is a new word.
/// The linking fields (alphagram, linkedAlphagram, order, hooks) are set by WordSource.Link.
/// </summary>
public class Word
{
    public string word;
    public string alphagram = "";
    public string front = "";
    public string back = "";
    public string lastString = "";
    public string definition = "";
    public string tags = "";
    public Alphagram linkedAlphagram;
    public int value, order, quizzed, correct, wrong, score, rank, tempIndex;
    public bool removeFront, removeBack, skipped, quizAnswer;

    public Word(string line)
    {
        string[] s = line.Trim().Split(WordCrow.SEPARATOR, 9);
        word = s[0].ToUpper();
        if (s.Length < 9)
            return;
        quizzed = int.Parse(s[1]);
        correct = int.Parse(s[2]);
        wrong = int.Parse(s[3]);
        score = int.Parse(s[4]);
        rank = int.Parse(s[5]);
        lastString = s[6];
        tags = s[7];
        definition = s[8];
    }

    public string SaveString()
    {
        return string.Join(WordCrow.SEPARATOR, word, quizzed, correct, wrong, score, rank, lastString, tags, definition);
    }

    /// <summary>
    /// When box holds another Word object of the same text, that one takes the new figures too.
    /// </summary>
    public void Answer(bool right, Listbox box)
    {
        quizzed++;
        if (right)
            correct++;
        else
            wrong++;
        quizAnswer = right;
        skipped = false;
        lastString = Now();

        Word other = box == null ? null : box.FindWord(word);
        if (other != null && other != this)
            other.UpdateValues(this);
    }

    /// <summary>
    /// Counts as quizzed but leaves correct and wrong alone, so Quizzer.SaveRemarks can undo it.
    /// </summary>
    public void Skipped()
    {
        quizzed++;
        skipped = true;
        lastString = Now();
    }

    public void UpdateValues(Word w)
    {
        quizzed = w.quizzed;
        correct = w.correct;
        wrong = w.wrong;
        score = w.score;
        rank = w.rank;
        lastString = w.lastString;
        skipped = w.skipped;
        quizAnswer = w.quizAnswer;
    }

    /// <summary>
    /// Front hooks, the word and back hooks, e.g. "C ARE DS"; a side with no hooks is left out.
    /// </summary>
    public string HistoryString()
    {
        return (front + " " + word + " " + back).Trim();
    }

    static string Now()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
    }
}

public class Alphagram
{
    public string alpha;
    public int number;
    public List<Word> words = new List<Word>();

    public Alphagram(string a)
    {
        alpha = a;
    }
}

public class Wordlist
{
    public int length;
    public List<Word> words = new List<Word>();

    public Wordlist(int len)
    {
        length = len;
    }
}

/// <summary>
/// The words of one database file, in one Wordlist per word length (shortest first), each in
/// file order.
/// </summary>
public class WordlistGroup
{
    public string name;
    public List<Wordlist> lists = new List<Wordlist>();

    public WordlistGroup(string n, string[] lines)
    {
        name = n;
        foreach (string line in lines)
        {
            if (string.IsNullOrWhiteSpace(line))
                continue;
            Word w = new Word(line);
            Wordlist list = lists.Find(l => l.length == w.word.Length);
            if (list == null)
            {
                list = new Wordlist(w.word.Length);
                lists.Add(list);
            }
            list.words.Add(w);
        }
        lists.Sort((a, b) => a.length - b.length);
    }

    public List<string> SaveStrings()
    {
        List<string> lines = new List<string>();
        foreach (Wordlist list in lists)
            lines.AddRange(list.words.ConvertAll(w => w.SaveString()));
        return lines;
    }
}
