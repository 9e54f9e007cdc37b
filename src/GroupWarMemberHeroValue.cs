/**
 * 据点防守部队
 */ 
public class GroupWarMemberHeroValue
{
    /**
     * hero
     */ 
    public int hero_id;
    /**
     * 是否为佣兵hero
     */ 
    public int ftype;

    /// <summary>
    /// Nickname shown for this defending unit.
    /// </summary>
    public string nickname;

    /// <summary>
    /// Platform id, kept as string.
    /// </summary>
    public string platformid;
}
