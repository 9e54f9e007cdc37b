/*
 * Upgrade confirmation for one linkage: the first head shows it at its current level and the
 * second at the next level. Below them are the material list and silver cost, parsed from the
 * linkage's XML cost strings. Confirm raises DO_STRENGTHEN through onTrigger with the same
 * LinkageValue, while Cancel and Close only deactivate the popup. PlayEffect plays a one-shot
 * effect over the second head.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILinkageStrengthenPopup : UIScriptBehaviour
{
	private UISprite mBorder1 			= null;
	private UISprite mColor1 			= null;
	private UISprite mIcon1 			= null;
	private UILabel mLevel1 			= null;
	private UILabel mName1 				= null;
	private UILabel mDesc1 				= null;
	private UISprite mBorder2 			= null;
	private UISprite mColor2 			= null;
	private UISprite mIcon2 			= null;
	private UILabel mLevel2 			= null;
	private UILabel mName2 				= null;
	private UILabel mDesc2 				= null;
	private UIAnimation mAnimation      = null;
	private UILinkageMaterialRender[] mMaterials    = null;
	private UILabel mCostSilver         = null;

	protected override void Start()
	{
		GameObject head1		= UnityHelper.GetObject(transform, "Head1");
		GameObject head2		= UnityHelper.GetObject(transform, "Head2");
		mBorder1				= UnityHelper.GetSprite(head1, "Border");
		mColor1					= UnityHelper.GetSprite(head1, "Color");
		mIcon1					= UnityHelper.GetSprite(head1, "Icon");
		mLevel1					= UnityHelper.GetLabel(head1, "Level");
		mName1					= UnityHelper.GetLabel(head1, "Name");
		mDesc1					= UnityHelper.GetLabel(transform, "Description1/Label");
		mBorder2				= UnityHelper.GetSprite(head2, "Border");
		mColor2					= UnityHelper.GetSprite(head2, "Color");
		mIcon2					= UnityHelper.GetSprite(head2, "Icon");
		mLevel2					= UnityHelper.GetLabel(head2, "Level");
		mName2					= UnityHelper.GetLabel(head2, "Name");
		mDesc2					= UnityHelper.GetLabel(transform, "Description2/Label");
		GameObject grid			= UnityHelper.GetObject(transform,"Materials/Grid");
		// Material slots are whatever UILinkageMaterialRender children exist under the grid; their
		// count caps how many materials can be shown.
		mMaterials				= grid.GetComponentsInChildren<UILinkageMaterialRender>();
		mCostSilver				= UnityHelper.GetLabel(transform,"Silver/Label");
		UIButton confirm		= UnityHelper.GetButton(transform, "Confirm");
		UIButton cancel			= UnityHelper.GetButton(transform, "Cancel");
		UIButton close			= UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(confirm.onClick, OnClickConfirm);
		EventDelegate.Add(cancel.onClick, OnClickCancel);
		EventDelegate.Add(close.onClick, OnClickCancel);
		base.Start();
	}

	protected override void CommitData()
	{
		LinkageValue linkage								= mData as LinkageValue;
		if (linkage != null)
		{
			XmlLinkage xml									= XmlModel.Get<XmlLinkage>(linkage.id);
			mBorder1.spriteName								= "item_frame_" + xml.quality;
			mColor1.spriteName								= "frame_color_" + xml.quality;
			mIcon1.spriteName								= xml.icon;
			mName1.text										= xml.name;
			mName1.color									= ColorConfig.GetColor(xml.quality);
			mLevel1.text									= "Lv." + linkage.lv;
			// "[7a2400]" is an NGUI color tag put in front of the description.
			mDesc1.text                                     = "[7a2400]" + LinkageHelper.GetDesc(xml, linkage.lv);
			mBorder2.spriteName								= "item_frame_" + xml.quality;
			mColor2.spriteName								= "frame_color_" + xml.quality;
			mIcon2.spriteName								= xml.icon;
			mName2.text										= xml.name;
			mName2.color									= ColorConfig.GetColor(xml.quality);
			mLevel2.text									= "Lv." + (linkage.lv + 1);
			mDesc2.text										= "[7a2400]" + LinkageHelper.GetDesc(xml, linkage.lv + 1);

			List<ResourceValue> resources               = new List<ResourceValue>();
			// levelup_cost holds '|'-separated entries of "level,materials", with materials
			// '#'-separated and each "bid:id:num". For lv 1, an entry "2,6:101:3#9:0:50" yields
			// two resources: 3 of id 101 with bid 6, and 50 with bid 9.
			string[] costes = xml.levelup_cost.Split('|');
			for (int i = 0; i < costes.Length; i++)
			{
				string[] cost = costes[i].Split(',');
				// Only entries for the next level are used; if several match, their materials are
				// appended in order, and if none match the list stays empty and every slot is
				// hidden.
				if (cost[0] == (linkage.lv + 1).ToString())
				{
					string[] mats             = cost[1].Split('#');
					for (int j = 0; j < mats.Length; j++)
					{
						string[] mat          = mats[j].Split(':');
						ResourceValue value   = new ResourceValue();
						value.bid             = int.Parse(mat[0]);
						value.id              = int.Parse(mat[1]);
						value.num             = int.Parse(mat[2]);
						resources.Add(value);
					}
				}
			}
			// Unused slots are hidden; resources beyond the slot count are not shown.
			for (int i = 0; i < mMaterials.Length; i++)
			{
				mMaterials[i].gameObject.SetActive(i < resources.Count);
				if (i < resources.Count)
				{
					mMaterials[i].Data   = resources[i];
				}
			}

			// levelup_coins is indexed by position, not by level: entry lv-1 is taken and its
			// second comma field shown, so lv 1 reads the first entry; lv must be at least 1 and
			// within the entry count or indexing throws.
			string[] silvers                                = xml.levelup_coins.Split('|')[linkage.lv-1].Split(',');
			mCostSilver.text								= silvers[1];
		}
	}

	private void OnClickConfirm ()
	{
		if (onTrigger != null)
		{
			onTrigger(LinkageEventType.DO_STRENGTHEN, mData);
		}
	}

	private void OnClickCancel ()
	{
		gameObject.SetActive(false);
	}

	public void PlayEffect()
	{
		// The effect sprite and its UIAnimation are built on first use and reused afterwards.
		if (mAnimation == null)
		{
			string path                                 = AssetURI.GetUIEffectsPath("TreasureCompose");
			UIAtlas atlas                               = AssetManager.Load<UIAtlas>(path);
			GameObject head2							= UnityHelper.GetObject(transform, "Head2");
			UISprite effect                             = NGUITools.AddSprite(head2, atlas, "effect_1_0000000");
			effect.MakePixelPerfect();
			effect.transform.localPosition				= new Vector3(3, 12, 0);
			effect.gameObject.name                      = "Effect";
			effect.depth								= 10;
			mAnimation                                  = effect.gameObject.AddComponent<UIAnimation>();
			mAnimation.loop                             = false;
			mAnimation.framerate                        = 12;
			mAnimation.prefix                           = "effect_1_";
			// The non-looping animation hides its own object when it ends, so no last frame stays
			// on screen.
			mAnimation.onFinished = () =>
			{
				mAnimation.gameObject.SetActive(false);
			};
		}
		// Rewinding before activation makes every call replay from the first frame.
		mAnimation.ResetToBeginning();
		mAnimation.gameObject.SetActive(true);
	}
}
