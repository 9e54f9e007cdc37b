/*
 * Shows the equipment collection buff panel: one row per equipment collection entry, plus totals
 * of the stat bonuses of activated entries. EquipBuffController pulls the entries from GlobalModel
 * in CreateData and writes to those same entry objects. When a row is clicked it opens the alert
 * or the upgrade child and keeps the clicked entry in mCollectInfoVO. EquipBuffModel sends
 * activation and upgrade requests over SocketManager and turns the replies into observer
 * notifications by name. After an activation result the controller patches the stored entry,
 * rebuilds the data and pushes that entry back into the grid. Observers are added in Start and
 * removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipBuffController : HeroBuffController
{
    /// <summary>
    /// Entry last clicked for activation or upgrade. The activation result handler and
    /// OnCreateItemData both read it, so OnClickActive must set it before a result arrives.
    /// </summary>
    private CollectInfoVO mCollectInfoVO;
    private EquipBuffModel mEquipBuffModel;
    /// <summary>
    /// Upgrade child panel found under EquipBuffUp; it is hidden at start and shown with the
    /// clicked entry on BUFF_UP.
    /// </summary>
    private EquipBuffUpController mEquipBuffUp;
    /// <summary>
    /// Registers the two model observers, finds and hides the upgrade child, runs Init and sets
    /// mIsStart. It then disables this component, so Unity stops calling its Update, before calling
    /// Validate.
    /// </summary>
    protected override void Start()
    {
        mEquipBuffModel = ModelManager.GetModel<EquipBuffModel>();
        mEquipBuffModel.AddObserver("GetActivationItemResule", OnGetActivationItemResule);
        mEquipBuffModel.AddObserver("GetUpItem", OnGetUpItemResule);
        mEquipBuffUp = UnityHelper.Get<EquipBuffUpController>(transform, "EquipBuffUp");
        mEquipBuffUp.gameObject.SetActive(false);
        Init();
        mIsStart = true;
        this.enabled = false;
        Validate();
    }

    /// <summary>
    /// Runs after a successful activation. It writes activate 2 and level 1 straight into the
    /// GlobalModel entry for the stored id, so the CreateData that follows counts that entry in the
    /// totals. The lineup attribute cache is invalidated because those summed bonuses change.
    /// </summary>
    private void OnGetActivationItemResule(object data)
    {
        mHeroBuffAlert.gameObject.SetActive(false);
        GlobalModel _globalModel = ModelManager.GetModel<GlobalModel>();
        _globalModel.GetEquipCollectByID(mCollectInfoVO.id).activate = 2;
        _globalModel.GetEquipCollectByID(mCollectInfoVO.id).level = 1;
        HeroHelper.InvalidateLineupHeroAttrbuteCache();
        OnCreateItemData();
    }

    /// <summary>
    /// Rebuilds the rows and the summary, then hands the stored entry to the grid's data provider
    /// for each row whose id matches it. Casting every row to CollectInfoVO assumes mListCollection
    /// holds only that type.
    /// </summary>
    private void OnCreateItemData()
    {
        CreateData();
        CreatSumBuff();

        for (int i = 0; i < mListCollection.Count; i++)
        {
            CollectInfoVO info = (CollectInfoVO)mListCollection[i];
            if (info.id == mCollectInfoVO.id)
            {
                info = mCollectInfoVO;
                mGrid.DataProvider.UpdateItem(info);
            }
        }  
    }

    private void OnDestroy()
    {
        if (mEquipBuffModel != null)
        {
            mEquipBuffModel.RemoveObserver("GetActivationItemResule", OnGetActivationItemResule);
            mEquipBuffModel.RemoveObserver("GetUpItem", OnGetUpItemResule);
            mEquipBuffModel = null;
        }
    }

    /// <summary>
    /// Same refresh as after activation, but without writing to GlobalModel.
    /// </summary>
    private void OnGetUpItemResule(object data)
    {
        OnCreateItemData();
    }

    /// <summary>
    /// Dispatches row clicks by type string. The hero click opens the alert, DropSearch opens the
    /// drop chart and BUFF_UP opens the upgrade panel. The checks are separate ifs, so a type that
    /// matches none of them does nothing.
    /// </summary>
    protected override void OnClickActive(string type, object data)
    {
        if (type == HeroBuffItemRenderer.CLICK_HERO)
        {
            mCollectInfoVO = (CollectInfoVO)data;
            mHeroBuffAlert.gameObject.SetActive(true);
            mHeroBuffAlert.Data = mCollectInfoVO;
        }

        if (type == "DropSearch")
        {
            // The ChartVO only carries the XmlDropSearch that shares the entry's id; its
            // dropSearch is read straight back and its id is passed to the chart.
            XmlDropSearch _search = new ChartVO() { dropSearch = XmlModel.Get<XmlDropSearch>((data as CollectInfoVO).id) }.dropSearch;
            ChartDropSearchController.Show(_search.id);
        }

        if (type == HeroBuffItemRenderer.BUFF_UP)
        {
            mCollectInfoVO = (CollectInfoVO)data;
            mEquipBuffUp.gameObject.SetActive(true);
            mEquipBuffUp.Data = data;
        }
    }

    /// <summary>
    /// Copies the global list, but the copy holds the same entry objects, so the need_num, sliver,
    /// level, buff and type writes below also change the GlobalModel entries. Totals are summed
    /// only over entries with activate 2.
    /// </summary>
    protected override void CreateData()
    {
        GlobalModel _globalMoDel = ModelManager.GetModel<GlobalModel>();

        List<CollectInfoVO> _list = new List<CollectInfoVO>(_globalMoDel.EquipCollect);
        // Six slots, one per tracked cell id: 1, 2, 6, 7, 32 and 34 in that order, which line up
        // with HP, AT, DF, MDF, FAT and FDF.
        mArrStr = new string[6];
        mArrStrNum = new string[6];
        mSumNum = _list.Count;
        mValNum = 0;
        HP = 0;
        AT = 0;
        DF = 0;
        MDF = 0;
        FAT = 0;
        FDF = 0;
        // Five entries per row at 220 units each. For example, 12 entries give ceil(2.4) = 3 rows,
        // a 640 by 660 box centred at y -330 so that its top sits at the origin, and a widget
        // height of 660. Zero entries give a zero-height box.
        mBox.size = new Vector2(640, Mathf.CeilToInt(mSumNum / 5f) * 220);
        mBox.center = new Vector2(0, -mBox.size.y / 2);
        mWidget.height = (int)mBox.size.y;
        for (int i = 0; i < _list.Count; i++)
        {
            var data = _list[i];
            // list_attribute4 is read as pipe-separated parts of comma-separated integers. Only
            // when there are at least two parts does the first part's third field become need_num
            // (if its second field is the exp value). Likewise, the second part's third field
            // becomes sliver (if its second field is the silver value).
            string[] _compAarr = XmlModel.Get<XmlItemArm>(data.id).list_attribute4.Split('|');
            if (_compAarr.Length > 1)
            {
                string[] num1Arr = _compAarr[0].Split(',');
                var num1 = 0;
                if (int.Parse(num1Arr[1]) == (int)EnumGlobalHerp.exp)
                {
                    num1 = int.Parse(num1Arr[2]);
                    (_list[i] as CollectInfoVO).need_num = num1;
                }
                string[] num2Arr = _compAarr[1].Split(',');
                var num2 = 0;
                if (int.Parse(num2Arr[1]) == (int)EnumGlobalDirect.silver)
                {
                    num2 = int.Parse(num2Arr[2]);
                    (_list[i] as CollectInfoVO).sliver = num2;
                }
            }

            // list_attribute3 is read as cellId,value. The cell picks the label slot, and the
            // value is multiplied by level.
            string[] _numAarr = XmlModel.Get<XmlItemArm>(data.id).list_attribute3.Split(',');
            XmlNumericBaseCell _cell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(_numAarr[0]));
            int _value = 0;
            // _value feeds only the row's buff text and stays 0 unless num_type is 1; the totals
            // below parse the raw value whatever num_type is.
            if (_cell.num_type == 1)
            {
                _value = (int.Parse(_numAarr[1]));
            }
            if (_cell.id == 1)
            {
                mArrStr[0] = _cell.display_st + ": ";
            }
            if (_cell.id == 2)
            {
                mArrStr[1] = _cell.display_st + ": ";
            }
            if (_cell.id == 6)
            {
                mArrStr[2] = _cell.display_st + ": ";
            }
            if (_cell.id == 7)
            {
                mArrStr[3] = _cell.display_st + ": ";
            }
            if (_cell.id == 32)
            {
                mArrStr[4] = _cell.display_st + ": ";
            }
            if (_cell.id == 34)
            {
                mArrStr[5] = _cell.display_st + ": ";
            }

            // Only activated entries count toward mValNum and the totals. For example, value 50 at
            // level 3 on cell 1 adds 150 to HP.
            if (data.activate == 2)
            {
                mValNum++;
                if (_cell.id == 1)
                {
                    HP += int.Parse(_numAarr[1]) * data.level;
                }
                if (_cell.id == 2)
                {
                    AT += int.Parse(_numAarr[1]) * data.level;
                }
                if (_cell.id == 6)
                {
                    DF += int.Parse(_numAarr[1]) * data.level;
                }
                if (_cell.id == 7)
                {
                    MDF += int.Parse(_numAarr[1]) * data.level;
                }
                if (_cell.id == 32)
                {
                    FAT += int.Parse(_numAarr[1]) * data.level;
                }
                if (_cell.id == 34)
                {
                    FDF += int.Parse(_numAarr[1]) * data.level;
                }
            }
            // Level 0 is raised to 1 only after the totals are summed, so the row text shows at
            // least one multiple: value 50 at level 0 reads as +50.
            if (data.level == 0)
            {
                data.level = 1;
            }
            data.buff = _cell.display + "+" + _value * data.level;
            data.type = "item";
        }
        // Each total gets an NGUI color tag and a plus sign, so an HP total of 150 becomes
        // [00ff00]+150.
        mArrStrNum[0] = "[00ff00]+" + HP;
        mArrStrNum[1] = "[00ff00]+" + AT;
        mArrStrNum[2] = "[00ff00]+" + DF;
        mArrStrNum[3] = "[00ff00]+" + MDF;
        mArrStrNum[4] = "[00ff00]+" + FAT;
        mArrStrNum[5] = "[00ff00]+" + FDF;
        mData = _list;
        int _haveNum = 0;
        // Owned count of the zhenqishi direct value, or 0 when GlobalModel has no record of it.
        DirectValue num = _globalMoDel.GetDirectByID((int)EnumGlobalDirect.zhenqishi);
        if (num != null)
        {
            _haveNum = num.num;
        }
        mLblHaveNum.text = "[01fd30]" + _haveNum;
        mLblHaveNum.MakePixelPerfect();
    }
}

/// <summary>
/// Wraps the EQUIPBUFF socket category. Requests go out through PushMessage, and replies come back
/// to the callbacks registered in the constructor, which notify observers by name.
/// </summary>
public class EquipBuffModel : Model
{
    private SocketManager mSocketManager;

    public EquipBuffModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // EQUIPBUFF_UP and TREASURE_UP replies both go to GetUpItemCallback, so both raise the
        // same notifications.
        mSocketManager.RegisterCallback((int)EnumMessageCategory.EQUIPBUFF,
            (int)EnumMessage.EQUIPBUFF_ACTIVATION, GetActivationItemCallback, true);
        mSocketManager.RegisterCallback((int)EnumMessageCategory.EQUIPBUFF,
            (int)EnumMessage.EQUIPBUFF_UP, GetUpItemCallback, true);
        mSocketManager.RegisterCallback((int)EnumMessageCategory.EQUIPBUFF,
            (int)EnumMessage.TREASURE_UP, GetUpItemCallback, true);
    }

    /// <summary>
    /// On success it notifies GetActivationItemResule, the name EquipBuffController observes, and
    /// shows a fixed label. On failure it shows the server message only when status is 0; otherwise
    /// nothing is shown.
    /// </summary>
    private void GetActivationItemCallback(ASObject response, ASObject request)
    {
        ActionResult vo = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(vo))
        {
            NotifyAnObserver("GetActivationItemResule", null);
            LabelAlert.Show("啟用成功");
        }
        else
        {
            if (vo.status == 0)
            {
                LabelAlert.Show(vo.msg);
            }
        }
    }

    public void DoGetActivationItemRequest(ASObject obj)
    {
        mSocketManager.PushMessage((int)EnumMessageCategory.EQUIPBUFF,
            (int)EnumMessage.EQUIPBUFF_ACTIVATION, obj);
    }

    /// <summary>
    /// On success it raises GetUpItemResule and on failure GetUpItemResuleFalse, followed by the
    /// same status-0 message rule as activation.
    /// </summary>
    private void GetUpItemCallback(ASObject response, ASObject request)
    {
        ActionResult vo = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(vo))
        {
            NotifyAnObserver("GetUpItemResule", null);
        }
        else
        {
            NotifyAnObserver("GetUpItemResuleFalse", null);
            if (vo.status == 0)
            {
                LabelAlert.Show(vo.msg);
            }
        }
    }

    public void DoGetUpItemRequest(ASObject obj)
    {
        mSocketManager.PushMessage((int)EnumMessageCategory.EQUIPBUFF,
            (int)EnumMessage.EQUIPBUFF_UP, obj);
    }

    /// <summary>
    /// Same category as DoGetUpItemRequest but sends the TREASURE_UP message; its reply also
    /// arrives at GetUpItemCallback.
    /// </summary>
    public void DoGetUpItemTreasrueRequest(ASObject obj)
    {
        mSocketManager.PushMessage((int)EnumMessageCategory.EQUIPBUFF,
            (int)EnumMessage.TREASURE_UP, obj);
    }
}
