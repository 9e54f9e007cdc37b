/**
 * 战斗者信息
 */ 
public class GroupWarFightValue
{
    /**
     * hero
     */ 
    public int hero_id;
    /**
     * 名称
     */ 
    public string name;
    /**
     * 家族名称
     */ 
    public string fname;
    /**
     * 平台id
     */ 
    public string pid;
    /**
     * 等级
     */ 
    public int level;
    /**
     * 服务器id
     */ 
    public string sid;
    /**
     * 图腾
     */ 
    public string pattern;
    /**
     * 家族id
     */ 
    public string huid;
    /**
     * 当前血量
     */ 
    public int curhp;
    /**
     * 最大血量
     */ 
    public int maxhp;
    /**
     * 是否为玩家自己的英雄
     */ 
    public int iself;
    /**
     * 战力
     */ 
    public int power;

    /// <summary>
    /// Current win streak of this fighter.
    /// </summary>
    public int curnum;      // 当前连胜次数
}
