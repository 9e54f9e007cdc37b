/**
 * 军团排行信息
 */ 
public class GroupWarFamilyRankValue
{
    /**
     * 军团
     */ 
    public string huid;
    /**
     * 图腾
     */ 
    public string pattern;
    /**
     * 服务器ID
     */ 
    public string serverid;
    /**
     * 军团名称
     */ 
    public string family_name;
    /**
     * 军团积分
     */ 
    public int score;
    /**
     * 军团所在平台ID
     */ 
    public string platformid;
    /**
     * 军团排名
     */ 
    public int order_num;
}
