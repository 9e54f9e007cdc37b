/*
 * Drives the mailbox screen. Four toggle tabs each ask MailModel for a page of mail, and the
 * model's notifications fill a scrolling list whose rows come from the item renderer prefab. Row
 * and reply-window events all return through OnEventHandler, which forwards actions to the model
 * or opens other modules. A load-more row raises Get_more_mail: the handler bumps the active tab's
 * page counter, records the row count in pageCount and requests the next page, then OnGetMailList
 * refills the list and OnMoveList scrolls past the rows already seen. OnNoMail undoes the page
 * bump when the server returns nothing further.
 */
using UnityEngine;

public class MailController : Controller
{
    private UIToggle mTabAll;
    private UIToggle mTabFight;
    private UIToggle mTabFriends;
    private UIToggle mTabFamily;
    private UISprite mCanvas;
    private UIPanel mMailPanel;
    private UIListContent mMailList;
    private ReplyWin mReplyWin;

    private MailModel mModel;
    /// <summary>
    /// Sent as "mtype" by the tab handlers (3 all, 4 fight, 5 friends, 6 family) and reused by
    /// Get_more_mail requests.
    /// </summary>
    private int mMailType;
    /// <summary>
    /// Row count captured when more mail is requested. A nonzero value tells OnMoveList to scroll
    /// once after the refill; zero means no scroll.
    /// </summary>
    private int pageCount; //加载滚动条

    protected override void Start()
    {
        // CreateAllMail empties the model's cached list, resets every page counter to 1 and sets
        // invalidate. The first tab request after opening therefore goes to the server instead of
        // reusing old data.
        mModel = ModelManager.GetModel<MailModel>();
        mModel.CreateAllMail();
        mModel.AddObserver("Get_mail_list_succ", new NotificationObserver(OnGetMailList));
        mModel.AddObserver("No_mail", new NotificationObserver(OnNoMail));
        mModel.AddObserver("Update_mail", new NotificationObserver(OnUpdateMail));

        // Must run before the EventDelegate.Add calls below, because it assigns the toggle fields
        // they dereference.
        InitializeView();

        EventDelegate.Add(mTabAll.onChange, new EventDelegate.Callback(OnAll));
        EventDelegate.Add(mTabFight.onChange, new EventDelegate.Callback(OnFight));
        EventDelegate.Add(mTabFriends.onChange, new EventDelegate.Callback(OnFriends));
        EventDelegate.Add(mTabFamily.onChange, new EventDelegate.Callback(OnFamily));

        NavigationHelper.RemoveFlag("Mail");
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_mail_list_succ", new NotificationObserver(OnGetMailList));
            mModel.RemoveObserver("No_mail", new NotificationObserver(OnNoMail));
            mModel.RemoveObserver("Update_mail", new NotificationObserver(OnUpdateMail));
        }

        base.OnDestroy();
    }

    private void InitializeView()
    {
        UITexture mBackground = UnityHelper.Get<UITexture>(transform, "Background");
        mBackground.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);

        mTabAll = UnityHelper.Get<UIToggle>(transform, "Menu/TabAll");
        mTabFight = UnityHelper.Get<UIToggle>(transform, "Menu/TabFight");
        mTabFriends = UnityHelper.Get<UIToggle>(transform, "Menu/TabFriends");
        mTabFamily = UnityHelper.Get<UIToggle>(transform, "Menu/TabFamily");

        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mReplyWin = UnityHelper.Get<ReplyWin>(transform, "ReplyWin");
        mReplyWin.eventHandler = new TypeEventHandler(OnEventHandler);

        mMailList = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mMailList.ItemRenderer = Load("MailItemRenderer");
        mMailList.eventHandler = new TypeEventHandler(OnEventHandler);

        mMailPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");

        // The canvas and the scroll clip region are sized from the screen height. The clip's y is
        // set to minus half its height so the visible area extends down from the panel's origin,
        // and the panel is then placed at -135.
        mCanvas.height = (int)Config.RealHeight - 266;

        Vector4 mClipRegion = mMailPanel.baseClipRegion;
        mClipRegion.w = Config.RealHeight - 265;
        mClipRegion.y = -mClipRegion.w / 2;
        mMailPanel.baseClipRegion = mClipRegion;

        mMailPanel.transform.localPosition = new Vector3(0, -135);
    }

    /// <summary>
    /// UIToggle onChange fires for the tab losing selection as well as the one gaining it, so each
    /// tab handler acts only when its own toggle is now on.
    /// </summary>
    private void OnAll()
    {
        if (mTabAll.value)
        {
            mMailType = 3;
            ASObject request = new ASObject();
            request["mtype"] = mMailType;
            request["page_id"] = mModel.allPage;
            // While the model's invalidate flag is false, this request is not sent. The model just
            // renotifies, and OnGetMailList then filters the cached mail for this tab.
            mModel.DoGetMailList(request);
        }
    }

    private void OnFight()
    {
        if (mTabFight.value)
        {
            mMailType = 4;
            ASObject request = new ASObject();
            request["mtype"] = mMailType;
            request["page_id"] = mModel.fightPage;
            mModel.DoGetMailList(request);
        }
    }

    private void OnFriends()
    {
        if (mTabFriends.value)
        {
            mMailType = 5;
            ASObject request = new ASObject();
            request["mtype"] = mMailType;
            request["page_id"] = mModel.friendsPage;
            mModel.DoGetMailList(request);
        }
    }

    private void OnFamily()
    {
        if (mTabFamily.value)
        {
            mMailType = 6;
            ASObject request = new ASObject();
            request["mtype"] = mMailType;
            request["page_id"] = mModel.familyPage;
            mModel.DoGetMailList(request);
        }
    }

    /// <summary>
    /// Picks the list for whichever tab is on: the whole cached list for All, otherwise a filtered
    /// copy from the model. OnMoveList then repositions the list if a load-more is pending.
    /// </summary>
    private void OnGetMailList(object data)
    {
        if (mTabAll.value)
        {
            mMailList.DataProvider = mModel.GetAllMail();
        }
        else if (mTabFight.value)
        {
            mMailList.DataProvider = mModel.GetFightMail();
        }
        else if (mTabFriends.value)
        {
            mMailList.DataProvider = mModel.GetFriendMail();
        }
        else if (mTabFamily.value)
        {
            mMailList.DataProvider = mModel.GetFamliyMail();
        }

        OnMoveList();
    }

    /// <summary>
    /// Get_more_mail pre-increments the active tab's page before asking. When the server returns an
    /// empty page, this steps the counter back so the next load-more asks for the same page number
    /// again.
    /// </summary>
    private void OnNoMail(object data)
    {
        if (mTabAll.value)
        {
            mModel.allPage--;
        }
        else if (mTabFight.value)
        {
            mModel.fightPage--;
        }
        else if (mTabFriends.value)
        {
            mModel.friendsPage--;
        }
        else if (mTabFamily.value)
        {
            mModel.familyPage--;
        }
    }

    /// <summary>
    /// Hands the changed mail to the list's data provider so the visible row redraws with its new
    /// ctype.
    /// </summary>
    private void OnUpdateMail(object data)
    {
        if (mTabFight.value)
        {
            mMailList.DataProvider.UpdateItem(data);
        }
        else if (mTabFriends.value)
        {
            mMailList.DataProvider.UpdateItem(data);
        }
        else if (mTabFamily.value)
        {
            mMailList.DataProvider.UpdateItem(data);
        }
    }

    private void OnMoveList() //滚动框位置
    {
        // Zero on tab switches and first loads, so those refills keep the current scroll position.
        if (pageCount == 0)
        {
            return;
        }


        // Example with itemSize 100 and panel height 600. Ten mails plus the more row give
        // pageCount 11, so _prePageCout is 9. After a full page the list holds 21 rows, so _height
        // is 2100; 2100 - 900 = 1200 exceeds 600, and the panel springs up 900. With only 13 rows,
        // 1300 - 900 = 400 does not exceed 600, so the panel moves 1300 - 600 = 700 and the list's
        // end sits at the bottom of the view.
        int _prePageCout = pageCount - 2;
        int _height = mMailList.itemSize * mMailList.DataProvider.Count;

        int _endHeight = _height - mMailList.itemSize * _prePageCout > mMailPanel.height
            ? mMailList.itemSize * _prePageCout
            : _height - (int)mMailPanel.height;

        SpringPanel.Begin(mMailPanel.gameObject,
            new Vector3(0,
                mMailPanel.transform.localPosition.y + _endHeight, 0), 8f);
        // Reset so that later refreshes without a load-more do not scroll again.
        pageCount = 0;
    }

    /// <summary>
    /// Shared by the list rows and the reply window. The string type selects the action, and data
    /// carries the row's request object or mail.
    /// </summary>
    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            case "Click_go_to_arena":
                ModuleManager.Show("Arena");
                break;

            case "Click_go_to_indiana":
                ModuleManager.Show("SnatchTreasure");
                break;

            case "Click_friend_reply":
                mReplyWin.gameObject.SetActive(true);
                // Setting Data after activation lets the window pick it up in its own Update.
                mReplyWin.Data = data;
                break;

            case "Friends":
                mModel.DoDealMailCtypel(data as ASObject);
                break;

            case "Gang_invite":
                mModel.DoAssetFamilyInvite(data as ASObject);
                break;

            case "Send_new_mail":
                mModel.DoSendNewMail(data as ASObject);
                break;

            case "Get_more_mail":

                // Forces DoGetMailList to send a request; otherwise it would only renotify with
                // the cached list.
                mModel.invalidate = true;
                ASObject request = new ASObject();
                request["mtype"] = mMailType;

                if (mTabAll.value)
                {
                    request["page_id"] = ++mModel.allPage;
                }
                else if (mTabFight.value)
                {
                    request["page_id"] = ++mModel.fightPage;
                }
                else if (mTabFriends.value)
                {
                    request["page_id"] = ++mModel.friendsPage;
                }
                else if (mTabFamily.value)
                {
                    request["page_id"] = ++mModel.familyPage;
                }
                mModel.DoGetMailList(request);
                // Snapshot of the current row count, including the more row, which OnMoveList uses
                // to work out how far to scroll.
                pageCount = mMailList.DataProvider.Count;
                break;
        }
    }
}
