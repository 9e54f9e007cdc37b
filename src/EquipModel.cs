/*
 * Holds the equipment module's server calls and its list snapshots. Each Do method pushes a
 * message on command 3 with its own sub id. The callback registered for that sub id in the
 * constructor checks the action result, updates GlobalModel where needed, and notifies observers
 * under the string constants or shows the server message. The DoCopy methods wrap GlobalModel's
 * equips, fragments or dresses in copy objects, attach the matching capacity and publish them as
 * one ItemModelValue for the list view. ShowSuccinct leaves EquipData and ShowType for the
 * equipment screen to read when it starts, and the two comparers set the bag order.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class EquipModel:Model
{
    public const string Set_Arm = "Set_arm";

    public const string Up_Item_Level = "Up_item_level";
    public const string Auto_Up_Item_Level = "Auto_up_item_level";
    public const string Wash = "Wash";
    public const string Replace_Wash = "Replace_wash";

    /// <summary>
    /// Several event strings differ from their constant names, so subscribe and notify through the
    /// constants rather than typing the string.
    /// </summary>
    public const string Set_Tfragment_List = "Get_tfragment_list";
    public const string Buy_bag_succ = "Buy_bag_succ";
    public const string Sell_item_succ = "Sell_item_succ";

    public const string Is_new = "Is_new";
    public const string Set_dress_list = "Get_dress_list";

    private SocketManager mSocketManager;

    /// <summary>
    /// Set to 1 by ShowSuccinct. The controller reads it on start to open the refine window for
    /// mEquipData, then sets it back to 0.
    /// </summary>
    private int mShowType;
    private EquipValue mEquipData;

    /// <summary>
    /// Set by ShowSuccinct and read after a strengthen or refine finishes, so the controller can
    /// return to the Formation screen.
    /// </summary>
    public bool mIsShowFromFormation = false;
    public EquipModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(3, 2, UpItemLevelCallback);
        mSocketManager.RegisterCallback(3, 3, WashItemCallback);
        mSocketManager.RegisterCallback(3, 4, ReplaceWashCallback);
        mSocketManager.RegisterCallback(3, 5, SellItemCallback);
        mSocketManager.RegisterCallback(3, 7, FragmentCombineCallback);
        mSocketManager.RegisterCallback(3, 8, ExpansionBagCallback);
        mSocketManager.RegisterCallback(3, 20, AutoUpItemLevelCallback);
    }

    #region 消息请求回调

    /// <summary>
    /// On success the whole response is forwarded to Up_Item_Level observers; on failure only the
    /// message is shown.
    /// </summary>
    private void UpItemLevelCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            NotifyAnObserver(Up_Item_Level, response);
        }
        else
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            LabelAlert.Show(result.msg);
        }
    }

    public void DoUpItemLevel(int etid)
    {
        ASObject obj = new ASObject();
        obj["etid"] = etid;
        mSocketManager.PushMessage(3, 2, obj);
    }

    private void AutoUpItemLevelCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            NotifyAnObserver(Auto_Up_Item_Level, response);
        }
        else
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            LabelAlert.Show(result.msg);
        }
    }

    public void DoAutoUpItemLevel(int etid)
    {
        ASObject obj = new ASObject();
        obj["etid"] = etid;
        mSocketManager.PushMessage(3, 20, obj);
    }

    private void WashItemCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // On success only the washData part is decoded and sent to Wash observers. GlobalModel is
        // not changed until the replace call.
        if (ActionResult.Check(result, false, true))
        {
            EquipValue value = ObjectHelper.Get<EquipValue>(response["washData"]);
            NotifyAnObserver(Wash,value);
        }
        else
        {
            LabelAlert.Show(result.msg);
        }
    }

    public void DoWash(int etid, int wtype, int proc)
    {
        ASObject obj = new ASObject();
        obj["etid"] = etid;
        obj["wtype"] = wtype;
        obj["proc"] = proc;
        mSocketManager.PushMessage(3, 3, obj);
    }

    private void ReplaceWashCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(response["actionResult"]))
        {
            EquipValue value = ObjectHelper.Get<EquipValue>(response["washData"]);
            // The accepted wash result is written into GlobalModel before observers are told, so
            // later snapshots include it.
            GlobalModel materialModel = ModelManager.GetModel<GlobalModel>();
            materialModel.UpdateEquip(value);
            NotifyAnObserver(Replace_Wash, value);
        }
        else
        {
            // Failure text is shown only when status is 0, and other statuses stay silent; the
            // combine, expansion and sell replies follow the same rule.
            if (result.status == 0)
            {
                LabelAlert.Show(result.msg);
            }
        }
    }

    public void DoReplaceWash(int etid)
    {
        ASObject obj = new ASObject();
        obj["etid"] = etid;
        mSocketManager.PushMessage(3, 4, obj);
    }

    /// <summary>
    /// Item id of the last combine request. The combine reply is looked up by this value instead of
    /// being read from the request.
    /// </summary>
    private int mFragmentEtid;

    private void FragmentCombineCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(response["actionResult"]))
        {
            GlobalModel materialModel = ModelManager.GetModel<GlobalModel>();
            // Reads the fragment stack after the combine. A missing or empty stack is removed;
            // otherwise it is stored again.
            EquipFragmentValue value = materialModel.GetEquipFragmentByTID(mFragmentEtid);
            if (value == null || value.num <= 0)
            {
                materialModel.RemoveEquipFragment(value);
            }
            else
            {
                materialModel.UpdateEquipFragment(value);
            }
            // Republishes the fragment list, so an open fragment tab shows the new counts.
            DoCopyEquipFragmentValue();
            EquipValue itemValue = ObjectHelper.Get<EquipValue>(response["itemvo"]);
            XmlItemArm xmlData = XmlModel.Get<XmlItemArm>(itemValue.item_id);
            LabelAlert.Show("恭喜你獲得"+ xmlData.name);
        }
        else
        {
            if (result.status == 0)
            {
                LabelAlert.Show(result.msg);
            }
        }
    }

    public void DoFragmentCombine(int etid)
    {
        ASObject obj = new ASObject();
        obj["etid"] = etid;
        mSocketManager.PushMessage(3, 7, obj);
        // Saved for FragmentCombineCallback, which finds the fragment with it.
        mFragmentEtid = etid;
    }

    private void ExpansionBagCallback(ASObject response, ASObject request)
    {
        // bid comes from the original request. Only 1, 2 and 5 are handled, and any other reply is
        // ignored.
        int bid = (int)request["bid"];
        if(bid != 1 && bid != 2 && bid != 5){return;}
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, false))
        {
            GlobalModel materialModel = ModelManager.GetModel<GlobalModel>();
            LabelAlert.Show("擴儲成功");
            // Each bid raises its own limit by 5: 1 raises max_equip, 2 raises max_equip_fragment
            // and 5 raises max_dress. For example, max_equip 100 becomes 105.
            if (bid == 1)
            {
                materialModel.User.max_equip += 5;
            }
            else if(bid == 2)
            {
                materialModel.User.max_equip_fragment += 5;   
            }
            else if (bid == 5)
            {
                materialModel.User.max_dress += 5;   
            }
            // Observers then reread the capacity from the updated user values.
            NotifyAnObserver(Buy_bag_succ, null);
        }
        else
        {
            if (result.status == 0)
            {
                LabelAlert.Show(result.msg);
            }
        }
    }

    public void DoExpansionBag(int bid)
    {
        ASObject obj = new ASObject();
        obj["bid"] = bid;
        mSocketManager.PushMessage(3, 8, obj);
    }

    private void SellItemCallback(ASObject response, ASObject request)
    {
        int bid = (int)request["bid"];
        // Uses the same bid filter as the expansion reply, so sell replies for other bids are
        // dropped.
        if (bid != 1 && bid != 2 && bid != 5) { return; }
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, false))
        {
            LabelAlert.Show(result.msg);
            NotifyAnObserver(Sell_item_succ);
        }
        else
        {
            if (result.status == 0)
            {
                LabelAlert.Show(result.msg);
            }
        }
    }

    public void DoSellItem(int bid,string istr)
    {
        ASObject obj = new ASObject();
        obj["bid"] = bid;
        obj["istr"] = istr;
        mSocketManager.PushMessage(3, 5, obj);
    }
    #endregion

    #region 获取具体数据
    public void DoCopyEquipValue()
    {
        ItemModelValue itemValue = new ItemModelValue();
        // max is the user's equipment capacity, shown as the denominator of the carried count.
        itemValue.max = GlobalModel.GetUser().max_equip;
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        
        for (int i = 0; i < model.Equips.Count; i++)
        {
            CopyEquipValue value = new CopyEquipValue();
            // Each GlobalModel entry is wrapped in a new CopyEquipValue. The sort below reorders
            // only itemValue.item, not model.Equips.
            value.copy(model.Equips[i]);
            itemValue.item.Add(value);
        }

        itemValue.item.Sort(new EquipReverserClass());

        NotifyAnObserver(Set_Arm, itemValue);
    }

    public void DoCopyEquipFragmentValue()
    {
        ItemModelValue itemValue = new ItemModelValue();
        itemValue.max = GlobalModel.GetUser().max_equip_fragment;
        GlobalModel model = ModelManager.GetModel<GlobalModel>();

        for (int i = 0; i < model.EquipFragments.Count; i++)
        {
            CopyEquipFragmentValue value = new CopyEquipFragmentValue();
            value.copy(model.EquipFragments[i]);
            itemValue.item.Add(value);
        }

        itemValue.item.Sort(new FragmentReverserClass());

        NotifyAnObserver(Set_Tfragment_List,itemValue);
    }

    public void DoCopyEquipDressValue()
    {
        ItemModelValue itemValue = new ItemModelValue();
        itemValue.max = GlobalModel.GetUser().max_dress;
        GlobalModel model = ModelManager.GetModel<GlobalModel>();

        for (int i = 0; i < model.EquipDresses.Count; i++)
        {
            CopyEquipDressValue value = new CopyEquipDressValue();
            value.copy(model.EquipDresses[i]);
            itemValue.item.Add(value);
        }

        // Unlike equips and fragments, dresses are published in GlobalModel order without sorting.
        NotifyAnObserver(Set_dress_list, itemValue);
    }
    #endregion

    public void ShowSuccinct(EquipValue data, bool isShowFromFormation = false)
    {
        // Opens the Equip module and records the equipment with ShowType 1, so its controller
        // opens the refine window on start.
        ModuleManager.Show("Equip");
        mEquipData = data;
        mShowType = 1;
        mIsShowFromFormation = isShowFromFormation;
    }

    public EquipValue EquipData { get { return mEquipData; } }
    public int ShowType { get { return mShowType; } set { mShowType = value; } }
    public bool isShowFromFormation { get { return mIsShowFromFormation; } set { mIsShowFromFormation = value; } }


    public class EquipReverserClass : IComparer
    {
        #region IComparer 成员

        /// <summary>
        /// Puts equipped items (hpos not 0) first, then higher quality, then higher qualifications,
        /// then ascending id. For example, two unequipped items of quality 5 and 4 put the 5 first,
        /// because y's quality is compared against x's.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            XmlItemArm xmlx = XmlModel.Get<XmlItemArm>((x as CopyEquipValue).item_id);
            XmlItemArm xmly = XmlModel.Get<XmlItemArm>((y as CopyEquipValue).item_id);

            int result = 0;
            if ((y as CopyEquipValue).hpos != 0 && (x as CopyEquipValue).hpos == 0)
            {
                result = 1;
            }
            else if((y as CopyEquipValue).hpos == 0 && (x as CopyEquipValue).hpos != 0)
            {
                result = -1;
            }
            if (result == 0)
            {
                result = xmly.quality.CompareTo(xmlx.quality);
                
                if (result == 0)
                {
                    result = xmly.qualifications.CompareTo(xmlx.qualifications);

                    if (result == 0)
                    {
                        result = xmlx.id.CompareTo(xmly.id);
                    }
                }
            }

            return result;
        }

        #endregion
    }

    private class FragmentReverserClass : IComparer
    {
        #region IComparer 成员

        int IComparer.Compare(object x, object y)
        {
            XmlItemFragment xmlx = XmlModel.Get<XmlItemFragment>((x as CopyEquipFragmentValue).item_id);
            XmlItemFragment xmly = XmlModel.Get<XmlItemFragment>((y as CopyEquipFragmentValue).item_id);

            int result = 0;
            // Fragments whose num has reached need_part come first, so stacks that can be combined
            // lead the bag. For example, num 10 with need_part 10 ranks before num 12 with
            // need_part 20.
            if ((y as CopyEquipFragmentValue).num >= xmly.need_part && (x as CopyEquipFragmentValue).num < xmlx.need_part)
            {
                result = 1;
            }
            else if ((y as CopyEquipFragmentValue).num < xmly.need_part && (x as CopyEquipFragmentValue).num >= xmlx.need_part)
            {
                result = -1;
            }

            if (result == 0)
            {
                // Ties fall back to higher quality, then larger num, then ascending id.
                result = xmly.quality.CompareTo(xmlx.quality);
                if (result == 0)
                {
                    result = (y as CopyEquipFragmentValue).num .CompareTo((x as CopyEquipFragmentValue).num);
                    if (result == 0)
                    {
                        result = xmlx.id.CompareTo(xmly.id);
                    }
                }
            }
            return result;
        }
        #endregion
    }

}
