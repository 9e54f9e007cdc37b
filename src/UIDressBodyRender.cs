/*
 * Shows a dress item as card art. Setting Data stores an EquipDressValue and calls InvalidNow.
 * CommitData looks up its XmlDress to set the frame, body texture, qualification badge and star
 * row.
 */
using UnityEngine;

public class UIDressBodyRender : UIAutoCommitBehaviour
{
	private UITexture mFrame;
	private UITexture mBody;
	private UISprite mQualification;
	private UIGrid mGrid;
	private UISprite[] mStars;

	private EquipDressValue mData;

	public UIDressBodyRender()
	{

	}

	protected override void Start()
	{
		mFrame = UnityHelper.Get<UITexture> (transform, "Frame");
		mBody = UnityHelper.Get<UITexture> (transform, "Body"); 
		mQualification = UnityHelper.GetSprite (transform,"Qualification");

		mGrid = UnityHelper.Get<UIGrid> (transform, "Stars");
		mStars = mGrid.GetComponentsInChildren<UISprite> ();

		base.Start();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			XmlDress xml = XmlModel.Get<XmlDress>(mData.item_id);
			// An unknown item_id leaves the previous visuals in place.
			if(xml == null)
			{
				return;
			}

			mFrame.mainTexture = AssetManager.Load<Texture> (AssetURI.GetCardFramePath("item_" + xml.quality));
			mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetEquipPath(xml.body_img));
			mQualification.spriteName = "qualification_" + xml.qualifications;
			mQualification.MakePixelPerfect ();

			for(int i = 0; i < mStars.Length; i ++)
			{
				// Shows the first quality stars: quality 3 shows stars 0, 1 and 2 and hides the
				// rest.
				mStars[i].gameObject.SetActive(i < xml.quality);
			}
			// Re-lays the grid after the visibility changes.
			mGrid.Reposition ();
		}
	}

	public EquipDressValue Data
	{
		get
		{
			return mData;
		}
		set
		{
			mData = value;
			InvalidNow();
		}
	}
}
