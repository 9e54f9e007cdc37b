
/// <summary>
/// Controller for the replay panel. Start gets the ReportModel and binds the input field and the
/// Confirm and Close buttons under Center. Confirm shows an alert when the key is empty and
/// otherwise passes the typed key to ReportModel.DoReport. Close hides this module's game object
/// through ModuleManager.
/// </summary>
public class ReportController : Controller
{
    /// <summary>
    /// 回放界面文本框
    /// </summary>
    private UIInput mInput;

    /// <summary>
    /// 回放model
    /// </summary>
    private ReportModel mModel;

    protected override void Start()
    {
        BattleModel mBattle = ModelManager.GetModel<BattleModel>();
        mModel = ModelManager.GetModel<ReportModel>();

        mInput = UnityHelper.Get<UIInput>(transform, "Center/Input");

        UIButton confirm = UnityHelper.GetButton(transform, "Center/Confirm");
        UIButton close = UnityHelper.GetButton(transform, "Center/Close");

        EventDelegate.Add(confirm.onClick, OnConfirm);
        EventDelegate.Add(close.onClick, OnClose);
    }

    /// <summary>
    /// 点击回放的回调
    /// </summary>
    private void OnConfirm()
    {
        if (mInput.value == string.Empty)
        {
            Alert.Show("請輸入戰報KEY!");
            return;
        }
        mModel.DoReport(mInput.value);
    }

    /// <summary>
    /// 点击关闭的回调
    /// </summary>
    private void OnClose()
    {
        ModuleManager.Hide(gameObject, true);
    }
}
