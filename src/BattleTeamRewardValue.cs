/*
 * Collects what a team battle paid out: the result, exp, silver, soul and a list of reward items.
 * AddReward adds exp-type entries to exp. It skips null entries, id 0 and bid-9 ids 99913–99919,
 * so the list keeps only the rest.
 */
using System.Collections.Generic;

/// <summary>
/// 戦闘報酬値
/// </summary>
public class BattleTeamRewardValue
{
    // 勝敗
    public BattleResult result;
    // 報酬リスト
    public List<ResourceValue> rewards;
    // 経験値
    public int exp;
    // ガイドコイン
    public int silver;
    // 領兵の魂
    public int soul;

    /// <summary>
    /// 初期処理
    /// </summary>
    public BattleTeamRewardValue()
    {
        rewards = new List<ResourceValue>();
    }

    /// <summary>
    /// IDから報酬を出します
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ResourceValue GetRewrd(int id)
    {
        // Returns the first reward with the given id, or null; later rewards with the same id are
        // never returned.
        for (int i = 0; i < rewards.Count; i++)
        {
            if (rewards[i].id == id)
            {
                return rewards[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 報酬を追加
    /// </summary>
    /// <param name="reward"></param>
    public void AddReward(ResourceValue reward)
    {
        // A reward with id 0 is ignored even when it is an exp entry, since this check runs first.
        if (reward == null || reward.id == 0) return;
        if (reward.ctype == "exp")
        {
            exp += reward.num;
            return;
        }
        if (reward.bid == 9 && reward.id >= 99913 && reward.id <= 99919)
        {
            // 彪炳原石は表示しない
            return;
        }
        rewards.Add(reward);
    }

    /// <summary>
    /// 報酬を追加
    /// </summary>
    /// <param name="list"></param>
    public void AddReward(ResourceValue[] list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Length; i++)
        {
            AddReward(list[i]);
        }
    }
}
