/*
 * Drives the companion screen. It looks up the UI widgets once, subscribes to HeroModel
 * notifications, and switches one shared list between companions and fragments as the tabs change,
 * with a buff panel behind a third tab. Item renderers report clicks through OnTriggerEvent, which
 * opens popups or sends requests through HeroModel. HeroModel's success notifications come back to
 * the On...Succeed handlers, which refresh the list, the capacity label and the popups. Start must
 * run InitializeView before InitializeEvent, because the latter wires handlers to the widgets the
 * former finds. OnDestroy undoes the subscriptions and empties the model's caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroController : MonoBehaviour
{
    private UIToggle mTabHero;
    private UIToggle mTabDebris;

    private UIButton mButtonSell;
    private UIButton mButtonExpand;

    private UILabel mLabelCapacity;

    private GameObject mBottom;

    /// <summary>
    /// The companion tab and the fragment tab share this list; each tab swaps in its own item
    /// renderer and data provider.
    /// </summary>
    private UIListContent mListContent;
    private UIPanel mListPanel;

    private UIToggle mTabBuff;
    private HeroBuffController mHeroBuff;

    private GameObject mDebrisFlag;
    private GameObject mCollectFlag;

    private HeroModel mHeroModel;

    /// <summary>
    /// Records which list tab was last selected: 7 after the companion tab, 8 after the fragment
    /// tab, and 0 until either has been chosen. OnChangeBuff reads it to switch back when the buff
    /// tab is refused.
    /// </summary>
    private int mBagFlag;

    void Start()
    {
        this.InitializeView();
        this.InitializeEvent();
        // The red-dot checks run only while navigation reports a pending "Hero" flag; otherwise
        // both flags keep whatever active state they start with.
        if (NavigationHelper.HasFlag("Hero") == true)
        {
            this.CheckDebrisFlag();
            this.CheckCollectFlag();
        }
    }

    void OnDestroy()
    {
        // Only InitializeEvent sets mHeroModel, so this guard skips all cleanup when Start never
        // reached it.
        if (mHeroModel != null)
        {
            if (NavigationHelper.HasFlag("Hero") == true)
            {
                NavigationHelper.RemoveFlag("Hero");
                NavigationHelper.RemoveHeroRelive();
            }
            if (NavigationHelper.HasNewFlag("Hero") == true)
            {
                NavigationHelper.RemoveNew("Hero");
            }
            NavigationHelper.RemoveHeroNew();

            // Clearing drops the model's cached lists so the next visit rebuilds them from
            // GlobalModel. Removing the observers stops model notifications from reaching this
            // destroyed component.
            mHeroModel.Clear();
            mHeroModel.RemoveObserver("ComposeSucceed", this.OnCombineSucceed);
            mHeroModel.RemoveObserver("StrengthenSucceed", this.OnStrengthenSucceed);
            mHeroModel.RemoveObserver("ReliveSucceed", this.OnReliveSucceed);
            mHeroModel.RemoveObserver("SellSucceed", this.OnSellSucceed);
            mHeroModel.RemoveObserver("ExpandSucceed", this.OnExpandSucceed);
        }
    }

    private void InitializeView()
    {
        GameObject menu = UnityHelper.GetObject(this.transform, "Menu");
        this.mTabHero = UnityHelper.Get<UIToggle>(menu, "TabHero");
        this.mTabDebris = UnityHelper.Get<UIToggle>(menu, "TabDebris");

        this.mButtonSell = UnityHelper.Get<UIButton>(menu, "ButtonSell");
        this.mButtonExpand = UnityHelper.Get<UIButton>(menu, "ButtonExpand");

        this.mLabelCapacity = UnityHelper.Get<UILabel>(this.transform, "Bottom/LabelCapacity");

        this.mBottom = UnityHelper.GetObject(this.transform, "Bottom");

        this.mListPanel = UnityHelper.Get<UIPanel>(this.transform, "ListPanel");
        this.mListContent = this.mListPanel.GetComponentInChildren<UIListContent>();

        // The clip height is the screen height minus 416 units. The centre moves down by half that
        // height, so the region runs from y = 0 down to minus the height. For example,
        // Config.RealHeight 1136 gives a height of 720 and a centre y of -360.
        Vector4 clipRegion = this.mListPanel.baseClipRegion;
        clipRegion.w = Config.RealHeight - (366 + 50);
        clipRegion.y = -(clipRegion.w / 2);
        this.mListPanel.baseClipRegion = clipRegion;

        this.mTabBuff = UnityHelper.Get<UIToggle>(menu, "TabBuff");
        this.mHeroBuff = UnityHelper.Get<HeroBuffController>(this.transform, "HeroBuffPanel");

        this.mDebrisFlag = UnityHelper.GetObject(menu, "TabDebris/Flag");
        this.mCollectFlag = UnityHelper.GetObject(menu, "TabBuff/Flag");

        // The buff tab starts hidden, though its flag and change handler are still set up.
        this.mTabBuff.gameObject.SetActive(false);
    }

    private void InitializeEvent()
    {
        // Clicks from every item renderer arrive at OnTriggerEvent through this handler, tagged
        // with an event name.
        this.mListContent.eventHandler = this.OnTriggerEvent;

        this.mHeroModel = ModelManager.GetModel<HeroModel>();
        this.mHeroModel.AddObserver("ComposeSucceed", this.OnCombineSucceed);
        this.mHeroModel.AddObserver("StrengthenSucceed", this.OnStrengthenSucceed);
        this.mHeroModel.AddObserver("ReliveSucceed", this.OnReliveSucceed);
        this.mHeroModel.AddObserver("SellSucceed", this.OnSellSucceed);
        this.mHeroModel.AddObserver("ExpandSucceed", this.OnExpandSucceed);

        // UIToggle.onChange fires on both selection and deselection, so each tab handler checks
        // its toggle's value before acting.
        EventDelegate.Add(this.mTabHero.onChange, this.OnChangeHero);
        EventDelegate.Add(this.mTabDebris.onChange, this.OnChangeDebris);

        EventDelegate.Add(this.mButtonSell.onClick, this.OnClickSell);
        EventDelegate.Add(this.mButtonExpand.onClick, this.OnClickExpand);

        EventDelegate.Add(this.mTabBuff.onChange, this.OnChangeBuff);
    }

    /// <summary>
    /// Turns the fragment tab's flag on as soon as any fragment's num reaches its compose_num in
    /// the fragment table; for example, 30 against 30 lights it. Fragments with no table entry are
    /// skipped. This method never turns the flag off; OnChangeDebris does that.
    /// </summary>
    private void CheckDebrisFlag()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();

        List<HeroDebrisValue> debrisList = model.HeroDebris;
        for (int i = 0; i < debrisList.Count; i++)
        {
            XmlHerosDebris debris = XmlModel.Get<XmlHerosDebris>(debrisList[i].id);
            if (debris != null)
            {
                if (debrisList[i].num >= debris.compose_num)
                {
                    this.mDebrisFlag.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Lights the buff tab's flag only when three things hold: direct entry 12093 exists with num
    /// at least 10, the user's level is at least the HeroCollect open_point, and some buff hero has
    /// is_have 1 but activate not 1. If any condition fails, the flag is left as it is.
    /// </summary>
    private void CheckCollectFlag()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();

        DirectValue direct = model.GetDirectByID(12093);
        if (direct == null || direct.num < 10)
        {
            return;
        }

        XmlOpenConditions openCondition = XmlModel.Get<XmlOpenConditions>("HeroCollect");
        if (openCondition != null)
        {
            if (model.User.level >= openCondition.open_point)
            {
                List<DaoHengHeroValue> buffList = model.DaohengHeroes;
                for (int i = 0; i < buffList.Count; i++)
                {
                    if (buffList[i].is_have == 1 && buffList[i].activate != 1)
                    {
                        this.mCollectFlag.SetActive(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// HeroModel has already dropped its fragment cache, so GetAllDebris builds a fresh sorted list
    /// here before the flag is checked again.
    /// </summary>
    private void OnCombineSucceed(object data)
    {
        LabelAlert.Show("招募成功");

        this.mListContent.DataProvider = this.mHeroModel.GetAllDebris();

        this.CheckDebrisFlag();
    }

    private void OnStrengthenSucceed(object data)
    {
        ASObject args = data as ASObject;

        // args carries the request's stype as "type" and the updated hero. The popup is reset with
        // that hero only once the effect finishes. HeroModel dropped its companion cache, so
        // GetAllHero re-sorts the list.
        HeroStrengthenPopup.ShowEffect((int)args["type"], () =>
                                                {
                                                    HeroStrengthenPopup.Reset(args["hero"] as HeroValue);
                                                });

        this.mListContent.DataProvider = this.mHeroModel.GetAllHero();
    }

    private void OnReliveSucceed(object data)
    {
        HeroValue heroInfo = data as HeroValue;

        // The success popup and the relive popup reset run only from the effect's completion
        // callback.
        HeroReliveSuccPopup.ShowEffect(() =>
             {
                 HeroReliveSuccPopup.Show(heroInfo, "Hero");
                 HeroRelivePopup.Reset(heroInfo);
             }, null);
    }

    private void OnSellSucceed(object data)
    {
        LabelAlert.Show("出售成功");

        // By this point HeroModel has pruned sold heroes from its caches; the capacity label then
        // counts whatever list is currently bound.
        SellItemPopup.Reset();
        this.UpdateCapactiy();
    }

    private void OnExpandSucceed(object data)
    {
        LabelAlert.Show("擴儲成功");
        this.UpdateCapactiy();
    }

    /// <summary>
    /// Both casts are tried because renderers send either a HeroValue or a HeroDebrisValue. The
    /// cast that does not match gives null, so each case uses only the variable its sender
    /// provides. ClickDebris carries a HeroValue built by the fragment renderer, not the fragment
    /// itself.
    /// </summary>
    private void OnTriggerEvent(string type, object data)
    {
        HeroValue heroInfo = data as HeroValue;
        HeroDebrisValue debrisInfo = data as HeroDebrisValue;
        switch (type)
        {
            // to combine debris
            case "ClickCombine":
                this.mHeroModel.DoCombineHero(debrisInfo.etid);
                break;
            case "ClickHero":
                string buttons = "Back";
                // Only heroes whose is_on is not 1 get a Replace button; for example, is_on 2
                // gives "Back|Replace".
                if (heroInfo.is_on != 1)
                {
                    buttons += "|Replace";
                }
                HeroPopup.Show(heroInfo, buttons, this.OnReplaceHero, HeroPopup.Type.Owner, null, null);
                break;
            case "ClickDebris":
                HeroPopup.Show(heroInfo, "Back", this.OnReplaceHero, HeroPopup.Type.Owner, null, null);
                break;
            case "ClickDress":
                ModuleManager.Show("Dress");
                break;
            case "HeroRelive":
                HeroRelivePopup.Show(data as HeroValue, this.OnReliveHero);
                break;
            case "HeroStrengthen":
                HeroStrengthenPopup.Show(heroInfo, this.OnStrengthenHero);
                break;
        }
    }

    /// <summary>
    /// Ignores type and data, shows a hint and opens the formation screen.
    /// </summary>
    private void OnReplaceHero(string type, object data)
    {
        Alert.Show("點選陣容夥伴可檢視夥伴資訊或更換夥伴");
        ModuleManager.Show("Formation");
    }

    private void OnReliveHero(object data)
    {
        // A null result from the relive popup is treated as a cancel, and no request is sent.
        if (data != null)
        {
            HeroValue info = data as HeroValue;
            this.mHeroModel.DoRelive(info.htid);
        }
    }

    /// <summary>
    /// Dispatches on the popup's request type. Plain strengthening joins the htids of the heroes to
    /// consume with commas, so 12, 34 and 56 give "12,34,56". The first entry seeds the string, so
    /// the list is expected to hold at least one hero. The soul variants send a count of 1 with
    /// data as the force value, or a count of 5 with force 0.
    /// </summary>
    private void OnStrengthenHero(string type, object sender, object data)
    {
        if (type == "DoHeroStrengthen")
        {
            HeroValue hero = sender as HeroValue;
            ArrayList list = data as ArrayList;
            string strengthenIDs = (list[0] as HeroValue).htid.ToString();
            for (int i = 1; i < list.Count; i++)
            {
                strengthenIDs += "," + (list[i] as HeroValue).htid;
            }
            this.mHeroModel.DoStrengthen(hero.htid, strengthenIDs);
        }
        else if (type == "DoHeroStrengthenSoul")
        {
            HeroValue hero = sender as HeroValue;

            int sup = (int)data;

            this.mHeroModel.DoSoulStrengthen(hero.htid, 1, sup);
        }
        else if (type == "DoHeroStrengthenSoulFive")
        {
            HeroValue hero = sender as HeroValue;
            this.mHeroModel.DoSoulStrengthen(hero.htid, 5);
        }
    }

    private void OnClickExpand()
    {
        UserValue user = GlobalModel.GetUser();
        // Buying stops once max_hero reaches max_hero_expand.
        if (user.max_hero >= user.max_hero_expand)
        {
            LabelAlert.Show("攜帶數量已達上限，無法繼續購買");
        }
        else
        {
            // The price rises by 5 for every 5 slots above 200. Division truncates toward zero and
            // the result never drops below 0. For example, max_hero 210 gives stepAdd 2 and cost
            // 30, 200 gives 20, 190 gives 10, and 180 gives 0. Each purchase adds 5 to max_hero in
            // HeroModel.ExpandHeroCallback.
            int stepAdd = (user.max_hero - 200) / 5;
            int cost = Mathf.Max(0, 20 + (stepAdd * 5));
            Alert.Show("購買5個夥伴背包攜帶數量\n需要花費" + cost + "金判", string.Empty, 3u, null, (uint detail) =>
            {
                // Only button code 1 sends the expand request; any other choice does nothing.
                if (detail == 1u)
                {
                    this.mHeroModel.DoExpandHero();
                }
            });
        }
    }

    private void OnClickSell()
    {
        // The sell list comes from the model's cache, and GetAllHeroForSell clears every selection
        // on each call after the first.
        SellItemPopup.Show(this.mHeroModel.GetAllHeroForSell(), AssetManager.LoadAtModule("HeroSellItemRenderer", "Hero"), 7, this.OnSellHero);
    }

    private void OnSellHero(object data)
    {
        ArrayList list = data as ArrayList;
        if (list == null || list.Count == 0)
        {
            LabelAlert.Show("還沒有選擇需要出售的夥伴");
            return;
        }
        // Builds "htid:num|" for each hero, ending with a trailing bar; for example, 101 x1 and
        // 205 x2 give "101:1|205:2|". HeroModel.SellHeroCallback relies on that trailing bar when
        // it skips the last split piece. Entries that are not HeroValue are left out.
        string istr = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            HeroValue info = list[i] as HeroValue;
            if (info != null)
            {
                istr += info.htid + ":" + info.num + "|";
            }
        }
        this.mHeroModel.DoSellHero(istr);
    }

    private void OnChangeHero()
    {
        if (this.mTabHero.value == true)
        {
            // Shows the companion list with the sell, expand and capacity widgets, and records 7
            // in mBagFlag for OnChangeBuff.
            this.mListPanel.gameObject.SetActive(true);

            this.mHeroBuff.gameObject.SetActive(false);

            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroItemRenderer", "Hero");
            this.mListContent.DataProvider = this.mHeroModel.GetAllHero();
            this.mListContent.InvalidAnimateNow(1);

            this.mButtonSell.gameObject.SetActive(true);
            this.mButtonExpand.gameObject.SetActive(true);
            this.mBottom.SetActive(true);

            this.UpdateCapactiy();

            this.mBagFlag = 7;
        }
    }

    private void OnChangeDebris()
    {
        if (this.mTabDebris.value == true)
        {
            this.mListPanel.gameObject.SetActive(true);

            this.mHeroBuff.gameObject.SetActive(false);

            this.mListContent.ItemRenderer = AssetManager.LoadAtModule("HeroDebrisItemRenderer", "Hero");
            this.mListContent.DataProvider = this.mHeroModel.GetAllDebris();
            this.mListContent.InvalidAnimateNow(1);

            // Sell, expand and the capacity bar stay hidden while fragments are listed, and
            // visiting this tab clears its flag.
            this.mButtonSell.gameObject.SetActive(false);
            this.mButtonExpand.gameObject.SetActive(false);
            this.mBottom.SetActive(false);

            this.mDebrisFlag.SetActive(false);

            this.mBagFlag = 8;
        }
    }

    private void OnChangeBuff()
    {
        if (this.mTabBuff.value == true)
        {
            XmlOpenConditions openCondition = XmlModel.Get<XmlOpenConditions>("HeroCollect");
            // When the user's level is below open_point, the tab switch is undone. The buff tab's
            // toggled objects are turned off, the open hint is shown, and the tab recorded in
            // mBagFlag is selected again. If mBagFlag is still 0, neither tab is selected again.
            if (openCondition.open_point > GlobalModel.GetUser().level)
            {
                UIToggledObjects objs = this.mTabBuff.GetComponent<UIToggledObjects>();
                objs.Set(false);

                LabelAlert.Show(openCondition.name + openCondition.point_out);

                if (this.mBagFlag == 7)
                {
                    objs = this.mTabHero.GetComponent<UIToggledObjects>();
                    objs.Set(true);
                    this.mTabHero.value = true;
                }
                if (this.mBagFlag == 8)
                {
                    objs = this.mTabDebris.GetComponent<UIToggledObjects>();
                    objs.Set(true);
                    this.mTabDebris.value = true;
                }
            }
            else
            {
                // Once unlocked, the buff panel replaces the list and its widgets, and visiting
                // the tab clears the buff flag.
                this.mHeroBuff.gameObject.SetActive(true);
                this.mHeroBuff.InvalidNow();

                this.mListPanel.gameObject.SetActive(false);
                this.mButtonSell.gameObject.SetActive(false);
                this.mButtonExpand.gameObject.SetActive(false);
                this.mBottom.SetActive(false);

                this.mCollectFlag.SetActive(false);
            }
        }
    }

    private void UpdateCapactiy()
    {
        // Counts whatever list is bound to mListContent, which is the companion list after the
        // companion tab has set it. The count is shown in green against max_hero, for example
        // 37/200.
        this.mLabelCapacity.text = "攜帶數: [00ff00]" + this.mListContent.DataProvider.Count + "/" + GlobalModel.GetUser().max_hero;
    }
}
