/*
 * Drives the partner screen and positions its parts for the screen height. It tracks which union
 * card the vertical list has centered, to show the up and down arrows. It switches between the
 * partner control view and the attribute bonus view. The attribute view is gated by a player level
 * from the open-conditions table, and its list is set up on first open. Close and hero-click
 * requests go out through onTrigger instead of being handled here.
 */
using UnityEngine;

public class UIFormationPartnerController : UIScriptBehaviour
{
	public GameObject partnerUnion;

	public GameObject partnerHero;

    public GameObject background;

    private UISprite mOverlay;

    public UISprite upArrow;

    public UISprite downArrow;

    private UICenterOnChild mCenterOnChild;

    private UIGrid mPartnerGrid;

    private UIFormationParnerGroupItemRenderer[] mPartnerGroups;

	private UIButton mToControl;

	private UIButton mToAttribute;

	private GameObject mPartnerControl;

	private GameObject mPartnerAttribute;

	private GameObject mButtons;

    private UIButton mClose;

    private FormationModel mFormationModel;

    private UIListContent mAttributeListContent;

    private UIPanel mPanel;

    private UILabel mTips;

    private UILabel mDescription;

    private int mOpenType;

	protected override void Start()
	{
		// InitEvent uses mCenterOnChild and the buttons found in InitView, so InitView must run
		// first.
		InitView();
		InitEvent();
		base.Start();
	}

	private void InitView()
	{
		mPartnerControl = transform.GetObject("PartnerControl");
		mPartnerAttribute = transform.GetObject("PartnerAttribute");
		mButtons = transform.GetObject("Buttons");
		mToControl = transform.GetButton("Buttons/ToControl");
		mToAttribute = transform.GetButton("Buttons/ToAttribute");
        mClose = transform.GetButton("Buttons/BackPanel/Back");

        mOverlay = transform.GetSprite("Overlay");
        // The overlay spans the full screen height, and the other parts are placed from the
        // screen's bottom. For example, with RealHeight 1136 the overlay's y is -568 + 410 = -158,
        // and partnerHero's y is -1136 + 630 = -506.
        mOverlay.height = (int)Config.RealHeight;
        mOverlay.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 410 , 0);

        background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 470, 0);
        partnerUnion.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 470 , 0);
        partnerHero.transform.localPosition = new Vector3(0, -Config.RealHeight + 630, 0);
		// Buttons are placed from partnerUnion's new y, and the attribute panel from the buttons'
		// new y, so these two lines must follow the ones above in this order.
		mButtons.transform.localPosition = new Vector3(0, partnerUnion.transform.localPosition.y + 280, 0);
		mPartnerAttribute.transform.localPosition = new Vector3(0, mButtons.transform.localPosition.y - 270, 0);  
        
        // onCenter on this component drives the arrows; the grid is the parent of the union cards.
        mCenterOnChild = partnerUnion.GetComponentInChildren<UICenterOnChild>();
        mPartnerGrid = partnerUnion.GetComponentInChildren<UIGrid>();

        mPanel = mPartnerAttribute.Get<UIPanel>("ScrollView");
        mTips = mPartnerAttribute.GetLabel("Tips");
        mDescription = mPartnerAttribute.GetLabel("Description");

        mTips.text = ColorConfig.GrayString + "暫無屬性加成";
        mDescription.text = "[e301fe]全體上陣夥伴享受以下助威加成";
	}

	private void InitEvent()
	{
        mFormationModel = ModelManager.GetModel<FormationModel>();
	
        mCenterOnChild.onCenter = OnCenterFinished;
        EventDelegate.Add(mToControl.onClick, OnClickToControl);
		EventDelegate.Add(mToAttribute.onClick, OnClickToAttribute);
        EventDelegate.Add(mClose.onClick, OnClickClose);
	}

    private void OnClickClose()
    {
        if (onTrigger != null)
        {
            onTrigger("ON_CLOSE_PARTNER", null);
        }
    }

	public void OnClickToControl()
	{
		mPartnerControl.SetActive(true);
		mPartnerAttribute.SetActive(false);
	}

	public void OnClickToAttribute()
	{
        // If the table has a row for this feature and the player's level is below open_point, an
        // alert shows and the view does not switch; with no row, the view opens.
        XmlOpenConditions openCondition = XmlModel.Get<XmlOpenConditions>("PartnerAttribute");

        if (openCondition != null && openCondition.open_point > GlobalModel.GetUser().level)
        {
            LabelAlert.Show(openCondition.name + openCondition.point_out);
            return;
        }
        
        mPartnerControl.SetActive(false);
		mPartnerAttribute.SetActive(true);

        // The list content is looked up and given its item renderer once; later opens only replace
        // its data.
        if (mAttributeListContent == null)
        {
            mAttributeListContent = mPanel.GetComponentInChildren<UIListContent>();
            mAttributeListContent.ItemRenderer = AssetManager.LoadAtModule("PartnerAttributeRenderer", "Formation");
            mAttributeListContent.eventHandler = OnTypeEventHandler;
        }

        // The data is rebuilt on every open, and the tips label shows only when the list is empty.
        mAttributeListContent.DataProvider = new ListCollection(mFormationModel.GetPartnerAttribute());

        mTips.gameObject.SetActive(mAttributeListContent.DataProvider.Count == 0);
	}

    /// <summary>
    /// Sets the arrows by where the centered card sits in the grid: the first card shows only down,
    /// the last only up, and any card between shows both. With fewer than two cards, neither arrow
    /// shows. Cards are matched by their Data reference.
    /// </summary>
    void OnCenterFinished(GameObject go)
	{
        // Re-read on each center, so cards added since the last call are counted.
        mPartnerGroups = mPartnerGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();

        GameObject obj = mCenterOnChild.centeredObject;
        UIFormationParnerGroupItemRenderer itemRenderer = obj.GetComponent<UIFormationParnerGroupItemRenderer>();
        if (mPartnerGroups.Length > 1 && itemRenderer.Data == mPartnerGroups[0].Data)
        {
            upArrow.gameObject.SetActive(false);
            downArrow.gameObject.SetActive(true);
        }
        else if (mPartnerGroups.Length > 1 && itemRenderer.Data != mPartnerGroups[0].Data && itemRenderer.Data != mPartnerGroups[mPartnerGroups.Length - 1].Data)
        {
            upArrow.gameObject.SetActive(true);
            downArrow.gameObject.SetActive(true);
        }
        else if (mPartnerGroups.Length > 1 && itemRenderer.Data == mPartnerGroups[mPartnerGroups.Length - 1].Data)
        {
            upArrow.gameObject.SetActive(true);
            downArrow.gameObject.SetActive(false);
        }
        else
        {
            upArrow.gameObject.SetActive(false);
            downArrow.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Forwards a hero click from an attribute row to the owner as SHOW_HERO_FROM_PARTNER, along
    /// with the row's data.
    /// </summary>
    public void OnTypeEventHandler(string type, object data)
    {
        if (onTrigger != null)
        {
            onTrigger("SHOW_HERO_FROM_PARTNER", data);
        }
    }

    public int OpenType
    {
        get { return mOpenType; }
        set { mOpenType = value; }
    }
}
