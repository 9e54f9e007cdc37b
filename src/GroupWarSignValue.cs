/**
 * 军团战报名信息
 */ 
public class GroupWarSignValue
{
    /**
     * 等级
     */ 
    public int level;
    /**
     * serverID
     */ 
    public string sid;
    /**
     * 家族工厂名称
     */ 
    public string fn;
    /**
     * 家族唯一id
     */ 
    public string huid;
    /**
     * 图腾
     */ 
    public string pattern;
    /**
     * 玩家唯一id
     */ 
    public string pid;
}
