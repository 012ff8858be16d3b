using System.Collections.Generic;

/// <summary>
/// Ascending order puts more wins first; ties then go to fewer games, then to higher spread,
/// average score and rating. Name is the last tie-break.
/// </summary>
public class SortPlayer : IComparer<TournamentPlayer>
{
    public int Compare(TournamentPlayer x, TournamentPlayer y)
    {
        if (x.wins != y.wins)
        {
            return y.wins.CompareTo(x.wins);
        }
        if (x.games != y.games)
        {
            return x.games.CompareTo(y.games);
        }
        if (x.spread != y.spread)
        {
            return y.spread.CompareTo(x.spread);
        }
        if (x.avgScore != y.avgScore)
        {
            return y.avgScore.CompareTo(x.avgScore);
        }
        if (x.rating != y.rating)
        {
            return y.rating.CompareTo(x.rating);
        }
        // Throws if x.name is null.
        return x.name.CompareTo(y.name);
    }

    public SortPlayer()
    {

    }
}
