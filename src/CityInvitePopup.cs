/*
 * Lists pending team invitations in a popup that CityController creates. Start binds the layout to
 * the collection taken from CityModel's Invites and requests the invite count, whose reply fills
 * the label. Confirming or dismissing an entry removes it, a confirm also asks TreasureMapModel to
 * join, and an empty list sends HideInvite so the city hides its invite button. The popup destroys
 * itself on close, clear or a successful join, and OnDestroy drops both observers.
 */
using UnityEngine;

public class CityInvitePopup : UIScriptBehaviour
{
    UIListLayout mLayout;
    UILabel mTimes;
    CityModel mCityModel;
    TreasureMapModel mTreasureMapModel;
    ListCollection mDataProvider;

    protected override void Start()
    {
        mTreasureMapModel = ModelManager.GetModel<TreasureMapModel>();
        mTreasureMapModel.AddObserver("JoinSucceed", OnJoinSucceed);
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.EventHandler = OnTriggerEvent;
        mLayout.ItemRenderer = AssetManager.LoadAtModule("CityInviteRender", "City");
        mTimes = UnityHelper.GetLabel(transform, "Label");
        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("GetInviteTimesSucceed", OnGetTimesSucceed);
        mCityModel.DoGetInviteTimes();
        mDataProvider = mCityModel.Invites;
        mLayout.DataProvider = mDataProvider;
        UIButton clear = UnityHelper.GetButton(transform, "Clear");
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(clear.onClick, OnClickClear);
        EventDelegate.Add(close.onClick, OnClickClose);
        base.Start();
    }

    void OnDestroy()
    {
        if (mTreasureMapModel != null)
        {
            mTreasureMapModel.RemoveObserver("JoinSucceed", OnJoinSucceed);
            mTreasureMapModel = null;
        }
        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("GetInviteTimesSucceed", OnGetTimesSucceed);
            mCityModel = null;
        }
    }

    /// <summary>
    /// Every event type removes the entry; only Confirm also joins the team given by wealth_id and
    /// team_id.
    /// </summary>
    void OnTriggerEvent(string type, object data)
    {
        CityInviteValue inviteValue = data as CityInviteValue;
        if (type == "Confirm")
        {
            mTreasureMapModel.DoJoin(inviteValue.wealth_id, inviteValue.team_id);
        }
        mDataProvider.Remove(data);
        if (mDataProvider.Count == 0)
        {
            mCityModel.NotifyAnObserver("HideInvite", null);
        }
    }

    /// <summary>
    /// Sends HideInvite before closing, so the city's invite button disappears along with the
    /// popup.
    /// </summary>
    void OnClickClear()
    {
        LabelAlert.Show("拒絕成功");
        mDataProvider.Clear();
        mCityModel.NotifyAnObserver("HideInvite", null);
        OnClickClose();
    }

    void OnClickClose()
    {
        DestroyImmediate(gameObject);
    }

    void OnJoinSucceed(object data)
    {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Shows remaining over maximum; for curnum 2 and maxnum 5 the label ends in 3/5.
    /// </summary>
    void OnGetTimesSucceed(object data)
    {
        ASObject asobj = data as ASObject;
        int current = (int)asobj["curnum"];
        int max = (int)asobj["maxnum"];
        mTimes.text = "受邀次數：" + (max - current) + "/" + max;
    }
}
