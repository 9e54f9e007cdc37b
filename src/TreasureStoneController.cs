/*
 * Drives the treasure gem-inlay screen. It builds four slot renderers, lets the player pick a
 * treasure and a gem, and sends insert, exchange and gamble requests through ITreasureStoneModel.
 * Start runs InitView before InitModel because InitModel writes to the labels, texture and
 * collider that InitView looks up. Model notifications for the selected treasure, a successful
 * insert and a successful exchange refresh the slots and the attribute labels. Slots, popups and
 * the child panels all report back through the single OnEventTypeHandler dispatcher, keyed by
 * event strings, and mInsertPos carries the chosen slot from a slot click to the insert request
 * and its reply.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureStoneController : Controller
{
    public TreasureStoneController ()
	{

	}

    GameObject mTop = null;
    GameObject mCenter = null;
    GameObject mBottom = null;
    UILabel mDescription = null;
    GameObject mTreasure = null;
    UITexture mTreasureBody = null;
    UILabel mTips = null;
    GameObject mTreasureDesc = null;
    UILabel mTreasureName = null;
    GameObject mAttributeAdd = null;
    UILabel[] mAttributes = null;
    UIButton mGambleStone = null;
    UIButton mBtnDescription = null;
    UIGrid mGrid = null;
    BoxCollider mBoxCollider = null;    
    UITreasureStoneInsertItemRenderer[] mStoneInsert = null;
    ITreasureStoneModel mModel = null;
    GlobalModel mGlobalModel = null;

    /// <summary>
    /// 1-based slot number set by CLICK_STONE and read both when building the insert request and
    /// when the success reply arrives; the matching renderer index is mInsertPos - 1.
    /// </summary>
    int mInsertPos = 1; //孔位
    /// <summary>
    /// Child panels are created on first open and after that only shown or hidden; both stay null
    /// until then.
    /// </summary>
    TreasureStoneGamble mTreasureStoneGamble = null;
    TreasureStoneStore mTreasureStoneStore = null;

	protected override void Start()
	{
        InitView();
        InitModel();

		base.Start();
	}

    void InitView()
    {
        //查找节点
        mTop = UnityHelper.GetObject(this.transform, "Top");
        mCenter = UnityHelper.GetObject(this.transform, "Center");
        mBottom = UnityHelper.GetObject(this.transform, "Bottom");
        mDescription = UnityHelper.GetLabel(mBottom, "Description");
        mDescription.text = "最多隻能鑲嵌兩顆相同屬性的寶石";
        mTreasure = UnityHelper.GetObject(mCenter, "Treasure");
        mTreasureBody = UnityHelper.Get<UITexture>(mTreasure, "TreasureBody");
        mTips = UnityHelper.GetLabel(mTreasure, "Tips");
        mTips.text = "[00FF00]請點選 + 按鈕放入寶物";
        mTreasureDesc = UnityHelper.GetObject(mTreasure, "TreasureDesc");
        mTreasureName = UnityHelper.GetLabel(mTreasureDesc, "Name");
        mGrid = UnityHelper.Get<UIGrid>(mBottom, "Grid");
        mBoxCollider = UnityHelper.Get<BoxCollider>(mCenter, "Treasure");
        mAttributeAdd = UnityHelper.GetObject(mBottom, "AttributeAdd");
        // Every attribute label under AttributeAdd; UpdateAttribute indexes this array by a
        // stone's slot position minus one, so the labels are expected in slot order.
        mAttributes = mAttributeAdd.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < mAttributes.Length; i++)
        {
            mAttributes[i].gameObject.SetActive(false);
        }
        mGambleStone = UnityHelper.GetButton(mTop, "GambleStone");
        mBtnDescription = UnityHelper.GetButton(mTop, "Description");

        //动态加载节点
        GameObject stone = AssetManager.LoadAtModule("TreasureStoneInsertItemRenderer", "TreasureStone");
        // Four slot renderers, one per possible inlay slot; the model's slot list is copied into
        // them by index.
        for (int i = 0; i < 4; i++)
        {
            GameObject stoneRender = Instantiate(stone) as GameObject;
            stoneRender.transform.parent = mGrid.transform;
            stoneRender.transform.localScale = Vector3.one;
            stoneRender.transform.localPosition = Vector3.zero;
        }

        mGrid.repositionNow = true;

        //排序
        mStoneInsert = mGrid.gameObject.GetComponentsInChildren<UITreasureStoneInsertItemRenderer>();
        for (int i = 0; i < mStoneInsert.Length; i++)
        {
            mStoneInsert[i].eventHandler = OnEventTypeHandler;
        }

        // Small hit area while no treasure is shown; it grows to 260 by 260 once a treasure image
        // is set.
        mBoxCollider.size = new Vector3(100, 100, 0);
    }

    void InitModel()
    {
        //获取Model
        mModel = ModelManager.GetModel("TreasureStoneModel") as ITreasureStoneModel;
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        //添加监听
        mModel.AddObserver("UPDATE_SELECTED_TREASURE", OnUpdateSelectedTreasure);
        mModel.AddObserver("STONE_EXCHANGE_SUCCEED", OnStoneExchangeSucceed);
        mModel.AddObserver("DO_INSERT_STONE_SUCCEEED", OnDoInsertStoneSucceed);

        //添加事件代理
        UIEventListener.Get(mTreasure).onClick = OnClickTreasure;
        EventDelegate.Add(mGambleStone.onClick, OnClickGambleStone);
        EventDelegate.Add(mBtnDescription.onClick, OnClickDescription);

        //请求资源数据
        mModel.DoGambleInit();

        // Restores a treasure chosen earlier: UpdateSelectedTreasure rebuilds the slot list and
        // notifies OnUpdateSelectedTreasure, which was registered above, then image and name are
        // filled the same way CHOOSE_TREASURE_TO_INSERT does.
        if (mModel.IsSelectedTreasure)
        {
            mModel.UpdateSelectedTreasure(mModel.SelectedTreasure);
            //设置寶物圖片
            XmlItemTreasure tmpTreasure = XmlModel.Get<XmlItemTreasure>(mModel.SelectedTreasure.item_id);
            mTreasureBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTreasureBodyPath(tmpTreasure.body_img));
            mTreasureBody.MakePixelPerfect();

            mTips.gameObject.SetActive(false);
            mTreasureDesc.gameObject.SetActive(true);
            // The name gets the quality color tag, is closed with [-], and is followed by the
            // refine level in green; refine 3, for example, ends in +3.
            mTreasureName.text = ColorConfig.QulityStr[tmpTreasure.quality] + tmpTreasure.name +
                "[-] [00FF00]精煉+" + mModel.SelectedTreasure.refine;
            mBoxCollider.size = new Vector3(260, 260, 0);
        }
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("UPDATE_SELECTED_TREASURE", OnUpdateSelectedTreasure);
            mModel.RemoveObserver("STONE_EXCHANGE_SUCCEED", OnStoneExchangeSucceed);
            mModel.RemoveObserver("DO_INSERT_STONE_SUCCEEED", OnDoInsertStoneSucceed);

            // Clears the flags kept on the model so a later screen using it does not start with a
            // selected treasure or a blocked gamble.
            mModel.IsSelectedTreasure = false;
            mModel.IsGambling = false;
            mModel = null;
        }
    }

    void OnClickGambleStone()
    {
        if (mTreasureStoneGamble == null)
        {
            GameObject prefabs = Load("TreasureStoneGamble");
            GameObject obj = NGUITools.AddChild(this.gameObject, prefabs);
            mTreasureStoneGamble = obj.GetComponent<TreasureStoneGamble>();
            mTreasureStoneGamble.onTrigger = OnEventTypeHandler;
        }
        else
        {
            mTreasureStoneGamble.gameObject.SetActive(true);
        }
        // Passing CuilianZhi on each open refreshes the panel's resource label.
        mTreasureStoneGamble.Data = mModel.CuilianZhi;
    }

    void OnClickDescription()
    {
        string desc = "1.點選 + 號按鈕可以放置寶物，放置寶物後可以對該寶物品進行寶石鑲嵌。\n"
                      + "2.寶物可以鑲嵌的寶石數量是根據寶物精煉等級決定的，寶物精煉等級越高，可鑲嵌的寶石越多。"
                      + "一個寶物最多可鑲嵌四顆寶石，相同屬性的寶石只能鑲嵌兩顆。\n"
                      + "3.寶石可以通過“尋寶之路”或“賭石”獲得，賭石需要消耗寶石進行抽取。"
                      + "賭石中消耗的寶石等級越高，獲得獎勵也越豐富（賭石不能使用五級寶石來進行抽獎）。\n"
                      + "4.寶石總共有三種類型，紅色代表傷害類，綠色代表生命類，藍色代表防禦類。";
        ExplainPopup.Show(desc);
    }

    void OnUpdateSelectedTreasure(object data)
    {
        // Slot values arrive in slot order and go to the renderer with the same index, so the list
        // must not be longer than the four renderers.
        List<TreasureStoneInsertValue> list = data as List<TreasureStoneInsertValue>;
        for (int i = 0; i < list.Count; i++)
        {
            mStoneInsert[i].Data = list[i];
        }
        UpdateAttribute();
    }

    void OnStoneExchangeSucceed(object data)
    {       
        // Shows the new refining value in both the store and the gamble panel.
        mTreasureStoneStore.UpdateCuilian((int)data);
        mTreasureStoneGamble.UpdateCuilian((int)data);
    }

    void OnDoInsertStoneSucceed(object data)
    {
        // Writes the inserted stone into the slot chosen when the player clicked it, then
        // reassigns Data to push the changed value to the renderer.
        TreasureStoneInsertValue value = mStoneInsert[mInsertPos - 1].Data as TreasureStoneInsertValue;
        value.treasureStone = data as TreasureStoneValue;
        mStoneInsert[mInsertPos - 1].Data = value;
        UpdateAttribute();
    }

    /// <summary>
    /// Hides every attribute label, then shows one per stone on the selected treasure, in the label
    /// that matches the stone's slot position.
    /// </summary>
    void UpdateAttribute()
    {
        for (int i = 0; i < mAttributes.Length; i++)
        {
            mAttributes[i].gameObject.SetActive(false);
        }
        // Stones are counted from the global model's copy of the treasure, looked up by its etid.
        TreasureValue treasureStone = mGlobalModel.GetTreasureByTID(mModel.SelectedTreasure.etid);
        for (int j = 0; j < treasureStone.listStone.Count; j++)
        {
            XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(mModel.SelectedTreasure.listStone[j].item_id);
            string strAttr = string.Empty;
            // add_attribute holds an attribute key and an amount separated by a comma; key,15
            // yields the key's display text and +15, colored by gem type.
            string[] strAtt = gem.add_attribute.Split(',');

            XmlNumericBaseCell exemption = XmlModel.Get<XmlNumericBaseCell>(strAtt[0]);
            // Unknown attribute keys are skipped, leaving that slot's label hidden.
            if (exemption == null)
            {
                continue;
            }

            if (strAttr != string.Empty)
            {
                strAttr = strAttr + " ";
            }
            strAttr = strAttr
                + ColorConfig.GetTresureStoneColorStr(gem.type)
                + exemption.display + " +" + strAtt[1];

            // num_type 2 marks a percentage, so +15 becomes +15%.
            if (exemption.num_type == 2)
            {
                strAttr += "%";
            }

            mAttributes[treasureStone.listStone[j].position - 1].gameObject.SetActive(true);
            mAttributes[treasureStone.listStone[j].position - 1].text = strAttr;
        }
    }

    /// <summary>
    /// Single dispatcher for events from slot renderers, list popups, the stone popup and the
    /// gamble and store panels; the event string selects the branch.
    /// </summary>
    void OnEventTypeHandler(string type, object data)
    {
        if (type == "SHOW_LIST_POPUP")
        {
            TreasureStoneValue value = data as TreasureStoneValue;
            // The list shows the stone with the given etid first, then the stones that sit in no
            // slot.
            CommonListPopup.Show(mModel.TreasureStoneListCollection(value.etid), OnEventTypeHandler, this.gameObject.transform, "TreasureStoneDetailItemRender", "TreasureStone", "選擇寶石");
        }
        else if (type == "CLICK_STONE")
        {
            TreasureStoneInsertValue value = data as TreasureStoneInsertValue;

            if (value == null)
            {
                LabelAlert.Show("未選擇寶物");
                return;
            }

            // A locked slot needs a higher treasure refine level, as computed in
            // UpdateSelectedTreasure.
            if (value.isLock)
            {
                LabelAlert.Show("開啟孔位需要提升寶物的精煉等級");
                return;
            }

            // An occupied slot opens the stone's detail popup instead of the list, and the slot is
            // still remembered; SHOW_LIST_POPUP, handled above, then lists that stone first.
            if (value.treasureStone != null)
            {
                mInsertPos = value.pos;
                TreasureStonePopup.Show(value.treasureStone, false, OnEventTypeHandler);
                return;
            }

            // The slot number is kept so that DO_INSERT_STONE and its success reply target this
            // slot.
            mInsertPos = value.pos;

            if (value.treasureStone == null)
            {
                // With id 0 the model returns only stones at position 0, sorted.
                CommonListPopup.Show(mModel.TreasureStoneListCollection(), OnEventTypeHandler, this.gameObject.transform, "TreasureStoneDetailItemRender", "TreasureStone", "選擇寶石");
            }
            else
            {
                CommonListPopup.Show(mModel.TreasureStoneListCollection(value.treasureStone.etid), OnEventTypeHandler, this.gameObject.transform, "TreasureStoneDetailItemRender", "TreasureStone", "選擇寶石");
            }

        }
        else if (type == "CLICK_GAMBLE_REWARD")
        {
            XmlGemReward value = data as XmlGemReward;
            LabelAlert.Show(value.info);
        }
        else if (type == "DO_INSERT_STONE")
        {
            TreasureStoneValue value = data as TreasureStoneValue;
            // The request carries the treasure etid, the stone etid and the 1-based slot chosen
            // earlier; the reply comes back as DO_INSERT_STONE_SUCCEEED.
            ASObject args = new ASObject();
            args["etid"] = mModel.SelectedTreasure.etid;
            args["gtid"] = value.etid;
            args["pos"] = mInsertPos;
            mModel.DoTreasureInsert(args);
        }
        else if (type == "CHOOSE_TREASURE_TO_INSERT")
        {
            // A null choice from the popup leaves the current treasure as it is.
            if (data == null)
            {
                return;
            }
            mModel.UpdateSelectedTreasure(data as TreasureValue);
            //设置寶物圖片
            XmlItemTreasure tmpTreasure = XmlModel.Get<XmlItemTreasure>(mModel.SelectedTreasure.item_id);
            mTreasureBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTreasureBodyPath(tmpTreasure.body_img));
            mTreasureBody.MakePixelPerfect();

            mTips.gameObject.SetActive(false);
            mTreasureDesc.gameObject.SetActive(true);
            mTreasureName.text = ColorConfig.QulityStr[tmpTreasure.quality] + tmpTreasure.name +
                "[-] [00FF00]精煉+" + mModel.SelectedTreasure.refine;
            mBoxCollider.size = new Vector3(260, 260, 0);
        }
        else if (type == "CLOSE_SHOP")
        {
            // Closing the store returns to the gamble panel, the reverse of
            // OPEN_TREASURE_STONE_STORE.
            mTreasureStoneGamble.gameObject.SetActive(true);
            mTreasureStoneStore.gameObject.SetActive(false);
        }
        else if (type == "CLICK_INSERT")
        {
            mTreasureStoneStore.gameObject.SetActive(false);
        }
        else if (type == "CLICK_EXCHAGE")
        {
            XmlGemExchange vo = data as XmlGemExchange;
            OnClickExchange(vo.id);
        }
        else if (type == "CLOSE_STONE_GAMBLE")
        {
            mTreasureStoneGamble.gameObject.SetActive(false);
        }
        else if (type == "OPEN_TREASURE_STONE_STORE")
        {
            // The gamble panel is hidden while the store is open; the store is created once and
            // later only reactivated.
            mTreasureStoneGamble.gameObject.SetActive(false);
            if (mTreasureStoneStore == null)
            {
                GameObject prefabs = Load("TreasureStoneStore");
                GameObject obj = NGUITools.AddChild(this.gameObject, prefabs);
                mTreasureStoneStore = obj.GetComponent<TreasureStoneStore>();
                mTreasureStoneStore.onTrigger = OnEventTypeHandler;
            }
            else
            {
                mTreasureStoneStore.gameObject.SetActive(true);
            }
            mTreasureStoneStore.Data = mModel.CuilianZhi;
        }
    }

    void OnClickTreasure(GameObject go)
    {
        // TreasureListCollection rebuilds the filtered, sorted treasure list on each read.
        CommonListPopup.Show(mModel.TreasureListCollection, OnEventTypeHandler, this.gameObject.transform, "TreasureListItemRenderer", "TreasureStone", "選擇寶物");
    }

    /// <summary>
    /// Sends the exchange config id; the result arrives as STONE_EXCHANGE_SUCCEED.
    /// </summary>
    void OnClickExchange(int id)
    {
        ASObject args = new ASObject();
        args["id"] = id;
        mModel.DoStoneExchange(args);
    }
}
