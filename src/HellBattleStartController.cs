/*
 * Start panel controller: it fills the message label and wires the button, whose click hides this
 * panel and has the hell battle model send a choose request with type_id 5.
 */
using UnityEngine;

public class HellBattleStartController : UIScriptBehaviour
{
    private UILabel mLbl;
    private UIButton mBtn;

    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Canvas/Label");
        mLbl.text = "您昨天勇闖大牢成功進入排行榜\n前20名，因此沒有初始屬性加成";
        mLbl.MakePixelPerfect();

        mBtn = UnityHelper.GetButton(transform, "Canvas/Btn");
        EventDelegate.Add(mBtn.onClick, OnClickBtn);
        base.Start();
    }

    private void OnClickBtn()
    {
        gameObject.SetActive(false);
        HellBattleModel model = ModelManager.GetModel<HellBattleModel>() as HellBattleModel;
        ASObject data = new ASObject();
        data["type_id"] = 5;
        model.DoChooseYesterdayAttRequest(data);
    }
}
