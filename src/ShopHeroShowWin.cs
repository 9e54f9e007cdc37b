/*
 * Shows the heroes from a shop draw and offers follow-up purchases and sharing. Setting Data
 * stores a list of hero ids, and CommitData picks the single-hero path for one id or the grid path
 * for more. Each path hides the info panel and plays mAnimation1 then mAnimation2. It then reveals
 * either the hero art or a grid of item renderers, and shows the panel again with texts refreshed
 * from the current ShopModel value. Buy buttons send a shopid and buy_proc count to
 * ShopModel.DoHeroTear. Share buttons pass a randomly chosen share entry id to the platform
 * manager.
 */
using UnityEngine;

public class ShopHeroShowWin : UIAutoCommitBehaviour
{
    GameObject mInfomation;
    UILabel mTimes;

    GameObject mOnceHero;
    UITexture mHero;
    UILabel mName;
    UISprite mQuality;
    UIGrid mStarGrid;
    UISprite[] mStars;
    UILabel mGoldCost;
    UILabel mItemNum;
    GameObject mFree;
    GameObject mOnceButton;
    GameObject mMoreHero;
    UILabel mOneCost;
    UILabel mTenCost;
    GameObject mMoreButton;
    UIAnimation mAnimation1;
    UIAnimation mAnimation2;

    //招募
    UIButton mNormalBuyTen;
    UILabel mNormalBuyOneCost;

    UIButton mNormalBuyOneMore;
    UIButton mNormalBuyTenMore;
    UILabel mMoreNumber;

    UIButton mGoldBuyOneMore;
    UIButton mGoldBuyTenMore;

    //分享
    UIButton mOneShare;
    UIButton mTenShare;
    //分享二维码
    GameObject mShareMa;
    UISprite mShareErWeiMa;

    UILabel mLabelBuyOneMore;
    UILabel mNewTips;
    /// <summary>
    /// Hero ids from the last draw; each is looked up with XmlModel.Get&lt;XmlHero&gt;, and the
    /// count decides between the single and grid presentation.
    /// </summary>
    System.Collections.Generic.List<int> mData;
    ShopModel mModel;

    /// <summary>
    /// InitView must run first because InitEvent and Layout read the references it fills, such as
    /// mInfomation, mOneShare, mNormalBuyTen and mTimes; base.Start runs last.
    /// </summary>
    protected override void Start()
    {
        InitView();
        InitEvent();
        Layout();

        base.Start();
    }

    /// <summary>
    /// Dispatches on the number of hero ids: one id goes to CommitOnce and two or more go to
    /// CommitMore, while a null or empty list leaves the view unchanged.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            if (mData.Count == 1)
            {
                CommitOnce();
            }
            else if (mData.Count > 1)
            {
			    CommitMore();
            }
        }
    }

    void InitView()
    {
        mInfomation = UnityHelper.GetObject(transform, "Infomation");
        mTimes = UnityHelper.GetLabel(mInfomation, "Times");

        mNewTips = UnityHelper.GetLabel(mInfomation, "NewTips");

        //OnceView
        mOnceHero = UnityHelper.GetObject(transform, "OnceHero");
        mHero = UnityHelper.Get<UITexture>(transform, "OnceHero/Body");
        mName = UnityHelper.GetLabel(mInfomation, "Name");
        mQuality = UnityHelper.GetSprite(mInfomation, "Quality");
        mStarGrid = UnityHelper.Get<UIGrid>(mInfomation, "Quality/Stars");
        // Passing true also collects inactive star sprites, so every star slot is in mStars
        // whether or not it is shown at the moment.
        mStars = mStarGrid.GetComponentsInChildren<UISprite>(true);
        mGoldCost = UnityHelper.GetLabel(mInfomation, "OnceButton/Buy/Cost");
        mItemNum = UnityHelper.GetLabel(mInfomation, "OnceButton/BuyTen/Number");
        mFree = UnityHelper.GetObject(mInfomation, "OnceButton/Buy/Free");

        mNormalBuyTen = UnityHelper.GetButton(mInfomation, "OnceButton/BuyTen");
        UILabel label = UnityHelper.GetLabel(mNormalBuyTen, "Label");
        label.text = "招募10次";
        UnityHelper.GetLabel(mNormalBuyTen, "Cost").text = "消耗:[00FF00]招募令x10[-]";

        mNormalBuyOneCost = UnityHelper.GetLabel(mInfomation, "OnceButton/Buy/NormalCost");
        mNormalBuyOneMore = UnityHelper.GetButton(mInfomation, "MoreButton/NormalBuyOne");
        UILabel label1 = UnityHelper.GetLabel(mNormalBuyOneMore, "Label");
        label1.text = "招募1次";

        mNormalBuyTenMore = UnityHelper.GetButton(mInfomation, "MoreButton/NormalBuyTen");
        UILabel label2 = UnityHelper.GetLabel(mNormalBuyTenMore, "Label");
        label2.text = "招募10次";

        mMoreNumber= UnityHelper.GetLabel(mInfomation, "MoreButton/Number");
        mNormalBuyOneCost.text = "消耗:[00FF00]招募令x1[-]";
        mOnceButton = UnityHelper.GetObject(mInfomation, "OnceButton");

        //MoreView
        mMoreHero = UnityHelper.GetObject(transform, "MoreHero");
        mOneCost = UnityHelper.GetLabel(mInfomation, "MoreButton/BuyOne/Cost");
        mTenCost = UnityHelper.GetLabel(mInfomation, "MoreButton/BuyTen/Cost");
        mMoreButton = UnityHelper.GetObject(mInfomation, "MoreButton");

        mAnimation1 = UnityHelper.Get<UIAnimation>(transform, "Animation1");
        mAnimation2 = UnityHelper.Get<UIAnimation>(transform, "Animation2");

        mOneShare = UnityHelper.GetButton(mInfomation, "OnceButton/Share");
        mTenShare = UnityHelper.GetButton(mInfomation, "MoreButton/Share");
        // Share buttons appear only when Config.Share is set and the build target is one of the
        // listed platforms; with any other target both stay hidden.
        bool bShare = (Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSJKDLDAppStore || Config.Target == PlatformTarget.IDSSNJXAppStore || Config.Target == PlatformTarget.IDSSNJXOLAppStore || Config.Target == PlatformTarget.Normal) && Config.Share;
        mOneShare.gameObject.SetActive(bShare);
        mTenShare.gameObject.SetActive(bShare);
        mShareMa = UnityHelper.GetObject(transform, "Share");
        mShareErWeiMa = mShareMa.GetComponent<UISprite>();
    }

    void InitEvent()
    {
        UIButton check = UnityHelper.GetButton(mInfomation, "OnceButton/Check");

        UIButton buyOnce = UnityHelper.GetButton(mInfomation, "OnceButton/Buy");
        mLabelBuyOneMore = UnityHelper.GetLabel(buyOnce, "Label");
        mLabelBuyOneMore.text = "繼續招募";

        mGoldBuyOneMore = UnityHelper.GetButton(mInfomation, "MoreButton/BuyOne");
        mGoldBuyTenMore = UnityHelper.GetButton(mInfomation, "MoreButton/BuyTen");

        UIButton close = UnityHelper.GetButton(mInfomation, "Close");

        UILabel labelOne = UnityHelper.GetLabel(mGoldBuyOneMore, "Label");
        // The captions of the gold buttons depend on Config.NewHeroShop, which picks between two
        // wordings for the one-draw and ten-draw buttons.
        if (!Config.NewHeroShop)
        {
            labelOne.text = "招募1次";
        }
        else
        {
            labelOne.text = "購買1次";
        }
        UILabel labelTen = UnityHelper.GetLabel(mGoldBuyTenMore, "Label");
        if (!Config.NewHeroShop)
        {
            labelTen.text = "招募10次";
        }
        else
        {
            labelTen.text = "購買10次";
        }

        // The single buy button and both one-draw grid buttons call OnOnceBuy. The gold ten-draw
        // button calls OnMoreBuy, while both item-based ten-draw buttons call OnClickNormalBuyTen,
        // which checks the owned count first.
        EventDelegate.Add(check.onClick, OnCheck);
        EventDelegate.Add(buyOnce.onClick, OnOnceBuy);

        EventDelegate.Add(mGoldBuyOneMore.onClick, OnOnceBuy);
        EventDelegate.Add(mGoldBuyTenMore.onClick, OnMoreBuy);

        EventDelegate.Add(close.onClick, OnClose);
        EventDelegate.Add(mOneShare.onClick, OnClickOneShare);
        EventDelegate.Add(mTenShare.onClick, OnClickTenShare);
        EventDelegate.Add(mNormalBuyTen.onClick, OnClickNormalBuyTen);

        EventDelegate.Add(mNormalBuyOneMore.onClick, OnOnceBuy);
        EventDelegate.Add(mNormalBuyTenMore.onClick, OnClickNormalBuyTen);

        // SetStatus, UpdateText and every buy handler read mModel, so it has to be set before any
        // data is committed.
        mModel = ModelManager.GetModel<ShopModel>();
    }

    /// <summary>
    /// Offsets grow with how far Config.RealHeight exceeds 852. At RealHeight 852, Close,
    /// OnceButton and Times sit at y −485, −380 and −321. At RealHeight 1136 the difference is 284,
    /// so they move to −565, −440 and −355.
    /// </summary>
    void Layout()
    {
        GameObject close = UnityHelper.GetObject(mInfomation, "Close");
        GameObject once = UnityHelper.GetObject(mInfomation, "OnceButton");
        GameObject more = UnityHelper.GetObject(mInfomation, "MoreButton");

        Vector3 localPosition = close.transform.localPosition;
        localPosition.y = -(Config.RealHeight - 852f) * 0.28169f - 485f;
        close.transform.localPosition = localPosition;

        //OnceView
        localPosition = once.transform.localPosition;
        localPosition.y = -(Config.RealHeight - 852f) * 0.21126f - 380f;
        once.transform.localPosition = localPosition;

        //MoreView
        more.transform.localPosition = localPosition;

        localPosition = mTimes.transform.localPosition;
        localPosition.y = -(Config.RealHeight - 852f) * 0.11972f - 321f;
        mTimes.transform.localPosition = localPosition;
    }

    /// <summary>
    /// True shows the single-hero view and hides the grid view, and false does the reverse.
    /// Separately, the current shop value decides which buy buttons the grid view offers.
    /// </summary>
    void SetStatus(bool value)
    {
        mOnceHero.SetActive(value);
        mHero.gameObject.SetActive(value);
        mName.gameObject.SetActive(value);
        mQuality.gameObject.SetActive(value);
        mOnceButton.gameObject.SetActive(value);

        mMoreHero.SetActive(!value);
        mMoreButton.gameObject.SetActive(!value);

        ShopValue val = mModel.GetCurrent();
        // For shop id 3101 the grid view shows the item-based buttons and the owned count. Every
        // other shop gets the gold buttons, and the single view's buy caption switches to the
        // purchase wording.
        if (val.shopid == 3101)
        {
            mLabelBuyOneMore.text = "繼續招募";
            mGoldBuyOneMore.gameObject.SetActive(false);
            mGoldBuyTenMore.gameObject.SetActive(false);

            mNormalBuyOneMore.gameObject.SetActive(true);
            mNormalBuyTenMore.gameObject.SetActive(true);

            mMoreNumber.text = "當前擁有: " + mModel.GetCurrent().cur_num;
            mMoreNumber.gameObject.SetActive(true);
        }
        else
        {
            mLabelBuyOneMore.text = "繼續購買";
            mGoldBuyOneMore.gameObject.SetActive(true);
            mGoldBuyTenMore.gameObject.SetActive(true);

            mNormalBuyOneMore.gameObject.SetActive(false);
            mNormalBuyTenMore.gameObject.SetActive(false);

            mMoreNumber.gameObject.SetActive(false);
        }
    }

    void CommitOnce()
    {
        SetStatus(true);

        // The hero art and the info panel stay hidden until OnOnceAnimationFinish and
        // OnOnceTweenFinish bring them back.
        mHero.gameObject.SetActive(false);
        mInfomation.SetActive(false);

        //第一步动画
        mAnimation1.ResetToBeginning();
        mAnimation1.gameObject.SetActive(true);
        // The callback is assigned rather than added, so it replaces whatever handler CommitMore
        // may have left on mAnimation1.
        mAnimation1.onFinished = OnOnceAnimationFinish;

        AudioManager.GetInstance().PlaySound("zhaojiang_yun");
    }
    void OnOnceAnimationFinish()
    {
        // Clearing the callback first keeps a later finish of mAnimation1 from running this
        // handler again.
        mAnimation1.onFinished = null;
        mAnimation1.gameObject.SetActive(false);

        //第二步动画
        mAnimation2.ResetToBeginning();

        // mAnimation2 starts 0.3 s after the first animation ends, and its finish handler clears
        // itself and hides the object.
        UIDelayCall.Begin(this.gameObject, 0.3f, () =>
        {
            mAnimation2.gameObject.SetActive(true);
            mAnimation2.onFinished = () =>
            {
                mAnimation2.onFinished = null;
                mAnimation2.gameObject.SetActive(false);
            };
        });

        // If the id has no XmlHero entry, nothing below runs, so the hero, the info panel and the
        // texts all stay hidden.
        XmlHero xml = XmlModel.Get<XmlHero>(mData[0]);
        if (xml != null)
        {
            string path = AssetURI.GetHeroPath(xml.body_img);
            mHero.mainTexture = AssetManager.Load<Texture>(path);

            mHero.gameObject.SetActive(true);
            mHero.alpha = 0.5f;
            // The art starts half transparent at three times its size. The tweens below bring it
            // to full alpha and unit scale over 0.3 s.
            mHero.transform.localScale = new Vector3(3f, 3f, 1f);

            mQuality.spriteName = "stars_bg_" + xml.quality;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);

            for (int i = 0; i < mStars.Length; ++i)
            {
                // Star i is shown only when i is below the quality value, so quality 3 shows stars
                // 0, 1 and 2.
                mStars[i].gameObject.SetActive(i < xml.quality);
            }

            TweenAlpha alpha = TweenAlpha.Begin(mHero.gameObject, 0.3f, 1f);
            TweenScale scale = TweenScale.Begin(mHero.gameObject, 0.3f, Vector3.one);
            scale.method = UITweener.Method.EaseOut;

            // This is added as a one-shot so the scale tween fires it once; it reveals the panel
            // and animates the stars.
            EventDelegate.Add(scale.onFinished, OnOnceTweenFinish, true);

            //创建一个阴影
            GameObject shadow = GameObject.Instantiate(mHero.gameObject) as GameObject;
            shadow.transform.parent = mHero.transform.parent;
            shadow.transform.localScale = mHero.transform.localScale;
            shadow.transform.localPosition = mHero.transform.localPosition;

            TweenAlpha tweenAlpha = TweenAlpha.Begin(shadow, 0.3f, 0.8f);
            tweenAlpha.delay = 0.1f;
            tweenAlpha.from = 0.3f;

            TweenScale tweenScale = TweenScale.Begin(shadow, 0.3f, Vector3.one);
            tweenScale.delay = 0.1f;
            tweenScale.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenScale.onFinished, delegate()
            {
                AudioManager.GetInstance().PlaySound("wujiangchuxian");
                GameObject.Destroy(shadow);
            });

            UpdateText();
        }
    }

    void OnOnceTweenFinish()
    {
        mInfomation.SetActive(true);
        // Reposition runs once the panel is active again, after OnOnceAnimationFinish has set
        // which stars are visible.
        mStarGrid.Reposition();

        for (int i = 0; i < mStars.Length; ++i)
        {
            if(mStars[i].gameObject.activeSelf)
            {
                mStars[i].alpha = 0;
                mStars[i].transform.localScale = new Vector3(4f, 4f, 1f);

                TweenScale scale = TweenScale.Begin(mStars[i].gameObject, 0.3f, Vector3.one);
                scale.method = UITweener.Method.EaseOut;
                // Stars are staggered by index. Star 2 starts its scale and alpha tweens at 0.4 s,
                // and its sound plays at 0.5 s, 0.1 s into the tween.
                scale.delay = i * 0.2f;

                TweenAlpha alpha = TweenAlpha.Begin(mStars[i].gameObject, 0.2f, 1);
                alpha.delay = i * 0.2f;

                UIDelayCall.Begin(mStars[i].gameObject, 0.1f + i * 0.2f, OnStarSound);
            }
        }
    }

    void OnStarSound()
    {
        AudioManager.GetInstance().PlaySound("zhaojiang_xingxing");
    }

    void CommitMore()
    {
        SetStatus(false);

        // This removes the renderers from an earlier draw. Unity defers Destroy to the end of the
        // frame, so indexing up to the counted total stays valid during the loop.
        int count = mMoreHero.transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform t = mMoreHero.transform.GetChild(i);
            GameObject.Destroy(t.gameObject);
        }

        mInfomation.SetActive(false);

        //第一步动画
        mAnimation1.ResetToBeginning();
        mAnimation1.gameObject.SetActive(true);
		mAnimation1.onFinished = OnMoreAnimationFinish;

        AudioManager.GetInstance().PlaySound("zhaojiang_yun");
    }

    void OnMoreAnimationFinish()
    {
        mAnimation1.onFinished = null;
        mAnimation1.gameObject.SetActive(false);

        //第二步动画
        mAnimation2.ResetToBeginning();
        mAnimation2.gameObject.SetActive(true);
        mAnimation2.onFinished = () =>
        {
            mAnimation2.onFinished = null;
            mAnimation2.gameObject.SetActive(false);
        };

        // The callback clears the frame events first, so the renderers are built only once per
        // playback.
        mAnimation2.AddEvent(6, () =>
        {
            mAnimation2.ClearFrameEvent();

            GameObject prefab = AssetManager.LoadAtModule("ShopHeroItemRenderer", "Shop");
            for (int i = 0; i < mData.Count; ++i)
            {
                GameObject gameObject = GameObject.Instantiate(prefab) as GameObject;
                gameObject.transform.parent = mMoreHero.transform;
                gameObject.transform.localScale = Vector3.one;
                gameObject.transform.localPosition = Vector3.zero;

                UIShopHeroItemRender cell = gameObject.GetComponent<UIShopHeroItemRender>();
                cell.Data = XmlModel.Get<XmlHero>(mData[i]);

                // Renderers fill rows of five. Index 7 gives row 1, column 2, and a target of (0,
                // −90, 0). Each one starts at the parent's origin and tweens out to its slot in
                // 0.3 s.
                int x = i / 5;
                int y = i % 5;

                Vector3 localPosition = new Vector3(-240f + 120f * y, 90f - 180f * x, 0f);
                TweenPosition position = TweenPosition.Begin(gameObject, 0.3f, localPosition);
                position.method = UITweener.Method.EaseOut;
            }

            // The panel reappears 0.3 s later, once the position tweens have had time to finish.
            UIDelayCall.Begin(mMoreHero.gameObject, 0.3f, OnMoreTweenFinish);
        });

        // Unlike the single path, the texts here are refreshed at once rather than after the
        // heroes appear.
        UpdateText();
    }

    void OnMoreTweenFinish()
    {
        mInfomation.SetActive(true);
    }

    void OnCheck()
    {
        AudioManager.PlayButtonSound();
        // Opens the popup for the first hero id. The Check button sits under OnceButton, which
        // SetStatus shows only in the single-hero view.
        HeroPopup.Show(XmlModel.Get<XmlHero>(mData[0]), "Back");
    }

    /// <summary>
    /// Requests one draw from the current shop; unlike OnClickNormalBuyTen, this makes no
    /// owned-count check.
    /// </summary>
    void OnOnceBuy()
    {
        AudioManager.PlayButtonSound();
        ShopValue val = mModel.GetCurrent();

        ASObject param = new ASObject();
        param["shopid"] = val.shopid;
        param["buy_proc"] = 1;

        mModel.DoHeroTear(param);
    }

    void OnMoreBuy()
    {
        AudioManager.PlayButtonSound();
        ShopValue val = mModel.GetCurrent();

        ASObject param = new ASObject();
        param["shopid"] = val.shopid;
        param["buy_proc"] = 10;

        mModel.DoHeroTear(param);
    }

    void OnClickNormalBuyTen()
    {
        // At least ten must be owned. With cur_num 9 the alert shows, no request is sent and no
        // button sound plays.
        if (mModel.GetCurrent().cur_num < 10)
        {
            LabelAlert.Show("背包招募令不足");
            return;
        }

        AudioManager.PlayButtonSound();
        ShopValue val = mModel.GetCurrent();

        ASObject param = new ASObject();
        param["shopid"] = val.shopid;
        param["buy_proc"] = 10;

        mModel.DoHeroTear(param);
    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
        mShareMa.SetActive(false);
    }

    void OnClickOneShare()
    {
        string param = string.Empty;
        XmlSNSShare xml = SetShareText(2);
        // First tries a type 2 entry for this game. If none exists or Config.Aspect exceeds 0.7,
        // it falls back to type 1 without showing the share image. Otherwise it shows the share
        // sprite named from Config.GameId. Both paths pass the chosen entry id after a fixed
        // prefix to ExtraFunction.
        if (xml == null || Config.Aspect > 0.7f)
        {
            xml = SetShareText(1);
            param = "99999|" + xml.id;

            Debug.Log("切換為普通分享 商城招募：" + param);
            PlatformManager.GetInstance().ExtraFunction(param);
        }
        else
        {
            mShareErWeiMa.spriteName = "share_" + Config.GameId;
            mShareMa.SetActive(true);

            param = "99999|" + xml.id;
            Debug.Log("商城招募：" + param);
            PlatformManager.GetInstance().ExtraFunction(param);
        }
    }

    void OnClickTenShare()
    {
        string param = string.Empty;
        // Follows the same flow as OnClickOneShare, with type 3 as the first choice.
        XmlSNSShare xml = SetShareText(3);
        if (xml == null || Config.Aspect > 0.7f)
        {
            xml = SetShareText(1);
            param = "99999|" + xml.id;

            Debug.Log("切換為普通分享 商城十連抽：" + param);
            PlatformManager.GetInstance().ExtraFunction(param);
        }
        else
        {
            mShareErWeiMa.spriteName = "share_" + Config.GameId;
            mShareMa.SetActive(true);

            param = "99999|" + xml.id;
            Debug.Log("商城十連抽：" + param);
            PlatformManager.GetInstance().ExtraFunction(param);
        }
    }

    public void UpdateText()
    {
        // Returns early until the base class flags the behaviour as started, so calls made before
        // Start leave the labels unchanged.
        if (!mIsStart) return;

        ShopValue val = mModel.GetCurrent();
        // For shop 3101 the item count is shown, and the single buy shows as free when downtime is
        // zero. The gold cost, the new-shop tips and the Times line are hidden.
        if (val.shopid == 3101)
        {
            mNewTips.gameObject.SetActive(false);

            mMoreNumber.text = "當前擁有: " + mModel.GetCurrent().cur_num;
            mItemNum.text = "當前擁有: " + mModel.GetCurrent().cur_num;
            mItemNum.gameObject.SetActive(val.downtime > 0);

            mFree.gameObject.SetActive(val.downtime == 0);
            mGoldCost.gameObject.SetActive(false);
            mTimes.gameObject.SetActive(false);

            mNormalBuyTen.gameObject.SetActive(true);
            mNormalBuyOneCost.gameObject.SetActive(true);
        }
        else
        {
            mNewTips.gameObject.SetActive(Config.NewHeroShop);

            string strTips;
            if (!Config.NewHeroShop)
            {
                strTips = "[00ffff]再購買[00ff00]{0}[-]次後，下次招募必得[ff6600]五星夥伴[-]![-]";
            }
            else
            {
                strTips = "[00ffff]再購買[00ff00]{0}[-]次後，下次購買必得[ff6600]五星夥伴[-]![-]";
            }

            string strNext;
            if (!Config.NewHeroShop)
            {
                strNext = "[00ffff]下次招募必得[ff6600]五星夥伴[-]![-]";
            }
            else
            {
                strNext = "[00ffff]下次購買必得[ff6600]五星夥伴[-]![-]";
            }

            // A draw counts as free when its price is zero or its downtime is zero. A next_count
            // above zero fills the {0} slot, so 3 gives the tip with 3 purchases left; at zero the
            // next-draw line is used instead.
            bool bFree = val.gold_cost == 0 || val.downtime == 0;
            mTimes.text = val.next_count > 0 ? string.Format(strTips, val.next_count) : strNext;
            mGoldCost.text = val.gold_cost.ToString();
			
            mGoldCost.gameObject.SetActive(!bFree);
            mFree.gameObject.SetActive(bFree);
            mItemNum.gameObject.SetActive(false);
            mTimes.gameObject.SetActive(true);

            mNormalBuyTen.gameObject.SetActive(false);
            mNormalBuyOneCost.gameObject.SetActive(false);

            mOneCost.text = val.gold_cost.ToString();
            mTenCost.text = val.gold_cost_ten.ToString();
        }
    }

    /// <summary>
    /// Collects every share entry that matches the current game id and the requested type, then
    /// returns one at random. Random.Range with ints excludes the upper bound, so the index runs
    /// from 0 to Count − 1. Returns null when nothing matches.
    /// </summary>
    XmlSNSShare SetShareText(int type)
    {
        System.Collections.Generic.List<XmlSNSShare> xmlList = new System.Collections.Generic.List<XmlSNSShare>();
        System.Collections.Generic.List<XmlSNSShare> xmlAllList = XmlModel.GetAll<XmlSNSShare>();
        XmlSNSShare xml;

        for (int i = 0; i < xmlAllList.Count; i++)
        {
            if (xmlAllList[i].gameid == Config.GameId && xmlAllList[i].type == type)
            {
                xmlList.Add(xmlAllList[i]);
            }
        }
        if (xmlList.Count == 0)
        {
            return null;
        }

        int rd = UnityEngine.Random.Range(0, xmlList.Count);
        xml = xmlList[rd];
        return xml;
    }

    /// <summary>
    /// This is write-only: it stores the list and calls InvalidNow from the base class. CommitData
    /// later reads mData to choose what to show.
    /// </summary>
    public System.Collections.Generic.List<int> Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }

    /// <summary>
    /// Gives callers the share image object found in InitView, which the share handlers show and
    /// OnClose hides.
    /// </summary>
    public GameObject ShareMa()
    {
        return mShareMa;
    }
}
