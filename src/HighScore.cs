/// <summary>
/// One cached leaderboard entry (kept by GameCenterWrapper as XML).
/// </summary>
public class HighScore
{
	public string playerId = string.Empty;
	public string alias = string.Empty;
	public int score;
}
