/*
 * Runs an editor for a grid puzzle whose squares each hold five text slots (four corners and a
 * center) plus a background and a text color. A CrosswordPuzzle model holds the data, and a
 * parallel two-dimensional array of instantiated square views mirrors it. SyncCrossword rebuilds
 * the views from the model, while edits flow back from the shared editing box through
 * SquareInputEdited and ColorChanged. StartCall relies on the fields AssignObjects fills in; it
 * wires the buttons and builds a 15 by 15 grid only when a save file manager was found. Clicking a
 * square moves the selection and a direction arrow, Advance steps along that arrow with
 * wraparound, and TakeScreenshotCRT renders each square in turn into one PNG.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.IO;
using SimpleFileBrowser;
using TMPro;

public class Crossword : App
{
    /// <summary>
    /// Arrow directions; the value times 90 gives the arrow's z rotation in degrees, so SOUTH
    /// points at 270.
    /// </summary>
    public const int EAST = 0;
    public const int NORTH = 1;
    public const int WEST = 2;
    public const int SOUTH = 3;

    /// <summary>
    /// Indexes of the five text slots in each square, filled by the child names matched in
    /// RearrangeTexts; NUMINPUTS is the slot count.
    /// </summary>
    public const int SOUTHWEST = 0;
    public const int SOUTHEAST = 1;
    public const int NORTHWEST = 2;
    public const int NORTHEAST = 3;
    public const int CENTER = 4;
    public const int NUMINPUTS = 5;

    /// <summary>
    /// Side length in pixels of each square in the screenshot; a 15 by 15 grid at 64 gives a 960 by
    /// 960 PNG.
    /// </summary>
    public int RESOLUTION = 64;
    /// <summary>
    /// The data model being edited; the square views only mirror it, and saving and screenshots
    /// read from it.
    /// </summary>
    CrosswordPuzzle activeCrossword;

    GUIObject crosswordView;
    RectTransform crosswordContent;
    GUIObject squareEditingBox;
    GUIObject arrowParent;
    GUIObject squareSelected;

    GUIObject gridSizeBox;

    GUIObject colorBox;

    GUIObject saveButton, backButton, managerButton, recolorButton, colorMinusButton, clearButton, resizeButton, colorButton, advanceButton, screenshotButton, hideButton, sameButton;

    SaveFileManager saveFileManager;
    TMP_InputField filenameInput;
    TMP_InputField sizeColInput, sizeRowInput;
    ColorPicker colorPicker;

    List<Color> savedColors;
    /// <summary>
    /// Read by SyncCrossword for new squares and by the screenshot, as well as flipped by
    /// ToggleLetters.
    /// </summary>
    bool lettersVisible;
    /// <summary>
    /// Set while the Same button is armed: the next palette click recolors every square matching
    /// the selected one.
    /// </summary>
    bool recoloring;

    /// <summary>
    /// Pool of palette buttons; it can be longer than savedColors, with the extra buttons hidden
    /// for reuse.
    /// </summary>
    List<GUIObject> colorButtons;

    GUIObject crosswordSquarePrefab;
    GUIObject colorButtonPrefab;
    /// <summary>
    /// Size of crosswordSquares, kept apart from the model's size because SyncCrossword needs the
    /// old size after the model has changed.
    /// </summary>
    int cwCols, cwRows;

    /// <summary>
    /// Square views indexed [column, row], the same indexing as activeCrossword.squares.
    /// </summary>
    GUIObject[,] crosswordSquares;
    Vector2 squareSize;
    Vector2 colorButtonSize;

    /// <summary>
    /// Direction Advance moves in; clicking the selected square again switches it between EAST and
    /// SOUTH.
    /// </summary>
    int currentArrowDirection;

    /// <summary>
    /// Square used only for screenshots: each model square is copied into it, rendered into
    /// renderTex and read back through readingTex.
    /// </summary>
    GUIObject renderSquare;
    RenderTexture renderTex;
    Texture2D readingTex;

    TMP_InputField[] squareEditingInputs;
    string saveFolder;

    /// <summary>
    /// Created once and reused for every square's wait in the screenshot loop.
    /// </summary>
    WaitForEndOfFrame frameEnd;
    /// <summary>
    /// Pointer event replayed on the center input in SquareClicked to activate it.
    /// </summary>
    PointerEventData eventData;

    public override void StartCall(WordCrow wc)
    {
        base.StartCall(wc);

        saveFolder = Application.persistentDataPath + WordCrow.CROSSWORDS_FOLDER;
        renderSquare = wordCrow.renderCrossword;
        renderTex = wordCrow.renderTex;
        // readingTex matches renderTex's size so ReadPixels can copy the whole render at once.
        readingTex = new Texture2D(renderTex.width, renderTex.height, TextureFormat.ARGB32, true);
        // The render square's texts must be in slot order before SyncSquare writes into them by
        // index.
        RearrangeTexts(renderSquare);

        frameEnd = new WaitForEndOfFrame();
        eventData = new PointerEventData(EventSystem.current);
        savedColors = new List<Color>();
        colorButtons = new List<GUIObject>();
        lettersVisible = true;

        // Everything below needs the objects AssignObjects found; without a save file manager no
        // button is wired and no grid is built.
        if (saveFileManager != null)
        {
            saveFileManager.StartCall(this, saveFolder);
            saveFileManager.appSavefileInput = filenameInput;
            filenameInput.onEndEdit.AddListener(delegate { saveFileManager.SyncInputs(true); });

            managerButton.buttons[0].onClick.AddListener(delegate { OpenManager(true); });
            resizeButton.buttons[0].onClick.AddListener(delegate { ResizeGrid(); });
            colorButton.buttons[0].onClick.AddListener(delegate { AddColor(); });
            sameButton.buttons[0].onClick.AddListener(delegate { RecolorSameToggle(); });
            advanceButton.buttons[0].onClick.AddListener(delegate { Advance(); });
            screenshotButton.buttons[0].onClick.AddListener(delegate { TakeScreenshot(); });
            backButton.buttons[0].onClick.AddListener(delegate { wordCrow.ReturnToNest(); });
            clearButton.buttons[0].onClick.AddListener(delegate { ClearCrossword(); });
            colorMinusButton.buttons[0].onClick.AddListener(delegate { RemoveColor(); });
            saveButton.buttons[0].onClick.AddListener(delegate { ButtonClicked(SaveFileManager.SAVE); });
            recolorButton.buttons[0].onClick.AddListener(delegate { RecolorAll(); });
            hideButton.buttons[0].onClick.AddListener(delegate { ToggleLetters(); });

            arrowParent.rects[0].sizeDelta = squareSize;
            arrowParent.Active(false);
            saveFileManager.gameObject.SetActive(false);

            // A zero old size makes SyncCrossword create every square fresh instead of reading the
            // still-null crosswordSquares array.
            cwCols = 0;
            cwRows = 0;

            activeCrossword = new CrosswordPuzzle(15, 15);
            SyncSizeInputs();
            SyncCrossword();

            // Seeds the palette with gray and white, leaving the picker on white.
            colorPicker.SetColor(Color.gray);
            AddColor();
            colorPicker.SetColor(Color.white);
            AddColor();
        }
    }

    public void SyncSizeInputs()
    {
        sizeColInput.text = activeCrossword.columns.ToString();
        sizeRowInput.text = activeCrossword.rows.ToString();
    }

    /// <summary>
    /// Reuses existing square objects where the old and new grids overlap and creates the rest.
    /// Squares outside the new size are destroyed.
    /// </summary>
    public void SyncCrossword()
    {
        // Example: going from 15 by 15 to 10 by 20 keeps columns 0 to 9 in rows 0 to 14, destroys
        // columns 10 to 14, and creates rows 15 to 19 for the kept columns.
        GUIObject[,] newCrosswordObjects = new GUIObject[activeCrossword.columns, activeCrossword.rows];
        for(int i = 0; i < cwCols; i++)
        {
            for(int j = 0; j < cwRows; j++)
            {
                crosswordSquares[i, j].Active(false);
                if (i >= activeCrossword.columns || j >= activeCrossword.rows) Destroy(crosswordSquares[i, j].gameObject);
            }
        }
        for (int i = 0; i < activeCrossword.columns; i++)
        {
            for (int j = 0; j < activeCrossword.rows; j++)
            {
                GUIObject squareObj;
                GameObject squareGO;
                if (i < cwCols && j < cwRows)
                {
                    squareObj = crosswordSquares[i, j];
                    squareGO = squareObj.gameObject;
                }
                else
                {
                    squareGO = Instantiate(crosswordSquarePrefab.gameObject, crosswordContent);
                    squareObj = squareGO.GetComponent<GUIObject>();

                    // Copies of the loop indexes, since a delegate capturing i and j would see
                    // their final values; reused squares keep this listener, which stays correct
                    // because a square is only reused at its own position.
                    int y = j;
                    int x = i;
                    squareObj.buttons[0].onClick.AddListener(delegate { SquareClicked(x, y); });
                }

                squareObj.x = i;
                squareObj.y = j;
                squareObj.texts[CENTER].gameObject.SetActive(lettersVisible);
                newCrosswordObjects[i, j] = squareObj;
                squareGO.SetActive(true);

                // Column i, row j sits at i and j times the square size, so rows rise upward as j
                // grows.
                squareObj.rects[0].anchoredPosition = new Vector2(squareSize.x * i, squareSize.y * j);
                SyncSquare(activeCrossword.squares[i, j], squareObj);
            }
        }

        cwCols = activeCrossword.columns;
        cwRows = activeCrossword.rows;
        crosswordSquares = newCrosswordObjects;

        // The content is sized to the whole grid and scrolled back to its origin.
        crosswordContent.sizeDelta = new Vector2(activeCrossword.columns * squareSize.x, activeCrossword.rows * squareSize.y);
        crosswordContent.anchoredPosition = Vector2.zero;

        // Clears the selection after every rebuild, which also moves the arrow off any square that
        // was just destroyed.
        SquareClicked(-1, -1);
    }

    public void SquareClicked(int x, int y)
    {
        // Negative coordinates mean deselect; the arrow goes back under the view so it no longer
        // hangs under a square.
        if (x < 0 || y < 0)
        {
            squareSelected = null;
            arrowParent.rects[0].SetParent(crosswordView.rects[0]);
            arrowParent.Active(false);
            SyncSquare();
            return;
        }
        // A repeat click on the selected square flips the arrow between EAST (0 degrees) and SOUTH
        // (270 degrees) instead of reselecting.
        if (squareSelected != null && squareSelected.x == x && squareSelected.y == y)
        {
            if (currentArrowDirection == EAST) currentArrowDirection = SOUTH;
            else currentArrowDirection = EAST;
            arrowParent.rects[1].localRotation = Quaternion.Euler(0, 0, 90 * currentArrowDirection);
        }
        else
        {
            // The editing inputs and picker are filled from the new square before the arrow is
            // attached to it at zero offset.
            squareSelected = crosswordSquares[x, y];
            SyncSquare();
            arrowParent.Active(true);
            arrowParent.rects[0].SetParent(squareSelected.rects[0]);
            arrowParent.rects[0].anchoredPosition = Vector2.zero;
        }
        // In both cases focus goes to the center input and a simulated click activates it, so
        // typing goes straight into the selected square.
        EventSystem.current.SetSelectedGameObject(squareEditingInputs[CENTER].gameObject, null);
        squareEditingInputs[CENTER].OnPointerClick(eventData);
    }

    public void ToggleLetters()
    {
        // Only the center text is hidden; the four corner texts stay visible.
        lettersVisible = !lettersVisible;

        for(int i = 0; i < activeCrossword.columns; i++)
        {
            for(int j = 0; j < activeCrossword.rows; j++)
            {
                crosswordSquares[i, j].texts[CENTER].gameObject.SetActive(lettersVisible);
            }
        }
    }

    public void Advance()
    {
        if (squareSelected != null)
        {
            // NORTH adds to the row because rows rise with j; stepping off one edge wraps to the
            // opposite edge. Example: SOUTH from row 0 of 15 rows gives -1, which wraps to 14.
            int newX = squareSelected.x, newY = squareSelected.y;
            switch (currentArrowDirection)
            {
                case NORTH:
                    newY += 1;
                    break;
                case SOUTH:
                    newY -= 1;
                    break;
                case EAST:
                    newX += 1;
                    break;
                case WEST:
                    newX -= 1;
                    break;
            }
            if (newX < 0) newX = activeCrossword.columns - 1;
            else if (newX >= activeCrossword.columns) newX = 0;
            if (newY < 0) newY = activeCrossword.rows - 1;
            else if (newY >= activeCrossword.rows) newY = 0;
            // On a grid one square wide or high the wrap can land back on the same square, which
            // SquareClicked treats as a repeat click and turns the arrow.
            SquareClicked(newX, newY);
        }
    }

    public void ClearCrossword()
    {
        // Both the view and the model are reset; SyncSquare then refreshes the editing inputs from
        // the selected square, if any.
        for (int i = 0; i < activeCrossword.columns; i++)
        {
            for (int j = 0; j < activeCrossword.rows; j++)
            {
                crosswordSquares[i, j].ClearTexts(Color.black);
                crosswordSquares[i, j].images[0].color = Color.white;
                activeCrossword.squares[i, j].Clear(Color.white, Color.black);
            }
        }
        SyncSquare();
    }
        
    public void TakeScreenshot()
    {
        StartCoroutine(TakeScreenshotCRT());
    }

    public IEnumerator TakeScreenshotCRT()
    {
        // The render camera is switched on and given a frame before the first capture.
        wordCrow.renderCamera.SetActive(true);
        yield return null;

        int width = RESOLUTION * activeCrossword.columns;
        int height = RESOLUTION * activeCrossword.rows;
        Color[,] pixels = new Color[width, height];

        UpdateProgressDialog("", 0, "Rendering Crossword");
        // Hidden letters stay hidden in the image too.
        renderSquare.texts[CENTER].gameObject.SetActive(lettersVisible);
        for(int i = 0; i < activeCrossword.columns; i++)
        {
            for(int j = 0; j < activeCrossword.rows; j++)
            {
                CrosswordPuzzleSquare square = activeCrossword.squares[i, j];
                // The model square is copied into the render square, and its text color also tints
                // the square's second image.
                SyncSquare(square, renderSquare);
                Recolor(renderSquare, square.color, square.texColor);
                renderSquare.images[1].color = square.texColor;
                // Waiting for the end of the frame lets the camera render this square before
                // ReadPixels copies renderTex, which must be the active render texture during the
                // read.
                yield return frameEnd;
                RenderTexture.active = renderTex;
                readingTex.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0, true);
                readingTex.Apply();
                readingTex.GetPixels();
                // Example at 64: square (2, 3) fills x 128 to 191 and y 192 to 255; texture rows
                // count up from the bottom, matching the on-screen layout where rows rise with j.
                FillPixels(pixels, i * RESOLUTION, j * RESOLUTION, RESOLUTION, RESOLUTION, readingTex);
                yield return null;
                // Restores the active render texture before the next square.
                RenderTexture.active = null;
                yield return null;
            }
        }
        // Pixels are copied into a new texture and encoded as PNG; the texture is destroyed as
        // only the bytes are kept.
        Texture2D newTex = new Texture2D(width, height);
        for(int j = 0; j < height; j++)
        {
            for(int i = 0; i < width; i++)
            {
                newTex.SetPixel(i, j, pixels[i, j]);
            }
        }
        newTex.Apply();
        yield return null;

        byte[] bytes = newTex.EncodeToPNG();
        Destroy(newTex);
        yield return null;

        wordCrow.SetImageFilter();

        // The dialog picks a single file; if it is cancelled, the PNG is still written under a
        // fixed name in the persistent data folder.
        yield return FileBrowser.WaitForSaveDialog(FileBrowser.PickMode.Files, false, null, null, "Save", "Save");
        if (FileBrowser.Success)
        {
            // save image
            string path = FileBrowser.Result[0];
            yield return wordCrow.wordbank.ImageToFile(bytes, path);
        }
        else
        {
            File.WriteAllBytes(Application.persistentDataPath + "/testCrossword.png", bytes);
        }
        // The progress display and filter are reset after either outcome.
        RemoveDBProgress();
        wordCrow.SetTextFilter();
        yield return null;
    }

    /// <summary>
    /// Fills a rectangle of the array with one color; the rectangle must lie inside the array or an
    /// IndexOutOfRangeException is thrown.
    /// </summary>
    public void FillPixels(Color[,] pixels, int startX, int startY, int width, int height, Color col)
    {
        for(int j = startY; j < startY + height; j++)
        {
            for(int i = startX; i < startX + width; i++)
            {
                pixels[i, j] = col;
            }
        }
    }

    /// <summary>
    /// Copies the texture's bottom-left width by height block into the array at startX, startY,
    /// reading texture coordinates as offsets from the start.
    /// </summary>
    public void FillPixels(Color[,] pixels, int startX, int startY, int width, int height, Texture2D tex)
    {
        for(int j = startY; j < startY + height; j++)
        {
            for(int i = startX; i < startX + width; i++)
            {
                pixels[i, j] = tex.GetPixel(i - startX, j - startY);
            }
        }
    }

    public void RecolorSameToggle()
    {
        // The Same button shows at half alpha while armed.
        recoloring = !recoloring;
        if (recoloring)
        {
            sameButton.SetAlpha(0.5f);
        }
        else
        {
            sameButton.SetAlpha(1);
        }
    }

    /// <summary>
    /// Recolors each model square whose color equals fromC, then copies that model square's colors
    /// to its view; other squares keep their colors.
    /// </summary>
    public void RecolorSame(Color fromC, Color toC)
    {
        for(int i = 0; i < activeCrossword.columns; i++)
        {
            for(int j = 0; j < activeCrossword.rows; j++)
            {
                CrosswordPuzzleSquare cwPS = activeCrossword.squares[i, j];
                GUIObject cwSquare = crosswordSquares[i, j];
                if(cwPS.color == fromC)
                {
                    cwPS.SetColor(toC);
                    Recolor(cwPS, cwSquare);
                }
            }
        }
    }

    /// <summary>
    /// Squares the model reports as empty get the picker's background and text colors; non-empty
    /// squares are left alone.
    /// </summary>
    public void RecolorAll()
    {
        for (int i = 0; i < activeCrossword.columns; i++)
        {
            for (int j = 0; j < activeCrossword.rows; j++)
            {
                CrosswordPuzzleSquare cwPS = activeCrossword.squares[i, j];
                GUIObject cwSquare = crosswordSquares[i, j];
                if (cwPS.Empty())
                {
                    cwPS.color = colorPicker.GetColor();
                    cwPS.texColor = colorPicker.GetTextColor();
                    Recolor(cwSquare, cwPS.color, cwPS.texColor);
                }
            }
        }
    }

    /// <summary>
    /// Each overload sets the background image and all five text slots, so the texts must already
    /// be arranged into NUMINPUTS slots.
    /// </summary>
    public void Recolor(GUIObject box, Color col, Color texCol)
    {
        box.images[0].color = col;
        for(int t = 0; t < NUMINPUTS; t++)
        {
            box.texts[t].color = texCol;
        }
    }

    public void Recolor(GUIObject fromBox, GUIObject toBox)
    {
        toBox.images[0].color = fromBox.images[0].color;
        for (int t = 0; t < NUMINPUTS; t++)
        {
            toBox.texts[t].color = fromBox.texts[t].color;
        }
    }

    public void Recolor(CrosswordPuzzleSquare fromBox, GUIObject toBox)
    {
        toBox.images[0].color = fromBox.color;
        for (int t = 0; t < NUMINPUTS; t++)
        {
            toBox.texts[t].color = fromBox.texColor;
        }
    }

    /// <summary>
    /// The palette acts as a set keyed by the picker's current color: removing an absent color or
    /// adding a present one changes nothing but still refreshes the buttons.
    /// </summary>
    public void RemoveColor()
    {
        Color col = colorPicker.GetColor();
        if (savedColors.Contains(col))
        {
            savedColors.Remove(col);
        }

        SyncColors();
    }

    public void AddColor()
    {
        Color col = colorPicker.GetColor();
        if (!savedColors.Contains(col))
        {
            savedColors.Add(col);
        }

        SyncColors();
    }

    public void SyncColors()
    {
        // Buttons are pooled: existing ones are reused by index and only the shortfall is
        // instantiated.
        for (int i = 0; i < savedColors.Count; i++)
        {
            GUIObject cb;
            GameObject cbGO;
            if (i < colorButtons.Count)
            {
                cb = colorButtons[i];
                cbGO = cb.gameObject;
            }
            else
            {
                cbGO = Instantiate(colorButtonPrefab.gameObject, colorBox.rects[1]);
                cb = cbGO.GetComponent<GUIObject>();
                // The listener holds the index, not the color, so after a removal button i selects
                // whatever color now sits at i.
                int ind = i;

                cb.buttons[0].onClick.AddListener(delegate { SelectColor(ind); });

                colorButtons.Add(cb);
            }
            cbGO.SetActive(true);
            // Laid out left to right; with three colors and 40-wide buttons they sit at 0, 40 and
            // 80 and the strip is 120 wide.
            cb.rects[0].anchoredPosition = new Vector2(colorButtonSize.x * i, 0);
            cb.images[0].color = savedColors[i];
        }
        // Surplus buttons are hidden, not destroyed, for later reuse.
        for (int i = savedColors.Count; i < colorButtons.Count; i++)
        {
            colorButtons[i].Active(false);
        }

        Vector2 newSize = colorBox.rects[1].sizeDelta;
        newSize.x = colorButtonSize.x * savedColors.Count;
        colorBox.rects[1].sizeDelta = newSize;
    }

    public void SelectColor(int ind)
    {
        // With Same armed and a square selected, every square sharing the selected square's shown
        // background color takes the chosen palette color and the mode disarms; otherwise the
        // click just loads the color into the picker.
        if (recoloring && squareSelected != null)
        {
            Color squareColor = squareSelected.images[0].color;
            colorPicker.SetColor(savedColors[ind]);
            RecolorSame(squareColor, savedColors[ind]);
            recoloring = false;
            sameButton.SetAlpha(1);
        }
        else
        {
            colorPicker.SetColor(savedColors[ind]);
        }
    }

    public override void ColorChanged(ColorPicker picker, Color col, Color texCol)
    {
        // Keeps the editing box, input placeholders included, in the picker's colors, and writes
        // the same colors straight into the selected square's view and model fields.
        squareEditingBox.images[0].color = col;
        for(int i = 0; i < NUMINPUTS; i++)
        {
            squareEditingBox.texts[i].color = texCol;
            squareEditingInputs[i].placeholder.color = texCol;
        }

        if(squareSelected != null)
        {
            Recolor(squareSelected, col, texCol);
            CrosswordPuzzleSquare ps = activeCrossword.squares[squareSelected.x, squareSelected.y];
            ps.color = col;
            ps.texColor = texCol;
        }
    }

    public void SyncSquare() {

        // With nothing selected the five inputs are hidden and emptied.
        if(squareSelected == null)
        {
            for (int i = 0; i < NUMINPUTS; i++)
            {
                squareEditingInputs[i].gameObject.SetActive(false);
                squareEditingInputs[i].text = "";
            }
            return;
        }

        // Otherwise they show the selected square's texts and the picker takes its background
        // color.
        for(int i = 0; i < NUMINPUTS; i++)
        {
            squareEditingInputs[i].gameObject.SetActive(true);
            squareEditingInputs[i].text = squareSelected.texts[i].text;
        }
        colorPicker.SetColor(squareSelected.images[0].color);
    }

    public void SyncSquare(CrosswordPuzzleSquare fromSquare, GUIObject toSquare)
    {
        // A null model square blanks the texts but leaves the colors as they were.
        if(fromSquare == null)
        {
            for (int i = 0; i < NUMINPUTS; i++)
            {
                toSquare.texts[i].SetText("");
            }
            return;
        }

        for (int i = 0; i < NUMINPUTS; i++)
        {
            toSquare.texts[i].SetText(fromSquare.texts[i]);
        }
        Recolor(toSquare, fromSquare.color, fromSquare.texColor);
    }

    /// <summary>
    /// Copies texts and colors from one view to another.
    /// </summary>
    public void SyncSquare(GUIObject fromSquare, GUIObject toSquare)
    {
        for (int i = 0; i < NUMINPUTS; i++)
        {
            toSquare.texts[i].SetText(fromSquare.texts[i].text);
        }
        Recolor(toSquare, fromSquare);
    }

    /// <summary>
    /// Writes a view back into a model square; a null target is ignored.
    /// </summary>
    public void SyncSquare(GUIObject fromSquare, CrosswordPuzzleSquare toSquare)
    {
        if (toSquare == null) return;
        for (int i = 0; i < NUMINPUTS; i++)
        {
            toSquare.texts[i] = fromSquare.texts[i].text;
        }
        toSquare.SetColor(fromSquare.images[0].color);
    }

    /// <summary>
    /// Runs when any editing input ends an edit: the editing box is copied into both the selected
    /// square's view and its model square, keeping them in step.
    /// </summary>
    public void SquareInputEdited()
    {
        if(squareSelected != null)
        {
            SyncSquare(squareEditingBox, squareSelected);
            SyncSquare(squareEditingBox, activeCrossword.squares[squareSelected.x, squareSelected.y]);
        }
    }

    public void OpenManager(bool b)
    {
        saveFileManager.Active(b);
    }

    public override void ButtonClicked(string str)
    {
        // Each action needs a non-empty file name; load and delete also skip a name for which
        // GetSaveFile returns null.
        if(str == SaveFileManager.LOAD)
        {
            if (filenameInput.text.Length > 0)
            {
                SaveFile sf = saveFileManager.GetSaveFile(filenameInput.text);
                if (sf != null)
                {
                    saveFileManager.Load(sf);
                }
            }
        }
        else if(str == SaveFileManager.BACK)
        {
            OpenManager(false);
        }
        else if(str == SaveFileManager.SAVE)
        {
            if (filenameInput.text.Length > 0)
            {
                SaveFile sf = saveFileManager.GetSaveFile(filenameInput.text);
                // Save stores a new CrosswordPuzzle built from the active one.
                sf.data = new CrosswordPuzzle(activeCrossword);
                saveFileManager.Save(sf);
            }
        }
        else if(str == SaveFileManager.DELETE)
        {
            if (filenameInput.text.Length > 0)
            {
                SaveFile sf = saveFileManager.GetSaveFile(filenameInput.text);
                if (sf != null)
                {
                    saveFileManager.Delete(sf);
                }
            }
        }
    }

    public override void LoadSaveFile(SaveFile file, string[] lines)
    {
        // The lines are parsed into the save file's puzzle and the editor works on a new puzzle
        // built from it; the view is rebuilt before the size inputs are refreshed.
        if (file.data == null) file.data = new CrosswordPuzzle();
        file.data.LoadStrings(lines);
        activeCrossword = new CrosswordPuzzle((CrosswordPuzzle)file.data);
        SyncCrossword();
        SyncSizeInputs();
    }

    /// <summary>
    /// An empty field, or one that is not a number, is taken as 0. The grid
    /// is only rebuilt when Resize reports a change; the inputs always show the size that results.
    /// </summary>
    public void ResizeGrid()
    {
        string widthStr = sizeColInput.text;
        string heightStr = sizeRowInput.text;
        int width = 0;
        int height = 0;
        if (widthStr.Length > 0) int.TryParse(widthStr, out width);
        if (heightStr.Length > 0) int.TryParse(heightStr, out height);
        // Resize reads newCols and newRows, so both are set before the call.
        activeCrossword.newCols = width;
        activeCrossword.newRows = height;
        if (activeCrossword.Resize()) {
            SyncCrossword();
        }
        SyncSizeInputs();
    }

    public override void AssignObjects()
    {
        // Objects are matched by GameObject name; unlisted names are ignored and a missing name
        // leaves its field null.
        for(int i = 0; i < objects.Count; i++)
        {
            GUIObject go = objects[i];
            switch (go.name)
            {
                case ("Crossword"):
                    crosswordView = go;
                    crosswordContent = crosswordView.rects[1];
                    break;
                case ("CrosswordSquare"):
                    crosswordSquarePrefab = go;
                    // The prefab's texts are put in slot order and its size measured before it is
                    // hidden; squareSize drives the grid layout and the arrow size.
                    RearrangeTexts(crosswordSquarePrefab);
                    squareSize = crosswordSquarePrefab.rects[0].sizeDelta;
                    crosswordSquarePrefab.Active(false);
                    break;
                case ("SizeBox"):
                    gridSizeBox = go;
                    sizeColInput = gridSizeBox.rects[1].GetComponent<TMP_InputField>();
                    sizeRowInput = gridSizeBox.rects[2].GetComponent<TMP_InputField>();
                    break;
                case ("ArrowParent"):
                    arrowParent = go;
                    break;
                case ("SquareEditingBox"):
                    {
                        squareEditingBox = go;

                        // Child rects named NE, NW, SE, SW and C fill the input slots with the
                        // same indexes RearrangeTexts uses, so input i edits text i.
                        squareEditingInputs = new TMP_InputField[NUMINPUTS];

                        RearrangeTexts(squareEditingBox);

                        for (int j = 0; j < squareEditingBox.rects.Length; j++)
                        {
                            // assign text boxes

                            RectTransform rTr = squareEditingBox.rects[j];

                            switch (rTr.name)
                            {
                                case ("NE"):
                                    squareEditingInputs[NORTHEAST] = rTr.GetComponent<TMP_InputField>();
                                    break;
                                case ("NW"):
                                    squareEditingInputs[NORTHWEST] = rTr.GetComponent<TMP_InputField>();
                                    break;
                                case ("SE"):
                                    squareEditingInputs[SOUTHEAST] = rTr.GetComponent<TMP_InputField>();
                                    break;
                                case ("SW"):
                                    squareEditingInputs[SOUTHWEST] = rTr.GetComponent<TMP_InputField>();
                                    break;
                                case ("C"):
                                    squareEditingInputs[CENTER] = rTr.GetComponent<TMP_InputField>();
                                    break;
                            }
                        }

                        // All five names must be present, or adding a listener to a null slot
                        // throws.
                        for (int j = 0; j < NUMINPUTS; j++)
                        {
                            squareEditingInputs[j].onEndEdit.AddListener(delegate { SquareInputEdited(); });
                        }
                    }
                    break;
                case ("Manager"):
                    managerButton = go;
                    break;
                case ("Save"):
                    saveButton = go;
                    break;
                case ("Back"):
                    backButton = go;
                    break;
                case ("Clear"):
                    clearButton = go;
                    break;
                case ("Resize"):
                    resizeButton = go;
                    break;
                case ("Color"):
                    colorButton = go;
                    break;
                case ("ColorMinus"):
                    colorMinusButton = go;
                    break;
                case ("Advance"):
                    advanceButton = go;
                    break;
                case ("Recolor"):
                    recolorButton = go;
                    break;
                case ("Same"):
                    sameButton = go;
                    break;
                case ("Screenshot"):
                    screenshotButton = go;
                    break;
                case ("Hide"):
                    hideButton = go;
                    break;
                case ("SaveFileManager"):
                // Either name is accepted for the save file manager.
                case ("SaveFileManagerV"):
                    saveFileManager = go.GetComponent<SaveFileManager>();
                    break;
                case ("FilenameInput"):
                    filenameInput = go.GetComponent<TMP_InputField>();
                    break;
                case ("ColorPicker"):
                    colorPicker = go.GetComponent<ColorPicker>();
                    // Links the picker back to this app.
                    colorPicker.StartCall(this);
                    break;
                case ("ColorButton"):
                    colorButtonPrefab = go;
                    // The palette button's width sets the spacing SyncColors uses.
                    colorButtonSize = colorButtonPrefab.rects[0].sizeDelta;
                    colorButtonPrefab.Active(false);
                    break;
                case ("ColorBox"):
                    colorBox = go;
                    break;
            }
        }
    }

    /// <summary>
    /// Reorders a square's texts into fixed slots by child name, giving an array of exactly
    /// NUMINPUTS; unmatched names are dropped and missing ones leave null slots. Example: texts
    /// named C, NE, SW become [SW, null, null, NE, C].
    /// </summary>
    public void RearrangeTexts(GUIObject square)
    {
        TextMeshProUGUI[] newTexts = new TextMeshProUGUI[NUMINPUTS];
        for (int t = 0; t < square.texts.Length; t++)
        {
            switch (square.texts[t].name)
            {
                case ("NE"):
                    newTexts[NORTHEAST] = square.texts[t];
                    break;
                case ("NW"):
                    newTexts[NORTHWEST] = square.texts[t];
                    break;
                case ("SE"):
                    newTexts[SOUTHEAST] = square.texts[t];
                    break;
                case ("SW"):
                    newTexts[SOUTHWEST] = square.texts[t];
                    break;
                case ("C"):
                    newTexts[CENTER] = square.texts[t];
                    break;
            }
        }
        square.texts = newTexts;
    }

    private void Update()
    {
        // Pressing Return steps the selection along the arrow, the same as the Advance button.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Advance();
        }
    }
}
