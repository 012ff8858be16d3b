/*
 * Keeps a named tile set as two parallel lists, tiles and tileLetters, where index i of each
 * describes the same tile. It converts the set to and from one "letters_value_amount" string per
 * tile. The AddTileInfo overloads overwrite an entry with the same letters, while the
 * AddTileInfoFast overloads append without looking and so can add a letter twice. New entries are
 * always fresh TileInfo objects, so a copied bag shares no tiles with its source.
 */
using System.Collections.Generic;

public class Tilebag : SaveData
{
    public List<TileInfo> tiles;

    public List<string> tileLetters;

    public string name;

    public Tilebag( string n = "" )
    {
        this.tiles = new List<TileInfo>();
        this.tileLetters = new List<string>();
        this.name = n;
    }

    /// <summary>
    /// Copies the name and every tile in order through the unchecked append, so duplicates in the
    /// source are kept.
    /// </summary>
    public Tilebag( Tilebag bag )
    {
        this.tiles = new List<TileInfo>();
        this.tileLetters = new List<string>();

        this.name = bag.name;

        for ( int a = 0; a < bag.tiles.Count; a++ )
        {
            AddTileInfoFast( bag.tiles[a] );
        }
    }

    public void Clear()
    {
        this.tiles.Clear();
        this.tileLetters.Clear();
    }

    /// <summary>
    /// Replaces the contents with copies of bag's tiles but keeps this bag's own name.
    /// </summary>
    public void Overwrite( Tilebag bag )
    {
        Clear();
        for ( int a = 0; a < bag.tiles.Count; a++ )
        {
            AddTileInfoFast( bag.tiles[a] );
        }
    }

    public void AddTileInfo( TileInfoBox box )
    {
        AddTileInfo( box.tileInfo );
    }

    /// <summary>
    /// For example, "E_1_12" gives letters E, value 1 and amount 12. A string with fewer than three
    /// parts is ignored, and int.Parse throws on a non-numeric value or amount.
    /// </summary>
    public void AddTileInfo( string str )
    {
        string[] t = str.Split( '_' );

        if ( t.Length >= 3 )
        {
            AddTileInfo( t[0], int.Parse(t[1]), int.Parse(t[2]));
        }
    }

    /// <summary>
    /// Matching is on the exact letters string, so "a" and "A" are different tiles. An existing
    /// entry keeps its position and only its fields change.
    /// </summary>
    public void AddTileInfo( string letter, int value, int amount )
    {
        int index = this.tileLetters.IndexOf( letter );

        if ( index < 0 )
        {
            this.tiles.Add( new TileInfo( letter, value, amount ) );
            this.tileLetters.Add( letter );
        }
        else
        {
            this.tiles[index].letters = letter;
            this.tiles[index].value = value;
            this.tiles[index].amount = amount;
        }
    }

    public void AddTileInfo( TileInfo info )
    {
        int index = this.tileLetters.IndexOf( info.letters );

        if ( index < 0 )
        {
            this.tiles.Add( new TileInfo( info.letters, info.value, info.amount ) );
            this.tileLetters.Add( info.letters );
        }
        else
        {
            this.tiles[index].letters = info.letters;
            this.tiles[index].value = info.value;
            this.tiles[index].amount = info.amount;
        }
    }

    public void AddTileInfoFast( TileInfoBox box)
    {
        AddTileInfoFast( box.tileInfo );
    }

    public void AddTileInfoFast(TileInfo info)
    {
        this.tiles.Add( new TileInfo( info.letters, info.value, info.amount ) );
        this.tileLetters.Add( info.letters );
    }

    public void AddTileInfoFast( string letter, int value, int amount )
    {
        this.tiles.Add( new TileInfo( letter, value, amount ) );
        this.tileLetters.Add( letter );
    }

    public void AddTileInfoFast( string str )
    {
        TileInfo t = new TileInfo( str );

        this.tiles.Add( t );
        this.tileLetters.Add( t.letters );
    }


    /// <summary>
    /// Clears first, then appends one tile per entry from startIndex onward, so file order becomes
    /// tile order.
    /// </summary>
    public override void LoadStrings( string[] list, int startIndex )
    {
        Clear();
        for ( int a = startIndex; a < list.Length; a++ )
        {
            AddTileInfoFast( list[a] );
        }
    }

    /// <summary>
    /// Gives one string per tile in list order, in the form LoadStrings reads back: a tile QU worth
    /// 10 with amount 1 becomes "QU_10_1".
    /// </summary>
    public override string[] SaveStringsArray()
    {
        int length = this.tiles.Count;

        string[] arr = new string[length];

        for (int f = 0; f < length; f++ )
        {
            arr[f] = this.tiles[f].SaveString();
        }

        return arr;
    }
}
