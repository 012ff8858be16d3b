/*
 * Edits a tile bag on screen. StartCall wires the buttons using the scene objects that
 * AssignObjects found by name. Every change to activeTilebag is followed by SyncTilebag, which
 * lays out one TileInfoBox per tile in a column-first grid. Each box is bound to the bag's live
 * TileInfo, so typing in a box changes the bag directly. Saving stores a copy of the bag in a
 * SaveFile through the SaveFileManager, loading replaces activeTilebag with a copy of the file's
 * bag, and a separate menu loads one of the sets named in DEFAULTS.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;


public class TilebagEditor : App
{
    /// <summary>
    /// Names offered in the default menu. A button's index into this array picks the name passed to
    /// Utility.GenerateTilebag.
    /// </summary>
    private static string[] DEFAULTS = new string[] { "English", "Japanese" };

    /// <summary>
    /// Boxes in the view, index-aligned with activeTilebag.tiles. Entries past the tile count stay
    /// in this list but are hidden.
    /// </summary>
    List<TileInfoBox> tiles;
    List<TileInfoBox> tilePool;

    Tilebag activeTilebag;
   
    GUIObject tileView;
    GUIObject tileInfoAddBox;

    /// <summary>
    /// The editable box on the add row. Its TileInfo is separate from the bag, and AddTileInfo
    /// copies it in.
    /// </summary>
    TileInfoBox tileAdditionInfo;

    GUIObject saveButton;
    GUIObject backButton;
    GUIObject addButton;
    GUIObject managerButton;
    GUIObject clearButton;
    GUIObject defaultButton;

    SaveFileManager saveFileManager;

    TMP_InputField filenameInput;

    Vector2 tileInfoBoxSize;
    int tileViewRows;

    GUIObject defaultMenu;
    GUIObject defaultButtonPrefab;
    GUIObject[] defaultButtons;
    Vector2 defaultButtonSize;

    GUIObject defaultSelected;

    string saveFolder;

    public override void StartCall( WordCrow wc )
    {
        base.StartCall( wc );

        saveFolder = Application.persistentDataPath + WordCrow.TILEBAGS_FOLDER;

        activeTilebag = new Tilebag( "" );

        tiles = new List<TileInfoBox>();
        tilePool = new List<TileInfoBox>();

        // All setup below depends on the objects AssignObjects found. Without a SaveFileManager,
        // no button is wired.
        if ( saveFileManager != null )
        {
            saveFileManager.StartCall( this, this.saveFolder );

            saveFileManager.appSavefileInput = filenameInput;

            // Finishing an edit of the filename pushes it to the manager's own inputs.
            filenameInput.onEndEdit.AddListener( ( string a ) => { saveFileManager.SyncInputs( true ); } );

            tileInfoBoxSize = tileInfoAddBox.rects[0].sizeDelta;
            // Rows per column, rounded up: a viewport 500 high with boxes 120 high gives
            // ceil(4.17) = 5 rows.
            tileViewRows = Mathf.CeilToInt( tileView.rects[0].rect.size.y / tileInfoBoxSize.y );

            // The add box is also the template for tile boxes. Its delete button is hidden here
            // and turned back on in each clone.
            tileInfoAddBox.buttons[0].gameObject.SetActive( false );

            tileAdditionInfo = new TileInfoBox( tileInfoAddBox );
            tileAdditionInfo.Sync( new TileInfo( "A", 1, 9 ) );

            addButton.buttons[0].onClick.AddListener( () => { AddTileInfo(); } );

            saveButton.buttons[0].onClick.AddListener( () => { ButtonClicked( SaveFileManager.SAVE ); } );
            managerButton.buttons[0].onClick.AddListener( () => { OpenManager( true ); } );
            backButton.buttons[0].onClick.AddListener( () => { ShutdownCall(); } );
            clearButton.buttons[0].onClick.AddListener( () => { ClearTilebag(); } );

            defaultButton.buttons[0].onClick.AddListener( () => { OpenDefaultMenu( true ); } );

            defaultMenu.Active( false );

            saveFileManager.Active( false );
        }
    }

    public void ClearTilebag()
    {
        if ( activeTilebag != null )
        {
            activeTilebag.Clear();
            SyncTilebag();
        }
    }

    public void AddTileInfo()
    {
        // A letter already in the bag is not added again. Either way the view is resynced,
        // which also resets boxes that were edited. The letter list is read afresh first, since
        // a box edit renames its tile only.
        activeTilebag.tileLetters = activeTilebag.tiles.ConvertAll( t => t.letters );
        if ( activeTilebag.tileLetters.IndexOf( tileAdditionInfo.letterInput.text ) < 0 )
        {
            activeTilebag.AddTileInfo( tileAdditionInfo );
        }

        SyncTilebag();
    }

    public void OpenManager( bool b )
    {
        saveFileManager.Active( b );
    }

    public void OpenDefaultMenu( bool b )
    {
        defaultMenu.Active( b );

        // The buttons are built only on the first opening; later openings just show the menu.
        if ( b && defaultButtons == null )
        {
            defaultButtons = new GUIObject[DEFAULTS.Length];
            int l = DEFAULTS.Length;
            GUIObject g;

            // Buttons per row: a panel 400 wide with buttons 150 wide fits 2, so button 2 starts
            // the second row at (0, button height).
            int n = Mathf.FloorToInt( defaultMenu.rects[1].rect.width / defaultButtonSize.x );

            for ( int a = 0; a < l; a++ )
            {
                g = GameObject.Instantiate( defaultButtonPrefab.gameObject, defaultMenu.rects[1] ).GetComponent<GUIObject>();
                defaultButtons[a] = g;

                g.Active( true );

                g.index = a;

                g.rects[0].anchoredPosition = new Vector2( (a % n) * defaultButtonSize.x, (a / n) * defaultButtonSize.y );

                // A per-iteration copy, so each listener reports its own button index rather than
                // the loop's final value.
                int ind = a;

                g.buttons[0].onClick.AddListener( () => { ButtonClicked( ind, "D" ); } );
                g.texts[0].SetText( DEFAULTS[a] );
            }
        }
    }

    public void SyncTilebag( Tilebag bag )
    {
        activeTilebag = bag;
        SyncTilebag();
    }

    /// <summary>
    /// Reuses boxes in order: slots already in tiles are rebound, extra ones come from the end of
    /// tilePool, and only then are new boxes cloned from the add box. Boxes beyond the tile count
    /// are hidden, not destroyed, so a longer bag later shows them again.
    /// </summary>
    public void SyncTilebag()
    {
        int length = activeTilebag.tiles.Count;
        TileInfo tinf;
        TileInfoBox tbox;
        GUIObject box;
        GameObject gObj;
        int poolLength;
        for ( int a = 0; a < length; a++ )
        {
            tinf = activeTilebag.tiles[a];

            if ( a < tiles.Count )
            {
                tbox = tiles[a];
                box = tbox.box;
                gObj = box.gameObject;
            }
            else
            {
                poolLength = tilePool.Count;
                if ( poolLength > 0 )
                {
                    tbox = tilePool[poolLength - 1];
                    box = tbox.box;
                    gObj = box.gameObject;
                    tilePool.RemoveAt( poolLength - 1 );
                }
                else
                {
                    box = Instantiate( tileInfoAddBox, tileView.rects[1] );
                    gObj = box.gameObject;
                    box.buttons[0].gameObject.SetActive( true );
                    tbox = new TileInfoBox( box );

                    // Captured so the delete listener keeps pointing at this box. DeleteBox reads
                    // the box's index at click time, and the loop refreshes that index on every
                    // sync.
                    TileInfoBox tbox2 = tbox;

                    tbox.deleteButton.onClick.AddListener( () => { this.DeleteBox( tbox2 ); } );

                    // Top-left anchors and pivot make anchoredPosition count from the content's
                    // top-left corner, which the layout below assumes.
                    box.rects[0].anchorMax = new Vector2( 0, 1 );
                    box.rects[0].anchorMin = new Vector2( 0, 1 );
                    box.rects[0].pivot = new Vector2( 0, 1 );
                }

                tiles.Add( tbox );
            }

            gObj.SetActive( true );

            // Column-first placement: with 5 rows, tile 7 goes to column 1, row 2, at (box width,
            // -2 × box height).
            box.rects[0].anchoredPosition = new Vector2( a/tileViewRows * tileInfoBoxSize.x, (a%tileViewRows) * -tileInfoBoxSize.y );

            // Binds the box to the bag's own TileInfo, so SyncTexts on this box edits the bag.
            tbox.Sync( tinf );

            // Kept current so DeleteBox removes the right entry after earlier deletions have
            // shifted the list.
            tbox.index = a;
        }

        for ( int a = length; a < tiles.Count; a++ )
        {
            tiles[a].box.Active( false );
        }

        // Height is capped at one full column and width counts whole columns. For example, 7 tiles
        // in 5 rows give 2 columns and a height of 5 boxes.
        float x, y;
        if ( length >= tileViewRows)
        {
            y = tileViewRows * tileInfoBoxSize.y;
        }
        else
        {
            y = length * tileInfoBoxSize.y;
        }

        x = Mathf.Ceil( 1f * length / tileViewRows ) * tileInfoBoxSize.x;

        tileView.rects[1].sizeDelta = new Vector2( x, y );
    }

    public override void ButtonClicked( string str )
    {
        SaveFile sf;
        switch ( str )
        {
            case SaveFileManager.LOAD:

                if ( filenameInput.text.Length > 0 )
                {
                    // Loads only when a file with that name exists.
                    sf = saveFileManager.GetSaveFile( filenameInput.text );

                    if ( sf != null )
                    {
                        saveFileManager.Load( sf );
                    }
                }
                break;

            case SaveFileManager.BACK:
                OpenManager( false );
                break;
            case SaveFileManager.SAVE:

                if ( filenameInput.text.Length > 0 )
                {
                    sf = saveFileManager.GetSaveFile( filenameInput.text );

                    // Stores a copy, so later edits in the editor do not change the saved data.
                    sf.data = new Tilebag( this.activeTilebag );
                    saveFileManager.Save( sf );
                }
                break;

            case SaveFileManager.DELETE:

                if ( filenameInput.text.Length > 0 )
                {
                    sf = saveFileManager.GetSaveFile( filenameInput.text );

                    if ( sf != null )
                    {
                        saveFileManager.Delete( sf );
                    }
                }
                break;
        }
    }

    public override void LoadSaveFile( SaveFile file, string[] lines )
    {
        // A file read for the first time has no data object yet.
        if ( file.data == null )
        {
            file.data = new Tilebag();
        }

        file.data.LoadStrings( lines );
        // Works on a copy, so the file's data stays as loaded until the next save.
        activeTilebag = new Tilebag( (Tilebag)file.data );

        SyncTilebag();
    }

    public void DeleteBox( TileInfoBox box )
    {
        // Both lists are cut at the same index to keep them parallel.
        activeTilebag.tiles.RemoveAt( box.index );
        activeTilebag.tileLetters.RemoveAt( box.index );
        SyncTilebag();
    }

    public void LoadDefault()
    {
        // Nothing happens until a default has been picked in the menu.
        if ( defaultSelected != null )
        {
            activeTilebag = Utility.GenerateTilebag( DEFAULTS[defaultSelected.index] );
            SyncTilebag();

            defaultMenu.Active( false );
        }
    }

    /// <summary>
    /// Handles default menu picks: the chosen button turns green and the previous one turns white.
    /// Picking the current one again changes nothing.
    /// </summary>
    public override void ButtonClicked( int ind, string code )
    {
        if ( code[0] == 'D' )
        {
            if ( defaultSelected != null )
            {
                if ( defaultSelected.index != ind )
                {
                    defaultSelected.images[0].color = Color.white;
                    defaultSelected = defaultButtons[ind];
                    defaultSelected.images[0].color = Color.green;
                }
            }
            else
            {
                defaultSelected = defaultButtons[ind];
                defaultSelected.images[0].color = Color.green;
            }
        }
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for ( int a = 0; a < objects.Count; a++ )
        {
            g = objects[a];

            // Objects are matched by their GameObject name, and unknown names are skipped.
            switch ( g.name )
            {
                case "TileAddBox":
                    tileInfoAddBox = g;
                    break;

                case "TileView":
                    tileView = g;
                    break;

                case "Add":
                    addButton = g;
                    break;

                case "Manager":
                    managerButton = g;
                    break;

                case "Save":
                    saveButton = g;
                    break;

                case "Back":
                    backButton = g;
                    break;

                case "Clear":
                    clearButton = g;
                    break;

                case "Default":
                    defaultButton = g;
                    break;

                case "FilenameInput":
                    filenameInput = g.GetComponent<TMP_InputField>();
                    break;

                case "SaveFileManager":
                // Either name is accepted for the manager.
                case "SaveFileManagerV":
                    saveFileManager = g.GetComponent<SaveFileManager>();
                    break;

                case "DefaultMenu":
                    defaultMenu = g;

                    // The menu's first button closes it; the second loads the selected default.
                    defaultMenu.buttons[0].onClick.AddListener( () => { OpenDefaultMenu( false ); } );
                    defaultMenu.buttons[1].onClick.AddListener( () => { LoadDefault(); } );
                    break;

                case "DefaultPrefab":
                    defaultButtonPrefab = g;
                    // The size is read before the template is hidden, and it sets the grid spacing
                    // in OpenDefaultMenu.
                    defaultButtonSize = defaultButtonPrefab.rects[0].sizeDelta;
                    defaultButtonPrefab.Active( false );
                    break;
            }
        }
    }
}
