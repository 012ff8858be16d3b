/*
 * Gathers references for a two-player board screen: the board with its content, square and tile
 * layers, an admin box, and a name input, score input and rack area for each player. Objects are
 * found by GameObject name in AssignObjects, and StartCall only runs the base setup. No listeners
 * are attached here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WordBoard : App
{
    GUIObject board;

    RectTransform boardContent;
    RectTransform boardTileParent;
    RectTransform boardSquareParent;

    GUIObject adminBox;

    GUIObject p1Box;
    GUIObject p1Rack;

    GUIObject p2Box;
    GUIObject p2Rack;

    RectTransform p1TileArea;
    RectTransform p2TileArea;

    TMP_InputField p1NameInput;
    TMP_InputField p2NameInput;

    TMP_InputField p1ScoreInput;
    TMP_InputField p2ScoreInput;

    public override void StartCall( WordCrow wc )
    {
        base.StartCall( wc );
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for (int a = 0; a < objects.Count; a ++ )
        {
            g = objects[a];

            switch (g.name)
            {
                // Recognised, but nothing is stored for it.
                case "BackButton":
                    break;

                case "Board":
                    board = g;
                    // The board's sub-rects are taken by position: 1 is the content, 2 the square
                    // layer and 3 the tile layer.
                    boardContent = g.rects[1];
                    boardSquareParent = g.rects[2];
                    boardTileParent = g.rects[3];
                    break;

                case "AdminBox":
                    adminBox = g;
                    break;

                case "Player1":
                    p1Box = g;
                    // Each player box holds its name input in rects[1] and its score input in
                    // rects[2].
                    p1NameInput = g.rects[1].GetComponent<TMP_InputField>();
                    p1ScoreInput = g.rects[2].GetComponent<TMP_InputField>();
                    break;
                case "Player2":
                    p2Box = g;
                    p2NameInput = g.rects[1].GetComponent<TMP_InputField>();
                    p2ScoreInput = g.rects[2].GetComponent<TMP_InputField>();
                    break;
                
                case "P1Rack":
                    p1Rack = g;
                    // The rack's tile area is its second rect.
                    p1TileArea = g.rects[1];
                    break;
                case "P2Rack":
                    p2Rack = g;
                    p2TileArea = g.rects[1];
                    break;
            }
        }
    }
}
