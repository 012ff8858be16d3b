using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A quiz of one question per alphagram added. Prepare starts it afresh (a repeat runs the same
/// object again) and RandomQuestion draws from the questions not yet asked.
/// </summary>
public class Quiz
{
    public List<Question> questions = new List<Question>();
    public int numQuestions, qnNumber, correct, wrong;
    public List<Word> answeredWords = new List<Word>();
    public List<string> answeredStrings = new List<string>();
    List<Question> unasked = new List<Question>();

    /// <summary>
    /// An alphagram already asked adds nothing.
    /// </summary>
    public void AddQuestion(Alphagram alpha)
    {
        if (questions.Exists(q => q.alpha == alpha))
            return;
        questions.Add(new Question(alpha));
        numQuestions++;
    }

    public void Prepare()
    {
        qnNumber = 0;
        correct = 0;
        wrong = 0;
        answeredWords.Clear();
        answeredStrings.Clear();
        unasked.Clear();
        unasked.AddRange(questions);
    }

    /// <summary>
    /// Null once every question has been drawn with remove.
    /// </summary>
    public Question RandomQuestion(bool remove)
    {
        if (unasked.Count <= 0)
            return null;
        int i = Random.Range(0, unasked.Count);
        Question q = unasked[i];
        if (remove)
            unasked.RemoveAt(i);
        return q;
    }
}

/// <summary>
/// words holds the alphagram's words still to be answered; Quizzer.ShiftWord moves each one
/// to answered. Prepare refills words with all of them.
/// </summary>
public class Question
{
    public Alphagram alpha;
    public List<Word> words = new List<Word>();
    public List<Word> answered = new List<Word>();

    public Question(Alphagram a)
    {
        alpha = a;
    }

    public void Prepare()
    {
        words.Clear();
        words.AddRange(alpha.words);
        answered.Clear();
    }

    public Word FindWord(string str)
    {
        return words.Find(w => w.word == str);
    }
}

/// <summary>
/// totalTime is in minutes and answerTime in seconds; 0 in any limit means no limit.
/// </summary>
public class QuizSettingsProfile
{
    public int numQuestions;
    public int totalTime;
    public int answerTime;
    public bool allowMark;
    public bool allowHints;
    public bool hideNumAns;
    public int wrongPerQuiz;
    public int wrongPerAns;
    public int hintPerAns;
    public int hintPerQuiz;
    public bool allowWrong;
}
