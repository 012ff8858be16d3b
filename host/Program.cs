using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Does the engine's part: builds the scene, runs frames, and takes typed commands from standard
/// input, one a line, running 60 frames after each.
/// </summary>
public static class Program
{
    const string HELP = "commands: click NAME [X Y] | type NAME TEXT | key KEY | wait SECONDS | show";

    public static void Main()
    {
        Scene.Build();
        Frames( 60 );
        Console.WriteLine( HELP );
        string line;
        while ( ( line = Console.In.ReadLine() ) != null )
        {
            try
            {
                Run( line );
            }
            catch ( Exception e )
            {
                Console.WriteLine( e.Message );
            }
        }
    }

    public static void Frames( int n )
    {
        for ( int i = 0; i < n; i++ )
        {
            PlayerLoop.Frame();
        }
    }

    /// <summary>
    /// Carries out one typed command, then runs 60 frames. A file dialog reached during those
    /// frames reads the next line as its answer.
    /// </summary>
    public static void Run( string line )
    {
        string[] words = line.Trim().Split( ' ', 3 );
        int frames = 60;
        switch ( words[0] )
        {
            case "click":
                if ( words.Length > 2 )
                {
                    string[] xy = words[2].Split( ' ' );
                    Input.mousePosition = new Vector3( float.Parse( xy[0], CultureInfo.InvariantCulture ), float.Parse( xy[1], CultureInfo.InvariantCulture ), 0 );
                }
                Click( Find( words[1] ) );
                break;
            case "type":
                // The text of an input may bear the input's name (the crossword's corner inputs).
                Transform named = Find( words[1] ).transform;
                TMP_InputField field = named.GetComponent<TMP_InputField>() ?? named.parent.GetComponent<TMP_InputField>();
                field.Type( words.Length > 2 ? words[2].Replace( "\\n", "\n" ) : "" );
                break;
            case "key":
                Input.Press( Enum.Parse<KeyCode>( words[1], true ) );
                break;
            case "wait":
                frames = (int)( float.Parse( words[1], CultureInfo.InvariantCulture ) * 60 );
                break;
            case "show":
                Show( Scene.canvas, "" );
                break;
            case "":
                break;
            default:
                Console.WriteLine( HELP );
                break;
        }
        Frames( frames );
    }

    /// <summary>
    /// The active object named NAME, or NAME under an object named APP for "APP/NAME". When
    /// several match, the one drawn last (on top) is taken, or the Nth (from 0) for "NAME#N", as
    /// for the clones of a prefab, which share a name.
    /// </summary>
    public static GameObject Find( string path )
    {
        string[] pick = path.Split( '#' );
        string[] parts = pick[0].Split( '/' );
        List<GameObject> found = new List<GameObject>();
        foreach ( Transform t in Scene.canvas.GetComponentsInChildren<Transform>() )
        {
            if ( t.name == parts[parts.Length - 1] && ( parts.Length == 1 || Under( t, parts[0] ) ) )
            {
                found.Add( t.gameObject );
            }
        }
        int n = pick.Length > 1 ? int.Parse( pick[1] ) : found.Count - 1;
        if ( n < 0 || n >= found.Count )
        {
            throw new ArgumentException( "no active object " + path );
        }
        return found[n];
    }

    static bool Under( Transform t, string name )
    {
        for ( Transform p = t.parent; p != null; p = p.parent )
        {
            if ( p.name == name )
            {
                return true;
            }
        }
        return false;
    }

    static void Click( GameObject go )
    {
        Button b = go.GetComponent<Button>();
        if ( b != null )
        {
            b.onClick.Invoke();
            return;
        }
        go.GetComponent<IPointerDownHandler>().OnPointerDown( new PointerEventData( EventSystem.current ) );
    }

    static void Show( Transform t, string path )
    {
        if ( !t.gameObject.activeSelf )
        {
            return;
        }
        TextMeshProUGUI text = t.GetComponent<TextMeshProUGUI>();
        if ( text != null && text.text.Length > 0 )
        {
            Console.WriteLine( path + ": " + text.text.Replace( "\n", " | " ) );
        }
        foreach ( Transform child in t.children )
        {
            Show( child, path.Length == 0 ? child.name : path + "/" + child.name );
        }
    }
}
