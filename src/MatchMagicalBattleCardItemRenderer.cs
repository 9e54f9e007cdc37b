/*
 * Renders one tournament match card from a MagicBattleInfo. CommitData builds attacker and
 * defender data objects, destroys the previously spawned fighter views, and instantiates two
 * half-body renderers into the grid, attacker first. It then shows either the play button or the
 * cheer button. Button clicks pass the card's data to the owner's eventHandler as "play" or
 * "cheercheck". A fighter click that carries a nonzero user id opens that user's formation popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 钻石竞技(比武大会)战斗卡片元素渲染器
/// </summary>
public class MatchMagicalBattleCardItemRenderer : UIItemRenderer
{
    private UIGrid mGrid;
    /// <summary>
    /// Holds the fighter views spawned by the last CommitData, so the next refresh can destroy them
    /// before creating new ones.
    /// </summary>
    private List<GameObject> mGame;
    private UIButton mImgCheer;
    private UIButton mPlay;

    protected override void Start()
    {
        mGrid = this.Get<UIGrid>("Grid");
        mGame = new List<GameObject>();
        mImgCheer = this.Get<UIButton>("ImgClick");
        EventDelegate.Add(mImgCheer.onClick, OnCheer);
        mPlay = this.Get<UIButton>("Play");
        EventDelegate.Add(mPlay.onClick, OnPlay);
        mPlay.gameObject.SetActive(false);
        mImgCheer.gameObject.SetActive(false);
        base.Start();
    }

    private void OnPlay()
    {
        AudioManager.PlayButtonSound();
        eventHandler("play", mData);
    }

    private void OnCheer()
    {
        AudioManager.PlayButtonSound();
        eventHandler("cheercheck", mData);
    }
    #region  刷新数据
    protected override void CommitData()
    {
        // A null mData skips the whole refresh, and data of any other type makes the cast throw.
        MagicBattleInfo info = (MagicBattleInfo)mData;
        if (info != null)
        {
            string color = "[ffffff]";
            var ak = new ASObject
            {
                {"id", info.ak_hero_id},
            };
            // The current user's name gets a different colour tag from everyone else's.
            if (info.ak == GlobalModel.GetUser().id)
            {
                color = "[00ff9e]";
            }
            // With an empty ak_fn only the coloured name is shown. Otherwise ak_fn follows on a
            // new line, in brackets, in a second colour. For example, name "A" and fn "B" give
            // "[ffffff]A\n[ff990e][B]" for another user.
            ak["name"] = info.ak_fn == string.Empty ? color + info.ak_name : color + info.ak_name + "\n[ff990e][" + info.ak_fn + "]";
            // win == 1 marks the attacker as winner and win == 0 marks the defender, so any other
            // value leaves both flagged as not winning.
            ak["win"] = info.win == 1;
            ak["userid"] = info.ak;
            ak["by"] = info.battle_key;
            // The colour is reset so the defender does not inherit the attacker's highlight.
            color = "[ffffff]";
            var df = new ASObject
            {
                {"id", info.df_hero_id}
            };
            if (info.df == GlobalModel.GetUser().id)
            {
                color = "[00ff9e]";
            }
            df["name"] = info.df_fn == string.Empty ? color + info.df_name : color + info.df_name + "\n[ff990e][" + info.df_fn + "]";
            df["win"] = info.win == 0;
            df["userid"] = info.df;
            df["by"] = info.battle_key;
            for (int i = 0; i < mGame.Count; i++)
            {
                Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            // Pass 0 gets the attacker's data and pass 1 the defender's, which fixes their order
            // in the grid.
            for (int j = 0; j < 2; j++)
            {
                GameObject displayObj = AssetManager.LoadAtModule("MatchMagicalHalfBodyRender", "MatchMagical");
                GameObject Scripts = Instantiate(displayObj) as GameObject;
                Scripts.transform.parent = mGrid.transform;
                Scripts.transform.localScale = Vector3.one;
                Scripts.transform.localPosition = Vector3.zero;
                MatchMagicalHalfBodyRenderController m = Scripts.GetComponent<MatchMagicalHalfBodyRenderController>();
                m.transform.localScale = new Vector3(1, 1, 1);
                if (j == 0)
                {
                    m.Data = ak;
                }
                else
                {
                    m.Data = df;
                }
                m.eventHandler = OnClickHero;
                mGame.Add(Scripts);
            }
            // Asks the grid to lay out the freshly added children again.
            mGrid.repositionNow = true;
            // Both buttons are hidden first, then exactly one is shown: play when a battle_key
            // exists, cheer otherwise.
            mPlay.gameObject.SetActive(false);
            mImgCheer.gameObject.SetActive(false);
            if (info.battle_key != string.Empty)
            {
                mPlay.gameObject.SetActive(true);
            }
            else
            {
                mImgCheer.gameObject.SetActive(true);
            }
            // The cheer button may be visible but disabled: it only accepts clicks when sup is 1.
            if (info.sup == 1)
            {
                mImgCheer.isEnabled = true;
            }
            else
            {
                mImgCheer.isEnabled = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// userid comes from info.ak or info.df set in CommitData, and an owner of 0 opens nothing.
    /// </summary>
    private void OnClickHero(string type, object data)
    {
        if (type == "checkHero")
        {
            var data1 = (ASObject)data;
            int owner = (int)data1["userid"];
            if (owner != 0)
            {
                CheckFormationPopup.Show(owner);
            }
        }
    }
}
