/**
 * 操作部队前（除撤退）相关
 */ 
public class GroupWarPartyValue
{
    /**
     * 服务器id
     */ 
    public string serverid;
    /**
     * 平台id
     */ 
    public string platformid;
    /**
     * 家族名称
     */ 
    public string family_name;
    /**
     * 家族id
     */ 
    public string huid;
    /**
     * 图腾
     */ 
    public string pattern;
    /**
     * 可出兵时间
     */ 
    public int canget;
    /**
     * 防守队形
     */ 
    public GroupWarMemberHeroValue[] namelist;
}
