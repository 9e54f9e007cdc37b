/// <summary>
/// Shows a fixed help popup with two buttons that each open a game feature after an unlock-level
/// check, plus a close button that only hides the popup. Start fills in every text and wires all
/// three click handlers, and CommitData does nothing, so assigned data has no effect.
/// </summary>
public class DragonBossBattleHelp : UIScriptBehaviour
{
	private UILabel mLblTittle;
	private UILabel mLblDesc;
	private UIButton mBtnLeft;
	private UIButton mBtnRight;
	private UIButton mBtnClose;

	protected override void Start()
	{
		mLblTittle = UnityHelper.GetLabel(transform, "Canvas/LabelTittle");
		mLblTittle.text = "[ffff00]如何獲得龍珠？";
		mLblTittle.MakePixelPerfect();

		mLblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
		mLblDesc.text = "通過參與[00ff00]仙境探祕[-]或[00ff00]龍珠搶奪[-]可獲得龍珠";
		mLblDesc.MakePixelPerfect();

		mBtnLeft = UnityHelper.GetButton(transform, "Canvas/BtnNo");
		var label = mBtnLeft.GetComponentInChildren<UILabel>();
		label.text = "前往仙境探祕";
		label.MakePixelPerfect();
		// Widens the button background to the text width plus 50, so a 160-pixel label gives a
		// 210-pixel button; MakePixelPerfect runs first so label.width matches the new text.
		mBtnLeft.GetComponent<UISprite>().width = label.width + 50;
		EventDelegate.Add(mBtnLeft.onClick, OnClickLeft);

		mBtnRight = UnityHelper.GetButton(transform, "Canvas/BtnYes");
		label = mBtnRight.GetComponentInChildren<UILabel>();
		label.text = "前往龍珠搶奪";
		label.MakePixelPerfect();
		mBtnRight.GetComponent<UISprite>().width = label.width + 50;
		EventDelegate.Add(mBtnRight.onClick, OnClickRigth);

		mBtnClose = UnityHelper.GetButton(transform, "Canvas/BtnClose");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);

		base.Start();
	}

	private void OnClickLeft()
	{
		XmlOpenConditions o = XmlModel.Get<XmlOpenConditions>("Explore");
		// When no open condition exists the feature opens freely; otherwise a required level above
		// the user's level shows the configured hint and stops.
		if (o != null && o.open_point > GlobalModel.GetUser().level)
		{
			LabelAlert.Show(o.point_out);
			return;
		}

		ModuleManager.Show("Explore");
	}

	private void OnClickRigth()
	{
		XmlOpenConditions o = XmlModel.Get<XmlOpenConditions>("GrabPearl");
		if (o != null && o.open_point > GlobalModel.GetUser().level)
		{
			LabelAlert.Show(o.point_out);
			return;
		}

		// Both static fields are set before OnOpenSelfFamily runs, so the opened view can read
		// them already filled in.
		ArmyGroupModel.ShowType = 5;
		ArmyGroupModel.activity_type = "GrabPearl";
		ArmyGroupModel m = ModelManager.GetModel<ArmyGroupModel>();
		m.OnOpenSelfFamily();
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	protected override void CommitData()
	{
	}
}
