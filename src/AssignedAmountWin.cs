/*
 * A small dialog that takes a whole-number amount no larger than the maximum passed in as Data and
 * sends it as Join_allocation_num through eventHandler.
 */
using UnityEngine;

/// <summary>
/// 分配数量界面
/// </summary>
public class AssignedAmountWin : UIItemRenderer
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UIButton mCloseBtn;

    /// <summary>
    /// 确定按钮
    /// </summary>
    private UIButton mDefineBtn;

    /// <summary>
    /// 个数输入
    /// </summary>
    private UIInput mInput;

    protected override void Start()
    {
        mCloseBtn = UnityHelper.GetButton(transform, "From/CloseBtn");
        mDefineBtn = UnityHelper.GetButton(transform, "From/DefineBtn");
        mInput = UnityHelper.Get<UIInput>(transform, "From/Canvas/Input");
		mInput.value = "0";
        base.Start();

        EventDelegate.Add(mInput.onChange, OnInput);
        EventDelegate.Add(mDefineBtn.onClick, OnDefine);
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {

        }
    }

    /// <summary>
    /// 输入内容改变
    /// </summary>
    private void OnInput()
    {
        // Empty or non-numeric text is ignored and left in the box.
        if (mInput.value == null || mInput.value == string.Empty||!int.TryParse(mInput.value,out _))
		{
			return;
		}
        // Values above the maximum are replaced by it: with mData 5, typing 12 becomes 5. Data
        // must be a boxed int for this cast.
        if (int.Parse(mInput.value) > (int)mData)
        {
            mInput.value = mData.ToString();
        }        
    }

    /// <summary>
    /// 确定按钮
    /// </summary>
    private void OnDefine()
    {
		if(mInput.value==null ||mInput.value==string.Empty || !int.TryParse(mInput.value,out _))
		{
			return;
		}
        // Zero or negative amounts send nothing, but the dialog still closes and the input goes
        // back to 0.
        if (int.Parse(mInput.value) > 0)
        {
            eventHandler("Join_allocation_num", int.Parse(mInput.value));
        }
        gameObject.SetActive(false);
        mInput.value = "0";
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnClose()
    {
        gameObject.SetActive(false);
    }    
}
