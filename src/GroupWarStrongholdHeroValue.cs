/**
 * 据点队长部队信息
 */ 
public class GroupWarStrongholdHeroValue
{
    /**
     * 名称
     */ 
    public string name;
    /**
     * HID
     */ 
    public int hero_id;
    /**
     * 等级
     */ 
    public int level;
}
