using UnityEngine;

/// <summary>
/// Partner panel of another player's formation: the bond groups with up and down arrows that follow
/// the centred group, and a back button that asks the owner to close the panel.
/// </summary>
public class UICheckFormationPartnerController : UIScriptBehaviour
{
	public GameObject partnerUnion;

	public GameObject partnerHero;

	public GameObject background;

	public UISprite upArrow;

	public UISprite downArrow;

	private UISprite mOverlay;

	private UICenterOnChild mCenterOnChild;

	private UIGrid mPartnerGrid;

	private UIButton mClose;

	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView()
	{
		mClose = UnityHelper.GetButton(transform, "Buttons/BackPanel/Back");
		mOverlay = UnityHelper.GetSprite(transform, "Overlay");
		// Same layout as the own formation's partner panel, anchored from the real screen height.
		mOverlay.height = (int)Config.RealHeight;
		mOverlay.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 410, 0);
		background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 470, 0);
		partnerUnion.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 470, 0);
		partnerHero.transform.localPosition = new Vector3(0, -Config.RealHeight + 630, 0);

		mPartnerGrid = UnityHelper.Get<UIGrid>(partnerUnion, "Grid");
		mCenterOnChild = mPartnerGrid.GetComponent<UICenterOnChild>();
	}

	private void InitEvent()
	{
		mCenterOnChild.onCenter = OnCenterFinished;
		EventDelegate.Add(mClose.onClick, OnClickClose);
	}

	private void OnClickClose()
	{
		if (onTrigger != null)
		{
			onTrigger("ON_CLOSE_PARTNER", null);
		}
	}

	/// <summary>
	/// The first group shows only the down arrow and the last only the up arrow; middle groups show
	/// both, and a single group neither.
	/// </summary>
	void OnCenterFinished(GameObject go)
	{
		UIFormationParnerGroupItemRenderer[] groups = mPartnerGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();
		UIFormationParnerGroupItemRenderer itemRenderer = mCenterOnChild.centeredObject.GetComponent<UIFormationParnerGroupItemRenderer>();
		bool isFirst = groups.Length > 1 && itemRenderer.Data == groups[0].Data;
		bool isLast = groups.Length > 1 && itemRenderer.Data == groups[groups.Length - 1].Data;
		upArrow.gameObject.SetActive(groups.Length > 1 && !isFirst);
		downArrow.gameObject.SetActive(groups.Length > 1 && !isLast);
	}
}
