/*
 * Shows a team battle's result. CommitData takes a BattleTeamFightValue, lists every round with a
 * 1-based index, and picks the title on win == 1 versus anything else. InitTitle swaps the title
 * atlas and light and plays a sound; on victory it also adds a repeating effect. OnConfirm hides
 * the panel and gathers exp, silver, hero soul and reward info into a BattleRewardValue. A defeat
 * with none of these goes straight to OnRewardFinish, which raises "Refresh_copy_team_win" to the
 * owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrabPearlFightWin : UIItemRenderer
{
    private GameObject mLight;
    private UISprite mTitle;
    private UIListContent mListContent;
    private UIButton mConfirmBtn;

    /// <summary>
    /// Victory effect instance under the title. An older one is destroyed before a new one is made,
    /// so at most one exists from this panel.
    /// </summary>
    private GameObject mHouEff;

    protected override void Start()
    {
        mTitle = UnityHelper.GetSprite(transform, "ArmyCopyFightBg/Title");
        mLight = UnityHelper.GetObject(transform, "ArmyCopyFightBg/Light");
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        // Round rows reuse the ArmyGroup module's standings renderer.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyStandingsItemRenderer", "ArmyGroup");
        mConfirmBtn = UnityHelper.GetButton(transform, "Confirm");
        base.Start();

        EventDelegate.Add(mConfirmBtn.onClick, OnConfirm);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            BattleTeamFightValue item = mData as BattleTeamFightValue;
            ListCollection temp = new ListCollection();
            // Every round is copied into a CopyBattleTeamFightValue whose index starts at 1, so
            // rows read 1, 2, 3 in round order.
            for (int i = 0; i < item.teamInfo.battleRoundInfo.Length; i++)
            {
                CopyBattleTeamFightValue value = new CopyBattleTeamFightValue();
                value.Copy(item.teamInfo.battleRoundInfo[i]);
                value.index = (i + 1);
                temp.Add(value);
            }
            mListContent.DataProvider = temp;
            // Only win == 1 counts as victory. Any other value shows defeat.
            if (item.win == 1)
            {
                InitTitle(BattleResult.Victory);
            }
            else
            {
                InitTitle(BattleResult.Defeat);
            }
        }
    }

    private void InitTitle(BattleResult result)
    {
        UIAtlas atlas = null;
        string sound = null;
        // Victory loads the BattleVictory atlas for the title and its side sprite, places the
        // loaded effect at (-8, -48) under the title, lights the background and plays "gamewon".
        // Defeat hides the light, loads BattleDefeat and plays "gameover".
        if (result == BattleResult.Victory)
        {
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
            //边上的特效
            UISprite left = UnityHelper.GetSprite(mTitle, "Sprite");
            left.gameObject.SetActive(true);
            left.atlas = atlas;
            left.spriteName = "single";
            GameObject effect = AssetManager.Load(AssetURI.GetEffectPath("130123"));
            if (mHouEff != null) GameObject.Destroy(mHouEff);
            mHouEff = GameObject.Instantiate(effect) as GameObject;
            mHouEff.transform.parent = mTitle.transform;
            mHouEff.transform.localScale = Vector3.one;
            mHouEff.transform.localPosition = new Vector3(-8, -48, 0);
            mLight.SetActive(true);
            sound = "gamewon";
            //边上特效用于连击
            UIAnimation animation = mHouEff.GetComponent<UIAnimation>();
            animation.depth = 3;
            // Each time the animation finishes, a one-unit delayed call on mHouEff plays it again,
            // so the side effect repeats with a pause.
            animation.onFinished = () =>
            {
                UIDelayCall.Begin(mHouEff, 1, animation.Play);
            };
        }
        else
        {
            mLight.SetActive(false);
            atlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleDefeat"));
            sound = "gameover";
        }
        mTitle.atlas = atlas;
        // Both branches set this sprite name on whichever atlas was loaded.
        mTitle.spriteName = "0000000";

        AudioManager.GetInstance().PlaySound(sound);
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        GameObject.Destroy(mHouEff);
        this.gameObject.SetActive(false);
        BattleTeamFightValue data = mData as BattleTeamFightValue;
        BattleRewardValue reward = new BattleRewardValue();
        reward.leftName = GlobalModel.GetUser().nickname;

        reward.exp = data.getexp;
        reward.silver = data.silver;
        reward.soul = data.hero_soul;
        reward.rewards = new List<ResourceValue>();
        reward.AddReward(data.rewardinfo);
        if (data.win == 1)
        {
            reward.result = BattleResult.Victory;
        }
        else
        {
            // Only when rewards, exp, silver and soul are all zero does the defeat close out at
            // once through OnRewardFinish.
            if (reward.rewards.Count == 0 && reward.exp == 0 && reward.silver == 0 && reward.soul == 0)
            {
                reward.result = BattleResult.Defeat;
                OnRewardFinish("FinishConfirm", null);
                return;
            }
            reward.result = BattleResult.Defeat;
        }
    }

    private void OnRewardFinish(string type, object arg)
    {
        // Only "FinishConfirm" triggers the owner refresh and removes the effect.
        if (type == "FinishConfirm")
        {
            eventHandler("Refresh_copy_team_win", null);
            GameObject.Destroy(mHouEff);
        }
    }
}
