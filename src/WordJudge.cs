/*
 * Checks typed words through wordCrow.CheckWord and shows the verdict on a result screen that
 * fades in and out. StartCall wires the back, check and close buttons, and StartupCall clears the
 * input and hides the result. Checking and closing each run as coroutines started from their
 * buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using System.Collections;

public class WordJudge : App
{
    GUIObject resultScreen;
    GUIObject judgeScreen;

    TMP_InputField wordInput;

    GUIObject backButton;
    GUIObject checkButton;

    const string VALID_TEXT = "Yes, this play is valid!";
    const string INVALID_TEXT = "Sorry, this play is invalid.";

    public override void StartCall(WordCrow wc)
    {
        base.StartCall( wc );

        backButton.buttons[0].onClick.AddListener( () =>{ ShutdownCall(); } );
        checkButton.buttons[0].onClick.AddListener( () => { StartCoroutine( CheckWordsCRT() ); } );
        resultScreen.buttons[0].onClick.AddListener( () => { StartCoroutine( CloseResultScreenCRT() ); } );
    }

    public override void StartupCall()
    {
        base.StartupCall();

        wordInput.text = "";
        resultScreen.Active( false );
    }

    public override void AssignObjects()
    {
        GUIObject g;

        for (int a = 0; a < objects.Count; a ++ )
        {
            g = objects[a];

            switch ( g.name )
            {
                case "BackButton":
                    backButton = g;
                    break;

                case "CheckButton":
                    checkButton = g;
                    break;

                case "JudgeScreen":
                    judgeScreen = g;
                    break;

                case "ResultScreen":
                    resultScreen = g;
                    break;

                case "WordInput":
                    wordInput = g.GetComponent<TMP_InputField>();
                    break;
            }
        }
    }

    public IEnumerator CheckWordsCRT()
    {
        // Uppercased in place, so the result screen echoes the text as it was checked.
        wordInput.text = wordInput.text.ToUpper();

        bool results;

        // Several lines are checked together with the array overload. A single line counts as
        // valid when the single-word check returns anything non-null.
        if ( wordInput.text.Contains( "\n" ) )
        {
            results = wordCrow.CheckWord( wordInput.text.Split( '\n' ) );
        }
        else
        {
            results = wordCrow.CheckWord( wordInput.text ) != null;
        }

        resultScreen.texts[0].SetText( wordInput.text );
        
        // Starts fully transparent with the close button hidden, so it cannot be pressed mid-fade.
        resultScreen.SetAlpha( 0f );
        resultScreen.buttons[0].gameObject.SetActive( false );
        resultScreen.Active( true );

        if ( results )
        {
            resultScreen.images[0].color = Color.green;
            resultScreen.texts[1].SetText( VALID_TEXT);
            resultScreen.images[1].sprite = wordCrow.correctIcon;
        }
        else
        {
            resultScreen.images[0].color = Color.red;
            resultScreen.texts[1].SetText( INVALID_TEXT );
            resultScreen.images[1].sprite = wordCrow.wrongIcon;
        }

        float a = 0;

        // Alpha grows by twice the frame time, so the fade takes about half a second, or about 30
        // frames at 60 frames per second. Clamping to 1 makes the last frame fully opaque.
        while ( a < 1f )
        {
            a += Time.deltaTime*2f;
            if ( a >= 1f )
            {
                a = 1f;
            }

            resultScreen.SetAlpha( a );
            yield return null;
        }

        // The close button appears only once the screen is fully shown.
        resultScreen.buttons[0].gameObject.SetActive( true );
        yield return null;
    }

    public IEnumerator CloseResultScreenCRT()
    {
        // Hidden first, so another close cannot start during the fade-out.
        resultScreen.buttons[0].gameObject.SetActive( false );

        float a = 1f;

        while ( a > 0f )
        {
            a -= Time.deltaTime * 2f;
            if ( a <= 0f )
            {
                a = 0f;
            }

            resultScreen.SetAlpha( a );
            yield return null;
        }

        // Deactivated only after alpha reaches 0.
        resultScreen.Active( false );
        yield return null;
    }
}
