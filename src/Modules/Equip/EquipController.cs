/*
 * Runs the equipment screen, which has equipment, fragment and dress tabs over one shared list
 * view. Switching a tab sets mBagFlag, swaps the item renderer and asks EquipModel for a snapshot.
 * The model answers through Set_Arm, Set_Tfragment_List or Set_dress_list, all handled by
 * OnSetList, which fills the list and count label and keeps the snapshot in mData. Clicks on list
 * items arrive in OnTriggerEvent and open the detail, strengthen or refine windows, whose close
 * handlers copy the changed equipment back into the list. The expansion and sell buttons act on
 * the active tab, and red dots are set on start and cleared when their tab opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Modules.Equip
{
public class EquipController:MonoBehaviour
{
    private UISprite mBackground;
    private UIToggle mTabEquip;
    private UIToggle mTabEquipChip;
    private UIToggle mTabFashion;
    private UIPanel mPanel;
    private UIPanel mPlaidNumPanel;
    private UIButton mExpansionBtn;
    private UIButton mSellBtn;
    private SellItemWin mSellItemWin;
    private EquipSuccinctWin mSuccinctWin;
    private EquipBuffController EquipBuff;

    private GameObject mFragmentFlag;
    private GameObject mCollectFlag;
    private GameObject mMenu;

    private EquipModel mModel;
    private UILabel mNumLabel;
    
    /// <summary>
    /// The first dress in the dress list with hpos above 0, found in OnSetList while the dress tab
    /// is on.
    /// </summary>
    protected CopyEquipDressValue mSelectDressData;
    protected CopyEquipFragmentValue mFragData;
    /// <summary>
    /// The last ItemModelValue received in OnSetList; OnSell, OnBuyBagSucc and OnCloseSellWin read
    /// its item list.
    /// </summary>
    protected object mData;
    /// <summary>
    /// 1 while the equipment tab is active and 2 for the fragment tab. It is sent as bid for bag
    /// expansion and used to restore the previous tab.
    /// </summary>
    protected int mBagFlag;

    protected UIListContent mEquipListContent;
 

    private void Start()
    {
        // View lookups come first because the observers and click handlers below use these fields.
        InitializeView();

        mModel = ModelManager.GetModel<EquipModel>();
        mModel.AddObserver(EquipModel.Set_Arm, OnSetList);
        mModel.AddObserver(EquipModel.Set_Tfragment_List, OnSetList);
        mModel.AddObserver(EquipModel.Set_dress_list, OnSetList);
        mModel.AddObserver(EquipModel.Buy_bag_succ, OnBuyBagSucc);

        EventDelegate.Add(mTabEquip.onChange, OnChangeEquipTab);
        EventDelegate.Add(mTabEquipChip.onChange, OnChangeEquipChipTab);
        EventDelegate.Add(mTabFashion.onChange, OnFashionTab);
        EventDelegate.Add(mExpansionBtn.onClick, OnExpansion);
        EventDelegate.Add(mSellBtn.onClick, OnSell);
        mSellItemWin.CloseHandler = OnCloseSellWin;
        mSuccinctWin.CloseHandler = OnSucc;

        // ShowType 1 is set by EquipModel.ShowSuccinct. Resetting it to 0 keeps the refine window
        // from opening again the next time the screen starts.
        if (mModel.ShowType == 1)
        {
            OnShowSuccinct(mModel.EquipData);
            mModel.ShowType = 0;
        }

        // Red dots are only checked when the Equip navigation flag is present.
        if (NavigationHelper.HasFlag("Equip"))
        {
            CheckFragmentFlag();
            CheckCollectFlag();
        }
    }

    private void CheckFragmentFlag()
    {
        GlobalModel mode = ModelManager.GetModel<GlobalModel>();
        List<EquipFragmentValue> fraglist = mode.EquipFragments;
        for (int i = 0; i < fraglist.Count; i++)
        {
            // The flag turns on at the first fragment whose num reaches its need_part, such as 10
            // of 10. Entries without a config are skipped.
            XmlItemFragment fake = XmlModel.Get<XmlItemFragment>(fraglist[i].item_id);
            if (fake != null)
            {
                if (fraglist[i].num >= fake.need_part)
                {
                    mFragmentFlag.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 检查收藏是否有红点
    /// </summary>
    private void CheckCollectFlag()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        DirectValue min_shrine = model.GetDirectByID(12093);
        // 8宗门及以上开启
        if (min_shrine == null || min_shrine.num < 8)
        {
            return;
        }

        XmlOpenConditions opc = XmlModel.Get<XmlOpenConditions>("EquipCollect");
        // After the shrine check, the flag also needs the user level to be at least open_point,
        // and then any entry with activate or redDot set to 1.
        if (opc != null && model.User.level >= opc.open_point)
        {
            List<CollectInfoVO> lists = model.EquipCollect;
            for (int i = 0; i < lists.Count; i++)
            {
                if (lists[i].activate == 1 || lists[i].redDot ==1)
                {
                    mCollectFlag.SetActive(true);
                    break;
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            // Leaving the screen clears the Equip navigation flag and new mark, and calls
            // RemoveEquipNew.
            if (NavigationHelper.HasFlag("Equip"))
            {
                NavigationHelper.RemoveFlag("Equip");
            }

            if (NavigationHelper.HasNewFlag("Equip"))
            {
                NavigationHelper.RemoveNew("Equip");
            }

            NavigationHelper.RemoveEquipNew();


            mModel.RemoveObserver(EquipModel.Set_Arm, OnSetList);
            mModel.RemoveObserver(EquipModel.Set_Tfragment_List, OnSetList);
            mModel.RemoveObserver(EquipModel.Set_dress_list, OnSetList);
            mModel.RemoveObserver(EquipModel.Buy_bag_succ, OnBuyBagSucc);
            // Setting mModel to null makes a second OnDestroy skip all of this.
            mModel = null;
        }
    }

    private void InitializeView()
    {
        mMenu = UnityHelper.GetObject(transform,"Menu");
        mTabEquip = UnityHelper.Get<UIToggle>(mMenu, "TabEquip");
        mTabEquipChip = UnityHelper.Get<UIToggle>(mMenu, "TabEquipChip");
        mTabFashion = UnityHelper.Get<UIToggle>(mMenu, "TabFashion");
        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mPlaidNumPanel = UnityHelper.Get<UIPanel>(transform, "PlaidNumPanel");
        mExpansionBtn = UnityHelper.Get<UIButton>(mMenu, "ExpansionBtn");
        mSellBtn = UnityHelper.Get<UIButton>(mMenu, "SellBtn");
        mSellItemWin = UnityHelper.Get<SellItemWin>(transform, "SellItemWin");
        mSuccinctWin = UnityHelper.Get<EquipSuccinctWin>(transform, "EquipSuccinctWin");

        // Virtual height for a 640-wide layout, computed in integers: a 640x1136 screen gives
        // 1136, and a 750x1334 screen gives 1138.
        float height = 640*Screen.height/Screen.width;
        Vector4 v = new Vector4();
        v.x = mPanel.baseClipRegion.x;
        v.z = mPanel.baseClipRegion.z;
        v.w = height-426;            // -320(实际的背景高度) - 106(小人到顶的高度)
        // The clip region is re-centred so its top stays in place; with height 1136, w is 710 and
        // y is -355.
        v.y = -v.w/2;
        mPanel.baseClipRegion = v;

        mEquipListContent = gameObject.GetComponentInChildren<UIListContent>();
        // List items report clicks through this handler with an event type string and the item's
        // data.
        mEquipListContent.eventHandler = OnTriggerEvent;
        mNumLabel = mPlaidNumPanel.GetComponentInChildren<UILabel>();
        mFragmentFlag = UnityHelper.GetObject(mMenu, "TabEquipChip/Flag");
        mCollectFlag = UnityHelper.GetObject(mMenu, "TabFashion/Flag");

        EquipBuff = UnityHelper.Get<EquipBuffController>(transform, "EquipCollectfPanel");
        EquipBuff.gameObject.SetActive(false);
        mTabFashion.gameObject.SetActive(false); /// 收藏Mark
    }

    /// <summary>
    /// 互換
    /// </summary>
    private void OnChangeEquipTab()
    {
        // onChange fires both when the tab turns on and when it turns off, and only the tab being
        // turned on does the work.
        if (mTabEquip.value)
        {
            mPanel.gameObject.SetActive(true);
            mBagFlag = 1;
            mSellBtn.gameObject.SetActive(true);
            mEquipListContent.ItemRenderer = AssetManager.LoadAtModule("EquipItemRenderer", "Equip");
            // The list is filled later, when the model's Set_Arm event reaches OnSetList.
            mModel.DoCopyEquipValue();
            mPlaidNumPanel.gameObject.SetActive(true);
            EquipBuff.gameObject.SetActive(false);
        }
    }

    private void OnChangeEquipChipTab()
    {
        if (mTabEquipChip.value)
        {
            mPanel.gameObject.SetActive(true);
            mBagFlag = 2;
            mSellBtn.gameObject.SetActive(true);
            mEquipListContent.ItemRenderer = AssetManager.LoadAtModule("EquipFragmentItemRenderer", "Equip");
            mModel.DoCopyEquipFragmentValue();
            mPlaidNumPanel.gameObject.SetActive(false);
            EquipBuff.gameObject.SetActive(false);

            // Opening the fragment tab clears its red dot.
            mFragmentFlag.SetActive(false);
        }
    }

    private void OnFashionTab()
    {
        if (mTabFashion.value)
        {
            XmlOpenConditions opc = XmlModel.Get<XmlOpenConditions>("EquipCollect");
            // Below the required level the switch is undone: the tab's toggled objects are turned
            // off, and the tab given by mBagFlag is selected again.
            if (opc.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(opc.name + opc.point_out); ;
                UIToggledObjects toggleObject = mTabFashion.GetComponent<UIToggledObjects>();
                toggleObject.Set(false);
                if (mBagFlag == 1)
                {
                   toggleObject = mTabEquip.GetComponent<UIToggledObjects>();
                   toggleObject.Set(true);
                   mTabEquip.value = true;
                }
                else if (mBagFlag == 2)
                {
                    toggleObject = mTabEquipChip.GetComponent<UIToggledObjects>();
                    toggleObject.Set(true);
                    mTabEquipChip.value = true;
                }
                return;
            }

            // The dress tab shows the collection panel instead of the list, so the list, sell,
            // count and expansion controls are hidden.
            mPanel.gameObject.SetActive(false);
            mSellBtn.gameObject.SetActive(false);
            mPlaidNumPanel.gameObject.SetActive(false);
            mExpansionBtn.gameObject.SetActive(false);
            EquipBuff.gameObject.SetActive(true);
            EquipBuff.InvalidNow();

            mCollectFlag.SetActive(false);
        }
    }

    private void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "Show_equip_item":
                        // Forgeable equipment gets both Forge and Strengthen actions in the popup;
                        // other equipment gets only Strengthen.
                        if (XmlModel.Get<XmlItemArm>((data as CopyEquipValue).item_id).forge_able != 0)
                        {
                            EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Forge|Strengthen", OnShowStrengthenWin, EquipPopup.Type.Owner);
                        }
                        else
                        {
                            EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Strengthen", OnShowStrengthenWin, EquipPopup.Type.Owner);
                        }
                break;
            case "Show_fragment_item":
                EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Back", null, EquipPopup.Type.Owner);
                break;
            case "Open_strengthen_win":
                EquipStrengthenPopup.Show((data as CopyEquipValue).GetEquipValue(), transform, OnSucc);
                break;
            case "Open_succinct_win":
                // Refining needs level 26 and equipment whose forge_able is not 0. OnShowSuccinct
                // also goes through this case.
                if (GlobalModel.GetUser().level < 26)
                {
                    LabelAlert.Show("需26級開放");
                    return;
                }
                if (XmlModel.Get<XmlItemArm>((data as EquipValue).item_id).forge_able != 0)
                {
                    mSuccinctWin.Data = data;
                    mSuccinctWin.gameObject.SetActive(true);
                }
                else
                {
                    LabelAlert.Show("4星以下的裝備不能洗練！");
                }
                break;
            case "Frag_composite":
                // The result arrives later, when the combine reply makes the model republish the
                // fragment list into OnSetList.
                mFragData = (data as CopyEquipFragmentValue);
                mModel.DoFragmentCombine((data as CopyEquipFragmentValue).etid);
                break;
            case "Show_dress_item":
                DressPopup.Show((data as CopyEquipDressValue).GetEquipDressValue());
                break;
        }
    }

    /// <summary>
    /// Close handler for strengthen and refine. Each list entry with the same etid copies the new
    /// values and is redrawn, and the Formation screen is shown if the model says the flow started
    /// there.
    /// </summary>
    private void OnSucc(object obj)
    {
        for (int i = 0; i < mEquipListContent.DataProvider.Count; i++)
        {
            if ((obj as EquipValue).etid == (mEquipListContent.DataProvider[i] as CopyEquipValue).etid)
            {
                (mEquipListContent.DataProvider[i] as CopyEquipValue).copy(obj);
                mEquipListContent.DataProvider.UpdateItem(mEquipListContent.DataProvider[i]);
            }
        }

        if (mModel.isShowFromFormation == true)
        {
            mModel.isShowFromFormation = false;
            ModuleManager.Show("Formation");
        }
    }

    private void OnShowStrengthenWin(string type,object obj)
    {
        if (type == "EquipStrengthen")
        {
            EquipStrengthenPopup.Show(obj, transform, OnSucc);
        }
        else if (type == "EquipForce")
        {
            if (GlobalModel.GetUser().level < 26)
            {
                LabelAlert.Show("需26級開放");
                return;
            }
            mSuccinctWin.Data = obj;
            mSuccinctWin.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Expansion is offered on the equipment and dress tabs only while capacity is below its expand
    /// limit, and the fragment tab always hides it.
    /// </summary>
    private void OnShowExpansionBtn()
    {
        if (mTabEquip.value)
        {
            if (GlobalModel.GetUser().max_equip >= GlobalModel.GetUser().max_equip_expand)
            {
                mExpansionBtn.gameObject.SetActive(false);
                
            }
            else
            {
                mExpansionBtn.gameObject.SetActive(true);
            }
        }
        else if (mTabEquipChip.value)
        {
            mExpansionBtn.gameObject.SetActive(false);
        }
        else if (mTabFashion.value)
        {
            if (GlobalModel.GetUser().max_dress >= GlobalModel.GetUser().max_dress_expand)
            {
                mExpansionBtn.gameObject.SetActive(false);
            }
            else
            {
                mExpansionBtn.gameObject.SetActive(true);
            }
        }
    }
#region ModelData

    private void OnSetList(object data)
    {
        ItemModelValue value = (data as ItemModelValue);
        mData = value;
        // The model's item list becomes the data provider, so the model's sort sets the display
        // order.
        mEquipListContent.DataProvider = value.item;
        mEquipListContent.InvalidAnimateNow();
        // The label reads carried over capacity, for example 37/105.
        mNumLabel.text = "攜帶數:[00CC00]" + value.item.Count + "/" + value.max;
        OnShowExpansionBtn();
        if (mTabFashion.value)
        {
            mSelectDressData = null;
        
            foreach (var item in mEquipListContent.DataProvider)
            {
                // Scans from the front and stops at the first non-dress entry or at the first
                // dress with hpos above 0.
                if (!(item is CopyEquipDressValue)) break;
                if((item as CopyEquipDressValue).hpos>0)mSelectDressData = item as CopyEquipDressValue;
                if(mSelectDressData!=null)break;
            }
        }
    }
#endregion

    private void OnExpansion()
    {
        AudioManager.PlayButtonSound();
        string str = string.Empty;
        UserValue uvalue = GlobalModel.GetUser();
        int cost =0;
        if (mTabEquip.value)
        {
            str = mTabEquip.GetComponentInChildren<UILabel>().text;
            cost = (uvalue.max_equip - 100)/5;
        }
        else if (mTabEquipChip.value)
        {
            str = mTabEquipChip.GetComponentInChildren<UILabel>().text;
            cost = (uvalue.max_equip_fragment - 50) /5;
        }
        else if (mTabFashion.value)
        {
            str = mTabFashion.GetComponentInChildren<UILabel>().text;
            cost = (uvalue.max_dress - 100) / 5;
        }

        // The price rises by 5 for each step of 5 over the base capacity. max_equip 110 gives cost
        // 2 and itemCost 35, and 100 gives 25; fragments use a base of 50. Mathf.Max keeps the
        // price from going below 0.
        int itemCost = Mathf.Max(0, 25 + cost * 5);

        // The purchase goes ahead only through OnExpansionYes, when the alert returns 1u.
        Alert.Show("購買5個" + str + "背包攜帶數量,需要花費" + itemCost + "金判", "", 3u, null, this.OnExpansionYes);
    }

    private void OnSell()
    {
        AudioManager.PlayButtonSound();
        // The sell window gets the active tab's items from mData, while the menu, list and count
        // stay hidden until OnCloseSellWin.
        mSellItemWin.Data = (mData as ItemModelValue).item;
        mSellItemWin.gameObject.SetActive(true);
        mMenu.SetActive(false);
        mEquipListContent.gameObject.SetActive(false);
        mPlaidNumPanel.gameObject.SetActive(false);
    }



    private void OnExpansionYes(uint flags)
    {
        if (flags == 1u)
        {
            mModel.DoExpansionBag(mBagFlag);
        }
    }

    private void OnBuyBagSucc(object data)
    {
        // Only the capacity is reread from the user; the item count comes from the last snapshot.
        ItemModelValue value = (mData as ItemModelValue);
        if (mTabEquip.value)
        {
            mNumLabel.text = "攜帶數:[00CC00]" + value.item.Count + "/" + GlobalModel.GetUser().max_equip;
        }
        else if (mTabEquipChip.value)
        {
            mNumLabel.text = "攜帶數:[00CC00]" + value.item.Count + "/" + GlobalModel.GetUser().max_equip_fragment;
        }
        else if (mTabFashion.value)
        {
            mNumLabel.text = "攜帶數:[00CC00]" + value.item.Count + "/" + GlobalModel.GetUser().max_dress;
        }
        OnShowExpansionBtn();
    }

    private void OnCloseSellWin(object data)
    {
        mMenu.SetActive(true);
        mEquipListContent.gameObject.SetActive(true);
        mPlaidNumPanel.gameObject.SetActive(true);
        ItemModelValue value = (mData as ItemModelValue);
        // Uses the max stored in the snapshot, not the user's current capacity.
        mNumLabel.text = "攜帶數:[00CC00]" + value.item.Count + "/" + value.max;
    }

    private void OnShowSuccinct(object data)
    {
        // Goes through the same level and forge_able checks as a list click.
        OnTriggerEvent("Open_succinct_win", data);
    }
    
}
}
