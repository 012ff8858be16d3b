using UnityEngine;

public class QuizSettings : App
{
    /// <summary>
    /// 50 questions, no time limits, marking and hints allowed, answer counts shown and no limits
    /// on wrong answers or hints.
    /// </summary>
    public QuizSettingsProfile QuickQuiz()
    {
        QuizSettingsProfile prof = new QuizSettingsProfile();
        prof.numQuestions = 50;
        prof.totalTime = 0;
        prof.answerTime = 0;
        prof.allowMark = true;
        prof.allowHints = true;
        prof.hideNumAns = false;
        prof.wrongPerQuiz = 0;
        prof.wrongPerAns = 0;
        prof.hintPerAns = 0;
        prof.hintPerQuiz = 0;
        prof.allowWrong = false;
        return prof;
    }
}
