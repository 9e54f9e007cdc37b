/// <summary>
/// Duel settings: round, begin time and reward as text, can_bet, and three bet_level strings.
/// </summary>
public class XmlDuelRule
{
	public int id;
	public string duel_round;
	public string duel_begin_time;
	public string duel_reward;
	public int can_bet;
	public string bet_level1;
	public string bet_level2;
	public string bet_level3;
}
