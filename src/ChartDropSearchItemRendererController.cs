/*
 * A list row for one drop entry. It embeds a dungeon renderer, decides from the player's progress
 * whether the entry can be reached, and forwards clicks as ClickSearchItem only for reachable
 * entries.
 */
using UnityEngine;

public class ChartDropSearchItemRendererController : UIItemRenderer
{
	private UIDungeonsItemRenderer mItemRender;
	private UILabel mLblHold;
	private UILabel mLblDesc;

	private int mIsOpen;

	protected override void Start ()
	{
		GameObject mPerfab = AssetManager.LoadAtModule("DungeonsItemRenderer","Dungeon");
		GameObject mPerfabItem = Object.Instantiate(mPerfab) as GameObject;
		mPerfabItem.transform.parent = gameObject.transform ;
		mPerfabItem.transform.localPosition = Vector3.zero;
		mPerfabItem.transform.localScale = Vector3.one ;
		mItemRender = mPerfabItem.GetComponent<UIDungeonsItemRenderer>();
		mItemRender.star.gameObject.SetActive(false);
		// The embedded renderer's collider is removed so clicks reach this row's own listener.
		Destroy(mItemRender.GetComponent<BoxCollider>());

		UISprite mBg =  UnityHelper.GetSprite(mItemRender,"Background");
		mBg.width = 580;

		mLblHold = UnityHelper.GetLabel(transform, "LabelHold");
		mLblDesc = UnityHelper.GetLabel(transform, "Label" );

		UIEventListener.Get(gameObject).onClick = OnClickItem ;
		base.Start ();
	}

	private void OnClickItem(GameObject go)
	{
		// CommitData sets mIsOpen; entries that are not open only show a message.
		if(mIsOpen == 1)
		{
			eventHandler("ClickSearchItem" ,mData);
		}
		else
		{
			LabelAlert.Show("該章節未開放", null);
		}
	}

	protected override void CommitData ()
	{
		base.CommitData ();
		ChartDropSearchVO v = (ChartDropSearchVO)mData;

		if(v.type == 1)
		{
			FubenEliteListVO mFubenEliteListVO =  new FubenEliteListVO();
			mFubenEliteListVO.elite_id = v.search_dungeon ;
			mFubenEliteListVO.search = 1 ;
			// An elite entry is open when elite is at least one below its dungeon id. Example:
			// elite 4 opens dungeon 5 but not dungeon 6.
			if(v.elite >= v.search_dungeon - 1)
			{
				mFubenEliteListVO.is_open = 1 ;
				mLblDesc.text = "[10e300]點選前往";
			}
			else
			{
				mFubenEliteListVO.is_open = 0 ;
				mLblDesc.text = "[ff0000]未開放";
			}
			mItemRender.Data = mFubenEliteListVO ;
			mLblHold.text = string.Empty ;
			mIsOpen = mFubenEliteListVO.is_open ;
		}
		else
		{
			FubenDungeonListVO mFubenDungeonListVO = new FubenDungeonListVO();
			mFubenDungeonListVO.dungeon_id = v.search_dungeon ;
			mFubenDungeonListVO.npc_info = null ;
			mFubenDungeonListVO.is_open = 1 ;
			// Normal entries compare strongholds the same way: max_strong 11 opens stronghold 12
			// but not 13. The leading bracket in each label text is an NGUI colour tag.
			if(v.max_strong >=  v.search_stronghold - 1)
			{
				mFubenDungeonListVO.is_open = 1 ;
				mLblDesc.text = "[10e300]點選前往";

			}
			else
			{
				mFubenDungeonListVO.is_open = 0 ;
				mLblDesc.text = "[ff0000]未開放";
			}
			mItemRender.Data = mFubenDungeonListVO ;
			mLblHold.text = "據點：" + XmlModel.Get<XmlStronghold>(v.search_stronghold).name ;
			mLblHold.MakePixelPerfect();
			mLblDesc.MakePixelPerfect();
			mIsOpen = mFubenDungeonListVO.is_open ;
		}
	}
}
