/*
 * Acts as the central hub for the other word-game components and the data they share. On Start it
 * creates the data folders, copies them to the temporary cache as a backup and starts the
 * wordbank. It then registers every app in an array indexed by the integer constants, runs each
 * app through start, startup and shutdown, and opens the database manager. Afterwards it holds the
 * active database, listbox, quiz and word lists that apps read. Saves and word updates go to the
 * listbox when one is set, otherwise to the database. Quizzes are drawn at random from a word
 * pool, and searches fan out into one coroutine per word list, counted down through searchRunning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using System.IO;
using System;

using SimpleFileBrowser;

/// <summary>
/// Apps receive this instance through StartCall and call back into it to switch apps, change the
/// active word source, save and search.
/// </summary>
public class WordCrow : MonoBehaviour
{
    /// <summary>
    /// Its StartCall runs in Start before any app is initialized, so apps can use loaded databases
    /// during their own setup.
    /// </summary>
    public Wordbank wordbank;


    [Header("LandingPage")]
    public RectTransform landingPageParent;
    public Button[] landingPageButtons;



    [Header("Apps")]
    public DBManager dbManager;
    public CrowsNest crowsNest;
    public Quizzer quizzer;
    public ListboxManager listboxManager;
    public Dictionary dictionary;
    public CawPair cawPair;

    [Header("Overlays")]
    public QuizSettings quizSettings;
    public TilebagEditor tilebagEditor;
    public BoardEditor boardEditor;
    public ProgressDialog progressDialog;
    public WordViewer wordViewer;

    [Header("Games")]
    public LostSlotLots lostSlotLots;
    public Chesswords chesswords;
    public Gridlock gridlock;
    public WordBoard wordBoard;
    
    [Header("Puzzles")]
    public Crossword crossword;

    [Header("Utility")]
    public Scoresheet scoresheet;
    public WordJudge wordJudge;
    public DigitalClock digitalClock;
    public ResultSlip resultSlip;

    [Header("Layers")]
    public RectTransform layerApp;
    public RectTransform layerGames;
    public RectTransform layerFocusedApp;
    public RectTransform layerOverlay;
    public RectTransform layerFocusedOverlay;
    public RectTransform layerDialog;

    [Header("Misc")]
    public GameObject renderCamera;
    public GUIObject renderCrossword;
    public RenderTexture renderTex;


    /// <summary>
    /// Each constant is a slot in apps. NUM_APPS must be one more than the highest index, and Start
    /// must assign every slot, because ShutdownApps and the Start loop call into all NUM_APPS
    /// entries.
    /// </summary>
    public const int DB_MANAGER = 0;
    public const int QUIZZER = 1;
    public const int QUIZ_SETTINGS = 2;
    public const int PROGRESS_DIALOG = 3;
    public const int WORD_VIEWER = 4;
    public const int LISTBOX_MANAGER = 5;
    public const int SCORESHEET = 6;
    public const int WORD_JUDGE = 7;
    public const int LOST_SLOT_LOTS = 8;
    public const int CHESSWORDS = 9;
    public const int CROWS_NEST = 10;
    public const int GRIDLOCK = 11;
    public const int TILEBAG_EDITOR = 12;
    public const int BOARD_EDITOR = 13;
    public const int DIGITAL_CLOCK = 14;
    public const int DICTIONARY = 15;
    public const int WORD_BOARD = 16;
    public const int RESULT_SLIP = 17;
    public const int CROSSWORD = 18;
    public const int CAWPAIR = 19;
    public const int NUM_APPS = 20;
    /// <summary>
    /// The order of the assignments in Start does not matter; only the index constants do.
    /// </summary>
    private App[] apps;


    [Header("SharedAssets")]
    public Sprite toggleOn;
    public Sprite toggleOff;
    public Sprite correctIcon;
    public Sprite wrongIcon;
    public Sprite skipIcon;
    public GameObject squarePrefab;
    public GameObject dragTilePrefab;
    public GameObject searchFilterPrefab;
    public GameObject consPrefab;

    public Sprite[] squareTypes;
    public Sprite[] tileDesigns;
    [HideInInspector]
    public List<Sprite> tileDesignList;
    [HideInInspector]
    public List<string> tileDesignNames;



    [Header("SharedConstants")]
    public const string SETTINGS_FOLDER = "/Settings/";
    public const string LISTBOXES_FOLDER = "/Listboxes/";
    public const string DATABASES_FOLDER = "/Databases/";
    public const string TILEBAGS_FOLDER = "/Tilebags/";
    public const string BOARDS_FOLDER = "/Boards/";
    public const string CROSSWORDS_FOLDER = "/Crosswords/";
    public const string TOURNAMENTS_FOLDER = "/Tournaments/";
    /// <summary>
    /// InitializeDirectories creates exactly these folders. Its count is read into NUM_DIRECTORIES
    /// in Start.
    /// </summary>
    public static string[] ALL_DIRECTORIES = new string[] {
        SETTINGS_FOLDER, LISTBOXES_FOLDER, DATABASES_FOLDER, TILEBAGS_FOLDER, BOARDS_FOLDER, CROSSWORDS_FOLDER, TOURNAMENTS_FOLDER };
    /// <summary>
    /// This stays zero until Start sets it, so an earlier call to InitializeDirectories would
    /// create nothing.
    /// </summary>
    private int NUM_DIRECTORIES;


    public const string DBSETTINGS_FILE = "DBSettings";
    public const string CLOCKSETTINGS_FILE = "ClockSettings";
    public const string QUIZZERSETTINGS_FILE = "QuizzerSettings";

    public const string WORDLIST_HASHTAG = "#-WordCrowList";
    public const string DICTIONARY_HASHTAG = "#-WordCrowDict";
    public const char NEWLINE = '\n';
    public const char TICK_CHAR = 'O';
    public const char CROSS_CHAR = 'X';
    public const char SEPARATOR = '_';
    public const char SUB_SEPARATOR = ',';
    public const char WILDCARD = '?';
    public const char WILDCARD_MULT = '*';

    [Header("BackupFiles")]
    private List<string> topLevelDirectories;







    [HideInInspector]
    public WordDB activeDatabase;
    [HideInInspector]
    public Listbox activeListbox;
    [HideInInspector]
    public Quiz activeQuiz;
    [HideInInspector]
    public List<Word> activeWordList;
    [HideInInspector]
    public List<Word> quizzingWordList;
    [HideInInspector]
    public QuizSettingsProfile activeQuizProfile;


    [Header("User Profile")]
    private float playtime;
    private float sessionTime;



    [HideInInspector]
    public WaitForSeconds halfSecondWait;
    [HideInInspector]
    public int searchRunning;

    /// <summary>
    /// The order of steps matters. NUM_DIRECTORIES must be set before the folders are created, and
    /// the folders must exist before they are backed up. The wordbank starts before the apps, and
    /// the apps array must be filled before the loop that initializes every slot.
    /// </summary>
    void Start()
    {
        halfSecondWait = new WaitForSeconds(.5f);
        
        
        NUM_DIRECTORIES = ALL_DIRECTORIES.Length;

        // Both filters must exist before SetTextFilter runs, since it passes textFilter to the
        // browser.
        textFilter = new FileBrowser.Filter("Text Files", ".txt");
        imageFilter = new FileBrowser.Filter("Images", ".png", ".jpg", ".jpeg");
        SetTextFilter();


        InitializeDirectories();
        BackupFiles();


        wordbank.StartCall();


        apps = new App[NUM_APPS];

        apps[DB_MANAGER] = dbManager;
        apps[QUIZZER] = quizzer;
        apps[QUIZ_SETTINGS] = quizSettings;
        apps[PROGRESS_DIALOG] = progressDialog;
        apps[WORD_VIEWER] = wordViewer;
        apps[LISTBOX_MANAGER] = listboxManager;
        apps[SCORESHEET] = scoresheet;
        apps[WORD_JUDGE] = wordJudge;
        apps[LOST_SLOT_LOTS] = lostSlotLots;
        apps[CHESSWORDS] = chesswords;
        apps[CROWS_NEST] = crowsNest;
        apps[GRIDLOCK] = gridlock;
        apps[DIGITAL_CLOCK] = digitalClock;
        apps[BOARD_EDITOR] = boardEditor;
        apps[TILEBAG_EDITOR] = tilebagEditor;
        apps[DICTIONARY] = dictionary;
        apps[WORD_BOARD] = wordBoard;
        apps[RESULT_SLIP] = resultSlip;
        apps[CROSSWORD] = crossword;
        apps[CAWPAIR] = cawPair;




        tileDesignList = new List<Sprite>();
        tileDesignNames = new List<string>();
        // The first sprite with a given name wins. For example, if two sprites named "Wood"
        // appear, only the earlier one is kept, and FindTileDesign("Wood") returns it.
        for (int i = 0; i < tileDesigns.Length; i++) {
            if (!tileDesignNames.Contains(tileDesigns[i].name)) {
                tileDesignNames.Add(tileDesigns[i].name);
                tileDesignList.Add(tileDesigns[i]);
            }
        }


        // Every app goes through start, startup and shutdown here, so each one has set itself up
        // and ends in its shut-down state.
        for (int i = 0; i < NUM_APPS; i++) {
            InitializeApp(apps[i]);
        }

        // The database manager is opened directly, not through OpenApp, so no layer move takes
        // place.
        dbManager.StartupCall();
        playtime = 0;
        sessionTime = 0;
    }

    FileBrowser.Filter textFilter;
    FileBrowser.Filter imageFilter;
    /// <summary>
    /// Sets the file browser to show text files with .txt as the default. SetImageFilter changes
    /// the same global browser settings, so callers switch back when they need text files again.
    /// </summary>
    public void SetTextFilter()
    {
        FileBrowser.SetFilters(false, textFilter);
        FileBrowser.SetDefaultFilter(".txt");
    }

    public void SetImageFilter()
    {
        FileBrowser.SetFilters(false, imageFilter);
        FileBrowser.SetDefaultFilter(".png");
    }

    /// <summary>
    /// An unknown name falls back to the first design. This requires at least one tile design, or
    /// the indexing at zero throws.
    /// </summary>
    public Sprite FindTileDesign(string n) {
        int ix = tileDesignNames.IndexOf(n);
        if (ix >= 0) return tileDesignList[ix];
        return tileDesignList[0];
    }


    /// <summary>
    /// Can be called repeatedly. The path list is rebuilt only when it has fewer entries than
    /// NUM_DIRECTORIES, and only the folders that are missing are created.
    /// </summary>
    public void InitializeDirectories()
    {
        if (topLevelDirectories == null) {
            topLevelDirectories = new List<string>();
        }
        if (topLevelDirectories.Count < NUM_DIRECTORIES) {
            topLevelDirectories.Clear();
            for (int i = 0; i < NUM_DIRECTORIES; i++) {
                topLevelDirectories.Add(Application.persistentDataPath + ALL_DIRECTORIES[i]);
            }
        }

        for (int i = 0; i < NUM_DIRECTORIES; i++) {
            if (!Directory.Exists(topLevelDirectories[i])) {
                Directory.CreateDirectory(topLevelDirectories[i]);
            }
        }
    }

    /// <summary>
    /// This mirrors the two-level layout of CopyFiles. Directory.Delete without recursion throws if
    /// anything lies deeper.
    /// </summary>
    public void DeleteFiles(string fromPath)
    {
        // Only the subfolders of fromPath are removed. Files lying directly in fromPath, and
        // fromPath itself, stay in place.
        string[] topLevelDirs = Directory.GetDirectories(fromPath);
        
        string[] midLevelDirs;
        string[] files;

        for (int t = 0; t < topLevelDirs.Length; t++) {
            midLevelDirs = Directory.GetDirectories(topLevelDirs[t]);
            for (int m = 0; m < midLevelDirs.Length; m++) {
                files = Directory.GetFiles(midLevelDirs[m]);
                // Each mid-level folder is emptied of files before it is deleted.
                foreach (string file in files) { File.Delete(file); }
                Directory.Delete(midLevelDirs[m]);
            }
            // A top folder's own files are deleted after its subfolders are gone, which leaves it
            // empty for the non-recursive delete.
            foreach (string file in Directory.GetFiles(topLevelDirs[t])) { File.Delete(file); }
            Directory.Delete(topLevelDirs[t]);
        }
    }

    /// <summary>
    /// All apps are shut down, then the nest opens. OpenApp with its default focused flag would
    /// shut them down again, which has no further effect here.
    /// </summary>
    public void ReturnToNest()
    {
        ShutdownApps();
        OpenApp(CROWS_NEST);
    }

    /// <summary>
    /// Runs on every Start, so the cache copy reflects the data as it was at launch. RestoreFiles
    /// copies the same way in the other direction.
    /// </summary>
    public void BackupFiles()
    {
        CopyFiles(Application.persistentDataPath, Application.temporaryCachePath);
    }

    public void RestoreFiles()
    {
        CopyFiles(Application.temporaryCachePath, Application.persistentDataPath);
    }

    /// <summary>
    /// Removes the user's data folders under persistentDataPath to the two levels DeleteFiles
    /// handles.
    /// </summary>
    public void DeleteFiles()
    {
        DeleteFiles(Application.persistentDataPath);
    }

    public void DeleteBackup()
    {
        DeleteFiles(Application.temporaryCachePath);
    }

    /// <summary>
    /// Only two directory levels below fromPath are copied, meaning top folders and their direct
    /// subfolders. Files lying directly in fromPath are not copied, and neither are deeper folders.
    /// </summary>
    public void CopyFiles(string fromPath, string toPath)
    {
        string toPath1;
        string toPath2;
        string[] topLevelDirs = Directory.GetDirectories(fromPath);
        string[] midLevelDirs;
        string[] files;
        string[] lines;

        for (int t = 0; t < topLevelDirs.Length; t++) {
            // Each target path is made by replacing fromPath inside the source path with toPath,
            // which relies on fromPath appearing in it as the prefix.
            toPath1 = topLevelDirs[t].Replace(fromPath, toPath);
            // The folder is created first because File.WriteAllLines does not create missing
            // directories.
            if (!Directory.Exists(toPath1)) { Directory.CreateDirectory(toPath1); }
            foreach (string file in Directory.GetFiles(topLevelDirs[t])) {
                // Files are copied as text line by line, and any file already at the target is
                // overwritten.
                File.WriteAllLines(file.Replace(fromPath, toPath), File.ReadAllLines(file));
            }
            midLevelDirs = Directory.GetDirectories(topLevelDirs[t]);

            for (int m = 0; m < midLevelDirs.Length; m++) {
                toPath2 = midLevelDirs[m].Replace(fromPath, toPath);
                if (!Directory.Exists(toPath2)) { Directory.CreateDirectory(toPath2); }
                files = Directory.GetFiles(midLevelDirs[m]);

                for (int f = 0; f < files.Length; f++) {
                    string copyFile = files[f].Replace(fromPath, toPath);
                    lines = File.ReadAllLines(files[f]);
                    File.WriteAllLines(copyFile, lines);
                }
            }
        }
    }


    /// <summary>
    /// The calls run in this order: StartCall hands the app this hub, StartupCall opens it, and
    /// ShutdownCall closes it again.
    /// </summary>
    public void InitializeApp(App app)
    {
        app.StartCall(this);
        app.StartupCall();
        app.ShutdownCall();
    }

    /// <summary>
    /// Every slot from 0 to NUM_APPS - 1 must be filled, or this loop fails on the null entry.
    /// </summary>
    public void ShutdownApps()
    {
        for (int i = 0; i < NUM_APPS; i++) {
            apps[i].ShutdownCall();
        }
    }

    /// <summary>
    /// With focused set, every app, including the target, is shut down before the target starts, so
    /// it opens alone. With focused false, the open apps stay as they are and the target is layered
    /// over them. The overlay flag chooses the focused overlay layer instead of the focused app
    /// layer.
    /// </summary>
    public void OpenApp(int code, bool focused = true, bool overlay = false)
    {
        if (focused) { ShutdownApps(); }
        apps[code].StartupCall();
        if (overlay) { apps[code].MoveToLayer(layerFocusedOverlay); }
        else {
            apps[code].MoveToLayer(layerFocusedApp);
        }
    }

    /// <summary>
    /// Same steps as the index overload, for callers that hold the App itself.
    /// </summary>
    public void OpenApp(App app, bool focused = true, bool overlay = false)
    {
        if (focused) { ShutdownApps(); }
        app.StartupCall();
        if (overlay) { app.MoveToLayer(layerFocusedOverlay); }
        else {
            app.MoveToLayer(layerFocusedApp);
        }
    }

    public void LoadDB(int dbIndex)
    {
        StartCoroutine(LoadDBCRT(dbIndex));
    }

    /// <summary>
    /// The coroutine waits for the wordbank to finish loading before it reads the database by
    /// index. It then syncs the manager's list so the new database shows up.
    /// </summary>
    public IEnumerator LoadDBCRT(int dbIndex)
    {
        yield return wordbank.LoadDatabase(dbIndex);
        // Only the first database loaded becomes active automatically, and the word source in place
        // of any listbox. Later loads leave the current one as it is.
        if (activeDatabase == null) {
            activeDatabase = wordbank.GetDatabase(dbIndex);
            activeDatabase.active = true;
            activeListbox = null;
        }
        dbManager.SyncDBList();
    }

    /// <summary>
    /// A negative index clears the active database. Any call also drops the active listbox, which
    /// makes the database the word source.
    /// </summary>
    public void SetActiveDB(int dbIndex)
    {
        if (activeDatabase != null) {
            activeDatabase.active = false;
        }
        if (dbIndex < 0) {
            activeDatabase = null;
        }
        else {
            activeDatabase = wordbank.GetDatabase(dbIndex);
            activeDatabase.active = true;
        }
        dbManager.SyncDBList();
        activeListbox = null;
    }

    /// <summary>
    /// A null argument clears the active database, mirroring a negative index in the other
    /// overload.
    /// </summary>
    public void SetActiveDB(WordDB db)
    {
        if (activeDatabase != null) {
            activeDatabase.active = false;
        }
        if (db == null) { activeDatabase = null; }
        else {
            activeDatabase = db;
            activeDatabase.active = true;
        }
        dbManager.SyncDBList();
        activeListbox = null;
    }

    /// <summary>
    /// A non-null box becomes the word source: the wordbank is told it is not in use and the list
    /// is synced. A null box falls back to the wordbank's active database, and that path also
    /// clears activeListbox.
    /// </summary>
    public void SetActiveListbox(Listbox box)
    {
        activeListbox = box;

        if (box != null) {
            wordbank.NotUsing();
            dbManager.SyncDBList();
        }
        else {
            SetActiveDB(wordbank.GetActiveDB());
        }
    }

    /// <summary>
    /// Unlike SetActiveListbox, a null box does not fall back to a database. The manager opens
    /// unfocused, so the open apps stay and it is layered over them before showing the box.
    /// </summary>
    public void ViewListbox(Listbox box)
    {
        activeListbox = box;

        if (box != null) {
            wordbank.NotUsing();
            dbManager.SyncDBList();
        }

        OpenApp(dbManager, false);
        dbManager.ViewBox(box);
    }

    /// <summary>
    /// The database manager opens unfocused over the current apps to show the quiz, which is also
    /// stored as activeQuiz for ResumeQuiz.
    /// </summary>
    public void ViewQuiz(Quiz quiz)
    {
        activeQuiz = quiz;
        OpenApp(dbManager, false, false);
        dbManager.ViewQuiz(quiz);
    }

    /// <summary>
    /// Does nothing when no quiz is stored. Otherwise it closes the database manager and calls
    /// quizzer.Pause with false.
    /// </summary>
    public void ResumeQuiz()
    {
        if (activeQuiz == null) {
            return;
        }

        dbManager.ShutdownCall();
        quizzer.Pause(false);
    }

    public void SetActiveWordList(List<Word> list)
    {
        activeWordList = list;
    }

    public void DictionaryEdited()
    {
        // The listbox has priority here, as in UpdateWord and SaveListboxOrDB.
        if (activeListbox != null) {
            SaveListbox();
        }
        else if (activeDatabase != null) {
            SaveDB();
        }
    }

    /// <summary>
    /// The null check keeps SaveDBCRT from starting without a database, since it reads
    /// activeDatabase.name right away.
    /// </summary>
    public void SaveDB()
    {
        if (activeDatabase != null) {
            StartCoroutine(SaveDBCRT());
        }
    }

    /// <summary>
    /// The same priority applies as in SaveListboxOrDB: the listbox first, then the database. With
    /// neither set, the word is ignored.
    /// </summary>
    public void UpdateWord(Word word, bool save = false)
    {
        if (activeListbox != null) {
            UpdateWord(word, activeListbox, save);
        }
        else if (activeDatabase != null) {
            UpdateWord(word, activeDatabase, save);
        }
    }

    public void SaveListboxOrDB()
    {
        if (activeListbox != null) {
            SaveListbox();
        }
        else if (activeDatabase != null) {
            SaveDB();
        }
    }

    /// <summary>
    /// Looks up the stored word by its text and copies the given word's values into it. When the
    /// two quizzed counts already match, it only logs. A word that is not found is only logged and
    /// nothing is saved.
    /// </summary>
    public void UpdateWord(Word word, Listbox listbox, bool save = false)
    {
        Word bw = listbox.FindWord(word.word);
        if (bw != null) {
            if (bw.quizzed == word.quizzed) { Debug.Log("ALREADY UPDATED"); }
            bw.UpdateValues(word);
            Debug.Log("Updated : " + word.word);
            if (save) { SaveListbox(); }
            return;
        }
        else {
            Debug.Log("Not Found LB");
        }
    }

    /// <summary>
    /// Works like the listbox overload, but against the database, and it saves through SaveDB.
    /// </summary>
    public void UpdateWord(Word word, WordDB database, bool save = false) {
        Word bw = database.FindWord(word.word);
        if (bw != null) {
            bw.UpdateValues(word);
            Debug.Log("Updated : " + word.word);
            if (save) { SaveDB(); }
            return;
        }
        else {
            Debug.Log("Not found DB");
        }
    }

    /// <summary>
    /// The progress dialog stays up from the start of the save until the wordbank's save coroutine
    /// finishes, then it is removed.
    /// </summary>
    public IEnumerator SaveDBCRT()
    {
        UpdateProgressDialog("Saving...", 0, "Saving Database " + activeDatabase.name);
        yield return wordbank.SaveDatabase(activeDatabase);
        RemoveDBProgress();
        yield return null;
    }

    public void SaveListbox()
    {
        if (activeListbox != null) {
            StartCoroutine(SaveListboxCRT());
        }
    }
    /// <summary>
    /// The listbox manager does the actual writing, and this coroutine only frames it with the
    /// progress dialog.
    /// </summary>
    public IEnumerator SaveListboxCRT()
    {
        UpdateProgressDialog("Saving...", 0, "Saving Listbox " + activeListbox.name);
        yield return listboxManager.SaveListboxCRT(activeListbox);
        RemoveDBProgress();
        yield return null;
    }

    /// <summary>
    /// Sources are taken in priority order. The database manager's current list comes first, if it
    /// is non-empty. Otherwise the active listbox's words are used, and then the database's full
    /// word list, which FindWordsCRT builds first when it is empty. With neither a listbox nor a
    /// database, the list ends up empty.
    /// </summary>
    public IEnumerator UpdateActiveWordListCRT(bool refresh = true)
    {
        activeWordList = dbManager.ActiveWordList();
        if (activeWordList == null || activeWordList.Count <= 0) {
            activeWordList = new List<Word>();
            if (activeListbox != null) {
                activeWordList.AddRange(activeListbox.words);
            }
            else if (activeDatabase != null) {
                if (activeDatabase.fullWordList == null || activeDatabase.fullWordList.Count <= 0) {
                    yield return FindWordsCRT(activeDatabase);
                }
                activeWordList.AddRange(activeDatabase.fullWordList);
            }
        }


        // The pool is created on the first call. With refresh set it is refilled from
        // activeWordList. Without refresh it is only refilled once it is used up. For example, if
        // a 30-question quiz has drawn 30 words from 100, the next call without refresh leaves 70
        // to draw from.
        if (quizzingWordList == null) {
            quizzingWordList = new List<Word>();
            quizzingWordList.AddRange(activeWordList);
        }
        else if (refresh) {
            quizzingWordList.Clear();
            quizzingWordList.AddRange(activeWordList);
        }
        else {
            if (quizzingWordList.Count <= 0) {
                quizzingWordList.AddRange(activeWordList);
            }
        }
        yield return null;
    }

    public void QuickQuiz()
    {
        GenerateQuiz(null);
    }

    /// <summary>
    /// refresh defaults to false, so repeated regeneration keeps drawing from what is left of the
    /// pool. A missing profile falls back to the quick-quiz settings.
    /// </summary>
    public void RegenerateQuiz(bool refresh = false)
    {
        if (activeQuizProfile == null) { activeQuizProfile = quizSettings.QuickQuiz(); }
        StartCoroutine(GenerateQuizCRT(refresh));
    }

    /// <summary>
    /// A null profile selects the quick-quiz profile. GenerateQuizCRT runs with its default refresh
    /// of true, so the pool is refilled.
    /// </summary>
    public void GenerateQuiz(QuizSettingsProfile prof)
    {
        if (prof == null) {
            activeQuizProfile = quizSettings.QuickQuiz();
        }
        else {
            activeQuizProfile = prof;
        }

        StartCoroutine(GenerateQuizCRT());
    }

    /// <summary>
    /// Replaces activeQuiz with a new empty quiz before the pool is updated, then draws words at
    /// random without putting them back.
    /// </summary>
    public IEnumerator GenerateQuizCRT(bool refresh = true)
    {
        string quizString = "Generating Quiz...";
        activeQuiz = new Quiz();

        int num = activeQuizProfile.numQuestions;
        UpdateProgressDialog("0 / " + num.ToString(), 0, quizString);
        int count = 0;
        int index;
        Word currentWord;
        Alphagram toAdd;
        int steps = 10;

        yield return UpdateActiveWordListCRT(refresh);

        // count is the number of questions, not the number of draws. A word whose alphagram is
        // already in the quiz uses up a draw without raising count, so the loop can run more times
        // than num.
        while (count < num) {
            if (quizzingWordList.Count > 0) {
                index = UnityEngine.Random.Range(0, quizzingWordList.Count);
                currentWord = quizzingWordList[index];
                quizzingWordList.RemoveAt(index);
                toAdd = currentWord.linkedAlphagram;

                // A word whose alphagram is already asked adds no question.
                activeQuiz.AddQuestion(toAdd);
                count = activeQuiz.questions.Count;

                // Progress refreshes, and a frame passes, each time the question count reaches a
                // multiple of 10. Inside the loop count is below num, so num is above zero for the
                // division.
                if (count % steps == 0) {
                    UpdateProgressDialog(count.ToString() + " / " + num.ToString(), 1f * count / num, quizString);
                    yield return null;
                }
            }
            else {
                activeQuiz.numQuestions = activeQuiz.questions.Count;
                num = activeQuiz.numQuestions;
                break;
            }
        }

        UpdateProgressDialog(count.ToString() + " / " + num.ToString(), .99f, quizString);
        // The dialog holds at 99% for half a second before the quizzer opens focused and closes
        // every other app.
        yield return halfSecondWait;

        OpenApp(quizzer);
        quizzer.RunQuiz(activeQuiz, activeQuizProfile);
        yield return null;
    }

    /// <summary>
    /// Fills searchResults with the words that match any filter group. Each group's validLengths is
    /// first narrowed so that word lists of impossible lengths are skipped. Then one per-list
    /// coroutine is started for every word list, and the method waits until searchRunning falls to
    /// zero. searchResults is cleared first.
    /// </summary>
    public IEnumerator FindWordsCRT(WordDB db, 
        List<Word> searchResults, List<SearchFilterGroup> groups)
    {
        searchResults.Clear();
        // Without groups, a database whose full list is already built is copied whole, and the
        // method waits two frames.
        if (groups == null && db.fullWordList.Count > 0) {
            searchResults.AddRange(db.fullWordList);
            yield return null;
            yield return null;
            yield break;
        }


        int i;

        // The counter is reset here, so it is shared by every search started through this class.
        searchRunning = 0;
        if (groups != null) {
            for (i = 0; i < groups.Count; i++) {
                SearchFilterGroup group = groups[i];
                // The group starts from every length the database holds. Each filter below can
                // only remove lengths, or, for Anagram and Length Equal, replace them with one
                // value.
                group.validLengths.AddRange(db.lengths);
                int g, lengthGroup;

                for (int f = 0; f < group.filters.Count; f++) {
                    SearchFilter currentFilter = group.filters[f];
                    switch (currentFilter.command) {
                        // A non-negated anagram fixes the length to the input's length. For
                        // example, "AERST" leaves only 5, and wildcard characters count toward
                        // that length.
                        case SearchFilterCommand.Anagram:
                            if (!currentFilter.not) {
                                group.validLengths.Clear();
                                group.validLengths.Add(currentFilter.input.Length);
                            }
                            break;
                        // A word built from a subset of the input's letters can be no longer than
                        // the input. With a 7-letter input, lengths above 7 are removed.
                        case SearchFilterCommand.Subanagram:
                            lengthGroup = currentFilter.input.Length;
                            if (!currentFilter.not) {
                                for (g = 0; g < group.validLengths.Count; g++) {
                                    if (group.validLengths[g] > lengthGroup) {
                                        group.validLengths.RemoveAt(g);
                                        g--;
                                    }
                                }
                            }
                            break;
                        // PreparePatternMatch stores the pattern's minimum length on the filter.
                        // Lengths from 1 up to one below it are removed, so a minimum of 4 drops
                        // 1, 2 and 3.
                        case SearchFilterCommand.Pattern:
                            currentFilter.minLength = Utility.PreparePatternMatch(currentFilter);
                            if (!currentFilter.not) {
                                for (g = 1; g < currentFilter.minLength; g++) {
                                    lengthGroup = group.validLengths.IndexOf(g);
                                    if (lengthGroup >= 0) {
                                        group.validLengths.RemoveAt(lengthGroup);
                                    }
                                }
                            }
                            break;
                        // Each operator keeps the lengths that satisfy it and removes the rest,
                        // and "not" flips which side is removed. For example, LessEqual 5 keeps
                        // lengths up to 5, and with "not" it keeps lengths of 6 and above.
                        case SearchFilterCommand.Length:
                            lengthGroup = currentFilter.firstNumber;
                            switch (currentFilter.opcode) {
                                case SearchFilterOperator.LessEqual:
                                    for (g = 0; g < group.validLengths.Count; g++) {
                                        if (currentFilter.not) {
                                            if (group.validLengths[g] <= lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        else {
                                            if (group.validLengths[g] > lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                    }
                                    break;
                                case SearchFilterOperator.Less:
                                    for (g = 0; g < group.validLengths.Count; g++) {
                                        if (currentFilter.not) {
                                            if (group.validLengths[g] < lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        else {
                                            if (group.validLengths[g] >= lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                    }
                                    break;
                                case SearchFilterOperator.MoreEqual:
                                    for (g = 0; g < group.validLengths.Count; g++) {
                                        if (currentFilter.not) {
                                            if (group.validLengths[g] >= lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        else {
                                            if (group.validLengths[g] < lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                    }
                                    break;
                                case SearchFilterOperator.More:
                                    for (g = 0; g < group.validLengths.Count; g++) {
                                        if (currentFilter.not) {
                                            if (group.validLengths[g] > lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        else {
                                            if (group.validLengths[g] <= lengthGroup) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                    }
                                    break;
                                // A non-negated Equal sets the list to that single number, even
                                // when the database has no words of that length.
                                case SearchFilterOperator.Equal:
                                    if (!currentFilter.not) {
                                        group.validLengths.Clear();
                                        group.validLengths.Add(currentFilter.firstNumber);
                                    }
                                    else {
                                        group.validLengths.Remove(currentFilter.firstNumber);
                                    }
                                    break;
                                // Both ends of the range are inclusive. A negated range removes
                                // the lengths inside it.
                                case SearchFilterOperator.Range:
                                    for (g = 0; g < group.validLengths.Count; g++) {
                                        if (currentFilter.not) {
                                            if (group.validLengths[g] >= currentFilter.firstNumber &&
                                                group.validLengths[g] <= currentFilter.secondNumber) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        else {
                                            if (group.validLengths[g] < currentFilter.firstNumber ||
                                                group.validLengths[g] > currentFilter.secondNumber) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                    }
                                    break;
                            }
                            break;
                        // A word cannot contain an input that is longer than itself, so shorter
                        // lengths are removed.
                        case SearchFilterCommand.Contains:
                            lengthGroup = currentFilter.input.Length;
                            if (!currentFilter.not) {
                                for (g = 0; g < group.validLengths.Count; g++) {
                                    if (group.validLengths[g] < lengthGroup) {
                                        group.validLengths.RemoveAt(g);
                                        g--;
                                    }
                                }
                            }
                            break;
                        // A word with n letters of a class must be at least n long. Equal and
                        // Range therefore use firstNumber only as a lower bound, and More needs a
                        // strictly greater length. Negated letter-count filters remove nothing.
                        case SearchFilterCommand.Vowels:
                        case SearchFilterCommand.Consonants:
                        case SearchFilterCommand.LightConsonants:
                        case SearchFilterCommand.HeavyConsonants:
                            if (!currentFilter.not) {
                                switch (currentFilter.opcode) {
                                    case SearchFilterOperator.MoreEqual:
                                        for (g = 0; g < group.validLengths.Count; g++) {
                                            if (group.validLengths[g] < currentFilter.firstNumber) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        break;
                                    case SearchFilterOperator.More:
                                        for (g = 0; g < group.validLengths.Count; g++) {
                                            if (group.validLengths[g] <= currentFilter.firstNumber) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        break;
                                    case SearchFilterOperator.Equal:
                                        for (g = 0; g < group.validLengths.Count; g++) {
                                            if (group.validLengths[g] < currentFilter.firstNumber) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        break;
                                    case SearchFilterOperator.Range:
                                        for (g = 0; g < group.validLengths.Count; g++) {
                                            if (group.validLengths[g] < currentFilter.firstNumber) {
                                                group.validLengths.RemoveAt(g);
                                                g--;
                                            }
                                        }
                                        break;
                                }
                            }
                            break;
                    }

                    // Pruning of this group stops once at most one length is left. The remaining
                    // filters are still tested word by word in the matching pass. A group left
                    // with no lengths is dropped for every list.
                    if (group.validLengths.Count <= 1) { break; }
                }
            }
        }

        List<Wordlist> testGroup;
        // The counter is raised by the number of lists before they start. Each per-list coroutine
        // does its matching before its first yield, so the matching runs inside the StartCoroutine
        // call. Yielding once per outer list spreads that work across frames.
        for (i = 0; i < db.lists.Count; i++) {
            testGroup = db.lists[i].lists;
            searchRunning += testGroup.Count;
            for (int j = 0; j < testGroup.Count; j++) {
                StartCoroutine(FindWordsCRT(
                    testGroup[j].words, searchResults, 
                    groups, testGroup[j].length));
            }
            yield return null;
        }

        while (searchRunning > 0) {
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Groups are joined by OR and the filters within a group by AND. A word is added once, for the
    /// first group it fully passes. With no groups, the whole list is appended.
    /// </summary>
    public IEnumerator FindWordsCRT(List<Word> searchList, 
        List<Word> resultsList, List<SearchFilterGroup> groups, 
        int length = -1)
    {
        if (groups == null || groups.Count <= 0) {
            resultsList.AddRange(searchList);
        }
        else {
            List<SearchFilterGroup> subGroups = new List<SearchFilterGroup>();
            subGroups.AddRange(groups);

            // When a length is given, only the groups whose pruned validLengths include it are
            // tested. The copy keeps this removal from changing the caller's list.
            if (length > 0) {
                for (int i = 0; i < subGroups.Count; i++) {
                    if (!subGroups[i].validLengths.Contains(length)) {
                        subGroups.RemoveAt(i);
                        i--;
                    }
                }
            }

            SearchFilterGroup testGroup;
            SearchFilter testFilter;
            int testInt;
            bool testBool;
            Word currentWord;
            for (int w = 0; w < searchList.Count; w++) {
                currentWord = searchList[w];

                for (int o = 0; o < subGroups.Count; o++) {
                    testGroup = subGroups[o];
                    testBool = true;
                    for (int g = 0; g < testGroup.filters.Count; g++) {
                        testFilter = testGroup.filters[g];
                        // -1 marks that the command gives no number, so the comparison block below
                        // is skipped.
                        testInt = -1;

                        switch (testFilter.command) {
                            // With wildcards, the word must be as long as the input, wildcards
                            // included, and contain its other letters. Without them, the word's
                            // alphagram must equal the input exactly, so the input must already be
                            // in alphagram order.
                            case SearchFilterCommand.Anagram:
                                if (testFilter.wildcards > 0) {
                                    testBool = currentWord.word.Length == testFilter.input.Length && Utility.Contains(currentWord.word, testFilter.inputWithoutWildcards);
                                }
                                else {
                                    if (currentWord.alphagram != testFilter.input) {
                                        testBool = false;
                                    }
                                }  
                                break;
                            case SearchFilterCommand.Subanagram:
                                if (testFilter.wildcards > 0) {
                                    testBool = Utility.Contains(testFilter.inputWithoutWildcards, currentWord.word, testFilter.wildcards);
                                }
                                else {
                                    testBool = Utility.Contains(testFilter.input, currentWord.word);
                                }
                                break;
                            case SearchFilterCommand.Pattern:
                                testBool = Utility.PatternMatch(testFilter, currentWord.word);
                                break;
                            case SearchFilterCommand.Contains:
                                testBool = Utility.Contains(currentWord.word, testFilter.input);
                                break;
                            case SearchFilterCommand.Length:
                                testInt = currentWord.word.Length;
                                break;
                            case SearchFilterCommand.Value:
                                // The word's value is computed on first use and stored on the
                                // word, so later searches reuse it.
                                if (currentWord.value <= 0) {

                                    currentWord.value = Utility.EnglishScrabbleWordValue(currentWord);
                                }
                                testInt = currentWord.value;
                                break;
                            case SearchFilterCommand.NumAnagrams:
                                testInt = currentWord.linkedAlphagram.number;
                                break;
                            case SearchFilterCommand.Vowels:
                                testInt = Utility.NumberOfVowels(currentWord.word);
                                break;
                            case SearchFilterCommand.Consonants:
                                testInt = Utility.NumberOfConsonants(currentWord.word);
                                break;
                            case SearchFilterCommand.LightConsonants:
                                testInt = Utility.NumberOfLightConsonants(currentWord.word);
                                break;
                            case SearchFilterCommand.HeavyConsonants:
                                testInt = Utility.NumberOfHeavyConsonants(currentWord.word);
                                break;
                            case SearchFilterCommand.Order:
                                testInt = currentWord.order;
                                break;
                            case SearchFilterCommand.FrontHook:
                                testBool = Utility.Contains(currentWord.front, testFilter.input);
                                break;
                            case SearchFilterCommand.BackHook:
                                testBool = Utility.Contains(currentWord.back, testFilter.input);
                                break;
                            case SearchFilterCommand.FrontInner:
                                // A non-empty input asks for words with removeFront set, and an
                                // empty input asks for words without it. BackInner does the same
                                // with removeBack.
                                if (testFilter.input.Length > 0 && currentWord.removeFront) {
                                    testBool = true;
                                }
                                else if (testFilter.input.Length <= 0 && !currentWord.removeFront) {
                                    testBool = true;
                                }
                                else {
                                    testBool = false;
                                }
                                break;
                            case SearchFilterCommand.BackInner:
                                if (testFilter.input.Length > 0 && currentWord.removeBack) {
                                    testBool = true;
                                }
                                else if (testFilter.input.Length <= 0 && !currentWord.removeBack) {
                                    testBool = true;
                                }
                                else {
                                    testBool = false;
                                }
                                break;
                            case SearchFilterCommand.Seen:
                                testInt = currentWord.quizzed;
                                break;
                            case SearchFilterCommand.Right:
                                testInt = currentWord.correct;
                                break;
                            case SearchFilterCommand.Wrong:
                                testInt = currentWord.wrong;
                                break;
                            case SearchFilterCommand.Score:
                                testInt = currentWord.score;
                                break;
                            case SearchFilterCommand.Rank:
                                testInt = currentWord.rank;
                                break;
                            case SearchFilterCommand.Last:
                                testBool = currentWord.lastString.Contains(testFilter.input, 
                                    System.StringComparison.OrdinalIgnoreCase);
                                break;
                            case SearchFilterCommand.Definition:
                                testBool = currentWord.definition.Contains(testFilter.input, 
                                    System.StringComparison.OrdinalIgnoreCase);
                                break;
                            case SearchFilterCommand.Tag:
                                testBool = currentWord.tags.Contains(testFilter.input, 
                                    System.StringComparison.OrdinalIgnoreCase);
                                break;
                        }
                        // A filter that expects a number fails when its command produced none.
                        if (testFilter.useNumber && testInt < 0) { testBool = false; }
                        // When a number was produced, the comparison alone decides, and any
                        // earlier true is ignored. For example, for Length Range 4 to 6, "CRANE"
                        // gives 5 and passes.
                        if (testInt >= 0) {
                            testBool = false;
                            switch (testFilter.opcode) {
                                case SearchFilterOperator.Equal:
                                    if (testInt == testFilter.firstNumber) {
                                        testBool = true;
                                    }
                                    break;
                                case SearchFilterOperator.Less:
                                    if (testInt < testFilter.firstNumber) {
                                        testBool = true;
                                    }
                                    break;
                                case SearchFilterOperator.LessEqual:
                                    if (testInt <= testFilter.firstNumber) {
                                        testBool = true;
                                    }
                                    break;
                                case SearchFilterOperator.More:
                                    if (testInt > testFilter.firstNumber) {
                                        testBool = true;
                                    }
                                    break;
                                case SearchFilterOperator.MoreEqual:
                                    if (testInt >= testFilter.firstNumber) {
                                        testBool = true;
                                    }
                                    break;
                                case SearchFilterOperator.Range:
                                    if (testInt >= testFilter.firstNumber && 
                                        testInt <= testFilter.secondNumber) {
                                        testBool = true;
                                    }
                                    break;
                            }
                        }

                        // Negation is applied after the comparison, so "not Length More 5" keeps
                        // words of 5 letters or fewer.
                        if (testFilter.not) {
                            testBool = !testBool;
                        }
                        // The first failing filter ends the group's test, and testBool carries
                        // that false to the group check below.
                        if (!testBool) { break; }
                    }

                    if (testBool) {
                        resultsList.Add(currentWord);
                        break;
                    }
                }
            }
        }

        // Decremented on every path, including the no-groups case, so the waiting driver can
        // finish.
        searchRunning--;
        yield return null;
    }

    public bool ListboxAddRedundancy(Listbox box)
    {
        return dbManager.ListboxAddRedundancy(box);
    }

    /// <summary>
    /// Builds db.fullWordList by appending every word list through the per-list coroutine with no
    /// filters. A list that is already populated returns after two frames without rebuilding.
    /// </summary>
    public IEnumerator FindWordsCRT(WordDB db)
    {
        if (db.fullWordList.Count > 0) {
            yield return null;
            yield return null;
            yield break;
        }

        searchRunning = 0;
        for (int i = 0; i < db.lists.Count; i++) {
            List<Wordlist> testGroup = db.lists[i].lists;
            searchRunning += testGroup.Count;

            for (int j = 0; j < testGroup.Count; j++) {
                StartCoroutine(FindWordsCRT(testGroup[j].words, db.fullWordList, 
                    null, testGroup[j].length));
            }
            yield return null;
        }

        while (searchRunning > 0) {
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Here the database is checked before the listbox, unlike the save and update routing. A null
    /// or empty string returns null.
    /// </summary>
    public Word CheckWord(string str)
    {
        if (activeDatabase != null) {
            if (str == null || str.Length <= 0) {
                return null;
            }

            return activeDatabase.FindWord(str);
        }
        else if (activeListbox != null) {
            if (str != null && str.Length > 0) {
                return activeListbox.FindWord(str);
            }
        }
        return null;
    }

    /// <summary>
    /// Every non-empty part must be found in the source. Null or empty parts are skipped, so an
    /// array with no non-empty parts returns true. With no database and no listbox the result is
    /// false.
    /// </summary>
    public bool CheckWord(string[] splits)
    {
        int i;
        if (activeDatabase != null) {

            for (i = 0; i < splits.Length; i++) {
                if (splits[i] != null && splits[i].Length > 0) {
                    if (activeDatabase.FindWord(splits[i]) == null) {
                        return false;
                    }
                }
            }

            return true;
        }
        else if (activeListbox != null) {
            for (i = 0; i < splits.Length; i++) {
                if (splits[i] != null && splits[i].Length > 0) {
                    if (activeListbox.FindWord(splits[i]) == null) {
                        return false;
                    }
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Both timers advance every frame. F11 saves a screenshot.
    /// </summary>
    private void Update()
    {
        playtime = playtime + Time.deltaTime;
        sessionTime = sessionTime + Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.F11)) {
            Screenshot();
        }
    }

    /// <summary>
    /// The screenshot always goes to the same file under persistentDataPath, so each capture
    /// replaces the one before.
    /// </summary>
    public void Screenshot()
    {
        ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/screenshot.png");
    }


    public void SummonPopup(string text)
    {
        progressDialog.SummonPopup(text);
    }

    /// <summary>
    /// The title defaults to the database-generation wording when a caller gives none.
    /// </summary>
    public void UpdateProgressDialog(string statusText, float perc, string title = "Generating Database...")
    {
        progressDialog.UpdateProgressDialog(statusText, perc, title);
    }

    public void RemoveDBProgress()
    {
        progressDialog.RemoveDBProgress();
    }

    public void DisplayWord(Word word, bool editAllowed)
    {
        wordViewer.DisplayWord(word, editAllowed);
    }

    /// <summary>
    /// Opens the listbox manager as an overlay without shutting other apps down, passing the
    /// optional word list to its startup.
    /// </summary>
    public void ManageListboxes(List<Word> wordList = null)
    {
        listboxManager.StartupCall(wordList);
        listboxManager.MoveToLayer(layerFocusedOverlay);
    }
}
