//战斗日志奖励
public class FightingBattleAwardVO
{
	/// <summary>
	/// The type meanings are given only by this comment; nothing here checks them.
	/// </summary>
	public string type;//类型（1为铜钱，2为征收，3为名望）
	public int num;//奖励数量
}
