/*
 * A confirmation panel for resetting the ghost-catch count. Start looks up the labels and buttons
 * and wires their clicks. CommitData fills the three labels from the GhostListValue in mData and
 * the user's VIP entry. Cancel or Hide deactivates the panel, and Confirm reports through
 * onTrigger.
 */
using UnityEngine;

public class UIGhostResetCatchPanel : UIScriptBehaviour
{

    private UILabel mDesc1;
    private UILabel mDesc2;
    private UILabel mDesc3;
    private UIButton mCancel;
    private UIButton mConfirm;
    private UIAddSpriteAtLabel mAddSprite;

    /// <summary>
    /// Views are found before events are wired, because InitEvent reads mCancel and mConfirm.
    /// </summary>
    protected override void Start()
    {
        InitView();
        InitEvent();

        base.Start();
    }

    private void InitView()
    {
        mDesc1 = UnityHelper.GetLabel(this.transform, "Description/Desc1");
        mDesc2 = UnityHelper.GetLabel(this.transform, "Description/Desc2");
        mDesc3 = UnityHelper.GetLabel(this.transform, "Description/Desc3");
        mCancel = UnityHelper.GetButton(this.transform, "Cancel");
        mConfirm = UnityHelper.GetButton(this.transform, "Confirm");
        // The sprite helper is taken from the Desc2 label, so that object must carry a
        // UIAddSpriteAtLabel.
        mAddSprite = mDesc2.GetComponent<UIAddSpriteAtLabel>();
    }

    private void InitEvent()
    {
        EventDelegate.Add(mCancel.onClick, OnClickCancel);
        EventDelegate.Add(mConfirm.onClick, OnClickConfirm);
    }


    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        OnClickCancel();
    }

    private void OnClickCancel()
    {
        gameObject.SetActive(false);
    }

    private void OnClickConfirm()
    {
        // Confirm leaves the panel open, and with no onTrigger set the click does nothing.
        if (onTrigger != null)
        {
            onTrigger("click_reset_catch_confirm", true);
        }
    }

    protected override void CommitData()
    {
        var raw = (GhostListValue)mData;//data 为 GhostListValue 类型
        var xml = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
        if (raw != null)
        {
            // A zero limit gets fixed text and returns before the cost list is read or the sprite
            // is refreshed.
            if (xml.ghost_reload_limit == 0)
            {
                mDesc1.text = "[00ff00]重置可再次領取抓賊獎勵[-]";
                mDesc2.text = "提高vip等級能增加次數";
                mDesc3.text = "[ffff00]您是VIP" + GlobalModel.GetUser().vip_lv + "的玩家,今天還可重置：[-]" + "[00ff00]" + (xml.ghost_reload_limit - raw.reset_num) + "次[-]";
                return;
            }
            // Entries are split by '|' and then by ','; field 1 is the shown cost. For limit 2 and
            // reset_num 1, entry 1 is used and 2 − 1 = 1 reset remains. Once reset_num reaches the
            // limit, entry reset_num − 1 is read instead.
            string[] ghost_reload_cost = xml.ghost_reload_cost.Split('|');
            string[] ghost_reload_cost_first;
            if (raw.reset_num >= xml.ghost_reload_limit)
            {
                ghost_reload_cost_first = ghost_reload_cost[raw.reset_num - 1].Split(',');
            }
            else
            {
                ghost_reload_cost_first = ghost_reload_cost[raw.reset_num].Split(',');
            }
           
            mDesc1.text = "[00ff00]重置可再次領取抓賊獎勵[-]";
            if (xml.ghost_reload_limit == raw.reset_num)
            {
                mDesc2.text = "本日重置次數已用完,提高vip等級能增加次數";
            }
            else
            {
                mDesc2.text = "是否花費{daoju_05}[FFFF00]  " + ghost_reload_cost_first[1] + "[-]進行重置?";
                      
            }
        
            mDesc3.text = "[ffff00]您是VIP" + GlobalModel.GetUser().vip_lv + "的玩家,今天還可重置：[-]" + "[00ff00]" + (xml.ghost_reload_limit - raw.reset_num) + "次[-]";
            // Refresh runs after mDesc2 is set, so it works on the new text.
            mAddSprite.Refresh();
        }
    }
}
