/**
 * 玩家排行信息
 */ 
public class GroupWarPlayerRankValue
{
    /**
     * 玩家HeroId
     */ 
    public int hero_id;
    /**
     * 玩家昵称
     */ 
    public string nickname;
    /**
     * 玩家等级
     */ 
    public int level;
    /**
     * 服务器ID
     */ 
    public string serverid;
    /**
     * 军团名称
     */ 
    public string family_name;
    /**
     * 胜利次数
     */ 
    public int win;
    /**
     * 服务器平台
     */ 
    public string platformid;
    /**
     * 玩家排名
     */ 
    public int order_num;
}
