/*
 * Shows a star-quality button whose label is the value's quality. A Select sprite mirrors the
 * value's select flag, and each press flips that flag and raises "Select_star" with the same value
 * object.
 */
using UnityEngine;
 
public class UIStarBtnItemRenderer : UIItemRenderer
{
 
    public UIButton blueBtn;
 
    public UISprite Select;
 
    protected UILabel mBlueBtnLabel;
 
    protected override void Start()
    {
        mBlueBtnLabel = blueBtn.GetComponentInChildren<UILabel>();
        EventDelegate.Add(blueBtn.onClick, OnBlueBtn);
        base.Start();
    }
 
    protected override void CommitData()
    {
         StarBtnValue value = mData as StarBtnValue;
        if (value != null)
        {
            mBlueBtnLabel.text = value.quality.ToString();
            if (value.select)
            {
                Select.gameObject.SetActive(true);
            }
            else 
            {
                Select.gameObject.SetActive(false);
            }
        }
    }
 
    private void OnBlueBtn()
    {
        AudioManager.PlayButtonSound();
        StarBtnValue value = mData as StarBtnValue;
        // The flag is flipped on the shared data object before the event fires, so the handler
        // receives the new selection state.
        if (value.select)
        {
            value.select = false;
            Select.gameObject.SetActive(false);
        }
        else
        {
            value.select = true;
            Select.gameObject.SetActive(true);
        }
        eventHandler("Select_star",value);
    }
}
