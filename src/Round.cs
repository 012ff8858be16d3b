/*
 * Tracks one round of games among a set of players and derives its status from the games. IsPaired
 * and IsComplete recompute and store the paired and complete flags on each call, and IsComplete
 * reads the stored paired flag, so IsPaired must run first for completion to be reported.
 * IsCompleted and NumCompleted are aliases.
 */
using System.Collections.Generic;

public class Round
{
    public int roundNumber;
    public TournamentPlayer[] players;
    public List<RoundGame> games;
    public bool complete;
    public bool paired;

    public Round()
    {
        games = new List<RoundGame>();
    }

    public bool IsPaired()
    {
        // Counts list entries only; with 7 players, integer division makes 3 games enough.
        if (games.Count < players.Length / 2)
        {
            paired = false;
        }
        else
        {
            paired = true;
        }
        return paired;
    }

    public bool IsCompleted()
    {
        return IsComplete();
    }

    public bool IsComplete()
    {
        if (!paired)
        {
            complete = false;
        }
        else
        {
            complete = true;
            for (int i = 0; i < games.Count; i++)
            {
                if (!games[i].IsComplete())
                {
                    complete = false;
                    break;
                }
            }
        }
        return complete;
    }

    public int NumPaired()
    {
        int count = 0;
        for (int i = 0; i < games.Count; i++)
        {
            if (games[i].IsPaired())
            {
                count++;
            }
        }
        return count;
    }

    public int NumCompleted()
    {
        return NumComplete();
    }

    public int NumComplete()
    {
        int count = 0;
        for (int i = 0; i < games.Count; i++)
        {
            if (games[i].IsComplete())
            {
                count++;
            }
        }
        return count;
    }
}
