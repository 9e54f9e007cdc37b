/*
 * Lets the player back one side of a battle with a chosen bet. CommitData fills the two heads from
 * XmlHero by ak_hero_id and df_hero_id, builds one money item per entry of mData.support, and
 * preselects the left side and the first option. Side clicks and OnCheckSelect record the choice
 * in mWin, mCtype and the model's Name, Sliver and MoneyBack. OnClickOk sends them with
 * DoCheerBattleRequest, and MagicBattleRevise reports the result through the model's
 * cheerBattleResult notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchMagicCheerPopup : UIAutoCommitBehaviour
{
    private UISprite mHeadFrameLeft;

    private UISprite mIconLeft;

    private UILabel mLblNameLeft;

    private UISprite mImgSelectLeft;

    private UISprite mHeadFrameRight;

    private UISprite mIconRight;

    private UILabel mLblNameRight;

    private UISprite mImgSelectRight;

    private UILabel mLblRun;

    private UIButton mBtnClose;

    private UIButton mBtnOk;

    private UIGrid mMoney;

    private IList<GameObject> mGame;

    /// <summary>
    /// Side sent as "win": 1 for the left (attacker) and 0 for the right (defender), matching how
    /// MatchBattleItemRenderer reads MagicBattleInfo.win.
    /// </summary>
    private int mWin;

    /// <summary>
    /// bet_id of the selected option, reset to 0 on close.
    /// </summary>
    private int mCtype;

    private MatchMagicalModel mMatchMagicalModel;

    private MagicBattleInfo mData;

    protected override void Start()
    {
        this.mMatchMagicalModel = ModelManager.GetModel<MatchMagicalModel>();
        this.mHeadFrameLeft = UnityHelper.Get<UISprite>(base.transform, "HeadFrameLeft");
        this.mIconLeft = UnityHelper.Get<UISprite>(this.mHeadFrameLeft, "Icon");
        this.mLblNameLeft = UnityHelper.Get<UILabel>(this.mHeadFrameLeft, "LabelName");
        this.mImgSelectLeft = UnityHelper.Get<UISprite>(this.mHeadFrameLeft, "ImgSelect");
        UIEventListener.Get(this.mHeadFrameLeft.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnChickLeft);
        this.mHeadFrameRight = UnityHelper.Get<UISprite>(base.transform, "HeadFrameRight");
        this.mIconRight = UnityHelper.Get<UISprite>(this.mHeadFrameRight, "Icon");
        this.mLblNameRight = UnityHelper.Get<UILabel>(this.mHeadFrameRight, "LabelName");
        this.mImgSelectRight = UnityHelper.Get<UISprite>(this.mHeadFrameRight, "ImgSelect");
        UIEventListener.Get(this.mHeadFrameRight.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnChickRight);
        this.mBtnClose = UnityHelper.Get<UIButton>(base.transform, "BtnClose");
        EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickClose));
        this.mBtnOk = UnityHelper.Get<UIButton>(base.transform, "BtnOK");
        EventDelegate.Add(this.mBtnOk.onClick, new EventDelegate.Callback(this.OnClickOk));
        // OK starts disabled; OnCheckSelect enables it once an option is selected.
        this.mBtnOk.isEnabled = false;
        this.mLblRun = UnityHelper.Get<UILabel>(base.transform, "LabelRun");
        this.mMoney = UnityHelper.Get<UIGrid>(base.transform, "Money");
        this.mMoney.cellWidth = 180f;
        this.mMoney.pivot = UIWidget.Pivot.Center;
        this.mGame = new List<GameObject>();
        base.Start();
    }

    /// <summary>
    /// Moves the selection mark, puts the defender's name in the model for the success message and
    /// sets mWin to 0; OnChickLeft mirrors this for the attacker with 1.
    /// </summary>
    private void OnChickRight(GameObject go)
    {
        this.mImgSelectRight.gameObject.SetActive(true);
        this.mImgSelectLeft.gameObject.SetActive(false);
        this.mMatchMagicalModel.Name = this.mData.df_name;
        this.mWin = 0;
    }

    private void OnChickLeft(GameObject go)
    {
        this.mImgSelectLeft.gameObject.SetActive(true);
        this.mImgSelectRight.gameObject.SetActive(false);
        this.mMatchMagicalModel.Name = this.mData.ak_name;
        this.mWin = 1;
    }

    /// <summary>
    /// Keeps exactly one option selected. The item whose bet_id matches the clicked option is set
    /// to select 1 only if its current data has select 0, and that option's bet_id, num and bonus
    /// go to mCtype, Sliver and MoneyBack. Every other item with select 1 is reset to 0. With
    /// options 1, 2 and 3 and option 1 selected, clicking 3 clears 1 and selects 3; clicking 3
    /// again changes nothing.
    /// </summary>
    private void OnCheckSelect(string type, object data)
    {
        if (type == "checkSelect")
        {
            MagicBattleSupport magicBattleSupport = (MagicBattleSupport)data;
            for (int i = 0; i < this.mGame.Count; i++)
            {
                MagicBattleSupport magicBattleSupport2 = (MagicBattleSupport)this.mGame[i].GetComponent<MatchMagicalMoneyItemRenderer>().Data;
                MatchMagicalMoneyItemRenderer component = this.mGame[i].GetComponent<MatchMagicalMoneyItemRenderer>();
                if (magicBattleSupport.bet_id == magicBattleSupport2.bet_id)
                {
                    if (magicBattleSupport2.select == 0)
                    {
                        magicBattleSupport.select = 1;
                        component.Data = magicBattleSupport;
                        this.mCtype = magicBattleSupport.bet_id;
                        this.mMatchMagicalModel.Sliver = magicBattleSupport.num;
                        this.mMatchMagicalModel.MoneyBack = magicBattleSupport.bonus;
                        this.mBtnOk.isEnabled = true;
                    }
                }
                else if (magicBattleSupport2.select == 1)
                {
                    magicBattleSupport2.select = 0;
                    component.Data = magicBattleSupport2;
                }
            }
        }
    }

    /// <summary>
    /// Clears the bet id, disables OK and hides both marks; the defaults come back the next time
    /// CommitData runs.
    /// </summary>
    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        this.mCtype = 0;
        this.mBtnOk.isEnabled = false;
        this.mImgSelectLeft.gameObject.SetActive(false);
        this.mImgSelectRight.gameObject.SetActive(false);
        base.gameObject.SetActive(false);
    }

    private void OnClickOk()
    {
        AudioManager.PlayButtonSound();
        // The request is sent only while sup is 1; otherwise OK does nothing. round_id is the
        // round that MagicBattleRevise.CommitData copied onto the battle.
        if (this.mData.sup == 1)
        {
            ASObject aSObject = new ASObject();
            aSObject["round_id"] = this.mData.round;
            aSObject["id"] = this.mData.id;
            aSObject["ctype"] = this.mCtype;
            aSObject["win"] = this.mWin;
            this.mMatchMagicalModel.DoCheerBattleRequest(aSObject);
        }
    }

    public object Data
    {
        set
        {
            // The as cast leaves mData null for anything other than a MagicBattleInfo, and
            // CommitData then changes nothing.
            this.mData = (value as MagicBattleInfo);
        }
    }

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            // Both heads use the common HeadIcon atlas. The frame sprite is chosen by the hero's
            // quality, and the name colour comes from ColorConfig for that quality.
            GameObject gameObject = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas component = gameObject.GetComponent<UIAtlas>();
            XmlHero xmlHero = XmlModel.Get<XmlHero>(this.mData.ak_hero_id);
            this.mHeadFrameLeft.atlas = component;
            this.mHeadFrameLeft.spriteName = "frame_" + xmlHero.quality;
            this.mIconLeft.atlas = component;
            new HeroValue().hero_id = this.mData.ak_hero_id;
            this.mIconLeft.spriteName = xmlHero.head_icon;
            this.mLblNameLeft.text = this.mData.ak_name;
            this.mLblNameLeft.color = ColorConfig.GetColor(xmlHero.quality);
            this.mLblNameLeft.MakePixelPerfect();
            xmlHero = XmlModel.Get<XmlHero>(this.mData.df_hero_id);
            this.mHeadFrameRight.atlas = component;
            this.mHeadFrameRight.spriteName = "frame_" + xmlHero.quality;
            this.mIconRight.atlas = component;
            new HeroValue().hero_id = this.mData.df_hero_id;
            this.mIconRight.spriteName = xmlHero.head_icon;
            this.mLblNameRight.text = this.mData.df_name;
            this.mLblNameRight.color = ColorConfig.GetColor(xmlHero.quality);
            this.mLblNameRight.MakePixelPerfect();
            // The round title comes from XmlDuelRule keyed by the battle's round, the same lookup
            // MagicBattleRevise.OnMoveFinish uses.
            this.mLblRun.text = XmlModel.Get<XmlDuelRule>(this.mData.round).duel_round;
            this.mLblRun.MakePixelPerfect();
            for (int i = 0; i < this.mGame.Count; i++)
            {
                UnityEngine.Object.Destroy(this.mGame[i].gameObject);
            }
            this.mGame.Clear();
            for (int j = 0; j < this.mData.support.Count; j++)
            {
                GameObject gameObject2 = AssetManager.LoadAtModule("MatchMagicalMoneyItemRenderer", "MatchMagical");
                GameObject gameObject3 = UnityEngine.Object.Instantiate(gameObject2) as GameObject;
                gameObject3.transform.parent = this.mMoney.transform;
                gameObject3.transform.localScale = Vector3.one;
                gameObject3.transform.localPosition = Vector3.zero;
                MatchMagicalMoneyItemRenderer component2 = gameObject3.GetComponent<MatchMagicalMoneyItemRenderer>();
                // Each option's select flag is reset to 0 before display, so a choice from an
                // earlier opening is not carried over.
                this.mData.support[j].select = 0;
                component2.Data = this.mData.support[j];
                component2.eventHandler = new TypeEventHandler(this.OnCheckSelect);
                this.mGame.Add(gameObject3);
            }
            this.mMoney.repositionNow = true;
            // Defaults: the left side is chosen with mWin 1, and the first option is selected by
            // sending it through OnCheckSelect, which also enables OK. This reads support[0], so
            // the battle needs at least one option.
            this.mImgSelectLeft.gameObject.SetActive(true);
            this.mImgSelectRight.gameObject.SetActive(false);
            this.mMatchMagicalModel.Name = this.mData.ak_name;
            this.mWin = 1;
            this.OnCheckSelect("checkSelect", this.mData.support[0]);
        }
    }
}
