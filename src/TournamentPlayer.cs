/// <summary>
/// Holds a player's tournament standing; Snapshot returns a new instance with every field copied,
/// so later changes to this player leave the snapshot as it was.
/// </summary>
public class TournamentPlayer
{
    public string name;
    public float rating;
    public float avgScore;
    public int wins;
    public int spread;
    public int games;
    public int rank;

    public TournamentPlayer()
    {

    }

    public TournamentPlayer Snapshot()
    {
        return new TournamentPlayer()
        {
            name = name,
            rating = rating,
            avgScore = avgScore,
            wins = wins,
            spread = spread,
            games = games,
            rank = rank
        };
    }
}
