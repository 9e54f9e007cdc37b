/// <summary>
/// Shows a static tip panel that lists where treasures drop. Start stretches the background to
/// Config.RealHeight, fills the title and description labels with fixed text and sizes them to fit,
/// and wires both the back and close buttons to one handler. That handler plays the button sound
/// and deactivates the panel instead of destroying it, so the panel can be shown again.
/// </summary>
public class ChartTreasureTipController : Controller
{
    private UILabel mLbLTittle;
    private UILabel mLblDesc;
    private UIButton mBtnBack;
    private UIButton mBtnClose;

    public ChartTreasureTipController()
    {

    }

    //初始化组件
    protected override void Start()
    {
        base.Start();
        UISprite background = UnityHelper.GetSprite(transform, "Background");
        background.height = (int)Config.RealHeight;
        mBtnBack = UnityHelper.GetButton(transform, "BtnBack");
        EventDelegate.Add(mBtnBack.onClick, OnClickBack);
        mBtnClose = UnityHelper.GetButton(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickBack);

        mLbLTittle = UnityHelper.GetLabel(transform, "LabelTittle");
        mLbLTittle.text = "寶物掉落";
        mLbLTittle.MakePixelPerfect();

        mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
        mLblDesc.text = "1.參與奪寶系統活動，有機率獲得紫色、藍色寶物及寶物碎片。\n\n2.參與競技場系統活動，有機率獲得紫色、藍色寶物及寶物碎片。\n\n3.商場開寶箱，有機率獲得紫色、藍色寶物及寶物碎片。";
        mLblDesc.MakePixelPerfect();
    }

    private void OnClickBack()
    {
        AudioManager.PlayButtonSound();
        this.gameObject.SetActive(false);
    }
}
