/*
 * Shows one blocked user's name and forwards clicks on its remove button to the owning list, as an
 * event named "RemoevBlackuser" that carries the row's data.
 */
using UnityEngine;

public class UIBlackuserItemRender : UIItemRenderer
{
    private UILabel mName;


    protected override void Start()
    {
      
        mName = UnityHelper.GetLabel(transform, "Label");

        UIButton mRemove = UnityHelper.GetButton(transform, "Remove");
        EventDelegate.Add(mRemove.onClick, OnClickRemove);
        base.Start();
    }

    protected override void CommitData()
    {
        ChatBlackUserValue val = mData as ChatBlackUserValue;
        if (val != null)
        {
            mName.text = val.username;
        }
    }

  

    private void OnClickRemove()
    {
        if (eventHandler != null)
        {
            eventHandler("RemoevBlackuser", mData);
        }
    }


}
