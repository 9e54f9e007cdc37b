/**
 * 报名信息
 */ 
public class GroupWarSigninfoValue
{
    /**
     * 平台id
     */ 
    public string platformid;
    /**
     * 平台和平成id组成的唯一id
     */ 
    public string unique;
    /**
     * 家族名称
     */ 
    public string family_name;
    /**
     * 家族平台组成的唯一id
     */ 
    public string huid;
    /**
     * 图腾
     */ 
    public string pattern;
    /**
     * 城池id
     */ 
    public int cityid;
    /**
     * 上次排名
     */ 
    public int order_num;
}
