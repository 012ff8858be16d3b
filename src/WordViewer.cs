using UnityEngine;
using TMPro;

/// <summary>
/// Shows one word: its hooks, definition and quiz figures. The definition is stored only when
/// the word was opened with editing allowed; otherwise an edit is undone.
/// </summary>
public class WordViewer : App
{
    GUIObject wordBox;
    GUIObject figuresBox;
    GUIObject closeButton;

    TMP_InputField definitionInput;

    Word activeWord;
    bool editAllowed;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        closeButton.buttons[0].onClick.AddListener(() => { ShutdownCall(); });
        definitionInput.onEndEdit.AddListener((string a) => { DefinitionEdited(); });
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for (int a = 0; a < objects.Count; a++)
        {
            g = objects[a];

            switch (g.name)
            {
                case "WordBox":
                    wordBox = g;
                    break;

                case "Figures":
                    figuresBox = g;
                    break;

                case "Close":
                    closeButton = g;
                    break;

                case "Definition":
                    definitionInput = g.GetComponent<TMP_InputField>();
                    break;
            }
        }
    }

    /// <summary>
    /// wordBox texts: front hooks, the word, back hooks.
    /// </summary>
    public void DisplayWord(Word word, bool edit)
    {
        activeWord = word;
        editAllowed = edit;

        wordCrow.OpenApp(this, false, true);

        wordBox.texts[0].SetText(word.front);
        wordBox.texts[1].SetText(word.word);
        wordBox.texts[2].SetText(word.back);
        definitionInput.text = word.definition;
        figuresBox.texts[0].SetText("Quizzed: " + word.quizzed + "\nCorrect: " + word.correct +
            "\nWrong: " + word.wrong + "\nScore: " + word.score + "\nRank: " + word.rank +
            "\nLast: " + word.lastString);
    }

    /// <summary>
    /// A new line would split the word's line in its file, so it becomes a space.
    /// </summary>
    public void DefinitionEdited()
    {
        if (!editAllowed)
        {
            definitionInput.text = activeWord.definition;
            return;
        }

        string def = definitionInput.text.Replace('\n', ' ');
        definitionInput.text = def;

        if (def != activeWord.definition)
        {
            activeWord.definition = def;
            wordCrow.DictionaryEdited();
        }
    }
}
