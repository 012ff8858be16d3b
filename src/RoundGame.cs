/// <summary>
/// Pairs a starter and a responder with one score each; a game counts as paired when both players
/// are set and as complete when both scores are set, and IsCompleted is an alias.
/// </summary>
public class RoundGame
{
    public TournamentPlayer starter;
    public TournamentPlayer responder;
    public RoundScore starterScore;
    public RoundScore responderScore;

    public RoundGame()
    {

    }

    public bool IsPaired()
    {
        if (starter == null || responder == null)
        {
            return false;
        }
        return true;
    }

    public bool IsCompleted()
    {
        return IsComplete();
    }

    public bool IsComplete()
    {
        if (starterScore == null || responderScore == null)
        {
            return false;
        }
        return true;
    }
}
