using UnityEngine;

/// <summary>
/// Codes for battle actions. Exit, at -1, is the only negative code.
/// </summary>
public class BattleAction {
	
	public const int Exit			= -1;
	public const int Nothing		= 0; // 动作：无
	public const int ReduceHP		= 1; // 动作：掉血
	public const int IncreaseHP		= 2; // 动作：加血
	public const int IncreaseRage	= 3; // 动作：加怒气
	public const int ReduceRage		= 4; // 动作：减怒气
	public const int AddBuff		= 5; // 动作：添加BUFF
	public const int RemoveBuff		= 6; // 动作：清除BUFF
	public const int Strike			= 7; // 普通攻击
	public const int StrikeBack		= 8; // 反击
	public const int SplashInk		= 9; // 泼墨
	public const int Poison			= 10;// 中毒
	public const int Burn			= 11;// 灼烧
	public const int Rebirth		= 12;// 重生
	public const int Death			= 13;// 死亡
	public const int Linkage        = 14;// 连携

}
