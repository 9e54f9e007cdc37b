/*
 * Shows the end-of-event panel. Start builds the title art, a looping effect and the confirm
 * button; CommitData fills in the damage total and reward icons from a BossBattleNormalRewardVO.
 * The controller sets Data and calls InvalidNow each time the event ends, and confirm only hides
 * the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonBossBattleFinish : UIScriptBehaviour
{
    private UISprite mTitle;
    private UILabel mLblDesc;
    private UILabel mDamageValue;
    private UIGrid mRewardGrid;
    private List<GameObject> mGame;
    protected override void Start()
    {
        UIAtlas tAtlas = AssetManager.Load<UIAtlas>(AssetURI.GetUIEffectsPath("BattleVictory"));
        mTitle = UnityHelper.GetSprite(transform, "Background/Title");
        mTitle.atlas = tAtlas;
        mTitle.spriteName = "0000000";
        UISprite sprite = UnityHelper.GetSprite(mTitle, "Sprite");
        sprite.gameObject.SetActive(true);
        sprite.atlas = tAtlas;
        sprite.spriteName = "single";
        GameObject effectPrefab = AssetManager.Load(AssetURI.GetEffectPath("130123"));
        GameObject effect = Instantiate(effectPrefab) as GameObject;
        effect.transform.parent = mTitle.transform;
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = new Vector3(-8, -48, 0);
        UIAnimation animation = effect.GetComponent<UIAnimation>();
        animation.depth = 3;
        // Each time the effect animation ends, it is replayed one second later, giving a loop with
        // a pause.
        animation.onFinished = delegate
        {
            UIDelayCall.Begin(effect, 1, delegate
            { animation.Play(); });
        };

        mLblDesc = UnityHelper.GetLabel(transform, "Damage/Label");
        mLblDesc.text = "龍神活動結束，您的家族對龍神共造成傷害：";
        mLblDesc.MakePixelPerfect();
        mDamageValue = UnityHelper.GetLabel(transform, "Damage/Value");

        mRewardGrid= UnityHelper.Get<UIGrid>(transform, "Reward/Grid");

        UIButton btnConfirm = UnityHelper.GetButton(transform, "Confirm");
        EventDelegate.Add(btnConfirm.onClick, OnClickConfirm);

        mGame = new List<GameObject>();

        base.Start();
    }


    private void OnClickConfirm()
    {
        gameObject.SetActive(false);
    }
     
    protected override void CommitData()
    {
        base.CommitData();
        if (mData != null)
        {
            BossBattleNormalRewardVO tBossBattleNormalRewardVO = (BossBattleNormalRewardVO)mData;

            decimal tempMaxHP = new decimal();
            string tempMaxHPStr = string.Empty;
            // Damage of 10000 or more is shown in ten-thousands, rounded to two decimals, with the
            // unit character appended: 123456 becomes 12.35 plus the unit. Smaller values show as
            // they are, for example 9999.
            if (tBossBattleNormalRewardVO.hurt_hp >= 10000)
            {
                tempMaxHP = Math.Round((decimal)tBossBattleNormalRewardVO.hurt_hp / 10000, 2);
                tempMaxHPStr = "萬";
            }
            else
            {
                tempMaxHP = tBossBattleNormalRewardVO.hurt_hp;
            }

            mDamageValue.text = tempMaxHP + tempMaxHPStr;
            mDamageValue.MakePixelPerfect();
            // Icons from a previous result are destroyed before the new list is built, so repeated
            // finishes don't stack rewards.
            for (int i = 0; i < mGame.Count; i++)
            {
                Destroy(mGame[i].gameObject);
            }
            mGame.Clear();

            GameObject tGoodsItemRenderer = null;
            for (int i = 0; i < tBossBattleNormalRewardVO.reward.Count; i++)
            {
                // The renderer prefab is loaded lazily, once per redraw, and only when there is at
                // least one reward.
                if (tGoodsItemRenderer == null)
                {
                    tGoodsItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
                }
                GameObject go = Instantiate(tGoodsItemRenderer) as GameObject;
                go.transform.parent = mRewardGrid.transform;
                go.transform.localScale = Vector3.one;
                // Each reward item's collider is set to 110 x 120.
                go.GetComponent<BoxCollider>().size = new Vector3(110, 120);
                UIGoodsItemRenderer mUIGoodsItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
                mUIGoodsItemRenderer.Data = (tBossBattleNormalRewardVO.reward[i]).ToValue();
                mGame.Add(go);
            }

            // Repositions the grid after all reward items are added.
            mRewardGrid.repositionNow = true;

        }
    }

}
