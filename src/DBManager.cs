using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// The screen shown at launch: the databases, the search filters and the shown words. The shown
/// words are the result of the last search, listbox or quiz view, and are ActiveWordList().
/// </summary>
public class DBManager : App
{
    // Rows past this many are not drawn; the count still tells how many words are shown.
    const int MAX_WORD_ROWS = 200;

    GUIObject dbView;
    GUIObject wordView;
    GUIObject filterView;
    GUIObject choiceList;
    GUIObject rowPrefab;

    GUIObject addButton;
    GUIObject searchButton;
    GUIObject quizButton;
    GUIObject listboxButton;
    GUIObject nestButton;
    GUIObject resumeButton;

    List<GUIObject> dbRows;
    List<GUIObject> wordRows;
    List<GUIObject> choiceRows;
    List<SearchFilterBox> filterBoxes;

    List<Word> shownWords;
    bool wordsEditable;

    SearchFilterBox choiceBox;
    bool choosingCommand;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        dbRows = new List<GUIObject>();
        wordRows = new List<GUIObject>();
        choiceRows = new List<GUIObject>();
        filterBoxes = new List<SearchFilterBox>();
        shownWords = new List<Word>();

        addButton.buttons[0].onClick.AddListener(() => { AddSearchFilter(); });
        searchButton.buttons[0].onClick.AddListener(() => { StartCoroutine(SearchCRT()); });
        quizButton.buttons[0].onClick.AddListener(() => { wordCrow.QuickQuiz(); });
        listboxButton.buttons[0].onClick.AddListener(() => { wordCrow.ManageListboxes(ActiveWordList()); });
        nestButton.buttons[0].onClick.AddListener(() => { wordCrow.ReturnToNest(); });
        resumeButton.buttons[0].onClick.AddListener(() => { wordCrow.ResumeQuiz(); });
        choiceList.buttons[0].onClick.AddListener(() => { choiceList.Active(false); });

        choiceList.Active(false);
        wordView.texts[0].SetText("");

        SyncDBList();
    }

    /// <summary>
    /// Resume shows only while a quiz's words are shown through ViewQuiz.
    /// </summary>
    public override void StartupCall()
    {
        base.StartupCall();
        resumeButton.Active(false);
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for (int a = 0; a < objects.Count; a++)
        {
            g = objects[a];

            switch (g.name)
            {
                case "DBView":
                    dbView = g;
                    break;

                case "WordView":
                    wordView = g;
                    break;

                case "FilterView":
                    filterView = g;
                    break;

                case "ChoiceList":
                    choiceList = g;
                    break;

                case "RowPrefab":
                    rowPrefab = g;
                    rowPrefab.Active(false);
                    break;

                case "AddFilter":
                    addButton = g;
                    break;

                case "Search":
                    searchButton = g;
                    break;

                case "QuickQuiz":
                    quizButton = g;
                    break;

                case "Listboxes":
                    listboxButton = g;
                    break;

                case "Nest":
                    nestButton = g;
                    break;

                case "Resume":
                    resumeButton = g;
                    break;
            }
        }
    }

    /// <summary>
    /// A row per database: a click loads an unloaded one, or makes a loaded one active. The active
    /// one shows the toggle-on sprite.
    /// </summary>
    public void SyncDBList()
    {
        List<WordDB> dbs = wordCrow.wordbank.databases;
        GUIObject g;
        WordDB db;

        for (int i = 0; i < dbs.Count; i++)
        {
            db = dbs[i];
            g = Row(dbRows, rowPrefab, i, dbView.rects[1], DBClicked);
            g.name = "DB_" + db.name;
            g.texts[0].SetText(db.loaded ? db.name : db.name + " (not loaded)");
            g.images[1].gameObject.SetActive(true);
            g.images[1].sprite = db.active ? wordCrow.toggleOn : wordCrow.toggleOff;
        }

        EndRows(dbRows, rowPrefab, dbs.Count, dbView.rects[1]);
    }

    public void DBClicked(int ind)
    {
        if (wordCrow.wordbank.GetDatabase(ind).loaded)
        {
            wordCrow.SetActiveDB(ind);
        }
        else
        {
            wordCrow.LoadDB(ind);
        }
    }

    public void AddSearchFilter()
    {
        GameObject go = Instantiate(wordCrow.searchFilterPrefab, filterView.rects[1]);
        SearchFilterBox box = go.GetComponent<SearchFilterBox>();

        go.SetActive(true);
        box.StartCall(this);
        box.Cleanup();

        filterBoxes.Add(box);
        SyncFilters();
    }

    public void DeleteSearchFilter(SearchFilterBox box)
    {
        filterBoxes.Remove(box);
        box.gameObject.SetActive(false);
        SyncFilters();
    }

    /// <summary>
    /// Boxes stack downward in order and are renamed Filter0, Filter1 ... by their place.
    /// </summary>
    void SyncFilters()
    {
        float h = 0;

        for (int i = 0; i < filterBoxes.Count; i++)
        {
            filterBoxes[i].index = i;
            filterBoxes[i].name = "Filter" + i;
            filterBoxes[i].mainRect.anchoredPosition = new Vector2(0, -h);
            h += filterBoxes[i].mainRect.sizeDelta.y;
        }

        filterView.rects[1].sizeDelta = new Vector2(filterView.rects[1].sizeDelta.x, h);
    }

    public void SelectSearchCommand(SearchFilterBox box)
    {
        choosingCommand = true;
        OpenChoices(box, SearchFilter.GetSearchFilterCommands());
    }

    public void SelectSearchOperator(SearchFilterBox box)
    {
        choosingCommand = false;
        OpenChoices(box, SearchFilter.GetSearchFilterOperators());
    }

    void OpenChoices(SearchFilterBox box, string[] choices)
    {
        choiceBox = box;
        choiceList.Active(true);

        for (int i = 0; i < choices.Length; i++)
        {
            GUIObject g = Row(choiceRows, rowPrefab, i, choiceList.rects[1], ChoiceClicked);
            g.name = "Choice" + i;
            g.texts[0].SetText(choices[i]);
        }

        EndRows(choiceRows, rowPrefab, choices.Length, choiceList.rects[1]);
    }

    public void ChoiceClicked(int ind)
    {
        if (choosingCommand)
        {
            choiceBox.SetCommand(ind);
        }
        else
        {
            choiceBox.SetOperator(ind);
        }

        choiceList.Active(false);
    }

    /// <summary>
    /// Stops at the first box whose input is unusable. A filter whose and is off starts a new
    /// group; groups are ORed, filters in a group ANDed. The listbox that is the word source is
    /// searched, else the active database.
    /// </summary>
    public IEnumerator SearchCRT()
    {
        List<SearchFilterGroup> groups = new List<SearchFilterGroup>();
        SearchFilterGroup group = null;
        SearchFilter filter;

        for (int i = 0; i < filterBoxes.Count; i++)
        {
            if (!filterBoxes[i].Check())
            {
                yield break;
            }

            filter = filterBoxes[i].filter;

            if (group == null || !filter.and)
            {
                group = new SearchFilterGroup();
                groups.Add(group);
            }

            // The database search stops preparing patterns once a group is down to one length.
            if (filter.command == SearchFilterCommand.Pattern)
            {
                Utility.PreparePatternMatch(filter);
            }

            group.filters.Add(filter);
        }

        List<Word> results = new List<Word>();
        wordView.texts[0].SetText("Searching...");

        if (wordCrow.activeListbox != null)
        {
            // The list search lowers searchRunning when done, as a child search does.
            wordCrow.searchRunning++;
            yield return wordCrow.FindWordsCRT(wordCrow.activeListbox.words, results, groups);
        }
        else if (wordCrow.activeDatabase != null)
        {
            yield return wordCrow.FindWordsCRT(wordCrow.activeDatabase, results, groups);
        }

        resumeButton.Active(false);
        ShowWords(results, true);
    }

    public void ViewBox(Listbox box)
    {
        ShowWords(box.words, true);
    }

    public void ViewQuiz(Quiz quiz)
    {
        resumeButton.Active(true);
        ShowWords(quiz.answeredWords, false);
    }

    /// <summary>
    /// Shows the count and a row per word; a click on a row opens the word in the viewer, where
    /// its definition may be edited when editAllowed.
    /// </summary>
    public void ShowWords(List<Word> words, bool editAllowed)
    {
        shownWords = words;
        wordsEditable = editAllowed;
        wordView.texts[0].SetText(words.Count + (words.Count == 1 ? " word" : " words"));

        int count = words.Count < MAX_WORD_ROWS ? words.Count : MAX_WORD_ROWS;

        for (int i = 0; i < count; i++)
        {
            GUIObject g = Row(wordRows, rowPrefab, i, wordView.rects[1], WordClicked);
            g.name = "W_" + words[i].word;
            g.texts[0].SetText(words[i].word);
        }

        EndRows(wordRows, rowPrefab, count, wordView.rects[1]);
    }

    public void WordClicked(int ind)
    {
        wordCrow.DisplayWord(shownWords[ind], wordsEditable);
    }

    public List<Word> ActiveWordList()
    {
        return shownWords;
    }

    public bool ListboxAddRedundancy(Listbox box)
    {
        for (int i = 0; i < shownWords.Count; i++)
        {
            if (box.FindWord(shownWords[i].word) == null)
            {
                return false;
            }
        }

        return true;
    }
}
