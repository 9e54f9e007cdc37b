using System.Collections.Generic;

public class UserValue
{
	public int id;			//  用户ID
	public string accountId;			//	账号ID
	public string nickname;			//  英雄昵称
	public int level;			//  等级
	public int hero_id;			//  同类id
	public int exp;			//  经验
	public int sex;			//  性别 (未定)
	public int max_exp;			//  最大经验（升级用）
	/// <summary>
	/// A missing (null) value and 0 both mean a new player; 1 means not new.
	/// </summary>
	public int is_newer;			//  是否新手 (null/0新手 1非新手)
	public int step_point;			//  新手任务分割点 (0为新手第一阶段)
	public int family_id;			//  家族id
	public string family_name;			//  家族名字
	public int family_place;			//  家族职位
	public int fate_lv;			//  缘分等级
	public int gold;			//  钻石
	public int silver;			//  碎银
	public int vip_lv;			//  vip等级
	public int vip_point;			//  当前vip所到点数
	public int hero_soul;			//  英雄之魂
	public int seyen;			//  钻石
	public int battle_num;			//  战斗力
	public int orders;			//  当前活力值
	public int orders_max;			//  活力值上限
	/// <summary>
	/// Given in seconds.
	/// </summary>
	public int order_left_time;			//  回复一点活力值剩余时间 单位是秒
	/// <summary>
	/// 0 means the value is not full yet.
	/// </summary>
	public int order_full_time;			//  活力值满的时间，为0则未满
	public int endurace;			//	当前精力值
	public int endu_max;			//	精力值上限
	public int endu_left_time;			//	回复一点精力值剩余时间 单位是秒
	public int endu_full_time;			//  精力值满的时间，为0则未满
	public ASObject first_pay_flag;			//  充值送酒首日标记
	public int mcard;			//  月卡标记
	public int service_gift;			//  累计充值送标记
	/// <summary>
	/// Hero ids for formation positions 0 to 8.
	/// </summary>
	public int[] form_data;			//  当前阵型数据{0未知，位置0~8的英雄id}
	//领取周卡的所购商品id集合
	public int[] activity_id;			//当前领取周卡的所购商品id集合
	//钻石的充值金额集合{"上次充值时间","累计充值金额","最后购买钻石所需金额"}
	public List<int> pay_money;			//钻石的充值金额集合{"上次充值时间","累计充值金额","最后购买钻石所需金额"}
	public int feats;			//功勋
	public int haspay;			//是否充值过
	public DiamondBattleUserVal diamond;			//钻石积分
	public string huid;			//阵位皮肤
	public int fsign;			//洪荒签到
	public int fsiege;			//GVG首次奖励标记
	public int clb;
	public int godjade;			//仙玉
	public int[] ext_icon;			//扩展的头像
	/// <summary>
	/// These base limits are defaults; the matching max_* fields below hold the extra capacity
	/// bought on top of them.
	/// </summary>
	public int max_level = 105;		//英雄最大等级
	public int max_hero_expand = 300;		//将魂存储上限
	public int max_direct_expand = 100;		//觉醒材料存储上限
	public int max_dress_expand = 150;		//时装存储上限
	public int max_equip_fragment_expand = 100;		//装备碎片存储上限
	public int max_equip_expand = 150;		//装备存储上限
	public int max_treasure_expand = 150;		//宝物存储上限
	public int max_treasure_fragment_expand = 200;		//宝物碎片存储上限
	public int max_genuine_expand = 200;		//真传道具存储上限

	/// <summary>
	/// Extra capacity only; add it to the base limit above it, e.g. 300 + max_hero for the soul
	/// box.
	/// </summary>
	public int max_hero;		//将魂箱已经扩充的额外值
	public int max_direct;		//觉醒材料箱已经扩充的额外值
	public int max_dress;		//时装箱已经扩充的额外值
	public int max_equip;		//装备箱已经扩充的额外值
	public int max_equip_fragment;		//装备碎片箱已经扩充的额外值
	public int max_treasure;		//宝物箱已经扩充的额外值
	public int max_treasure_fragment;		//宝物碎片箱已经扩充的额外值
	public int max_genuine;		//真气箱已经扩充的额外值
	public string real_icon;			//实名认证照片
	public string real_half_body;			//实名认真半身照
	public string real_full_body;			//实名全身照

	public List<int> collection;			//收藏的英雄ID列表
	public int collectFlag;			//创建角色是否收藏过


	/// <summary>
	/// Team slots unlocked at a level; -1 means the player's own level. E.g. level 15 gives 4 and
	/// level 22 or higher gives 6.
	/// </summary>
	public int GetLineupHeroCount(int value = -1)
	{
		if (value == -1)
		{
			value = this.level;
		}
		// Checks run from the highest threshold down, so the first one passed decides the result;
		// levels below 2, zero or negative give 1.
		if (value >= 22)
			return 6;
		if (value >= 18)
			return 5;
		if (value >= 12)
			return 4;
		if (value >= 5)
			return 3;
		if (value >= 2)
			return 2;
		return 1;
	}

	/// <summary>
	/// Partner slots unlocked at a level; -1 means the player's own level. Below 25 this gives 0,
	/// and at 45 it gives 3.
	/// </summary>
	public int GetLineupPartnerCount(int value = -1)
	{
		if (value == -1)
		{
			value = this.level;
		}
		if (value >= 80)
			return 6;
		if (value >= 60)
			return 5;
		if (value >= 50)
			return 4;
		if (value >= 40)
			return 3;
		if (value >= 30)
			return 2;
		if (value >= 25)
			return 1;
		return 0;
	}

	/// <summary>
	/// Number of open genuine slots at the current level. There is no step for 1: the count goes
	/// from 0 below 35 straight to 2, and reaches the cap of 8 at 80.
	/// </summary>
	public int OpenGenuineCount
	{
		get
		{
			if (level >= 80)
			{
				return 8;
			}
			if (level >= 70)
			{
				return 7;
			}
			else if (level >= 60)
			{
				return 6;
			}
			else if (level >= 50)
			{
				return 5;
			}
			else if (level >= 45)
			{
				return 4;
			}
			else if (level >= 40)
			{
				return 3;
			}
			else if (level >= 35)
			{
				return 2;
			}
			return 0;
		}
	}
}
