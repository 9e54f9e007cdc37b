/*
 * Holds the mailbox data: one cached list of every loaded mail plus a page counter per tab, filled
 * from socket replies and read by the controller. Requests go out through SocketManager. Each
 * registered callback parses the reply, updates mAllMail and notifies observers with
 * Get_mail_list_succ, No_mail or Update_mail. Friend and family actions keep their arguments in
 * mMailData so the reply handler can find the mail and copy the chosen ctype onto it. The
 * invalidate flag decides whether DoGetMailList asks the server or just renotifies from the cache.
 */
using UnityEngine;

public class MailModel : Model
{
    public bool invalidate;

    public int allPage;
    public int fightPage;
    public int friendsPage;
    public int familyPage;

    private SocketManager mSocketManager;

    /// <summary>
    /// Every loaded mail in arrival order. After each loaded page that brings it to ten or more
    /// rows, its last element is a status-110 placeholder, which the renderer shows as a load-more
    /// row.
    /// </summary>
    private ListCollection mAllMail;

    private ASObject mMailData;

    public MailModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(12, 1, new SocketCallback(GetMailListCallback), true);
        mSocketManager.RegisterCallback(12, 3, new SocketCallback(SendNewMailCallback), true);
        mSocketManager.RegisterCallback(12, 5, new SocketCallback(DealMailCtypeCallback), true);
        mSocketManager.RegisterCallback(9, 25, new SocketCallback(AssetFamilyInviteCallback), true);
        mSocketManager.RegisterCallback(12, 2, new SocketCallback(InformOpenCallback), true);

        allPage = 1;
        fightPage = 1;
        friendsPage = 1;
        familyPage = 1;
    }

    private void GetMailListCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            object[] info = (object[])response["mailInfoVO"];
            // An empty page while a list already exists means there is nothing further.
            // Subscribers get No_mail so the controller can step its page counter back.
            if (mAllMail != null && info.Length == 0)
            {
                LabelAlert.Show("沒有更多郵件", null);
                invalidate = false;
                NotifyAnObserver("No_mail", null);
                return;
            }

            // Drops the trailing status-110 placeholder before appending. For example, 10 mails
            // plus the placeholder is 11 rows; this trims them to 10, and the new page goes after
            // them.
            if (mAllMail != null && mAllMail.Count > 10)
            {
                mAllMail.RemoveAt(mAllMail.Count - 1);
            }
            for (int i = 0; i < info.Length; i++)
            {
                MailInfoValue mailInfo = ObjectHelper.Get<MailInfoValue>(info[i]);
                mAllMail.Add(mailInfo);
            }

            // A placeholder is added only when at least ten rows are loaded. A first page of 8
            // mails gets none; a first page of 10 gets one as row 11.
            if (mAllMail.Count >= 10)
            {
                MailInfoValue moreData = new MailInfoValue();
                moreData.status = 110;
                mAllMail.Add(moreData);
            }
            
            invalidate = false;
            NotifyAnObserver("Get_mail_list_succ", null);
            DoInformOpen();
        }
        else
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void CreateAllMail()
    {
        mAllMail = new ListCollection();
        invalidate = true;

        allPage = 1;
        fightPage = 1;
        friendsPage = 1;
        familyPage = 1;
    }

    public void DoGetMailList(ASObject args)
    {
        // With a filled cache and invalidate false, no request is sent and args is ignored;
        // subscribers are renotified at once.
        if (mAllMail == null || invalidate)
            mSocketManager.PushMessage(12, 1, args);
        else
            NotifyAnObserver("Get_mail_list_succ", null);
    }

    private void InformOpenCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
          
        }
        else
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void DoInformOpen()
    {
        ASObject args = new ASObject();
        mSocketManager.PushMessage(12, 2, args);
    }

    private void AssetFamilyInviteCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            // Uses the arguments kept by DoAssetFamilyInvite: tid names the mail, and agree (3 or
            // 2 from the row buttons) becomes its ctype. The new ctype switches the row to its
            // agreed or refused display.
            MailInfoValue mail = GetMail((int)mMailData["tid"]);
            if (mail != null)
            {
                mail.ctype = (int)mMailData["agree"];
            }
            mAllMail.UpdateItem(mail);
            LabelAlert.Show(result.msg, null);
            NotifyAnObserver("Update_mail", mail);
        }
        else
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void DoAssetFamilyInvite(ASObject args)
    {
        mMailData = args;
        mSocketManager.PushMessage(9, 25, args);
    }

    private void SendNewMailCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            LabelAlert.Show(result.msg, null);
        }
        else
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void DoSendNewMail(ASObject args)
    {
        mSocketManager.PushMessage(12, 3, args);
    }

    private void DealMailCtypeCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {

            // The id and ctype come from DoDealMailCtypel's arguments. The new ctype makes the row
            // show its outcome label instead of the agree and refuse buttons.
            MailInfoValue mail = GetMail((int)mMailData["id"]);
            if (mail != null)
            {
                mail.ctype = (int)mMailData["ctype"];
            }
            mAllMail.UpdateItem(mail);
            NotifyAnObserver("Update_mail", mail);
        }
        else
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void DoDealMailCtypel(ASObject args)
    {
        mMailData = args;
        mSocketManager.PushMessage(12, 5, args);
    }

    public ListCollection GetAllMail()
    {
        return mAllMail;
    }

    public ListCollection GetFightMail()
    {
        return GetStatusList(6);
    }

    public ListCollection GetFriendMail()
    {
        return GetStatusList(4);
    }

    public ListCollection GetFamliyMail()
    {
        return GetStatusList(5);
    }

    /// <summary>
    /// Copies the mails with the given status, then appends the cached placeholder only if the
    /// filtered list reached ten rows. For example, 4 matching mails among 20 loaded give a
    /// four-row list with no load-more row.
    /// </summary>
    private ListCollection GetStatusList(int status)
    {
        ListCollection list = new ListCollection();

        for (int i = 0; i < mAllMail.Count; i++)
        {
            if ((mAllMail[i] as MailInfoValue).status == status)
            {
                list.Add(mAllMail[i]);
            }
        }

        for (int i = 0; i < mAllMail.Count; i++)
        {
            if ((mAllMail[i] as MailInfoValue).status == 110 && list.Count >= 10)
            {
                list.Add(mAllMail[i]);
                break;
            }
        }

        return list;
    }

    /// <summary>
    /// Linear search by id over the cached list; returns null when no mail matches.
    /// </summary>
    private MailInfoValue GetMail(int id)
    {
        for (int i = 0; i < mAllMail.Count; i++)
        {
            if ((mAllMail[i] as MailInfoValue).id == id)
            {
                return mAllMail[i] as MailInfoValue;
            }
        }
        return null;
    }
}
