/*
 * Renders one battle of the larger rounds as two head entries, attacker then defender, plus a play
 * or a cheer button. CommitData turns the MagicBattleInfo in mData into two ASObjects, replaces
 * the head items under mGrid and picks which button shows. Button clicks go up through
 * eventHandler, and head clicks open CheckFormationPopup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchBattleItemRenderer : UIItemRenderer
{
    private UIGrid mGrid;

    private IList<GameObject> mGame;

    private UIButton mImgCheer;

    private UIButton mPlay;

    protected override void Start()
    {
        // CommitData uses mGrid, mGame and both buttons, so all of them are assigned before
        // base.Start().
        this.mGrid = UnityHelper.Get<UIGrid>(base.transform, "Grid");
        this.mGame = new List<GameObject>();
        this.mImgCheer = UnityHelper.GetButton(base.transform, "ImgClick");
        EventDelegate.Add(this.mImgCheer.onClick, new EventDelegate.Callback(this.OnCheer));
        this.mPlay = UnityHelper.GetButton(base.transform, "Play");
        EventDelegate.Add(this.mPlay.onClick, new EventDelegate.Callback(this.OnPlay));
        // Both buttons stay hidden until a battle is committed.
        this.mPlay.gameObject.SetActive(false);
        this.mImgCheer.gameObject.SetActive(false);
        base.Start();
    }

    private void OnPlay()
    {
        AudioManager.PlayButtonSound();
        // Passes the battle record itself, which MagicBattleRevise.OnCheer casts back to
        // MagicBattleInfo.
        this.eventHandler("play", this.mData);
    }

    private void OnCheer()
    {
        AudioManager.PlayButtonSound();
        this.eventHandler("cheercheck", this.mData);
    }

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            MagicBattleInfo magicBattleInfo = (MagicBattleInfo)this.mData;
            // NGUI colour tag for the name: white by default, or [00ff9e] when that side's user id
            // equals the logged-in user's. A non-empty fn adds a second line with the fn in
            // brackets, coloured [ff990e].
            string text = "[ffffff]";
            ASObject aSObject = new ASObject();
            aSObject["id"] = magicBattleInfo.ak_hero_id;
            if (magicBattleInfo.ak == GlobalModel.GetUser().id)
            {
                text = "[00ff9e]";
            }
            aSObject["name"] = ((!(magicBattleInfo.ak_fn == string.Empty)) ? (text + magicBattleInfo.ak_name + "\n[ff990e][" + magicBattleInfo.ak_fn + "]") : (text + magicBattleInfo.ak_name));
            // win 1 marks the attacker as the winner and win 0 marks the defender; any other value
            // marks neither.
            aSObject["win"] = (magicBattleInfo.win == 1);
            aSObject["userid"] = magicBattleInfo.ak;
            aSObject["by"] = magicBattleInfo.battle_key;
            text = "[ffffff]";
            ASObject aSObject2 = new ASObject();
            aSObject2["id"] = magicBattleInfo.df_hero_id;
            if (magicBattleInfo.df == GlobalModel.GetUser().id)
            {
                text = "[00ff9e]";
            }
            aSObject2["name"] = ((!(magicBattleInfo.df_fn == string.Empty)) ? (text + magicBattleInfo.df_name + "\n[ff990e][" + magicBattleInfo.df_fn + "]") : (text + magicBattleInfo.df_name));
            aSObject2["win"] = (magicBattleInfo.win == 0);
            aSObject2["userid"] = magicBattleInfo.df;
            aSObject2["by"] = magicBattleInfo.battle_key;
            // Old head items are destroyed and the list cleared before two new ones are built, so
            // recommitting the same renderer, as OnCheerBattleResult does, adds no duplicates.
            for (int i = 0; i < this.mGame.Count; i++)
            {
                UnityEngine.Object.Destroy(this.mGame[i].gameObject);
            }
            this.mGame.Clear();
            for (int j = 0; j < 2; j++)
            {
                GameObject gameObject = AssetManager.LoadAtModule("MatchMagicalHeadRender", "MatchMagical");
                GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
                gameObject2.transform.parent = this.mGrid.transform;
                gameObject2.transform.localScale = Vector3.one;
                gameObject2.transform.localPosition = Vector3.zero;
                MatchMagicalHeadRenderController component = gameObject2.GetComponent<MatchMagicalHeadRenderController>();
                if (j == 0)
                {
                    component.Data = aSObject;
                }
                else
                {
                    component.Data = aSObject2;
                }
                component.eventHandler = new TypeEventHandler(this.OnClickHero);
                this.mGame.Add(gameObject2);
            }
            this.mGrid.repositionNow = true;
            this.mPlay.gameObject.SetActive(false);
            this.mImgCheer.gameObject.SetActive(false);
            // A non-empty battle_key shows the play button and otherwise the cheer button. The
            // cheer button is enabled only while sup is 1, which OnCheerBattleResult clears after
            // a cheer.
            if (magicBattleInfo.battle_key != string.Empty)
            {
                this.mPlay.gameObject.SetActive(true);
            }
            else
            {
                this.mImgCheer.gameObject.SetActive(true);
            }
            if (magicBattleInfo.sup == 1)
            {
                this.mImgCheer.isEnabled = true;
            }
            else
            {
                this.mImgCheer.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Opens the formation view for a head's user when the head sends "checkHero"; a user id of 0
    /// opens nothing.
    /// </summary>
    private void OnClickHero(string type, object data)
    {
        if (type == "checkHero")
        {
            ASObject aSObject = (ASObject)data;
            int num = (int)aSObject["userid"];
            if (num != 0)
            {
                CheckFormationPopup.Show(num);
            }
        }
    }
}
