/*
 * Holds the client-side state for a multi-stage group war mode and exchanges it with the server
 * over command group 40. Each public Do method pushes one command number, and the handler
 * registered for the same number in the constructor parses the reply, caches some fields and
 * notifies observers under a string key. The four report-list flows (preliminary, Final1, Final2,
 * Final3) share one accumulated record list and one end flag. Within a flow, a single request can
 * chain up to three pages. ResetRecord must run before starting a new list, because once the end
 * flag is set the Do methods drop further paged requests.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupWarModel : Model
{
    public static int OPEN_TYPE = 0;

    private List<GroupWarSignValue> mSignList;
    private List<GroupWarPlayerRankValue> mPlayerRanks;
    private List<GroupWarFamilyRankValue> mFamilyRanks;
    /// <summary>
    /// Accumulates report pages from all four paged flows; the same instance is passed to observers
    /// on every GetRecordSucceed, and only ResetRecord empties it.
    /// </summary>
    private ListCollection mRecords;
    /// <summary>
    /// Page number of the last paged reply handled; starts at 1 and ResetRecord sets it back to 1.
    /// </summary>
    private int mRecordPage = 1;

    /// <summary>
    /// Set when a paged reply is the last page or comes back empty; the paged Do methods return
    /// early while it is true, and only ResetRecord clears it.
    /// </summary>
    private bool mIsEnd;
    private bool mIsStart;
    private bool mPreliminaryFinish;

    /// <summary>
    /// Overwritten by the "ctime" field of whichever reply arrived last (preliminary summary, city
    /// fight, stronghold fight or palace fight), and also writable through CountTime.
    /// </summary>
    private int mCountTime;
    private int mFinalTime;
    /// <summary>
    /// Stays -1 until a Final2 reply of type 0 or 3 supplies signdata.signf.
    /// </summary>
    private int mFinalSignStatus = -1;
    /// <summary>
    /// Stays -1 until the first successful Final3 reply supplies "canget".
    /// </summary>
    private int mPartyStatus = -1;

    private int mDay = -1;
    /// <summary>
    /// Per-day status array from the init reply, indexed by day - 1 in GetDayStatus; it is null
    /// until InitCallback succeeds.
    /// </summary>
    private int[] mDayStatus;

    /// <summary>
    /// Default chat cost until a successful chat list reply replaces it with the gold value from
    /// its actionResult.
    /// </summary>
    private int mChatCost = 5;

    SocketManager mSocket;
    /// <summary>
    /// Registers one handler per command number in group 40, each matching the Do method that
    /// pushes the same number. Command (130, 3) is the only registration outside group 40, and no
    /// method in this class sends it.
    /// </summary>
    public GroupWarModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(40, 1, InitCallback);
        mSocket.RegisterCallback(40, 2, SignListCallback);
        mSocket.RegisterCallback(40, 3, SignCallback);
        mSocket.RegisterCallback(40, 4, RefreshCallback);
        mSocket.RegisterCallback(40, 5, AdditionCallback);
        mSocket.RegisterCallback(40, 6, PlayerRankCallback);
        mSocket.RegisterCallback(40, 7, FamilyRankCallback);
        mSocket.RegisterCallback(40, 8, PreliminaryCallback);
        mSocket.RegisterCallback(40, 9, Final1Callback);
        mSocket.RegisterCallback(40, 10, Final2Callback);
        mSocket.RegisterCallback(40, 11, Final2SignCallback);
        mSocket.RegisterCallback(40, 12, Final3Callback);
        mSocket.RegisterCallback(40, 13, CelebrationCallback);
        mSocket.RegisterCallback(40, 14, CelebrationRewardCallback);
        mSocket.RegisterCallback(40, 17, StoreInitCallback);
        mSocket.RegisterCallback(40, 18, StoreBuyCallback);
        mSocket.RegisterCallback(40, 19, StoreRefreshCallback);
        mSocket.RegisterCallback(40, 21, DetailCallback);
        mSocket.RegisterCallback(40, 22, OpenChatCallback);
        mSocket.RegisterCallback(40, 23, SendChatCallback);

        mSocket.RegisterCallback(130, 3, UpdateChatCallback);

        // Created once and never replaced, so observers that kept a reference see later appends
        // and clears.
        mRecords = new ListCollection();
    }

    #region Callback

    /// <summary>
    /// On success, caches whether the mode has started (showinfo.flag == 1) and the per-day round
    /// array, then hands the whole parsed value to observers.
    /// </summary>
    void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GroupWarValue value = ObjectHelper.Get<GroupWarValue>(response["listvo"]);

            mIsStart = value.showinfo.flag == 1;
            mDayStatus = value.round;

            NotifyAnObserver("InitSucceed", value);
        }
    }

    void SignListCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mSignList = ObjectHelper.Get<List<GroupWarSignValue>>(response["listvo"]);
            NotifyAnObserver("GetSignListSucceed", mSignList);
        }
    }

    /// <summary>
    /// Checks the whole response as the action result, unlike most handlers, which check
    /// response["actionResult"].
    /// </summary>
    void SignCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            NotifyAnObserver("SignSucceed", null);
        }
    }

    /// <summary>
    /// Shows the server message whatever the result and notifies no observer.
    /// </summary>
    void RefreshCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        LabelAlert.Show(result.msg);
    }

    /// <summary>
    /// Builds the addition value from two separate reply fields: the attribute list and order_num.
    /// </summary>
    void AdditionCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GroupWarAdditionValue value = new GroupWarAdditionValue();
            value.listvo = ObjectHelper.Get<List<GroupWarAttributeValue>>(response["listvo"]);
            value.order_num = (int)response["order_num"];
            NotifyAnObserver("GetAdditionSucceed", value);
        }
    }

    void PlayerRankCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mPlayerRanks = ObjectHelper.Get<List<GroupWarPlayerRankValue>>(response["listvo"]);
            NotifyAnObserver("GetPlayerRankSucceed", mPlayerRanks);
        }
    }

    void FamilyRankCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mFamilyRanks = ObjectHelper.Get<List<GroupWarFamilyRankValue>>(response["listvo"]);
            NotifyAnObserver("GetFamilyRankSucceed", mFamilyRanks);
        }
    }

    /// <summary>
    /// Branches on the type stored in the request. Type 1 is the summary view, which also updates
    /// the finish flag and ctime. Any type above 1 is a paged detail list. Type 0 or a negative
    /// type does nothing.
    /// </summary>
    void PreliminaryCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            int type = (int)request["type"];
            if (type == 1)
            {
                List<GroupWarReportValue> reports = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);

                mPreliminaryFinish = (int)response["finish"] == 1;
                mCountTime = (int)response["ctime"];

                NotifyAnObserver("GetPreliminaryThreeSucceed", reports);
            }
            else if (type > 1)//查看戰報明細
            {
                int page = (int)request["page"];
                int counts = (int)response["pagecount"];
                List<GroupWarReportValue> values = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                // The list ends when the page equals pagecount or the page is empty. For example,
                // pagecount 2 with page 2 ends it, and an empty page 1 ends it at once.
                if (counts == page || values.Count == 0)
                {
                    mIsEnd = true;
                }

                // Empty pages are not appended, but they still end the list through the check
                // above.
                if (values.Count > 0)
                    mRecords.Insert(mRecords.Count, values);

                // Notifies once per batch: either the last page is reached within the first three,
                // or page 3 or a later page arrives. Pages beyond 3 notify every time, since each
                // is fetched on its own. Example: pagecount 5 gives one notify after page 3;
                // pagecount 2 gives one notify after page 2.
                if (mIsEnd || page >= 3)
                {
                    NotifyAnObserver("GetRecordSucceed", mRecords);
                }

                // Writes the next page number into the same request object and re-sends command 8.
                // A call with page 1 can therefore fetch pages 1, 2 and 3 in sequence. With
                // pagecount 5, chaining stops after page 3 with the end flag still false.
                if (!mIsEnd && page < 3)
                {
                    request["page"] = page + 1;
                    mSocket.PushMessage(40, 8, request);
                }
                // Records the page just handled; with pagecount 5 and a start at page 1,
                // RecordPage reads 3 once chaining stops.
                mRecordPage = page;
            }
        }
    }

    /// <summary>
    /// A cityid of 0 means the overview. There, round 0 returns the city masters, and rounds 1, 8,
    /// 16 and 32 return a paged report list chained on command 9. A non-zero cityid returns city
    /// info, plus fight reports when ak_unique is set.
    /// </summary>
    void Final1Callback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            int cityid = (int)request["cityid"];
            if (cityid == 0)
            {
                int round = (int)request["round"];
                if (round == 0)
                {
                    List<GroupWarBuildingInfoValue> values = ObjectHelper.Get<List<GroupWarBuildingInfoValue>>(response["citylist"]);
                    NotifyAnObserver("GetCityMasterSucceed", values);
                }
                else if (round == 1 || round == 8 || round == 16 || round == 32)
                {
                    int page = (int)request["page"];
                    int counts = (int)response["pagecount"];
                    List<GroupWarReportValue> values = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                    if (counts == page || values.Count == 0)
                    {
                        mIsEnd = true;
                    }

                    if (values.Count > 0)
                        mRecords.Insert(mRecords.Count, values);

                    if (mIsEnd || page >= 3)
                    {
                        NotifyAnObserver("GetRecordSucceed", mRecords);
                    }

                    if (!mIsEnd && page < 3)
                    {
                        request["page"] = page + 1;
                        mSocket.PushMessage(40, 9, request);
                    }
                    mRecordPage = page;
                }
            }
            else
            {
                // A null ak_unique is not equal to string.Empty, so it also enters the
                // fight-report branch below.
                string ak_unique = (string)request["ak_unique"];
                // The battle list is nested; only its first inner list is sent to observers, and
                // an empty outer list sends nothing.
                List<List<GroupWarGroupInfoValue>> groups = ObjectHelper.Get<List<List<GroupWarGroupInfoValue>>>(response["battlelist"]);
                if (groups.Count > 0)
                {
                    NotifyAnObserver("GetCityInfoSucceed", groups[0]);
                }

                if (ak_unique != string.Empty)
                {
                    List<GroupWarReportValue> values = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                    mCountTime = (int)response["ctime"];
                    NotifyAnObserver("GetCityFightSucceed", values);
                }
            }

        }
    }

    /// <summary>
    /// Branches on the request type. Type 0 gives the building view and type 1 the fight reports.
    /// Types 2, 4, 5 and 6 give a paged report list chained on command 10. Type 3 gives the sign
    /// status.
    /// </summary>
    void Final2Callback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            int type = (int)request["type"];
            //查看據點
            if (type == 0)
            {
                int cityid = (int)request["cityid"];
                List<GroupWarBuildingInfoValue> building = ObjectHelper.Get<List<GroupWarBuildingInfoValue>>(response["citylist"]);
                GroupWarSigndataValue signdata = ObjectHelper.Get<GroupWarSigndataValue>(response["signdata"]);
                // Both type 0 and type 3 refresh the cached sign status from signdata.
                mFinalSignStatus = signdata.signf;
                if (cityid == 0)
                {
                    NotifyAnObserver("GetStrongholdMasterSucceed", building);
                }
                else
                {
                    GroupWarStrongholdMasterValue value = new GroupWarStrongholdMasterValue();
                    // Takes the first building whose cityid matches the request. If none matches,
                    // building_info keeps its default value while the hero list is still filled.
                    for (int i = 0; i < building.Count; i++)
                    {
                        if (building[i].cityid == cityid)
                        {
                            value.building_info = building[i];
                            break;
                        }

                    }
                    value.five_hero = ObjectHelper.Get<List<GroupWarStrongholdHeroValue>>(response["herovo"]);
                    NotifyAnObserver("GetStrongholdInfoSucceed", value);
                }
            }//查看戰報
            else if (type == 1)
            {
                List<GroupWarReportValue> values = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                mCountTime = (int)response["ctime"];
                NotifyAnObserver("GetStrongholdFightSucceed", values);
            }//查看戰報明細
            else if (type == 2 || type == 4 || type == 5 || type == 6)
            {
                int page = (int)request["page"];
                int counts = (int)response["pagecount"];
                List<GroupWarReportValue> values = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                if (counts == page || values.Count == 0)
                {
                    mIsEnd = true;
                }

                if (values.Count > 0)
                    mRecords.Insert(mRecords.Count, values);

                if (mIsEnd || page >= 3)
                {
                    NotifyAnObserver("GetRecordSucceed", mRecords);
                }

                if (!mIsEnd && page < 3)
                {
                    request["page"] = page + 1;
                    mSocket.PushMessage(40, 10, request);
                }
                mRecordPage = page;
            }//查看報名狀態
            else if (type == 3)
            {
                GroupWarSigndataValue signdata = ObjectHelper.Get<GroupWarSigndataValue>(response["signdata"]);
                mFinalSignStatus = signdata.signf;
                NotifyAnObserver("GetStrongholdSignSucceed", signdata);
            }
        }
    }

    /// <summary>
    /// Shows the server message on success and on failure, but notifies observers only when the
    /// result is 1.
    /// </summary>
    void Final2SignCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        LabelAlert.Show(result.msg);
        if (result.result == 1)
        {
            NotifyAnObserver("StrongholdSignSucceed", null);
        }
    }

    void Final3Callback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            // Updated on every successful Final3 reply before any branching on the round.
            mPartyStatus = (int)response["canget"];
            int round = (int)request["round"];
            // Round 0 sends two notifications in order, the palace masters and then the battle
            // list, and caches the "downtime" countdown.
            if (round == 0)
            {
                List<GroupWarBuildingInfoValue> values = ObjectHelper.Get<List<GroupWarBuildingInfoValue>>(response["citylist"]);
                List<GroupWarGroupInfoValue> battles = ObjectHelper.Get<List<GroupWarGroupInfoValue>>(response["battlelist"]);
                mFinalTime = (int)response["downtime"];
                NotifyAnObserver("GetPalaceMasterSucceed", values);
                NotifyAnObserver("GetPalaceInfoSucceed", battles);
            }
            else if (round == 1 || round == 8 || round == 16 || round == 32)
            {
                int page = (int)request["page"];
                int counts = (int)response["pagecount"];
                List<GroupWarReportValue> values = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                if (counts == page || values.Count == 0)
                {
                    mIsEnd = true;
                }

                if (values.Count > 0)
                    mRecords.Insert(mRecords.Count, values);

                if (mIsEnd || page >= 3)
                {
                    NotifyAnObserver("GetRecordSucceed", mRecords);
                }

                if (!mIsEnd && page < 3)
                {
                    request["page"] = page + 1;
                    mSocket.PushMessage(40, 12, request);
                }
                mRecordPage = page;
            }
            else
            {
                List<GroupWarReportValue> values = ObjectHelper.Get<List<GroupWarReportValue>>(response["listvo"]);
                mCountTime = (int)response["ctime"];
                NotifyAnObserver("GetPalaceFightSucceed", values);
            }
        }
    }

    void CelebrationCallback(ASObject response, ASObject requset)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            GroupWarPartyValue value = ObjectHelper.Get<GroupWarPartyValue>(response["listvo"]);
            NotifyAnObserver("GetPalacePartySucceed", value);
        }
    }

    /// <summary>
    /// Shows the reward popup directly from the reply list and notifies no observer.
    /// </summary>
    void CelebrationRewardCallback(ASObject response, ASObject requset)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<ResourceValue> values = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
            RewardPopup.Show(values, null, "赴宴獎勵");
        }
    }

    /// <summary>
    /// Parses the whole response into the store value and tests its actionResult.result == 1 rather
    /// than calling ActionResult.Check. A failure shows the server message.
    /// </summary>
    void StoreInitCallback(ASObject response, ASObject request)
    {
        GroupWarStoreValue value = ObjectHelper.Get<GroupWarStoreValue>(response);
        if (value.actionResult.result == 1)
        {
            NotifyAnObserver("GetStoreSucceed", value);
        }
        else
        {
            LabelAlert.Show(value.actionResult.msg);
        }
    }

    /// <summary>
    /// The sid is read back from the request, so observers learn which item was bought without the
    /// reply carrying it.
    /// </summary>
    void StoreBuyCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, ActionResult.Type.LABEL))
        {
            int sid = (int)request["sid"];
            LabelAlert.Show("兌換成功!");
            NotifyAnObserver("BuyStoreSucceed", sid);
        }
    }

    /// <summary>
    /// A successful refresh triggers a fresh store request, so the new store reaches observers
    /// through StoreInitCallback as GetStoreSucceed.
    /// </summary>
    void StoreRefreshCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LabelAlert.Show("重新整理成功!");
            DoStoreInit();
        }
    }

    /// <summary>
    /// Follows the same pattern as StoreInitCallback: parse the whole response, notify on result 1,
    /// and otherwise show the message.
    /// </summary>
    void DetailCallback(ASObject response, ASObject request)
    {
        GroupWarMessageValue value = ObjectHelper.Get<GroupWarMessageValue>(response);
        if (value.actionResult.result == 1)
        {
            NotifyAnObserver("GetMessageSucceed", value);
        }
        else
        {
            LabelAlert.Show(value.actionResult.msg);
        }
    }

    /// <summary>
    /// Parses actionResult a second time to read the gold cost, and reverses the message list in
    /// place before notifying.
    /// </summary>
    void OpenChatCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            List<GroupWarChatMessageValue> values = ObjectHelper.Get<List<GroupWarChatMessageValue>>(response["listvo"]);
            values.Reverse();
            mChatCost = result.gold;
            NotifyAnObserver("GetChatListSucceed", values);
        }
    }

    void SendChatCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {

        }
    }

    /// <summary>
    /// Acts only while some observer is registered for GetChatListSucceed, so the type and value
    /// fields are read only in that case. A "cf" update with value 1 re-requests the whole list,
    /// which arrives through OpenChatCallback.
    /// </summary>
    void UpdateChatCallback(ASObject response, ASObject request)
    {
        if (HasObserver("GetChatListSucceed"))
        {
            string type = (string)response["type"];
            int value = (int)response["value"];

            if (type == "cf" && value == 1)
            {
                DoOpenChat();
            }
        }
    }
    #endregion

    #region Function
    public void DoInitiliaze()
    {
        mSocket.PushMessage(40, 1);
    }

    public void DoGetSignList()
    {
        mSocket.PushMessage(40, 2);
    }

    public void DoSign()
    {
        mSocket.PushMessage(40, 3);
    }

    public void DoRefresh()
    {
        mSocket.PushMessage(40, 4);
    }

    public void DoGetAddition()
    {
        mSocket.PushMessage(40, 5);
    }

    public void DoGetPlayerRank()
    {
        mSocket.PushMessage(40, 6);
    }

    public void DoGetFamilyRank()
    {
        mSocket.PushMessage(40, 7);
    }

    /// <summary>
    /// Detail requests (type above 1) are dropped once the end flag is set; the type 1 summary is
    /// sent regardless.
    /// </summary>
    public void DoGetPreliminary(int day, int type, int page, string nickname)
    {
        if (type > 1)
        {
            if (mIsEnd)
                return;
        }
        ASObject request = new ASObject();
        request["day"] = day;
        request["type"] = type;
        request["page"] = page;
        request["nickname"] = nickname;

        mSocket.PushMessage(40, 8, request);
    }

    /// <summary>
    /// Only overview requests (cityid 0) for rounds 1, 8, 16 or 32 are blocked by the end flag;
    /// city requests and round 0 always go out.
    /// </summary>
    public void DoGetFinal1(int cityid, int round, int page, string ak_unique, string df_unique)
    {
        if (cityid == 0)
        {
            if (round == 1 || round == 8 || round == 16 || round == 32)
            {
                if (mIsEnd)
                    return;
            }
        }

        ASObject request = new ASObject();
        request["cityid"] = cityid;
        request["round"] = round;
        request["page"] = page;
        request["ak_unique"] = ak_unique;
        request["df_unique"] = df_unique;

        mSocket.PushMessage(40, 9, request);
    }

    /// <summary>
    /// Only the paged types 2, 4, 5 and 6 are blocked by the end flag.
    /// </summary>
    public void DoGetFinal2(int cityid, int type, int page, string nickname = "")
    {
        if (mIsEnd)
        {
            if (type == 2 || type == 4 || type == 5 || type == 6)
                return;
        }

        ASObject request = new ASObject();
        request["cityid"] = cityid;
        request["type"] = type;
        request["page"] = page;
        request["nickname"] = nickname;
        mSocket.PushMessage(40, 10, request);
    }

    /// <summary>
    /// The reply is handled by Final2SignCallback, which notifies StrongholdSignSucceed on result
    /// 1.
    /// </summary>
    public void DoSignFinal2(int cityid)
    {
        ASObject request = new ASObject();
        request["cityid"] = cityid;
        mSocket.PushMessage(40, 11, request);
    }

    /// <summary>
    /// Only the paged rounds 1, 8, 16 and 32 are blocked by the end flag; the ctype value is passed
    /// through unchanged.
    /// </summary>
    public void DoGetFinal3(int round, int page, int ctype, string nickname = "")
    {
        if (mIsEnd)
        {
            if (round == 1 || round == 8 || round == 16 || round == 32)
                return;
        }

        ASObject request = new ASObject();
        request["round"] = round;
        request["page"] = page;
        request["ctype"] = ctype;
        request["nickname"] = nickname;
        mSocket.PushMessage(40, 12, request);
    }

    public void DoCelebration()
    {
        mSocket.PushMessage(40, 13);
    }

    public void DoGetCelebration()
    {
        mSocket.PushMessage(40, 14);
    }

    public void DoStoreInit()
    {
        mSocket.PushMessage(40, 17);
    }

    /// <summary>
    /// The sid sent here is the one StoreBuyCallback reads back from the request.
    /// </summary>
    public void DoStoreBuy(int sid, int id)
    {
        ASObject request = new ASObject();
        request["sid"] = sid;
        request["id"] = id;

        mSocket.PushMessage(40, 18, request);
    }

    public void DoStoreRefresh()
    {
        mSocket.PushMessage(40, 19);
    }

    /// <summary>
    /// The reply arrives in DetailCallback as GetMessageSucceed.
    /// </summary>
    public void DoGetMessage(int day, int cityid, int place, string ak_unique = "", string df_unique = "")
    {
        ASObject request = new ASObject();
        request["day"] = day;
        request["cityid"] = cityid;
        request["place"] = place;
        request["ak_unique"] = ak_unique;
        request["df_unique"] = df_unique;
        mSocket.PushMessage(40, 21, request);
    }

    /// <summary>
    /// Also called from UpdateChatCallback to reload the list after a chat update.
    /// </summary>
    public void DoOpenChat()
    {
        mSocket.PushMessage(40, 22);
    }

    public void DoSendChat(string msg)
    {
        ASObject request = new ASObject();
        request["msg"] = msg;
        mSocket.PushMessage(40, 23, request);
    }

    /// <summary>
    /// Clears the state shared by all four paged flows. Call it before starting any new list, or a
    /// finished previous list leaves the end flag set and the new request is dropped. Clearing also
    /// empties the list object that observers already hold.
    /// </summary>
    public void ResetRecord()
    {
        mIsEnd = false;
        mRecordPage = 1;
        mRecords.Clear();
    }

    #endregion

    #region Get Members
    /// <summary>
    /// Day is 1-based, and any day past the array's end returns 2. For example, with a three-entry
    /// array, day 4 gives index 3, which is not below 3, so the result is 2. mDayStatus must
    /// already be set by InitCallback.
    /// </summary>
    public int GetDayStatus(int day)
    {
        if (day - 1 < mDayStatus.Length)
        {
            return mDayStatus[day - 1];
        }
        return 2;
    }

    public bool PreliminaryFinish
    {
        get { return mPreliminaryFinish; }
    }

    public int FinalSignStatus
    {
        get { return mFinalSignStatus; }
    }

    public int PartyStatus
    {
        get { return mPartyStatus; }
    }

    /// <summary>
    /// A plain stored value, -1 by default; no handler here changes it.
    /// </summary>
    public int Day { get { return mDay; } set { mDay = value; } }

    public bool IsStart
    {
        get { return mIsStart; }
    }

    public int RecordPage
    {
        get { return mRecordPage; }
    }

    /// <summary>
    /// Writable from outside, but every reply that carries "ctime" overwrites it.
    /// </summary>
    public int CountTime { get { return mCountTime; } set { mCountTime = value; } }

    public int FinalTime { get { return mFinalTime; } set { mFinalTime = value; } }

    /// <summary>
    /// Reflects the gold cost from the last successful chat list reply, or 5 before any reply.
    /// </summary>
    public int ChatCost { get { return mChatCost; } }
    #endregion
}
