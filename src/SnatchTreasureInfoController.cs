/*
 * Fills a fragment detail panel from a SnatchTreasureFragValue. It shows the icon, the frame
 * sprites for the fragment's quality, the name and the description. It then shows either a snatch
 * button or the owned count. Child lookups happen lazily on the first UpdateInfo call rather than
 * in Start.
 */
using UnityEngine;

public class SnatchTreasureInfoController : MonoBehaviour {

	private UILabel  	    mFragName;
	private UILabel  	    mFragDesc;
	private UILabel         mIcon;
	private UILabel         mNowPartNumber;
	private UILabel         mComposeDesc;
	private UISprite        mFragIcon;
	private UISprite        mFragIconBg;
	private UISprite		mFragBorder;
	private UISprite        mOverlay;

	private UIButton  	    mSnatch;

	private GameObject mFrag;

	private bool mIsInitView = false;
	void Start () {
	
	}
	
	void Update () {
	
	}

	private void InitView()
	{
		// The flag keeps the child lookups and the overlay resize to one run, however often
		// UpdateInfo is called.
		if(!mIsInitView)
		{
			mFrag  			= UnityHelper.GetObject(transform,"InfoArea/FragIcon");
			mFragName      	=  UnityHelper.GetLabel(transform,"InfoArea/FragName");
			mFragDesc		=  UnityHelper.GetLabel(transform,"InfoArea/FragDesc");
			mNowPartNumber     =  UnityHelper.GetLabel(transform,"InfoArea/NowPartNumber");
			mComposeDesc	=  UnityHelper.GetLabel(transform,"InfoArea/ComposeDesc");
			mFragIcon		=  UnityHelper.GetSprite(mFrag,"Border/Icon");
			mFragIconBg		=  UnityHelper.GetSprite(mFrag,"Border/IconBg");
			mFragBorder    	=  UnityHelper.GetSprite(mFrag,"Border");
			mSnatch 		=  UnityHelper.GetButton(transform,"InfoArea/Snatch");
	
			mOverlay 		= UnityHelper.GetSprite(transform, "Overlay");
			// The overlay is stretched to the full screen height.
			mOverlay.height = (int)Config.RealHeight;
	
			mIsInitView = true;
		}
	}
	
	public void UpdateInfo(SnatchTreasureFragValue val)
	{
		InitView();
		// A null value leaves every label and sprite as it was.
		if (val != null)
		{
			// The fragment's static data is looked up by fragId. Its head_icon, quality, name and
			// info drive the rest.
			XmlItemTreasureFragment frag = XmlModel.Get<XmlItemTreasureFragment>(val.fragId);
			GameObject obj = AssetManager.LoadAtCommon("TreasureFragIcon");
			GameObject obj1 = AssetManager.LoadAtCommon("Controls");
			UIAtlas atlas = obj.GetComponent(typeof(UIAtlas)) as UIAtlas;
			UIAtlas atlas1 = obj1.GetComponent(typeof(UIAtlas)) as UIAtlas;
			mFragIcon.atlas = atlas;
			mFragIcon.spriteName = frag.head_icon;
			mFragBorder.atlas = atlas1;
			// Frame and background sprite names are built from quality. Quality 3 gives
			// "item_frame_3" and "frame_color_3" from the Controls atlas.
			mFragBorder.spriteName = "item_frame_"+frag.quality;
			mFragIconBg.atlas=atlas1;
			mFragIconBg.spriteName="frame_color_"+frag.quality;
			
			mFragName.text = frag.name;
			mFragDesc.text = frag.info;

			// Owning none of the fragment shows only the snatch button. Any other count hides the
			// button and shows the compose text and the count.
			if(val.fragCount == 0)
			{
				mSnatch.gameObject.SetActive(true);
				mComposeDesc.gameObject.SetActive(false);
				mNowPartNumber.gameObject.SetActive(false);
			}
			else
			{
				mSnatch.gameObject.SetActive(false);
				mComposeDesc.gameObject.SetActive(true);
				mNowPartNumber.text = "當擁有數量: "+val.fragCount;
				mNowPartNumber.gameObject.SetActive(true);
			}
		}
	}
}
