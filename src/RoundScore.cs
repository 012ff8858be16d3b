/// <summary>
/// Plain holder for one player's result in a single game, with no logic.
/// </summary>
public class RoundScore
{
    public int score;
    public int tilesUsed;
    public int bingoes;
    public int powerTiles;
    public int blanks;
    public int esses;
    public float timeUsed;

    public RoundScore()
    {

    }
}
