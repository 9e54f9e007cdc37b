/*
 * Keeps the client-side state for the collection handbook screens. It loads the handbook and
 * target tables once, sends commands 8 to 11 of socket module 36, and turns each reply into stored
 * data plus an observer event. Flags set by the views or by the activation flow decide which event
 * a reply raises, so the same reply can either open a view or only refresh it. The query methods
 * join the stored replies with the cached tables into the lists the canvases bind to. Two of these
 * methods refill one shared collection on every call, and they need the reply to command 8 first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectActivityModel : Model, ICollectActivityModel
{
    /// <summary>
    /// Maps a handbook id to whether at least one of its cells can be activated now.
    /// CheckHasHandbookCanActivate fills it, and it is read to set isHasCanActivate on the open
    /// items.
    /// </summary>
    Dictionary<int, bool> mTypeActivate;
    List<XmlHandbookTarget> mHandbookTargets;
    List<XmlHandbook> mHandbooks;
    ListCollection mListAchievement;
    List<CollectHandbookOpenItemValue> mCollectHandbookOpenItemValues;
    List<HandbookOpenInfoValue> mHandbookOpenInfoValues;
    HandbookDataValue mHandbookDataValue;
    List<HandbookAttributesDataValue> mListHandbookAttributesDataValue;
    int mSelectedHandbookId;
    int mSelectedHandbookType;
    /// <summary>
    /// A view sets this before requesting detail. When it is true, the detail reply raises the open
    /// event and clears the flag; otherwise the reply only recomputes the red-dot state.
    /// </summary>
    bool mIsOpenHandbookDetail;
    /// <summary>
    /// Set to true after a successful activation and cleared only through the
    /// AfterHandbookActivating setter. While it is true, attribute replies are stored without
    /// raising GET_HANDBOOK_ATTRIBUTES_SUCCESS.
    /// </summary>
    bool mAfterHandbookActivating;
    /// <summary>
    /// Set to true after a successful activation and cleared only through the
    /// IsUpdateActivateNumber setter. While it is true, open-info replies raise
    /// UPDATE_ACTIVATE_NUMBER instead of the open event.
    /// </summary>
    bool mIsUpdateActivateNumber;

    SocketManager mSocket;

    public CollectActivityModel()
	{
        mSocket = SocketManager.GetInstance();
        // Each reply of module 36 is routed by its command number to one of the callbacks below;
        // the Do methods send the matching requests.
        mSocket.RegisterCallback(36, 8, GetCollectHandbookOpenInfoCallback);
        mSocket.RegisterCallback(36, 9, GetCollectHandbookDetailCallback);
        mSocket.RegisterCallback(36, 10, DoHandbookActivatingCallback);
        mSocket.RegisterCallback(36, 11, GetCollectHandbookAttributesCallback);
        // The tables are read once at construction, and the query methods join these cached lists
        // with the server replies.
        mHandbookTargets = XmlModel.GetAll<XmlHandbookTarget>();
        mHandbooks = XmlModel.GetAll<XmlHandbook>();
        mListAchievement = new ListCollection();
        mCollectHandbookOpenItemValues = new List<CollectHandbookOpenItemValue>();
        mTypeActivate = new Dictionary<int, bool>();
    }

    void GetCollectHandbookOpenInfoCallback(ASObject response, ASObject request)
    {
        // A reply that fails the check is ignored, and the previously stored list stays in place.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mHandbookOpenInfoValues = ObjectHelper.Get<List<HandbookOpenInfoValue>>(response["info"]);
            if (!mIsUpdateActivateNumber)
            {
                NotifyAnObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_OPEN_INFO_SUCCESS, null);
            }
            else
            {
                NotifyAnObserver(CollectActivityEventType.UPDATE_ACTIVATE_NUMBER, null);
            }
        }
    }

    void GetCollectHandbookDetailCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mHandbookDataValue = ObjectHelper.Get<HandbookDataValue>(response["info"]);
            // The same reply serves two purposes: it opens the detail view, or it recomputes which
            // handbooks can be activated.
            if (mIsOpenHandbookDetail)
            {
                NotifyAnObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_SUCCESS, null);
                mIsOpenHandbookDetail = false;
            }
            else
            {
                // This must run after the new detail is stored, because GetListHandbookCellByType
                // reads mHandbookDataValue to decide isCanActivate.
                CheckHasHandbookCanActivate();
                NotifyAnObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_RED_DOT, null);
            }
        }
    }

    void DoHandbookActivatingCallback(ASObject response, ASObject request)
    {
        // Unlike the other callbacks, this one passes the whole response to the check instead of
        // its actionResult entry.
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            NotifyAnObserver(CollectActivityEventType.DO_HANDBOOK_ACTIVATING_SUCCESS, null);

            // Three refresh requests follow a successful activation. Each flag is set before its
            // request is sent, so the callback sees it when the reply is handled. The detail
            // request goes out with IsOpenHandbookDetail as the views left it; if that is false,
            // its reply only recomputes the red dots.
            DoOpenCollectHandbookDetail();

            mAfterHandbookActivating = true;
            DoGetAttributeAdd();

            mIsUpdateActivateNumber = true;
            DoOpenCollectHandbook();

            HeroHelper.InvalidateLineupHeroAttrbuteCache();
            LabelAlert.Show("恭喜!收集組合啟用成功!", null);
        }
    }

    public void GetCollectHandbookAttributesCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mListHandbookAttributesDataValue = ObjectHelper.Get<List<HandbookAttributesDataValue>>(response["info"]);
            if (!AfterHandbookActivating)
            {
                NotifyAnObserver(CollectActivityEventType.GET_HANDBOOK_ATTRIBUTES_SUCCESS, mListHandbookAttributesDataValue);
            }
            
        }
    }

    /// <summary>
    /// Returns the same shared list each call, cleared and refilled, so earlier results change
    /// under the caller. Only handbooks of the given type that have open info are returned.
    /// Requires that command 8 has been answered, because mHandbookOpenInfoValues is null
    /// before that.
    /// </summary>
    public List<CollectHandbookOpenItemValue> GetCollectHandbookOpenItemValueByType(int type)
    {
        mCollectHandbookOpenItemValues.Clear();
        for (int i = 0; i < mHandbooks.Count; i++)
        {
            for (int j = 0; j < mHandbookOpenInfoValues.Count; j++)
            {
                if (mHandbooks[i].type == type && mHandbooks[i].id == mHandbookOpenInfoValues[j].id)
                {
                    CollectHandbookOpenItemValue collectHandbookOpenItemValue = new CollectHandbookOpenItemValue();
                    collectHandbookOpenItemValue.handbookOpenInfoValue = mHandbookOpenInfoValues[j];
                    collectHandbookOpenItemValue.xmlHandbook = mHandbooks[i];
                    if (mTypeActivate.ContainsKey(mHandbooks[i].id) && mTypeActivate[mHandbooks[i].id])
                    {
                        collectHandbookOpenItemValue.isHasCanActivate = true;
                    }
                    else
                    {
                        collectHandbookOpenItemValue.isHasCanActivate = false;
                    }
                    mCollectHandbookOpenItemValues.Add(collectHandbookOpenItemValue);
                }
            }
        }
        return mCollectHandbookOpenItemValues;
    }

    /// <summary>
    /// Builds the achievement rows for one handbook type. Each target of that type adds a
    /// placeholder row and then one row per '|'-separated tier, and every row carries the following
    /// tier as nextCouple_group. Example: couple_group "5:1,100|10:2,50" yields the placeholder
    /// (next "5:1,100"), then "5:1,100" (next "10:2,50"), then "10:2,50" (next placeholder, isLast
    /// true).
    /// </summary>
    public ListCollection GetListAchievementByType(int type, int id)
    {
        // This is a shared collection, cleared and refilled on every call, so a reference returned
        // earlier changes as well.
        mListAchievement.Clear();

        // Progress is the sum of curNum over the open-info entries whose handbook has this type.
        // Example: curNum values 3 and 4 give tempNum 7, and every row gets that same value.
        int tempNum = 0;
        for (int i = 0; i < mHandbooks.Count; i++)
        {
            if (mHandbooks[i].type == type)
            {
                for (int j = 0; j < mHandbookOpenInfoValues.Count; j++)
                {
                    if (mHandbookOpenInfoValues[j].id == mHandbooks[i].id)
                    {
                        tempNum += mHandbookOpenInfoValues[j].curNum;
                    }
                }
            }
        }

        for (int i = 0; i < mHandbookTargets.Count; i++)
        {
            if (mHandbookTargets[i].type == type)
            {
                string[] strArr = mHandbookTargets[i].couple_group.Split('|');
                CollectAchievementItemValue itemValue0 = new CollectAchievementItemValue();
                // The placeholder tier has a zero threshold and zero attribute pairs, written in
                // the same threshold:id,value;id,value form that the detail canvas parses.
                itemValue0.couple_group = "0:0,0;0,0";
                itemValue0.activityNum = tempNum;
                itemValue0.isLast = false;
                itemValue0.nextCouple_group = strArr[0];
                mListAchievement.Add(itemValue0);
                for (int j = 0; j < strArr.Length; j++)
                {
                    CollectAchievementItemValue itemValue = new CollectAchievementItemValue();
                    if (j == strArr.Length - 1)
                    {
                        itemValue.nextCouple_group = "0:0,0;0,0";
                    }
                    else
                    {
                        itemValue.nextCouple_group = strArr[j + 1];
                    }
                    itemValue.couple_group = strArr[j];
                    itemValue.activityNum = tempNum;
                    itemValue.isLast = j == strArr.Length - 1 ? true : false;
                    mListAchievement.Add(itemValue);
                }
            }
        }

        return mListAchievement;
    }

    /// <summary>
    /// Takes a handbook id, not a type, and builds one row per ','-separated cell id in that
    /// handbook's couple_group. Cell ids missing from the table are skipped. Each cell's
    /// couple_cell holds '|'-separated entries in the form kind,id,openLevel. A new collection is
    /// returned on every call.
    /// </summary>
    public ListCollection GetListHandbookCellByType(int id)
    {
        ListCollection result = new ListCollection();

        XmlHandbook xmlHandbook = XmlModel.Get<XmlHandbook>(id);



        string[] xmlCoupleGroups = xmlHandbook.couple_group.Split(',');
        for (int i = 0; i < xmlCoupleGroups.Length; i++)
        {
            HandbookListCellValue handbookListCellValue = new HandbookListCellValue();
            XmlHandbookCell xmlHandbookCell = XmlModel.Get<XmlHandbookCell>(xmlCoupleGroups[i]);
            if (xmlHandbookCell == null) { continue; }
            handbookListCellValue.xmlHandbookCell = xmlHandbookCell;

            string[] coupleCells = handbookListCellValue.xmlHandbookCell.couple_cell.Split('|');
            for (int j = 0; j < coupleCells.Length; j++)
            {
                string[] coupleCellItems = coupleCells[j].Split(',');
                ResourceValue resourceValue = new ResourceValue();
                // The entry kind maps to a resource bid: 1 becomes 7, 2 becomes 1 and 3 becomes 3.
                // Any other kind leaves bid at its default.
                if (int.Parse(coupleCellItems[0]) == 1)
                {
                    resourceValue.bid = 7;
                }
                else if (int.Parse(coupleCellItems[0]) == 2)
                {
                    resourceValue.bid = 1;
                }
                else if (int.Parse(coupleCellItems[0]) == 3)
                {
                    resourceValue.bid = 3;
                }

                resourceValue.id = int.Parse(coupleCellItems[1]);
                resourceValue.num = 0;

                HandbookCellListItemValue itemValue = new HandbookCellListItemValue();
                itemValue.id = resourceValue.id;
                itemValue.itemData = resourceValue.ToValueByBID();

                itemValue.openLevel = int.Parse(coupleCellItems[2]);
                if (handbookListCellValue.listItemValue == null)
                {
                    handbookListCellValue.listItemValue = new List<HandbookCellListItemValue>();
                }
                handbookListCellValue.listItemValue.Add(itemValue);
            }

            // Until the detail reply (command 9) has been stored, status and isCanActivate are not
            // assigned here.
            if (mHandbookDataValue != null)
            {
                for (int k = 0; k < mHandbookDataValue.content.Count; k++)
                {
                    if (handbookListCellValue.xmlHandbookCell.id == mHandbookDataValue.content[k])
                    {
                        // A cell whose id the server lists in content gets status 1, and such a
                        // cell never gets isCanActivate true below.
                        handbookListCellValue.status = 1;
                    }
                }
            }

            if (mHandbookDataValue != null)
            {
                int tempActiveNum = 0;
                // An item counts toward activation when the server reports its level at or above
                // its openLevel. Example: open levels 10, 20 and 30 with reported levels 12, 25
                // and 30 give tempActiveNum 3, which equals the item count, so a cell with status
                // 0 becomes activatable. A reported 28 instead of 30 leaves the count at 2 and the
                // result false.
                for (int iHmii = 0; iHmii < handbookListCellValue.listItemValue.Count; iHmii++)
                {
                    HandbookCellListItemValue listItemValue = handbookListCellValue.listItemValue[iHmii];
                    for (int jHmii = 0; jHmii < mHandbookDataValue.data.Count; jHmii++)
                    {
                        if (listItemValue.id == mHandbookDataValue.data[jHmii].id)
                        {
                            listItemValue.level = mHandbookDataValue.data[jHmii].level;
                            if (listItemValue.level >= handbookListCellValue.listItemValue[iHmii].openLevel) { tempActiveNum += 1; }
                        }
                    }
                    // This is recomputed after every item, so the value after the last item is the
                    // one kept.
                    handbookListCellValue.isCanActivate = tempActiveNum == handbookListCellValue.listItemValue.Count && handbookListCellValue.status == 0;
                }
            }
            result.Add(handbookListCellValue);
        }
        return result;
    }

    /// <summary>
    /// For every handbook, resets its entry to false and then sets it to true if any of its cells
    /// reports isCanActivate. Entries are never removed. The caller ignores the return value and
    /// reads the map through TypeActivate or the open-item list.
    /// </summary>
    Dictionary<int, bool> CheckHasHandbookCanActivate()
    {
        for (int i = 0; i < mHandbooks.Count; i++)
        {
            ListCollection listCollection = GetListHandbookCellByType(mHandbooks[i].id);
            bool tempB = false;

            if (!mTypeActivate.ContainsKey(mHandbooks[i].id))
            {
                mTypeActivate.Add(mHandbooks[i].id, tempB);
            }
            else
            {
                mTypeActivate[mHandbooks[i].id] = tempB;
            }

            for (int j = 0; j < listCollection.Count; j++)
            {
                if ((listCollection[j] as HandbookListCellValue).isCanActivate)
                {
                    tempB = true;

                    if (mTypeActivate.ContainsKey(mHandbooks[i].id))
                    {
                        mTypeActivate[mHandbooks[i].id] = tempB;
                    }
                    else
                    {
                        mTypeActivate.Add(mHandbooks[i].id, tempB);
                    }
                }
            }
        }
        return mTypeActivate;
    }

    /// <summary>
    /// Only the activation request carries a payload, and the detail canvas builds it with a
    /// handbook_cell_id entry.
    /// </summary>
    public void DoOpenCollectHandbook()
    {
        mSocket.PushMessage(36, 8, null);
    }

    public void DoOpenCollectHandbookDetail()
    {
        mSocket.PushMessage(36, 9, null);
    }

    public void DoHandbookActivating(ASObject args)
    {
        mSocket.PushMessage(36, 10, args);
    }

    public void DoGetAttributeAdd()
    {
        mSocket.PushMessage(36, 11, null);
    }

    public int SelectedHandbookId
    {
        get { return mSelectedHandbookId; }
        set { mSelectedHandbookId = value; }
    }

    public int SelectedHandbookType
    {
        get { return mSelectedHandbookType; }
        set { mSelectedHandbookType = value; }
    }

    public bool IsOpenHandbookDetail
    {
        get { return mIsOpenHandbookDetail; }
        set { mIsOpenHandbookDetail = value; }
    }

    public List<HandbookAttributesDataValue> ListHandbookAttributesDataValue
    {
        get { return mListHandbookAttributesDataValue; }
    }

    public Dictionary<int, bool> TypeActivate 
    {
        get { return mTypeActivate; }
    }

    public bool AfterHandbookActivating
    {
        get { return mAfterHandbookActivating; }
        set { mAfterHandbookActivating = value; }
    }

    public bool IsUpdateActivateNumber
    {
        get { return mIsUpdateActivateNumber; }
        set { mIsUpdateActivateNumber = value; }
    }
}
