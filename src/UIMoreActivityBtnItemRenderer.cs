/*
 * Draws one activity button from a MoreActivityBtnValue and reports clicks to the list's handler.
 */
using UnityEngine;

public class UIMoreActivityBtnItemRenderer : UIItemRenderer
{
    private UISprite mActivityIcon;
    private UILabel mActivityName;
    private UISprite mActivityBox;
    private UISprite mRedDot;

	protected override void Start ()
	{
        mActivityIcon = UnityHelper.GetSprite(transform, "ActivityIcon");
        mActivityName = UnityHelper.GetLabel(transform, "ActivityName");
        mActivityBox = UnityHelper.GetSprite(transform, "ActivityBox");
        mRedDot = UnityHelper.GetSprite(transform, "RedDot");

        mActivityName.text = string.Empty;
        base.Start();
	}

    /// <summary>
    /// Marks the button selected and clears its red dot on the data object before raising
    /// "Click_activity_button". The model keeps that 0 on later replies unless the server reports
    /// active 1 or a login_red 0 row applies.
    /// </summary>
    private void OnClick()
    {
        MoreActivityBtnValue oData = mData as MoreActivityBtnValue;
        oData.select = 1;
        oData.status = 0;
        eventHandler.Invoke("Click_activity_button", oData);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            MoreActivityBtnValue oData = mData as MoreActivityBtnValue;
            mActivityIcon.spriteName = oData.activityIcon;
            // Only status 1 shows the dot; other values, such as a server active of 2, leave it
            // hidden.
            if (oData.status == 1)
            {
                mRedDot.gameObject.SetActive(true);
            }
            else
            {
                mRedDot.gameObject.SetActive(false);
            }

            if (oData.select == 1)//选中
            {
                mActivityBox.gameObject.SetActive(true);
                mActivityIcon.width = 90;
                mActivityIcon.height = 90;
            }
            else
            {
                mActivityBox.gameObject.SetActive(false);
                mActivityIcon.width = 95;
                mActivityIcon.height = 95;
            }
        }
    }
}
