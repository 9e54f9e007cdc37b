/*
 * Field-only holders for a boss event: its state with HP, timers, costs and last winner, plus
 * ranking rows and reward records. BossBattleVO nests BossBattleConsume entries in consume and a
 * BossBattleLastWinName in last_win_name.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossBattleVO{
    public int open_flag;
    public int boss_hp;
    public int max_boss_hp;
    public int left_time;
    public string time_list;
    public int ht_add;
    public int cold_time;
    public BossBattleConsume[] consume;
    public int[] self_hurt;
    public int cold_consume;
    public int auto_attack;
    public BossBattleLastWinName last_win_name;
    public int inspire_time;
    public int reset_proc;
    public int boss_id;
    /// <summary>
    /// 用于开启活动显示用
    /// </summary>
    public int level;
}

public class BossBattleConsume{
	public int type;
	public int num;
}

public class BossBattleLastWinName{
	public int kuid;
	public string kname;
}

public class BossBattleTopListVO{
    public int user_id;
    public string nickname;
    public int level;
    public string family_name;
    public int hurt_hp;
    public int rank;
}
public class BossBattleNormalRewardVO{
	public int type;
	public string kill_name;
	/// <summary>
	/// reward is a List here, where BossBattleVO uses arrays.
	/// </summary>
	public List<ResourceValue> reward;
	public int order_num;
	public int hurt_hp;
	public int wish_proc;
}
