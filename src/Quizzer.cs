/*
 * Runs a timed anagram quiz. RunQuiz sets up the panels from a QuizSettingsProfile and starts
 * RunQuizCRT, a coroutine that steps through questions, lays out letter tiles for each alphagram,
 * and waits frame by frame until the selected letters fill the rack, a skip flag is set, or a mark
 * button forces a result. Tile clicks, key presses and buttons only change shared fields
 * (tilesSelected, answerWord, marked, skip, skipAll, paused), which the coroutine reads on its
 * next check, while Update counts down the timers. Answered and skipped anagrams move from the
 * Question into the Quiz's answered lists and are pushed onto the history bars. When the quiz
 * ends, QuizComplete fills the result columns, where words can be re-marked and the changes
 * written back by SaveRemarks. AssignObjects has to fill the GUIObject fields before StartCall
 * reads sizes and adds listeners, and the pause screen's tile design, colours and hangtime are
 * kept in a settings text file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleFileBrowser;

public class Quizzer : App
{
    //This 'app' handles the quiz application

    private static Color HISTORY_BAR_PINK = new Color(1f, 0.7f, 0.9f);
    private static Color HISTORY_BAR_BLUE = new Color(0.6f, 1f, 1f);
    private static Color HISTORY_BAR_RED = new Color(1f, 0.85f, 0.7f);

    //Upper panel
    [Header("UpperPanel")]
    GUIObject upperPanel;
    GUIObject backButton;
    GUIObject settingsButton;
    GUIObject totalTimeBox;
    GUIObject answerTimeBox;
    GUIObject correctCounter;
    GUIObject wrongCounter;
    GUIObject questionCounter;
    GUIObject numAnagramCounter;
    Image anagramCorrectDisplay;
    Image anagramWrongDisplay;
    TextMeshProUGUI correctCounterText;
    TextMeshProUGUI wrongCounterText;
    TextMeshProUGUI questionCounterText;
    TextMeshProUGUI numAnagramText;
    TextMeshProUGUI totalTimeText;
    TextMeshProUGUI answerTimeText;
    TextMeshProUGUI answerAreaText;

    //The area for the quiz, but postquiz too.
    [Header("QuizArea")]
    GUIObject answerArea;
    GUIObject divider;
    RectTransform dividerBlocker;
    GUIObject rackArea;
    Vector2 rackAreaSize;
    //In workspace there are the button groups
    GUIObject workspace;
    GUIObject correctButton;
    GUIObject wrongButton;
    GUIObject hintButton;
    GUIObject historyButton;
    GUIObject shuffleButton;
    GUIObject correctAllButton;
    GUIObject wrongAllButton;
    GUIObject skipButton;
    GUIObject skipAllButton;
    GUIObject singleRowButton;
    GUIObject recallButton;
    TMP_InputField answerInput;

    //Quiz complete
    [Header("QuizComplete")]
    GUIObject quizComplete;
    GUIObject quizRegenBox;
    TextMeshProUGUI quizComp_Correct;
    TextMeshProUGUI quizComp_Wrong;
    TextMeshProUGUI quizComp_Time;
    TextMeshProUGUI quizComp_Hint;
    TextMeshProUGUI quizComp_Skip;
    TextMeshProUGUI quizComp_WordColumn;
    TextMeshProUGUI quizComp_ResultColumn;
    TextMeshProUGUI quizComp_Header;
    TextMeshProUGUI quizComp_wordRemark;
    TextMeshProUGUI quizComp_resultRemark;
    Button quizComp_Back;
    Button quizComp_Repeat;
    Button quizComp_Regen;
    Button quizComp_ViewWords;
    Button quizComp_remarkCorrect;
    Button quizComp_remarkSkip;
    Button quizComp_remarkWrong;
    Button quizComp_remarkSave;
    /// <summary>
    /// Codes sent from the quiz-complete screen's buttons to QuizCompleteButtonClicked. The three
    /// remark codes are turned there into BTN_MARK_CORRECT, BTN_SKIP and BTN_MARK_WRONG before they
    /// are stored in remarkEdits.
    /// </summary>
    const int QUIZCOMP_BACK = 0;
    const int QUIZCOMP_REPEAT = 1;
    const int QUIZCOMP_REGEN = 2;
    const int QUIZCOMP_VIEWWORDS = 3;
    const int QUIZCOMP_CORRECT = 4;
    const int QUIZCOMP_SKIP = 5;
    const int QUIZCOMP_WRONG = 6;
    const int QUIZCOMP_SAVE = 7;
    /// <summary>
    /// Word picked on the quiz-complete screen for re-marking. While it is null, RemarkWord does
    /// nothing.
    /// </summary>
    Word remarkSelected;
    bool quizCompleteActive;
    RectTransform quizComp_RemarkPanel;
    GUIObject quizCompWordView;
    /// <summary>
    /// One entry per answered word, indexed by Word.tempIndex. 0 means no edit, otherwise it holds
    /// BTN_MARK_CORRECT, BTN_MARK_WRONG or BTN_SKIP. QuizComplete rebuilds it and SaveRemarks
    /// zeroes it after applying.
    /// </summary>
    int[] remarkEdits = null;
    DragTile quizCompWordViewDT;
    /// <summary>
    /// Height of one row in the result columns (column height divided by word count). TileDown
    /// divides a click position by it to get a word index.
    /// </summary>
    float remarkHeight;

    //Lower panel.
    [Header("LowerPanel")]
    GUIObject lowerPanel;
    GUIObject historyBarPrefab;
    Vector2 historyBarSize;
    /// <summary>
    /// Grid size of the history slots, worked out in StartCall by dividing the workspace size by
    /// one bar's size and rounding.
    /// </summary>
    int historyBarRows;
    int historyBarCols;
    int numHistoryBars;
    List<GUIObject> historyBars;
    /// <summary>
    /// Parallel lists: entry k of historyStatuses, one of the STATUS_ constants, belongs to entry k
    /// of historyStrings, and that status is used as an index into historyIcons.
    /// </summary>
    List<string> historyStrings;
    List<int> historyStatuses;
    Sprite[] historyIcons;
    /// <summary>
    /// These values double as indexes into the three-slot historyIcons array, so they must stay 0,
    /// 1 and 2.
    /// </summary>
    const int STATUS_WRONG = 0;
    const int STATUS_CORRECT = 1;
    const int STATUS_SKIP = 2;

    //Pause Screen
    [Header("PauseScreen")]
    GUIObject pauseScreen;
    GUIObject tileDesignView;
    GUIObject tileDesignPrefab;

    /// <summary>
    /// Seconds for each half of the result flash in CorrectResultCRT, fade in and then fade out.
    /// HangtimeChanged clamps it to 0.1–5 when it is edited.
    /// </summary>
    float hangtime;
    GUIObject hangtimeSetting;
    TMP_InputField hangtimeInput;
    float tileDesignWidth;

    //Buttons within
    Button pauseBackButton;
    Button pauseSavesButton;
    ColorPicker tileColorPicker;
    ColorPicker letterColorPicker;

    //Settings
    Color tileColor = Color.white;
    Color letterColor = Color.white;
    Sprite tileDesign;
    List<Sprite> tileDesignList;
    List<GUIObject> tileDesignBoxes;
    GUIObject tileDesignBoxSelected = null;


    //PRIVATE VARIABLES
    int numberQuestionsOpt;
    int totalTimeOpt;
    int answerTimeOpt;
    string wordLengthString;
    List<int> wordLengths;
    List<int> wordLengthIndices;
    List<Alphagram> workingAlphaList;
    List<Word> workingWordsList;

    Quiz activeQuiz;
    /// <summary>
    /// The current question. ShiftWord moves its Words from words to answered, so FindClosestAnswer
    /// and hints only see the words still pending.
    /// </summary>
    Question activeQuestion;
    QuizSettingsProfile activeProfile;
    WordDB activeDB;

    SaveFileManager saveFileManager; //Saving either quiz state (for pausing), or preset profiles

    //QUIZ OPTIONS
    GameObject dragTilePrefab;
    /// <summary>
    /// Pool of rack tiles reused across questions. SyncDragTiles shows only as many as the
    /// alphagram has letters and hides the rest.
    /// </summary>
    List<DragTile> tiles;
    /// <summary>
    /// Selected tiles in click order. This order, not the rack position, spells answerWord, and
    /// Backspace removes the last entry.
    /// </summary>
    List<DragTile> tilesSelected;
    /// <summary>
    /// Despite the name this is not a constant: SyncDragTiles overwrites it on every layout with
    /// CalculateColumns or with the full word length.
    /// </summary>
    int RACK_COLUMNS = 10;
    /// <summary>
    /// Letters entered so far. RunQuizCRT submits once its length equals the alphagram's length, so
    /// filling every tile is what sends an answer.
    /// </summary>
    string answerWord;
    float totalTime;
    float answerTime;
    float timeTakenQuiz;
    /// <summary>
    /// Result forced by a mark button (RESULT_CORRECT, RESULT_WRONG, RESULT_ALL_CORRECT or
    /// RESULT_ALL_WRONG), or 0. ButtonClicked sets it together with a full-length answer, so the
    /// coroutine sees both on the same check.
    /// </summary>
    int marked = 0;
    /// <summary>
    /// Outcome of the latest submission, a RESULT_ constant or 0. RESULT_ALL_CORRECT and
    /// RESULT_ALL_WRONG are kept across the anagrams of one question so the rest are marked the
    /// same way, and the question loop resets it to 0.
    /// </summary>
    int result = 0;
    bool paused;
    bool timing_total;
    bool timing_answer;
    /// <summary>
    /// skip resolves only the current anagram and is cleared after it. skipAll stays set until the
    /// next question, so every remaining anagram of the question is skipped in turn.
    /// </summary>
    bool skip;
    bool skipAll;
    bool quizRunning;
    int hintsGivenAnswer;
    int hintsGivenQuiz;
    int wrongAnswersAnswer;
    int wrongAnswersQuiz;
    int skipsUsedQuiz;
    /// <summary>
    /// Keys that can select a tile for the current rack. SyncDragTiles rebuilds it and Update polls
    /// only these.
    /// </summary>
    List<KeyCode> activeKeys;
    /// <summary>
    /// The sign matters in RunQuizCRT: any result above 0 resolves the anagram, and a negative one
    /// resolves it only when marked is also negative. RESULT_CORRECT_UNCREDITED is positive, so it
    /// ends the anagram, yet it is recorded as wrong.
    /// </summary>
    public const int RESULT_CORRECT = 1;
    public const int RESULT_CORRECT_AFTER_WRONG = 2;
    public const int RESULT_WRONG = -1;
    public const int RESULT_DUPLICATE = -2;
    public const int RESULT_ALL_CORRECT = 11;
    public const int RESULT_ALL_WRONG = -11;
    public const int RESULT_CORRECT_UNCREDITED = 3;
    /// <summary>
    /// True while the coroutine waits for input on an anagram. Update reads keys and runs the
    /// timers only while it is true, so result flashes are not timed.
    /// </summary>
    bool awaitingAnswer = false;
    bool forceSingleRow = false;

    //Button constants
    public const int BTN_HINT = 1;
    public const int BTN_MARK_CORRECT = 2;
    public const int BTN_MARK_WRONG = 3;
    public const int BTN_BACK = 4;
    public const int BTN_MENU = 5;
    public const int BTN_HISTORY = 6;
    public const int BTN_ALL_CORRECT = 7;
    public const int BTN_ALL_WRONG = 8;
    public const int BTN_SKIP = 9;
    public const int BTN_ALL_SKIP = 10;
    public const int BTN_SINGLE_ROW = 11;
    public const int BTN_RECALL = 12;
    public const int BTN_SHUFFLE = 13;

    //Settings
    string settingsFilepath;

    /// <summary>
    /// Reads sizes from the template objects that AssignObjects cached, builds the history bar
    /// grid, links each button to ButtonClicked with its BTN_ code, and sets default settings that
    /// LoadSettings then overwrites from the file. Listeners are added with AddListener, so a
    /// second call would add each one again.
    /// </summary>
    public override void StartCall(WordCrow wc)
    {
        //ONCE ONLY - NEVER RESETS!
        base.StartCall(wc);

        dragTilePrefab = wordCrow.dragTilePrefab;
        tiles = new List<DragTile>();
        tilesSelected = new List<DragTile>();
        workingAlphaList = new List<Alphagram>();
        workingWordsList = new List<Word>();
        wordLengths = new List<int>();
        wordLengthIndices = new List<int>();
        activeKeys = new List<KeyCode>();

        historyBars = new List<GUIObject>();
        historyStrings = new List<string>();
        historyStatuses = new List<int>();
        historyIcons = new Sprite[3];
        historyIcons[STATUS_WRONG] = wordCrow.wrongIcon;
        historyIcons[STATUS_CORRECT] = wordCrow.correctIcon;
        historyIcons[STATUS_SKIP] = wordCrow.skipIcon;

        //USE BUTTON REFERENCES, NOT OBJECTS
        historyBarSize = historyBarPrefab.rects[0].sizeDelta;
        historyBarPrefab.Active(false);
        historyBarCols = Mathf.RoundToInt(workspace.rects[0].sizeDelta.x / historyBarSize.x);
        historyBarRows = Mathf.RoundToInt(workspace.rects[0].sizeDelta.y / historyBarSize.y);
        numHistoryBars = historyBarCols * historyBarRows;

        correctButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_MARK_CORRECT));
        wrongButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_MARK_WRONG));

        backButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_BACK));
        settingsButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_MENU));
        hintButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_HINT));
        historyButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_HISTORY));
        correctAllButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_ALL_CORRECT));
        wrongAllButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_ALL_WRONG));
        skipButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_SKIP));
        skipAllButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_ALL_SKIP));
        shuffleButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_SHUFFLE));
        if (singleRowButton != null)
            singleRowButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_SINGLE_ROW));
        recallButton.buttons[0].onClick.AddListener(() => ButtonClicked(BTN_RECALL));

        paused = false;

        // Cached once here. SyncDragTiles lays every rack out against this stored size and does
        // not read the rect again.
        rackAreaSize = rackArea.rects[0].rect.size;

        //Instantiate historybars into workspace.
        for (int i = 0; i < numHistoryBars; i++)
        {
            GameObject t = Instantiate(historyBarPrefab.gameObject, workspace.rects[1]);
            GUIObject r = t.GetComponent<GUIObject>();
            historyBars.Add(r);
            // Slots fill row by row from the top left. With 3 columns, slot 4 is at column 1, row
            // 1, which is (1 × width, −1 × height). SyncHistory puts the newest entry in slot 0.
            r.rects[0].anchoredPosition = new Vector2((i % historyBarCols) * historyBarSize.x, -(i / historyBarCols) * historyBarSize.y);
            // Copied into a local so each listener keeps its own index. A lambda that captured i
            // directly would share the one loop variable.
            int ind = i;
            r.buttons[0].onClick.AddListener(() => HistoryBarClicked(ind));

            if (i % 3 == 0)
                r.images[0].color = HISTORY_BAR_BLUE;
            else if (i % 3 == 1)
                r.images[0].color = HISTORY_BAR_PINK;
            else
                r.images[0].color = HISTORY_BAR_RED;
        }

        //Tile designs
        tileDesignList = wordCrow.tileDesignList;
        // Default design for when the settings file is missing or unreadable. This needs the
        // design list to have at least one entry.
        tileDesign = tileDesignList[0];
        tileDesignWidth = tileDesignPrefab.rects[0].sizeDelta.x;
        tileDesignPrefab.Active(false);

        letterColorPicker.StartCall(this);
        tileColorPicker.StartCall(this);

        hangtimeInput.onEndEdit.AddListener((string a) => HangtimeChanged());

        hangtime = 1;
        letterColor = Color.white;
        tileColor = Color.white;
        pauseBackButton.onClick.AddListener(() => OpenPauseScreen(false));
        pauseSavesButton.onClick.AddListener(() => saveFileManager.Active(true));

        // Built by joining the strings directly, with no separator added between the parts.
        settingsFilepath = Application.persistentDataPath + WordCrow.SETTINGS_FOLDER + WordCrow.QUIZZERSETTINGS_FILE + ".txt";
        // Settings load before SyncTileDesigns, so the design boxes are first built with the saved
        // design highlighted and the saved colours.
        LoadSettings();
        SyncTileDesigns();

        quizComplete.Active(false);
        pauseScreen.Active(false);

        saveFileManager.Active(false);
    }

    /// <summary>
    /// Clears counters, timers, overlays and history each time the app opens, through Cleanup.
    /// </summary>
    public override void StartupCall()
    {
        base.StartupCall();

        Cleanup();
    }

    //Read deets from text file
    public void LoadSettings()
    {
        // Lines are read in the same order SaveSettings writes them: design name, tile color,
        // letter color, hangtime. If a line fails, the error is logged, the file is closed and the
        // values read before it are shown.
        if (File.Exists(settingsFilepath))
        {
            try
            {
                using StreamReader sr = File.OpenText(settingsFilepath);

                tileDesign = wordCrow.FindTileDesign(sr.ReadLine());
                tileColor = Utility.StringToColor(sr.ReadLine());
                letterColor = Utility.StringToColor(sr.ReadLine());
                hangtime = float.Parse(sr.ReadLine());
            }
            catch (System.Exception e) { Debug.Log(e.Message); }
        }
        // Runs even when no file exists, so the defaults from StartCall still reach the pickers
        // and the hangtime field.
        SyncSettings();
    }

    //Save stuff to text file
    public void SaveSettings()
    {
        // Writes the four lines in the order LoadSettings reads them, so a change to either side
        // needs the same change to the other. File.CreateText replaces any existing file.
        StreamWriter sw = File.CreateText(settingsFilepath);
        sw.WriteLine(tileDesign.name);
        sw.WriteLine(Utility.ColorToString(tileColor));
        sw.WriteLine(Utility.ColorToString(letterColor));
        sw.WriteLine(hangtime.ToString());
        sw.Close();
    }

    /// <summary>
    /// Pushes the stored values into the controls. It does not read anything back from them.
    /// </summary>
    public void SyncSettings()
    {
        letterColorPicker.SetColor(letterColor);
        tileColorPicker.SetColor(tileColor);
        hangtimeInput.text = hangtime.ToString();
    }

    /// <summary>
    /// Tells the two pickers apart by the first letter of the picker's GameObject name: 'T' sets
    /// the tile colour and any other name sets the letter colour. Both the design boxes and the
    /// rack tiles are then restyled.
    /// </summary>
    public override void ColorChanged(ColorPicker picker, Color col, Color texCol) 
    {
        if (picker.name[0] == 'T')
            tileColor = col;
        else
            letterColor = col;

        SyncTileDesigns();
    }

    /// <summary>
    /// On the first call it builds one clickable box per tile design in a horizontal strip and
    /// highlights the one whose name matches tileDesign. Later calls skip the building. Every call
    /// then recolours the boxes and restyles all pooled rack tiles, hidden ones too.
    /// </summary>
    public void SyncTileDesigns()
    {
        if (tileDesignBoxes == null)
        {
            tileDesignBoxes = new List<GUIObject>();

            for (int i = 0; i < tileDesignList.Count; i++)
            {
                GameObject t = Instantiate(tileDesignPrefab.gameObject, tileDesignView.rects[1]);
                GUIObject g = t.GetComponent<GUIObject>();
                t.SetActive(true);
                g.rects[0].anchoredPosition = new Vector2(i * tileDesignWidth, 0);
                g.images[1].sprite = tileDesignList[i];
                int ind = i;
                g.buttons[0].onClick.AddListener(() => TileDesignClicked(ind));
                g.index = i;
                tileDesignBoxes.Add(g);

                // Matched by name, because tileDesign may have come from FindTileDesign on a saved
                // name. If nothing matches, no box is highlighted and tileDesignBoxSelected stays
                // null, which TileDesignClicked allows.
                if (tileDesignList[i].name == tileDesign.name)
                {
                    tileDesignBoxSelected = tileDesignBoxes[i];
                    Utility.SetAlpha(tileDesignBoxes[i].images[0], 1);
                }
                else
                    Utility.SetAlpha(tileDesignBoxes[i].images[0], 0);
            }

            Vector2 size = tileDesignView.rects[1].sizeDelta;
            // The strip's width is set to fit every box side by side: 6 designs of width 120 give
            // 720.
            size.x = tileDesignList.Count * tileDesignWidth;
            tileDesignView.rects[1].sizeDelta = size;
        }

        for (int i = 0; i < tileDesignBoxes.Count; i++)
        {
            tileDesignBoxes[i].images[1].color = tileColor;
            tileDesignBoxes[i].texts[0].color = letterColor;
            tileDesignBoxes[i].texts[1].color = letterColor;
        }

        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].image.sprite = tileDesign;
            tiles[i].image.color = tileColor;
            tiles[i].letterText.color = letterColor;
            tiles[i].numberText.color = letterColor;
        }
    }

    /// <summary>
    /// Moves the highlight by setting the alpha of the box's first image (0 hides it, 1 shows it)
    /// and applies the design to every tile. The choice reaches the file only when the pause screen
    /// closes.
    /// </summary>
    public void TileDesignClicked(int ind)
    {
        if (tileDesignBoxSelected != null)
            Utility.SetAlpha(tileDesignBoxSelected.images[0], 0);
        tileDesignBoxSelected = tileDesignBoxes[ind];
        Utility.SetAlpha(tileDesignBoxSelected.images[0], 1);
        tileDesign = tileDesignList[ind];
        SyncTileDesigns();
    }

    public void HangtimeChanged()
    {
        // Clamped to 0.1–5 seconds because it sets the fade rate in CorrectResultCRT. Text that is
        // not a number keeps the current hangtime.
        if (!float.TryParse(hangtimeInput.text, out float newTime))
            newTime = hangtime;
        if (newTime < 0.1f)
            newTime = 0.1f;
        if (newTime > 5)
            newTime = 5f;
        // The clamped value is written back so the field shows what was kept: typing 12 leaves 5,
        // and typing letters brings back the old value.
        hangtimeInput.text = newTime.ToString();
        hangtime = newTime;
    }

    /// <summary>
    /// Only sets the flag that Update checks before reading keys and running timers. RunQuizCRT
    /// itself does not check it.
    /// </summary>
    public void Pause(bool p)
    {
        paused = p;
    }

    /// <summary>
    /// Finds each GUIObject in objects by its GameObject name and caches it, along with child
    /// texts, images and buttons at fixed array positions. Names that match no case are ignored.
    /// For the quiz-complete screen, its texts and buttons are told apart by letters of their own
    /// names, and its listeners are added here.
    /// </summary>
    public override void AssignObjects()
    {
        int i, j;
        for(i = 0; i < objects.Count; i++)
        {
            GUIObject g = objects[i];
            switch(g.name)
            {
                case "UpperPanel":
                    upperPanel = g;
                    break;
                case "SettingsButton":
                    settingsButton = g;
                    break;
                case "BackButton":
                    backButton = g;
                    break;
                case "QuestionNumber":
                    questionCounter = g;
                    questionCounterText = questionCounter.texts[0];
                    break;
                case "Correct":
                    correctCounter = g;
                    correctCounterText = correctCounter.texts[0];
                    break;
                case "Wrong":
                    wrongCounter = g;
                    wrongCounterText = wrongCounter.texts[0];
                    break;
                case "TotalTime":
                    totalTimeBox = g;
                    totalTimeText = totalTimeBox.texts[0];
                    break;
                case "AnswerTime":
                    answerTimeBox = g;
                    answerTimeText = answerTimeBox.texts[0];
                    break;
                case "NumAnagrams":
                    numAnagramCounter = g;
                    numAnagramText = numAnagramCounter.texts[0];
                    anagramCorrectDisplay = numAnagramCounter.images[1];
                    anagramWrongDisplay = numAnagramCounter.images[2];
                    break;

                case "AnswerArea":
                    answerArea = g;
                    answerAreaText = answerArea.texts[0];
                    break;
                case "Divider":
                    divider = g;
                    // RunQuizCRT turns this blocker on while a submission is being resolved and
                    // off when input is accepted again.
                    dividerBlocker = divider.rects[3];
                    break;
                case "WrongButton":
                    wrongButton = g;
                    break;
                case "WrongAllButton":
                    wrongAllButton = g;
                    break;
                case "CorrectButton":
                    correctButton = g;
                    break;
                case "CorrectAllButton":
                    correctAllButton = g;
                    break;
                case "SkipButton":
                    skipButton = g;
                    break;
                case "SkipAllButton":
                    skipAllButton = g;
                    break;
                case "HintButton":
                    hintButton = g;
                    break;
                case "HistoryButton":
                    historyButton = g;
                    break;
                case "SingleRowButton":
                    singleRowButton = g;
                    break;
                case "RecallButton":
                    recallButton = g;
                    break;
                case "ShuffleButton":
                    shuffleButton = g;
                    break;
                case "RackArea":
                    rackArea = g;
                    break;
                case "Workspace":
                    workspace = g;
                    break;

                case "LowerPanel":
                    lowerPanel = g;
                    break;
                case "HistoryBar":
                    historyBarPrefab = g;
                    break;

                case "WordView":
                    quizCompWordView = g;
                    quizCompWordViewDT = g.GetComponent<DragTile>();
                    quizCompWordViewDT.StartCall(this);
                    break;
                // Either name is accepted for the save file manager.
                case "SaveFileManager":
                case "SaveFileManagerV":
                    saveFileManager = g.GetComponent<SaveFileManager>();
                    break;

                //This isn't easier to manage in an instantiate-based system, so we're keeping it as is!
                case "PauseScreen":
                    // This relies on a fixed child order: buttons[0] closes the pause screen,
                    // buttons[1] opens the saves, rects[1] holds the tile colour picker and
                    // rects[2] the letter colour picker.
                    pauseScreen = g;
                    pauseBackButton = g.buttons[0];
                    pauseSavesButton = g.buttons[1];
                    tileColorPicker = g.rects[1].GetComponent<ColorPicker>();
                    letterColorPicker = g.rects[2].GetComponent<ColorPicker>();
                    break;
                //Tile design prefab and container
                case "TileDesignPrefab":
                    tileDesignPrefab = g;
                    break;
                case "TileDesignView":
                    tileDesignView = g;
                    break;

                    //Misc stuff
                case "HangtimeSetting":
                    hangtimeSetting = g;
                    hangtimeInput = g.GetComponentInChildren<TMP_InputField>();
                    break;

                //Quiz complete screen
                case "QuizComplete":
                    quizComplete = g;
                    quizComp_RemarkPanel = g.rects[4];

                    // Shown at first. SelectRemarkWord hides this image when a word is picked and
                    // shows it again when none is.
                    g.images[0].gameObject.SetActive(true);
                    for (j = 0; j < quizComplete.texts.Length; j++)
                    {
                        TextMeshProUGUI t = quizComplete.texts[j];
                        // Sorted by the first letter of each text's name. For 'W' the second
                        // letter decides: 'r' is the wrong count and any other letter is the word
                        // column. Lowercase 'w' and 'r' are the remark panel's texts. A renamed
                        // text leaves its field unset.
                        switch (t.name[0])
                        {
                            case 'W':
                                if (t.name[1] == 'r')
                                    quizComp_Wrong = t;
                                else
                                    quizComp_WordColumn = t;
                                break;
                            case 'H':
                                quizComp_Hint = t;
                                break;
                            case 'C':
                                quizComp_Correct = t;
                                break;
                            case 'T':
                                quizComp_Time = t;
                                break;
                            case 'S':
                                quizComp_Skip = t;
                                break;
                            case 'R':
                                quizComp_ResultColumn = t;
                                break;
                            case 'Q':
                                quizComp_Header = t;
                                break;
                            case 'w':
                                quizComp_wordRemark = t;
                                break;
                            case 'r':
                                quizComp_resultRemark = t;
                                break;
                        }
                    }

                    for (j = 0; j < quizComplete.buttons.Length; j++)
                    {
                        Button b = quizComplete.buttons[j];
                        // Buttons are sorted the same way. For 'R' the third letter decides: 'p'
                        // is repeat and anything else is regenerate. Lowercase letters are the
                        // remark panel's buttons.
                        switch(b.name[0])
                        {
                            case 'V':
                                quizComp_ViewWords = b;
                                quizComp_ViewWords.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_VIEWWORDS));
                                break;
                            case 'B':
                                quizComp_Back = b;
                                quizComp_Back.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_BACK));
                                break;
                            case 'R':
                                if (b.name[2] == 'p')
                                {
                                    quizComp_Repeat = b;
                                    quizComp_Repeat.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_REPEAT));
                                }
                                else
                                {
                                    quizComp_Regen = b;
                                    quizComp_Regen.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_REGEN));
                                }
                                break;
                            case 'w':
                                quizComp_remarkWrong = b;
                                quizComp_remarkWrong.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_WRONG));
                                break;
                            case 'c':
                                quizComp_remarkCorrect = b;
                                quizComp_remarkCorrect.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_CORRECT));
                                break;
                            case 's':
                                quizComp_remarkSkip = b;
                                quizComp_remarkSkip.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_SKIP));
                                break;
                            case 'v':
                                quizComp_remarkSave = b;
                                quizComp_remarkSave.onClick.AddListener(() => QuizCompleteButtonClicked(QUIZCOMP_SAVE));
                                break;
                        }
                    }
                    break;


                case "RegenPrompt":
                    quizRegenBox = g;

                    // buttons[0] closes the prompt, and buttons[1] and buttons[2] call
                    // wordCrow.RegenerateQuiz with false and true.
                    g.buttons[0].onClick.AddListener(() => 
                    {
                        quizRegenBox.Active(false);
                    });

                    g.buttons[1].onClick.AddListener(() =>
                    {
                        wordCrow.RegenerateQuiz(false);
                    });

                    g.buttons[2].onClick.AddListener(() =>
                    {
                        wordCrow.RegenerateQuiz(true);
                    });

                    break;
            }
        }
    }

    //Open and close the pause menu
    public void OpenPauseScreen(bool b)
    {
        if (b)
        {
            pauseScreen.Active(true);
            paused = true;
        }
        else
        {
            // Settings are written only here, when the screen closes, so every design, colour and
            // hangtime change made on it is saved in one go.
            SaveSettings();
            pauseScreen.Active(false);
            paused = false;
        }
    }

    /// <summary>
    /// Resets the timing flags, counters and anagram display, shows every optional control and
    /// hides the overlay screens. It leaves activeQuiz, the rack tiles and the per-quiz counters
    /// alone; RunQuizCRT sets those.
    /// </summary>
    public void Cleanup()
    {
        //Remove prev active quiz
        paused = false;
        timing_total = false;
        timing_answer = false;
        numAnagramCounter.images[0].color = Color.white;
        Utility.SetAlpha(anagramCorrectDisplay, 0);
        Utility.SetAlpha(anagramWrongDisplay, 0);

        hintButton.Active(true);
        totalTimeBox.Active(true);
        answerTimeBox.Active(true);
        correctButton.Active(true);
        correctAllButton.Active(true);
        skipAllButton.Active(true);
        skipButton.Active(true);

        correctCounterText.SetText("0");
        wrongCounterText.SetText("0");
        answerTimeText.text = "00:00";
        totalTimeText.SetText("00:00");
        quizComplete.Active(false);
        saveFileManager.Active(false);
        quizCompleteActive = false;
        quizRegenBox.Active(false);
        pauseScreen.Active(false);

        // With both lists empty, SyncHistory hides every history bar.
        historyStatuses.Clear();
        historyStrings.Clear();
        SyncHistory();
    }

    //Main quiz function to be called at start
    public void RunQuiz(Quiz quiz, QuizSettingsProfile prof)
    {
        // Cleanup first shows every optional control, and the profile checks below then hide what
        // this quiz does not use. A total or answer time of zero or less turns that timer off.
        Cleanup();

        //Ready stuff. quiz to quizzer.
        activeQuiz = quiz;
        activeProfile = prof;

        //Disable stuff if not needed
        if (prof.totalTime <= 0)
        {
            totalTimeBox.Active(false);
            timing_total = false;
        }
        else
        {
            totalTimeBox.Active(true);
            timing_total = true;
        }


        if (prof.answerTime <= 0)
        {
            answerTimeBox.Active(false);
            timing_answer = false;
        }
        else
        {
            answerTimeBox.Active(true);
            timing_answer = true;
        }

        // allowMark also covers the skip buttons. The wrong and all-wrong buttons are never hidden
        // here.
        if (prof.allowMark)
        {
            correctButton.Active(true);
            correctAllButton.Active(true);
            skipAllButton.Active(true);
            skipButton.Active(true);
        }
        else
        {
            correctButton.Active(false);
            correctAllButton.Active(false);
            skipAllButton.Active(false);
            skipButton.Active(false);
        }

        if (prof.allowHints)
        {
            hintButton.Active(true);
        }
        else
        {
            hintButton.Active(false);
        }

        // The quiz runs as a coroutine so it can wait frame by frame for input. Repeat on the
        // complete screen calls RunQuiz again after QuizComplete has stopped all coroutines.
        StartCoroutine(RunQuizCRT());
    }

    /// <summary>
    /// Three nested loops: one pass per question, one per anagram of its alphagram, and one per
    /// frame while awaitingAnswer. Input handlers never resolve an answer themselves. They set
    /// answerWord, marked, skip or skipAll, and the frame loop acts on them. activeQuiz.qnNumber is
    /// advanced here, before each question is drawn.
    /// </summary>
    public IEnumerator RunQuizCRT()
    {
        quizRunning = true;
        activeQuiz.Prepare();

        awaitingAnswer = true;

        //Setup all my vars for this quiz!
        totalTime = activeProfile.totalTime * 60;
        wrongAnswersQuiz = 0;
        hintsGivenQuiz = 0;
        skipsUsedQuiz = 0;
        timeTakenQuiz = 0;

        while (activeQuiz.qnNumber < activeQuiz.numQuestions)
        {
            activeQuiz.qnNumber++;
            questionCounterText.SetText(activeQuiz.qnNumber.ToString() + "/" + activeQuiz.numQuestions.ToString());
            // A null question ends the loop early. The complete screen is then shown only if
            // qnNumber has already reached numQuestions.
            activeQuestion = activeQuiz.RandomQuestion(true);
            if (activeQuestion == null)
                break;

            //Prepare question
            activeQuestion.Prepare();

            string alphaStr = activeQuestion.alpha.alpha;
            int length = alphaStr.Length;
            int numAnags = activeQuestion.alpha.number;
            int ansAnags = 0;
            // Credit for this question: 1 for each clean correct answer, 0.5 for a correct answer
            // after a wrong try, 0 otherwise. It is compared with numAnags after the anagram loop.
            float corAnags = 0;
            skip = false;
            skipAll = false;
            if (activeProfile.hideNumAns)
                numAnagramText.SetText("Anagrams: " + ansAnags.ToString() + " / ???");
            else
                numAnagramText.SetText("Anagrams: " + ansAnags.ToString() + " / " + numAnags.ToString());

            result = 0;
            marked = 0;

            //Quiz-wide: Check for a max number of wrongs for the profile
            if (activeProfile.wrongPerQuiz > 0 && wrongAnswersQuiz > activeProfile.wrongPerQuiz)
            {
                // The quiz-wide limit is checked only between questions and needs the count to go
                // past the limit. With wrongPerQuiz 3, the quiz ends at the start of the question
                // after the fourth typed miss.
                QuizLost();
                break;
            }

            while (ansAnags < numAnags) //"Answer the alphagram"
            {
                // Each anagram gets a fresh answer timer. Update counts it down only when
                // timing_answer is on.
                answerTime = activeProfile.answerTime; //Reset answer timer

                awaitingAnswer = true;
                Utility.SetAlpha(anagramCorrectDisplay, 0);
                Utility.SetAlpha(anagramWrongDisplay, 0);
                tilesSelected.Clear();
                // The rack is rebuilt from the alphagram for every anagram. This also undoes any
                // shuffle from the last one.
                SyncDragTiles(alphaStr);
                SetAnswerWord("");

                wrongAnswersAnswer = 0;
                hintsGivenAnswer = 0;
                // After an all-correct or all-wrong mark, the next anagram is marked at once by
                // the matching single-mark button. That fills in the closest remaining word, and
                // the submission check below picks it up on the first pass.
                if (result == RESULT_ALL_CORRECT)
                {
                    ButtonClicked(BTN_MARK_CORRECT); //Skips!
                }
                else if (result == RESULT_ALL_WRONG)
                {
                    ButtonClicked(BTN_MARK_WRONG); //Skips!
                }
                else
                {
                    result = 0; //Reset result so markings don't persist
                    // Any other leftover result is cleared and the divider blocker is lifted so
                    // input is accepted again.
                    dividerBlocker.gameObject.SetActive(false);
                }

                // Runs once per frame, because of the yield at its end, until a skip, a forced
                // mark or a full-length answer resolves this anagram.
                while (awaitingAnswer) //While waiting for an anagram answer...
                {
                    
                    //Compare count of no. of wrong answers for this question with max
                    if (timing_answer && answerTime <= 0)
                    {
                        // When the answer timer runs out, the closest remaining word is marked
                        // wrong. marked and the filled answerWord are then handled by the
                        // submission branch on this same pass.
                        ButtonClicked(BTN_MARK_WRONG);
                    }
                    
                    // Reaching the per-answer wrong limit also forces a wrong mark.
                    // wrongAnswersAnswer grows only from typed misses that are not duplicates.
                    if (activeProfile.wrongPerAns > 0 && wrongAnswersAnswer >= activeProfile.wrongPerAns)
                    {
                        ButtonClicked(BTN_MARK_WRONG);
                    }

                    if (skip || skipAll) //If we skipped...
                    {
                        // A skip wins over a full answer on the same pass. The closest remaining
                        // word, steered by any letters already typed, moves to the answered list
                        // and is recorded as skipped. skipsUsedQuiz grows even if no word is left
                        // to skip.
                        skipsUsedQuiz++;
                        awaitingAnswer = false;
                        dividerBlocker.gameObject.SetActive(true);
                        result = 0;
                        marked = 0;
                        //Find closest answer
                        Word closestWord = FindClosestAnswer();
                        if (closestWord != null) //...and we found a word...
                        {
                            //...add closest word to answered words
                            closestWord.Skipped();
                            ShiftWord(closestWord);
                            SyncWord(closestWord.word);
                            ansAnags++;
                            if (activeProfile.hideNumAns)
                                numAnagramText.SetText("Anagrams: " + ansAnags.ToString() + " / ???");
                            else
                                numAnagramText.SetText("Anagrams: " + ansAnags.ToString() + " / " + numAnags.ToString());
                            AddHistory(closestWord.HistoryString(), STATUS_SKIP);
                            //...and wait a sec
                            yield return CorrectResultCRT(false);
                            // The flash finishes before the tiles are returned, so the skipped
                            // word stays highlighted on the rack for the whole hangtime.
                            ReturnTiles();
                        }
                        // Only a single skip is cleared here. skipAll stays set, so on the next
                        // anagram this branch runs again straight away.
                        if (skip)
                        {
                            skip = false;
                            dividerBlocker.gameObject.SetActive(false);
                        }
                        awaitingAnswer = false;
                    }
                    else if (answerWord.Length == length) //...OR if we got the right number of anagrams, we can SUBMIT
                    {
                        awaitingAnswer = false;
                        dividerBlocker.gameObject.SetActive(true);

                        //Check if answer is correct
                        Word word = activeQuestion.FindWord(answerWord);
                        if (word != null) //The Word is VALID within this Question
                        {
                            // A manual mark overrides the automatic check, except that an
                            // all-correct or all-wrong result carried from an earlier anagram is
                            // kept.
                            if (marked != 0) //We pressed a button to press this as correct/wrong...
                            {
                                if (result != RESULT_ALL_CORRECT && result != RESULT_ALL_WRONG) //...unless we've already determined that after an AC/AW
                                    result = marked;
                            }
                            else
                            {
                                // wrongAnswersAnswer is above 0 after an earlier wrong try on this
                                // anagram, so the answer only counts as correct after a wrong one
                                // and gives half credit. Reaching the per-answer hint limit makes
                                // any correct answer uncredited.
                                if (wrongAnswersAnswer <= 0)
                                {
                                    if (activeProfile.hintPerAns > 0 && hintsGivenAnswer >= activeProfile.hintPerAns)
                                        result = RESULT_CORRECT_UNCREDITED;
                                    else
                                        result = RESULT_CORRECT;
                                }
                                else
                                {
                                    if (activeProfile.hintPerAns > 0 && hintsGivenAnswer >= activeProfile.hintPerAns)
                                        result = RESULT_CORRECT_UNCREDITED;
                                    else
                                        result = RESULT_CORRECT_AFTER_WRONG;
                                }
                            }
                        } //if theres a correct word
                        else
                        {
                            if (marked != 0)
                            {
                                if (result != RESULT_ALL_CORRECT && result != RESULT_ALL_WRONG)
                                    result = marked;
                            }
                            else
                            {
                                // A word already in answeredStrings counts as a duplicate. It
                                // earns no credit, does not count as a wrong try, and the tiles
                                // come back for another attempt.
                                if (activeQuiz.answeredStrings.Contains(answerWord))
                                {
                                    result = RESULT_DUPLICATE;
                                }
                                else
                                {
                                    // Only a typed miss that is not a duplicate counts toward the
                                    // quiz-wide and per-answer wrong limits.
                                    result = RESULT_WRONG;
                                    wrongAnswersQuiz++;
                                    wrongAnswersAnswer++;
                                }
                            }
                        }


                        // A negative result with no manual mark, such as a typed miss or a
                        // duplicate, does not resolve the anagram; the else branch flashes,
                        // returns the tiles and waits again. A wrong typed word gives result −1
                        // and marked 0, so the player retries. A wrong mark gives −1 and −1, so
                        // the word is recorded as wrong.
                        if (result > 0 || ((result < 0) && marked < 0)) //RESULT OR WORD IS RIGHT, or we manually marked wrong
                        {
                            ansAnags++;
                            if (activeProfile.hideNumAns)
                                numAnagramText.SetText("Anagrams: " + ansAnags.ToString() + " / ???");
                            else
                                numAnagramText.SetText("Anagrams: " + ansAnags.ToString() + " / " + numAnags.ToString());
                            if (word == null) //No word entered, but manual fix marked, so need a word
                                word = FindClosestAnswer();
                            ShiftWord(word);
                            if (result == RESULT_CORRECT || result == RESULT_ALL_CORRECT) //...or we manually mark correct
                            {
                                
                                corAnags += 1;
                                word.Answer(true, wordCrow.activeListbox);
                                AddHistory(word.HistoryString(), STATUS_CORRECT);
                                yield return CorrectResultCRT(true);
                            }
                            else if (result == RESULT_CORRECT_AFTER_WRONG)
                            {
                                // A correct answer after a wrong try is recorded as correct on the
                                // word and in the history, but adds only half credit to corAnags.
                                word.Answer(true, wordCrow.activeListbox);
                                corAnags += 0.5f;
                                AddHistory(word.HistoryString(), STATUS_CORRECT);
                                yield return CorrectResultCRT(true);
                            }
                            else if (result == RESULT_CORRECT_UNCREDITED)
                            {
                                // An uncredited answer is right but recorded as wrong on the word
                                // and in the history. It still flashes green, because
                                // CorrectResultCRT gets true.
                                word.Answer(false, wordCrow.activeListbox);
                                AddHistory(word.HistoryString(), STATUS_WRONG);
                                yield return CorrectResultCRT(true);
                            }
                            else
                            {
                                //result == RESULT_WRONG or RESULT_ALL_WRONG, or manually marked
                                word.Answer(false, wordCrow.activeListbox);
                                AddHistory(word.HistoryString(), STATUS_WRONG);
                                yield return CorrectResultCRT(false);
                            }

                            marked = 0; //Clear marked, that's done now
                            awaitingAnswer = false;

                        }
                        else //result < 0
                        {
                            // Failed try: the counter flashes red, or yellow for a duplicate, the
                            // selection is cleared and the loop waits again without changing the
                            // anagram count.
                            yield return CorrectResultCRT(false);
                            ReturnTiles();
                            result = 0;
                            awaitingAnswer = true;
                            dividerBlocker.gameObject.SetActive(false);
                        }
                    }//Correct answer or skip
                    // The yield lets Update and the UI handlers change state between checks.
                    // Without it the wait loop would never give up the frame.
                    yield return null;
                }//Waiting for anagram
            } //WHILE ansAnags < numAnags
            // With allowWrong, numAnags 3 needs corAnags of at least 2 (3 × 2/3), so two correct
            // answers after wrong tries give only 1.0 and the question counts as wrong. Without
            // allowWrong, every anagram needs a clean correct answer.
            if (activeProfile.allowWrong) //Sets what percent of correct answers makes it a correct question
            {
                if (corAnags >= (numAnags * 2f/3))
                    activeQuiz.correct++;
                else
                    activeQuiz.wrong++;
            }
            else
            {
                if (corAnags >= numAnags)
                    activeQuiz.correct++;
                else
                    activeQuiz.wrong++;
            }
            
            correctCounterText.SetText(activeQuiz.correct.ToString());
            wrongCounterText.SetText(activeQuiz.wrong.ToString());
        }

        // Reached when all questions are done. A timeout, a loss or the back button show the
        // complete screen by other paths, which also stop this coroutine.
        if (activeQuiz.qnNumber >= activeQuiz.numQuestions)
        {
            quizComp_Header.SetText("Quiz Complete!");
            QuizComplete();
        }
        quizRunning = false;
        yield return null;
    }

    //Flash the anagram counter to show the result, fading in then out over the hangtime
    public IEnumerator CorrectResultCRT(bool cor)
    {
        // Fade goes from 0 to 1 and back at 1/hangtime per second, so hangtime 0.5 gives a flash
        // of about one second in all. The colour is picked every frame: blue while skip or skipAll
        // is set, green when cor is true, yellow for RESULT_DUPLICATE and red otherwise. Only
        // green and red also fade their icon.
        float fade = 0;
        float rate = 1f / hangtime;
        Utility.SetAlpha(anagramCorrectDisplay, 0);
        Utility.SetAlpha(anagramWrongDisplay, 0);

        //Fade in
        while (fade < 1)
        {
            fade += Time.deltaTime * rate;
            if (fade >= 1)
                fade = 1;

            if (skip || skipAll) //Blue for skips
                numAnagramCounter.images[0].color = new Color(1 - fade, 1 - fade, 1);
            else if (cor) //Green for correct
            {
                Utility.SetAlpha(anagramCorrectDisplay, fade);
                numAnagramCounter.images[0].color = new Color(1 - fade, 1, 1 - fade);
            }
            else if (result == RESULT_DUPLICATE) //Yellow for duplicates
                numAnagramCounter.images[0].color = new Color(1, 1, 1 - fade);
            else //Red for wrong
            {
                Utility.SetAlpha(anagramWrongDisplay, fade);
                numAnagramCounter.images[0].color = new Color(1, 1 - fade, 1 - fade);
            }
            yield return null;
        }

        //Fade out
        while (fade > 0)
        {
            fade -= Time.deltaTime * rate;
            if (fade <= 0)
                fade = 0;

            if (skip || skipAll)
                numAnagramCounter.images[0].color = new Color(1 - fade, 1 - fade, 1);
            else if (cor)
            {
                Utility.SetAlpha(anagramCorrectDisplay, fade);
                numAnagramCounter.images[0].color = new Color(1 - fade, 1, 1 - fade);
            }
            else if (result == RESULT_DUPLICATE)
                numAnagramCounter.images[0].color = new Color(1, 1, 1 - fade);
            else
            {
                Utility.SetAlpha(anagramWrongDisplay, fade);
                numAnagramCounter.images[0].color = new Color(1, 1 - fade, 1 - fade);
            }
            yield return null;
        }
        yield return null;
    }

    //ShiftWord() and FindClosestAnswer() are crucial functions to return/answer anagrams
    //They move the word from the Question object into Quiz object, and find the closest answer for a guess

    //PUNT Word "w" from pending list into the answered list
    public void ShiftWord(Word w)
    {
        // The Word moves from the question's pending list to its answered list and is added to
        // both quiz-wide lists. RunQuizCRT checks answeredStrings for duplicates, and QuizComplete
        // lists answeredWords in this order.
        answerAreaText.SetText(w.HistoryString());
        activeQuiz.answeredWords.Add(w);
        activeQuiz.answeredStrings.Add(w.word);
        activeQuestion.words.Remove(w);
        activeQuestion.answered.Add(w);
    }

    //given a word length, calculate how many columns there should be 
    public int CalculateColumns(int len)
    {
        //wordLengths = [3,4,5,6,7,8,9,10,11,12,13,14,15]
        //colsLengths = [3,4,5,3,4,4,5,5,4, 4, 5, 5, 5 ]
        if (len <= 5)
            return len;

        switch (len)
        {
            case 9:
            case 10:
            case 13:
            case 14:
            case 15:
                return 5;
            case 7:
            case 8:
            case 11:
            case 12:
                return 4;
            case 6:
                return 3;
            // Lengths above 15 use ceil(len / 3) columns, so 16 gives 6 and 18 gives 6.
            default:
                if (len % 3 != 0)
                    return 1 + (len / 3);
                else
                    return len / 3;
        }
    }

    //Create an ordered set of buttons based on a word.
    public void SyncDragTiles()
    {
        // Lays the rack out again from the current question's alphagram. The single-row toggle
        // uses this.
        SyncDragTiles(activeQuestion.alpha.alpha);
    }
    //Same as above, but with forced word
    public void SyncDragTiles(string word)
    {
        // While verticalResizer is active and single row is not forced, the column count comes
        // from CalculateColumns. Otherwise all letters go in one row.
        if (verticalResizer.gameObject.activeSelf && !forceSingleRow)
            RACK_COLUMNS = CalculateColumns(word.Length);
        else //Force single row.
            RACK_COLUMNS = word.Length;

        DragTile tile;
        GameObject g;
        float lef;
        float bot;
        // Tiles are square, with side equal to the smaller of column width and row height, and the
        // spare space is split evenly to centre the grid. Example: an 800×400 rack in one row of 7
        // gives side 800/7 ≈ 114.3, no left indent, and a bottom indent of (400 − 114.3)/2 ≈
        // 142.9.
        int rows = Mathf.CeilToInt(((float)word.Length) / RACK_COLUMNS);
        float wid;
        float hei;
        float scale;

        wid = rackAreaSize.x/RACK_COLUMNS;
        hei = rackAreaSize.y/rows;

        scale = wid;
        if (hei < wid)
            scale = hei;

        float indentB = (rackAreaSize.y - (scale * rows)) / 2;
        float indentL = (rackAreaSize.x - (scale * RACK_COLUMNS)) / 2;

        Vector2 tileSize = new Vector2(scale, scale);

        activeKeys.Clear();

        // Pooled tiles are reused in order, and new ones are made only when a word is longer than
        // any laid out before. Tiles past the word's length are hidden afterwards, not destroyed.
        for (int i = 0; i < word.Length; i++)
        {
            if (i < tiles.Count)
            {
                tile = tiles[i];
                g = tile.gameObject;
            }
            else
            {
                // New tiles are parented to the rack and take the current design and colours here.
                // Older tiles get them from SyncTileDesigns.
                g = Instantiate(dragTilePrefab, rackArea.rects[0]);
                tile = g.GetComponent<DragTile>();
                tile.StartCall(this);
                tiles.Add(tile);

                //Combined with appropriate tile design
                tile.image.sprite = tileDesign;
                tile.letterText.color = letterColor;
                tile.numberText.color = letterColor;
                tile.image.color = tileColor;
            }

            g.SetActive(true);

            tile.SetAlpha(1);
            tile.selected = false;
            tile.rect.sizeDelta = tileSize;
            char c = word[i];
            tile.Set(c);

            // Only capital A–Z letters get keyboard keys. A repeated letter is listed once, and
            // Update polls this list.
            if (c >= 'A' && c <= 'Z')
            {
                KeyCode key = Utility.LetterCharToKeyCode(c);
                if (!activeKeys.Contains(key))
                    activeKeys.Add(key);
            }

            // Positions are left and bottom offsets, so rows count up from the bottom and tile 0
            // lands in the top row. With 4 columns and 2 rows, tile 5 is at column 1 and row 2 − 1
            // − 1 = 0, the bottom row.
            if (rows > 1)
            {
                lef = indentL + tile.rect.sizeDelta.x * (i % RACK_COLUMNS);
                bot = indentB + tile.rect.sizeDelta.y * (rows - 1 - (i / RACK_COLUMNS));
            }
            else
            {
                lef = indentL + tile.rect.sizeDelta.x * i;
                bot = indentB;
            }

            tile.rect.anchoredPosition = new Vector2(lef, bot);
        }

        for (int i = word.Length; i < tiles.Count; i++)
        {
            tiles[i].gameObject.SetActive(false);
        }
    }

    //Restore all tiles to unanswered and ordered
    public void ReturnTiles()
    {
        // Unselects every pooled tile, hidden ones included, and clears the answer. Letters stay
        // in any shuffled positions.
        tilesSelected.Clear();
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].SetAlpha(1);
            tiles[i].selected = false;
        }
        SetAnswerWord("");
    }

    //Shuffle the letters of all shown tiles that aren't selected
    public void ShuffleTiles()
    {
        //Make a list of unselected letters
        List<string> letters = new List<string>();
        int i;
        for (i = 0; i < tiles.Count; i++)
        {
            if (!tiles[i].selected && tiles[i].gameObject.activeSelf)
                letters.Add(tiles[i].letter);
        }
        //Plop 'em down
        for (i = 0; i < tiles.Count; i++)
        {
            if (!tiles[i].selected && tiles[i].gameObject.activeSelf)
            {
                // Unselected shown tiles trade letters only with each other, so the letters
                // already chosen in the answer stay where they are.
                int ind = UnityEngine.Random.Range(0, letters.Count);
                tiles[i].letter = letters[ind];
                tiles[i].Set(tiles[i].letter[0]);
                // Each draw takes its letter out of the pool, so every collected letter is placed
                // exactly once.
                letters.RemoveAt(ind);
            }
        }
    }

    //Create answer word based on selected tiles
    public void SyncWord()
    {
        // Built in the order tiles were selected. Reading each tile's letterText keeps it in step
        // with shuffles.
        answerWord = "";
        int i;
        for (i = 0; i < tilesSelected.Count; i++)
        {
            answerWord += tilesSelected[i].letterText.text;
        }
        answerArea.texts[0].text = answerWord;
    }

    /// <summary>
    /// Sets the answer without touching tile selection. SyncWord(string) also selects tiles to
    /// match.
    /// </summary>
    public void SetAnswerWord(string str)
    {
        answerWord = str;
        answerAreaText.SetText(str);
    }

    //Sync to a given string instead of finding one from an alphagram
    public void SyncWord(string str)
    {
        // After the selection is cleared, each letter of str selects the first free tile with that
        // letter in tiles list order, so the rack shows str as chosen. For "TEE" on tiles E, T, E,
        // the T tile is taken first and then the two E tiles in list order.
        ReturnTiles();
		SetAnswerWord(str);
        int i;
        int j;
        int letterIndex = 0;
        for (j = 0; j < answerWord.Length; j++)
        {
            for (i = 0; i < tiles.Count; i++)
            {
                if (!tiles[i].selected && tiles[i].letter[0] == answerWord[letterIndex])
                {
                    tiles[i].SetAlpha(0.5f);
                    tiles[i].selected = true;
                    tilesSelected.Add(tiles[i]);
                    letterIndex++;
                    break;
                }
            }
        }
    }

    //Called when the DragTile is clicked.
    public override void TileDown(DragTile tile)
    {
        // Also handles the word list on the complete screen, whose DragTile name starts with 'W'.
        // The row index is floor((rect.position.y + rect height − mouse y + |scroll offset|) /
        // remarkHeight). With remarkHeight 30, if the first three terms give 95 and the list is
        // scrolled 60, floor(155/30) = 5, the sixth answered word. Indexes out of range are
        // ignored.
        if (tile.name[0] == 'W')
        {
            int ind = Mathf.FloorToInt((quizCompWordViewDT.rect.position.y + quizCompWordViewDT.rect.rect.height - Input.mousePosition.y + Mathf.Abs(quizCompWordView.rects[1].anchoredPosition.y)) / remarkHeight);
            if (ind >= 0 && ind < activeQuiz.answeredWords.Count)
                SelectRemarkWord(activeQuiz.answeredWords[ind]);
        }
        else
        {
            //Select tile
            if (tile.selected)
            {
                tile.SetAlpha(1);
                tile.selected = false;
                tilesSelected.Remove(tile);
            }
            else
            {
                tile.SetAlpha(0.5f);
                tile.selected = true;
                tilesSelected.Add(tile);
            }
        }

        // Runs in both branches, so a click on the word list also rebuilds answerWord from
        // tilesSelected.
        SyncWord();
    }


    //Works by checking which option has the most correct letters - slightly more effective than straight up levenshtein distance.
    public Word FindClosestAnswer()
    {
        // The score counts the positions where the typed letters match a candidate, over the typed
        // length only, and ties keep the earliest word. With one word left it is returned without
        // scoring, and with nothing typed a random remaining word is picked. Typed "ST" against
        // STOP, POTS and TOPS scores 2, 0 and 0, so STOP wins.
        if (activeQuestion != null)
        {
            int numWords = activeQuestion.words.Count;

            if (numWords == 1)
                return activeQuestion.words[0];
            else if (numWords == 0)
                return null;

            if (answerWord.Length <= 0)
                return activeQuestion.words[Random.Range(0, numWords)];

            int best = 0;
            int bestScore = -1;
            int i, j;
            int score = 0;
            string ot;

            string ans = answerWord;

            for (i = 0; i < numWords; i++)
            {
                score = 0;

                ot = activeQuestion.words[i].word;


                //Find score with char matches
                for (j = 0; j < ans.Length; j++)
                {
                    if (ans[j] == ot[j])
                        score++;
                }


                if (score > bestScore)
                {
                    best = i;
                    bestScore = score;
                }
            }

            return activeQuestion.words[best];
        }
        return null;
    }

    //Given a word and current answer, add a letter
    public void AddOne(Word w, string ans)
    {
        // Walks the typed letters against the target. At the first mismatch it puts in the
        // target's letter there and drops the rest; with no mismatch it adds the next target
        // letter. For target STOP, "SPO" gives "ST" and "ST" gives "STO". SyncWord(string) then
        // selects matching tiles.
        string ot = w.word;
        answerWord = "";
        bool done = false;
        for (int i = 0; i < ans.Length; i++)
        {
            if (ans[i] == ot[i])
                answerWord += ans[i];
            else
            {
                answerWord += ot[i];
                done = true;
                break;
            }
        }
        if (!done)
            answerWord += ot[answerWord.Length];
        SyncWord(answerWord);
    }

    /// <summary>
    /// Only sets state for RunQuizCRT to act on. The mark cases fill in the closest remaining word
    /// so the answer is full length, and the coroutine resolves it on its next check. A mark does
    /// nothing when no words remain.
    /// </summary>
    public override void ButtonClicked(int ind)
    {
        switch (ind)
        {
            case BTN_HINT:
                Word word = FindClosestAnswer();
                if (word != null)
                {
                    // Each hint adds one correct letter. It counts toward the per-answer limit,
                    // which makes a later correct answer uncredited, and toward the quiz limit,
                    // which hides the hint button once reached.
                    AddOne(word, answerWord);
                    hintsGivenQuiz++;
                    hintsGivenAnswer++;
                    if (activeProfile.hintPerQuiz > 0 && hintsGivenQuiz >= activeProfile.hintPerQuiz)
                    {
                        hintButton.Active(false);
                    }
                }
                break;
            case BTN_MENU:
                OpenPauseScreen(true);
                break;
            case BTN_MARK_CORRECT:
                word = FindClosestAnswer();
                if (word != null)
                {
                    marked = RESULT_CORRECT;
                    SyncWord(word.word);
                }
                break;
            case BTN_ALL_CORRECT:
                word = FindClosestAnswer();
                if (word != null)
                {
                    marked = RESULT_ALL_CORRECT;
                    SyncWord(word.word);
                }
                break;
            case BTN_MARK_WRONG:
                word = FindClosestAnswer();
                if (word != null)
                {
                    marked = RESULT_WRONG;
                    SyncWord(word.word);
                }
                break;
            case BTN_ALL_WRONG:
                word = FindClosestAnswer();
                if (word != null)
                {
                    marked = RESULT_ALL_WRONG;
                    SyncWord(word.word);
                }
                break;
            case BTN_BACK:
                QuizEnded();
                break;
            case BTN_ALL_SKIP:
                skipAll = true;
                skip = false;
                break;
            case BTN_SKIP:
                skip = true;
                skipAll = false;
                break;
            case BTN_HISTORY:
                // Stops key input and timers while the quiz's word view is open.
                paused = true;
                wordCrow.ViewQuiz(activeQuiz);
                break;
            case BTN_SINGLE_ROW:
                // Toggling lays the rack out again and clears the current selection.
                forceSingleRow = !forceSingleRow;
                ReturnTiles();
                SyncDragTiles();
                break;
            case BTN_RECALL:
                ReturnTiles();
                break;
            case BTN_SHUFFLE:
                ShuffleTiles();
                break;
        }
    }

    //EOQ remark.
    public void RemarkWord(int rem)
    {
        // The result column holds one character per word with a newline after each except the
        // last, so word k's mark is at index 2k. With three words, word 1's mark is at index 2 and
        // word 2's at 4. Selecting the word again refreshes the remark panel.
        if(remarkSelected != null)
        {
            remarkEdits[remarkSelected.tempIndex] = rem;

            char[] result = quizComp_ResultColumn.text.ToCharArray();
            result[remarkSelected.tempIndex * 2] = WordResultCode(rem);
            quizComp_ResultColumn.SetText(result);
            SelectRemarkWord(remarkSelected);
        }
    }

    /// <summary>
    /// Applies only rows edited in remarkEdits, and only when the new mark differs from the word's
    /// recorded outcome. The old outcome is undone first (quizzed decremented, and the skip flag or
    /// the old correct or wrong count cleared), then the new one is recorded through Answer or
    /// Skipped. Storage is saved only if at least one change applied, and every entry is reset to 0
    /// so a second save changes nothing.
    /// </summary>
    public void SaveRemarks()
    {
        int i;
        int tot = 0;
        Word word;
        for (i = 0; i < remarkEdits.Length; i++)
        {
            if (remarkEdits[i] != 0)
            {
                word = activeQuiz.answeredWords[i];
                if (remarkEdits[i] == BTN_MARK_CORRECT)
                {
                    if (word.skipped) //If word was skipped, flip it
                    {
                        word.skipped = false;
                        word.quizzed--;
                        word.Answer(true, wordCrow.activeListbox);
                        tot++;
                    }
                    else if (!word.quizAnswer) //Word wasn't skipped, just was awnered wrong, so just flip
                    {
                        word.wrong--;
                        word.quizzed--;
                        word.Answer(true, wordCrow.activeListbox);
                        tot++;
                    }
                    //else word remark was unchanged.
                }
                else if (remarkEdits[i] == BTN_MARK_WRONG)
                {
                    if (word.skipped) //If word was skipped, flip it forwards.
                    {
                        word.skipped = false;
                        word.quizzed--;
                        word.Answer(false, wordCrow.activeListbox);
                        tot++;
                    }
                    else if(word.quizAnswer) //Word wasn't skipped, and wasn't awnered wrong, so just flip
                    {
                        word.correct--;
                        word.quizzed--;
                        word.Answer(false, wordCrow.activeListbox);
                        tot++;
                    }
                    //else word remark was unchanged.
                }   
                else if(remarkEdits[i] == BTN_SKIP) //skipped. Completely logs a skip
                {
                    if (!word.skipped) //Word was gotten wrong / right and wasn't skip. Log skip and do shit
                    {
                        word.quizzed--;
                        if (word.quizAnswer)
                            word.correct--;
                        else
                            word.wrong--;
                        word.Skipped();
                        tot++;
                    }
                    //else word remark was unchanged.
                }
            }
            remarkEdits[i] = 0;
        }
        if (tot > 0)
        {
            if (wordCrow.activeListbox != null)
                wordCrow.SaveListbox();
            else
                wordCrow.SaveDB();
        }
    }

    public void QuizTimeout()
    {
        // The three end paths differ only in the header text. Each hands over to QuizComplete,
        // which stops the quiz coroutine.
        quizComp_Header.SetText("Oops, Quiz Over. Ran Outta Time...");
        QuizComplete();
    }

    public void QuizLost()
    {
        quizComp_Header.SetText("Oops, Quiz Over. Too Many Wrong Answers...");
        QuizComplete();
    }

    public void QuizEnded()
    {
        quizComp_Header.SetText("Quiz has been terminated");
        QuizComplete();
    }

    /// <summary>
    /// Remark buttons only change remarkEdits and the shown column. Nothing is stored until the
    /// save button runs SaveRemarks. Repeat runs the same Quiz and profile objects again.
    /// </summary>
    public void QuizCompleteButtonClicked(int code)
    {
        switch(code)
        {
            case QUIZCOMP_REPEAT:
                RunQuiz(activeQuiz, activeProfile);
                break;
            case QUIZCOMP_BACK:
                quizComplete.Active(false);
                wordCrow.OpenApp(WordCrow.DB_MANAGER, true, false);
                break;
            case QUIZCOMP_REGEN:
                quizRegenBox.Active(true);
                break;
            case QUIZCOMP_VIEWWORDS:
                ButtonClicked(BTN_HISTORY);
                break;
            case QUIZCOMP_CORRECT:
                RemarkWord(BTN_MARK_CORRECT);
                break;
            case QUIZCOMP_WRONG:
                RemarkWord(BTN_MARK_WRONG);
                break;
            case QUIZCOMP_SKIP:
                RemarkWord(BTN_SKIP);
                break;
            case QUIZCOMP_SAVE:
                SaveRemarks();
                break;


        }
    }

    /// <summary>
    /// Stops input and timers and every coroutine on this component, including the quiz loop and
    /// any result flash. The listbox or database is saved only if the screen is not already
    /// showing. Each answered word is then listed with its result code, and the two columns are
    /// sized.
    /// </summary>
    public void QuizComplete()
    {
        paused = true;
        quizRunning = false;
        quizCompleteActive = true;
        StopAllCoroutines();

        if (!quizComplete.gameObject.activeSelf)
        {
            if (wordCrow.activeListbox != null)
                wordCrow.SaveListbox();
            else
                wordCrow.SaveDB();
        }

        quizComplete.Active(true);
        quizComp_Hint.SetText(hintsGivenQuiz.ToString());
        quizComp_Skip.SetText(skipsUsedQuiz.ToString());
        quizComp_Time.SetText(timeTakenQuiz.ToString());

        quizComp_Wrong.SetText(activeQuiz.wrong.ToString());
        quizComp_Correct.SetText(activeQuiz.correct.ToString());

        //Fill words and marks
        string wstr = "";
        string rstr = "";
        char c;
        int i;
        string wordStr;
        Word word;
        int tot = activeQuiz.answeredWords.Count;
        remarkEdits = new int[tot];
        SelectRemarkWord(null);
        for (i = 0; i < tot; i++)
        {
            word = activeQuiz.answeredWords[i];
            // tempIndex links the word to its row. RemarkWord and SelectRemarkWord use it to index
            // remarkEdits and the result text.
            word.tempIndex = i;
            wordStr = word.HistoryString();

            c = WordResultCode(word);

            // No newline follows the last row. This keeps the 2k index that RemarkWord relies on.
            if (i != tot - 1)
            {
                wstr += wordStr + "\n";
                rstr += c.ToString() + "\n";
            }
            else
            {
                wstr += wordStr;
                rstr += c.ToString();
            }
            
        }

        // Both column scales are reset before their heights are worked out again below.
        quizComplete.rects[2].localScale = Vector3.one;
        quizComplete.rects[3].localScale = Vector3.one;

        quizComp_ResultColumn.SetText(rstr);
        quizComp_WordColumn.SetText(wstr);
        
        // Forcing the mesh update makes preferredHeight reflect the text set just above in this
        // frame.
        quizComp_WordColumn.ForceMeshUpdate(false);
        quizComp_ResultColumn.ForceMeshUpdate(false);

        Vector2 s;
        float w, r;
        s = quizComplete.rects[2].sizeDelta;
        s.y = quizComp_WordColumn.preferredHeight;
        quizComplete.rects[2].sizeDelta = s;
        w = s.y;

        s = quizComplete.rects[3].sizeDelta;
        s.y = quizComp_ResultColumn.preferredHeight;
        quizComplete.rects[3].sizeDelta = s;
        r = s.y;

        s = quizComplete.rects[1].sizeDelta;
        // When the word column is taller, the result column is stretched by w / r and the
        // container takes the taller height: a word column of 300 and a result column of 200 give
        // a scale of 1.5 and a container height of 300.
        if(w  > r)
        {
            quizComplete.rects[3].localScale = new Vector3(1, w / r, 1);
            s.y = w;
        }
        else
        {
            if (w <= 0)
                quizComplete.rects[3].localScale = Vector3.one;
            else
                quizComplete.rects[3].localScale = new Vector3(1, r / w, 1);
            s.y = r;
        }

        // 300 pixels over 10 words gives rows of 30, which TileDown uses to find the clicked word.
        remarkHeight = s.y / tot;

        quizComplete.rects[1].sizeDelta = s;
    }

    /// <summary>
    /// With a word picked, the remark panel shows it along with its pending edit if there is one,
    /// otherwise its recorded result. With null it clears the panel and shows images[0] again.
    /// </summary>
    public void SelectRemarkWord(Word w)
    {
        remarkSelected = w;
        if (w == null)
        {
            quizComplete.images[0].gameObject.SetActive(true);
            quizComp_wordRemark.SetText("");
            quizComp_resultRemark.SetText("");
        }
        else
        {
            quizComplete.images[0].gameObject.SetActive(false);
            quizComp_wordRemark.SetText(w.HistoryString());
            if (remarkEdits[w.tempIndex] != 0)
                quizComp_resultRemark.SetText(WordResultCode(remarkEdits[w.tempIndex]).ToString());
            else
                quizComp_resultRemark.SetText(WordResultCode(w).ToString());
        }
    }

    //"Result Column"
    public char WordResultCode(Word word)
    {
        // Skip is checked before quizAnswer, so a skipped word shows '-' whatever its answer flag
        // says.
        if (word.skipped)
            return '-';
        else if (word.quizAnswer)
            return WordCrow.TICK_CHAR;
        else
            return WordCrow.CROSS_CHAR;
    }
    /// <summary>
    /// Turns a remarkEdits code into the same characters. 0, meaning no edit, gives a space.
    /// </summary>
    public char WordResultCode(int val)
    {
        if (val == BTN_SKIP)
            return '-';
        else if (val == BTN_MARK_CORRECT)
            return WordCrow.TICK_CHAR;
        else if (val == BTN_MARK_WRONG)
            return WordCrow.CROSS_CHAR;
        else
            return ' ';
    }

    //Deals with physical key presses 
    public void PressKey(KeyCode code = KeyCode.Backspace)
    {
        // Backspace undoes the most recently selected tile by clicking it again. A letter selects
        // the first visible, unselected tile with that letter in tiles list order, so repeated
        // letters are taken one at a time.
        if (code == KeyCode.Backspace) //BACKSPACE
        {
            if (tilesSelected.Count > 0)
                TileDown(tilesSelected[tilesSelected.Count - 1]);
        }
        else
        {
            char c = Utility.KeyCodeToLetterChar(code);
            int i;

            if (c >= 'A' && c <= 'Z')
            {
                for (i = 0; i < tiles.Count; i++)
                {
                    if (tiles[i].letter[0] == c && !tiles[i].selected && tiles[i].gameObject.activeSelf)
                    {
                        TileDown(tiles[i]);
                        break;
                    }
                }
            }
        }
    }

    //history
    public void AddHistory(string str, int sta)
    {
        // Appends the entry, and SyncHistory shows the newest one in slot 0.
        historyStrings.Add(str);
        historyStatuses.Add(sta);
        SyncHistory();
    }

    public void SyncHistory()
    {
        // Slot i shows entry count − 1 − i, newest first. Entries beyond the number of slots stay
        // in the lists but are not shown. With 5 entries, slot 0 shows entry 4 and slot 4 shows
        // entry 0, and slots 5 and up are hidden.
        int count = historyStrings.Count;
        int i;
        for (i = 0; i < numHistoryBars; i++)
        {
            if (i < count)
            {
                historyBars[i].Active(true);
                historyBars[i].texts[0].SetText(historyStrings[count - i - 1]);
                historyBars[i].images[1].sprite = historyIcons[historyStatuses[count - i - 1]];
            }
            else
                historyBars[i].Active(false);
        }
    }

    public void HistoryBarClicked(int ind)
    {

    }

    void Update()
    {
        // While paused (the settings screen or the history of words is up) no key answers.
        if (awaitingAnswer && !paused)
        {
            // Backspace acts on release and letters on press. Only one letter is handled per
            // frame, the first pressed one in activeKeys order.
            if (Input.GetKeyUp(KeyCode.Backspace))
            {
                PressKey(KeyCode.Backspace);
            }
            else
            {
                for (int i = 0; i < activeKeys.Count; i++)
                {
                    if (Input.GetKeyDown(activeKeys[i]))
                    {
                        PressKey(activeKeys[i]);
                        break;
                    }
                }
            }
            

            // timeTakenQuiz counts only while an answer is awaited and the quiz is not paused, so
            // result flashes are not included.
            if (!paused && quizRunning)
            {
                timeTakenQuiz += Time.deltaTime;
                if (timing_answer && answerTime > 0)
                {
                    answerTime -= Time.deltaTime;

                    if (answerTime <= 0)
                    {
                        answerTime = 0;
                    }
                    answerTimeText.SetText(Utility.SecondsToTime(answerTime));
                }

                // QuizTimeout fires once: totalTime is then 0, so this branch is not entered
                // again.
                if (timing_total && totalTime > 0)
                {
                    totalTime -= Time.deltaTime;

                    if (totalTime <= 0)
                    {
                        totalTime = 0;
                        QuizTimeout();
                    }
                    totalTimeText.SetText(Utility.SecondsToTime(totalTime));
                }
            }
        }
    }

}
