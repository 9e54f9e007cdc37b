/**
 * 建筑信息
 */ 
public class GroupWarBuildingInfoValue
{
    /**
     * 城池id
     */ 
    public int cityid;
    /**
     * 建筑状态
     */ 
    public int flag;
    /**
     * 家族名称
     */ 
    public string family_name;
    /**
     * 平台id
     */ 
    public string platformid;
    /**
     * 家族唯一标识
     */ 
    public string huid;

    /// <summary>
    /// Totem string, the same kind of value the sign row passes to UIPatternItemRenderer.
    /// </summary>
    public string pattern;

    public int score;   // 积分
}
