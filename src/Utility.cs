using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Utility
{
    const string VOWELS = "AEIOU";
    // Standard English tile values and amounts for A to Z.
    static readonly int[] LETTER_VALUES = { 1, 3, 3, 2, 1, 4, 2, 4, 1, 8, 5, 1, 3, 1, 1, 3, 10, 1, 1, 1, 1, 4, 4, 8, 4, 10 };
    static readonly int[] ENGLISH_AMOUNTS = { 9, 2, 2, 4, 12, 2, 3, 2, 9, 1, 1, 4, 2, 6, 8, 2, 1, 6, 4, 6, 4, 2, 2, 1, 2, 1 };
    static readonly string[] JAPANESE_LETTERS = { "いうかしたてとのん", "きくこつなにはよる", "あけすせそまりれ", "お", "さちもら", "えみめやわ", "ひふほゆろ", "ねへむ", "ぬを" };
    static readonly int[] JAPANESE_VALUES = { 1, 2, 3, 4, 4, 5, 6, 8, 10 };
    static readonly int[] JAPANESE_AMOUNTS = { 4, 3, 2, 2, 1, 1, 1, 1, 1 };

    public static string Alphagram(string s)
    {
        char[] arr = s.ToCharArray();
        Array.Sort(arr);
        return new string(arr);
    }

    /// <summary>
    /// True when a holds every letter of b, counting repeats: "BANANA" contains "NAN". Up to
    /// blanks letters of b may be missing from a: "CAR" with one blank contains "EAR".
    /// </summary>
    public static bool Contains(string a, string b, int blanks = 0)
    {
        List<char> pool = new List<char>(a);
        foreach (char c in b)
        {
            if (!pool.Remove(c) && --blanks < 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Splits the input at each '*' into filter.patternMatch and returns the least length a
    /// match can have, e.g. "A?*S" gives ["A?", "S"] and 3.
    /// </summary>
    public static int PreparePatternMatch(SearchFilter filter)
    {
        filter.patternMatch = new List<string>(filter.input.Split(WordCrow.WILDCARD_MULT));
        return filter.input.Length - filter.patternMatch.Count + 1;
    }

    /// <summary>
    /// Needs PreparePatternMatch first. The first piece must start the word and the last end it;
    /// the pieces between are taken at their leftmost fit, which is enough for '*' runs.
    /// </summary>
    public static bool PatternMatch(SearchFilter filter, string word)
    {
        List<string> parts = filter.patternMatch;
        int last = parts.Count - 1;
        if (last == 0)
            return word.Length == parts[0].Length && PieceMatch(parts[0], word, 0);

        int end = word.Length - parts[last].Length;
        if (end < parts[0].Length || !PieceMatch(parts[0], word, 0) || !PieceMatch(parts[last], word, end))
            return false;

        int pos = parts[0].Length;
        for (int p = 1; p < last; p++)
        {
            while (pos + parts[p].Length <= end && !PieceMatch(parts[p], word, pos))
                pos++;
            if (pos + parts[p].Length > end)
                return false;
            pos += parts[p].Length;
        }
        return true;
    }

    static bool PieceMatch(string piece, string word, int start)
    {
        for (int i = 0; i < piece.Length; i++)
        {
            if (piece[i] != WordCrow.WILDCARD && piece[i] != word[start + i])
                return false;
        }
        return true;
    }

    /// <summary>
    /// The English tile value of a letter; anything outside A to Z (the blank too) is worth 0.
    /// </summary>
    public static int LetterValue(char c)
    {
        return c >= 'A' && c <= 'Z' ? LETTER_VALUES[c - 'A'] : 0;
    }

    public static int EnglishScrabbleWordValue(Word w)
    {
        return w.word.Sum(LetterValue);
    }

    static bool IsConsonant(char c)
    {
        return c >= 'A' && c <= 'Z' && VOWELS.IndexOf(c) < 0;
    }

    public static int NumberOfVowels(string s)
    {
        return s.Count(c => VOWELS.IndexOf(c) >= 0);
    }

    public static int NumberOfConsonants(string s)
    {
        return s.Count(IsConsonant);
    }

    public static int NumberOfLightConsonants(string s)
    {
        return s.Count(c => IsConsonant(c) && LetterValue(c) <= 3);
    }

    public static int NumberOfHeavyConsonants(string s)
    {
        return s.Count(c => IsConsonant(c) && LetterValue(c) >= 4);
    }

    /// <summary>
    /// "r_g_b", the same form Quizzer.SaveSettings writes for the letter colour.
    /// </summary>
    public static string ColorToString(Color c)
    {
        return c.r.ToString() + "_" + c.g.ToString() + "_" + c.b.ToString();
    }

    public static Color StringToColor(string s)
    {
        string[] p = s.Split('_');
        return new Color(float.Parse(p[0]), float.Parse(p[1]), float.Parse(p[2]));
    }

    /// <summary>
    /// Black text on a light colour, white on a dark one (luminance of one half or more is light).
    /// </summary>
    public static Color TextColorFor(Color c)
    {
        return 0.299f * c.r + 0.587f * c.g + 0.114f * c.b >= 0.5f ? Color.black : Color.white;
    }

    public static void SetAlpha(Graphic graphic, float a)
    {
        Color c = graphic.color;
        c.a = a;
        graphic.color = c;
    }

    public static KeyCode LetterCharToKeyCode(char c)
    {
        return (KeyCode)(c - 'A' + (int)KeyCode.A);
    }

    public static char KeyCodeToLetterChar(KeyCode code)
    {
        return (char)(code - KeyCode.A + 'A');
    }

    /// <summary>
    /// "mm:ss", rounded up so a countdown shows 00:00 only when it has run out.
    /// </summary>
    public static string SecondsToTime(float seconds)
    {
        int s = (int)Math.Ceiling(seconds);
        return (s / 60).ToString("00") + ":" + (s % 60).ToString("00");
    }

    /// <summary>
    /// The preset bags "English" and "Japanese" (any other name gives the Japanese one), each
    /// starting with two blanks "?".
    /// </summary>
    public static Tilebag GenerateTilebag(string name)
    {
        Tilebag bag = new Tilebag(name);
        bag.AddTileInfo("?", 0, 2);
        if (name == "English")
        {
            for (int i = 0; i < 26; i++)
                bag.AddTileInfo(((char)('A' + i)).ToString(), LETTER_VALUES[i], ENGLISH_AMOUNTS[i]);
        }
        else
        {
            for (int g = 0; g < JAPANESE_LETTERS.Length; g++)
            {
                foreach (char c in JAPANESE_LETTERS[g])
                    bag.AddTileInfo(c.ToString(), JAPANESE_VALUES[g], JAPANESE_AMOUNTS[g]);
            }
        }
        return bag;
    }
}
