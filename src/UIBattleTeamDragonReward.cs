/*
 * Shows one dropped resource. When the data is a ResourceValue whose id has a resource table
 * entry, the GetItem view shows its icon and name with the count. Otherwise, including null or
 * non-matching data, only the NoItem view is shown. Confirm and Close both destroy the panel.
 */
using UnityEngine;

public class UIBattleTeamDragonReward : UIScriptBehaviour
{
    private GameObject mNoItem;

    private GameObject mGetItem;

    private UISprite mIcon;

    private UILabel mNumber;

    protected override void Start()
    {
        mNoItem = UnityHelper.GetObject(transform, "NoItem");
        mGetItem = UnityHelper.GetObject(transform, "GetItem");

        mIcon = UnityHelper.GetSprite(mGetItem, "Icon");
        mNumber = UnityHelper.GetLabel(mGetItem, "Number");

        UIButton confirm = UnityHelper.GetButton(transform, "Confirm");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(confirm.onClick, OnClickClose);
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        ResourceValue val = mData as ResourceValue;

        if (val != null)
        {
            // 類型によって処理を変える
            XmlResourceBaseCell map = XmlModel.Get<XmlResourceBaseCell>(val.id);
            if (map != null)
            {
                // アイテムがある
                mNoItem.SetActive(false);
                mGetItem.SetActive(true);

                mIcon.spriteName = map.head_icon;
                // Name and count go on two lines; for example, a num of 3 shows the name, then X3
                // below it.
                mNumber.text = map.name + "\nX" + val.num;

                return;
            }
        }

        mNoItem.SetActive(true);
        mGetItem.SetActive(false);
    }

    void OnClickClose()
    {
        Destroy(gameObject);
    }
}
