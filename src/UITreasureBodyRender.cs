/*
 * Draws a treasure card: a frame texture chosen by quality, a body image, a qualification sprite
 * and a row of stars. Setting Data stores the value and calls InvalidNow to schedule a refresh.
 * Start finds the child widgets by name, and CommitData looks the item up in XmlItemTreasure; a
 * missing entry leaves the view as it was.
 */
using UnityEngine;

public class UITreasureBodyRender : UIAutoCommitBehaviour
{
	private UITexture mFrame;
	
	private UITexture mBody;
	
	private UISprite mQualification;
	
	private UIGrid mGrid;
	
	private UISprite[] mStars;
	
	private TreasureValue mData;
	
	protected override void Start()
	{
		this.mFrame = UnityHelper.Get<UITexture>(this.transform, "Frame");
		this.mBody = UnityHelper.Get<UITexture>(this.transform, "Body");
		this.mQualification = UnityHelper.GetSprite(this.transform, "Qualification");
		this.mGrid = UnityHelper.Get<UIGrid>(this.transform, "Stars");
		// The star sprites are collected once here; CommitData only switches them on and off.
		this.mStars = this.mGrid.GetComponentsInChildren<UISprite>();
		base.Start();
	}
	
	protected override void CommitData()
	{
		if (this.mData != null)
		{
			XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(this.mData.item_id);
			if (xmlItemTreasure == null)
			{
				return;
			}
			this.mFrame.mainTexture = AssetManager.Load<Texture>(AssetURI.GetCardFramePath("item_" + xmlItemTreasure.quality));
			this.mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTreasureBodyPath(xmlItemTreasure.body_img));
			this.mQualification.spriteName = "qualification_" + xmlItemTreasure.qualifications;
			this.mQualification.MakePixelPerfect();
			for (int i = 0; i < this.mStars.Length; i++)
			{
				// Quality sets both the frame and the number of stars: quality 3 with five star
				// sprites shows the first three, hides two and loads frame "item_3".
				this.mStars[i].gameObject.SetActive((i < xmlItemTreasure.quality));
			}
			// Reposition lays out only the active stars again, so hidden stars leave no gaps.
			this.mGrid.Reposition();
		}
	}
	
	public TreasureValue Data
	{
		get
		{
			return this.mData;
		}
		set
		{
			this.mData = value;
			this.InvalidNow();
		}
	}
}
