/*
 * Plain data holders nesting a result, a list of hell_id/win pairs, a silver count and a reward
 * table whose entries pair a star count with resource values.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellBattleAutoVO
{
    public ActionResult actionResult;
    public List<HellBattleAutoValue> listvo;
    public int silver;
    public HellBattleAutoReward hellreward;
}

public class HellBattleAutoValue
{
    public int hell_id;
    public int win;
}

public class HellBattleAutoReward
{
    public int section_star;
    public HellBattleAutoRewardValue[] reward;
}

public class HellBattleAutoRewardValue
{
    public int star;
    public ResourceValue[] reward;
}
