/*
 * Runs the gift code popup. Start sets the texts, clears the input and wires the close and confirm
 * buttons before calling base.Start. Confirm sends the typed code through ActiveNumModel, whose
 * reply handler shows the result, and close destroys the popup object.
 */
using UnityEngine;

public class ActiveNumController : Controller
{
    private UILabel mTittle;
    private UILabel mLblDesc;
    private UIInput mInput;
    private UIButton mBtnClose;
    private UIButton mBtnActiveNum;

    protected override void Start()
    {
        mTittle = UnityHelper.GetLabel(transform, "Popup/Tittle/Label");
        mTittle.text = "禮包兌換";
        mTittle.MakePixelPerfect();

        mLblDesc = UnityHelper.GetLabel(transform, "Popup/LabelDesc");
        mLblDesc.text = "[FF9900]請輸入您的禮包兌換碼";
        mLblDesc.MakePixelPerfect();

        mInput = UnityHelper.Get<UIInput>(transform, "Popup/Input");
        // Cleared in Start, so each new popup begins with an empty code.
        mInput.value = string.Empty;

        mBtnClose = UnityHelper.Get<UIButton>(transform, "Popup/BtnPanel/CloseBtn");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mBtnActiveNum = UnityHelper.GetButton(transform, "Popup/Btn");
        EventDelegate.Add(mBtnActiveNum.onClick, OnCickBtn);

        base.Start();
    }

    void OnClickClose()
    {
        GameObject.Destroy(gameObject);
    }

    void OnCickBtn()
    {
        AudioManager.PlayButtonSound();
        ASObject obj = new ASObject();
        // The code is sent exactly as typed, including an empty string; nothing is checked on this
        // side.
        obj["activeNum"] = mInput.value;
        ActiveNumModel model = ModelManager.GetModel<ActiveNumModel>();
        model.DoGetActiveNumRequest(obj);
    }
}
