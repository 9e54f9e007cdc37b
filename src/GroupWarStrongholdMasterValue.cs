using System.Collections.Generic;

/**
 * 据点队长部队
 */ 
public class GroupWarStrongholdMasterValue
{
    /**
     * 守方英雄
     */ 
    public List<GroupWarStrongholdHeroValue> five_hero;
    /**
     * 建筑信息
     */ 
    public GroupWarBuildingInfoValue building_info;
}
