/*
 * Grid cell for one entry of the buff screens, showing either a DaoHengHeroValue hero or a
 * CollectInfoVO item or treasure. Start builds a goods icon child and wires two inputs. A click on
 * the whole cell opens a detail popup, whose DropSearch choice is forwarded to the grid's
 * eventHandler, and the button raises CLICK_HERO or BUFF_UP. CommitData sets the icon, name, buff
 * text, overlays and button state from the entry's ownership and activation flags.
 */
using System;
using UnityEngine;

public class HeroBuffItemRenderer : UIItemRenderer
{
	/// <summary>
	/// Event names that OnClickBtn passes to eventHandler.
	/// </summary>
	public static string CLICK_HERO = "click_hero";
	public static string BUFF_UP = "buff_up";
	
	private UIGoodsItemRenderer mItemRender;
	private UILabel mLblBuff;
	private UISprite mBlack;
	private UISprite mEffect;
	
	private UILabel mLblName;
	private UILabel mLblBtn;
	private UIButton mBtn;

	private UILabel mLblLevel;
	
	private UISprite mRedDot;
	
	protected override void Start()
	{
		UISprite back 						= UnityHelper.GetSprite(transform, "Background");
		
		GameObject prefab 					= AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject go 						= Instantiate(prefab) as GameObject;
		go.transform.parent 				= gameObject.transform;
		go.transform.localPosition 			= new Vector3(back.width / 2, -60, 0);
		go.transform.localScale 			= Vector3.one;
		// The icon's collider is removed so taps reach this cell's own click handler instead of
		// the child.
		Destroy(go.GetComponent<BoxCollider>());
		mItemRender 						= go.GetComponent<UIGoodsItemRenderer>();
		// The icon's own name label is hidden, since LabelName shows the name.
		UnityHelper.GetLabel(mItemRender, "Name").gameObject.SetActive(false);
		
		mLblName							= UnityHelper.GetLabel(transform, "LabelName");
		mLblBuff 							= UnityHelper.GetLabel(transform, "Buff/Label");
		
		mBlack								= UnityHelper.GetSprite(transform, "Black");
		mBlack.gameObject.SetActive(false);
		mEffect								= UnityHelper.GetSprite(transform, "Shadow");
		UIEventListener.Get(gameObject).onClick = OnClickHero;
		
		mBtn 								= UnityHelper.GetButton(transform, "Btn");
		EventDelegate.Add(mBtn.onClick, OnClickBtn);
		mLblBtn								= UnityHelper.GetLabel(mBtn, "Label");
		
		mLblLevel							= UnityHelper.GetLabel(transform, "Level");
		mLblLevel.gameObject.SetActive(false);
		
		mRedDot								= UnityHelper.GetSprite(transform, "RedDot");
		mRedDot.gameObject.SetActive(false);
		
		base.Start();
	}
	
	private void OnClickBtn()
	{
		if (mData is DaoHengHeroValue) 
		{
			eventHandler(CLICK_HERO, mData);			
		}
		
		if (mData is CollectInfoVO) 
		{
			CollectInfoVO data				= (CollectInfoVO)mData;
			// activate 2 is the state in which CommitData shows a level and an upgrade button;
			// clicks then raise BUFF_UP instead of CLICK_HERO.
			if (data.activate == 2)
			{
				eventHandler(BUFF_UP, mData);				
			}
			else
			{
				eventHandler(CLICK_HERO, mData);				
			}
		}
	}
	
	private void OnClickHero(GameObject go)
	{
		if (eventHandler != null)
		{
			if (mData is DaoHengHeroValue) 
			{
				DaoHengHeroValue data		= (DaoHengHeroValue)mData;
				HeroValue value 			= new HeroValue();
				value.hero_id 				= data.hero_id;
				// Built from the id alone, with level 1 and an empty name, because the entry holds
				// no hero instance.
				value.hero_level  			= 1;	
				value.hero_name 			= string.Empty;
				
				HeroPopup.Show(
					value,
					"Back|DropSearch",
					OnClickItemResult,
					HeroPopup.Type.Owner
				);
			}
			if (mData is CollectInfoVO) 
			{
				CollectInfoVO data			= (CollectInfoVO)mData;
				if (data.type == "item") 
				{
					EquipPopup.Show(
						new EquipValue()
						{
							item_id 			= data.id,
							level 	 	= 1,
							property_add = new AttributeAddValue(),
						},
						"Back|DropSearch",
						OnClickItemResult,
						EquipPopup.Type.Owner
					);
				}
				if (data.type == "treasure")			
				{
					TreasureValue value = new TreasureValue();
					value.item_id 			= data.id;
					value.level 			= 0;	
					TreasurePopup.Show(
						value,
						"Back|DropSearch",
						OnClickItemResult
					);
				}
			}
		}
	}
	
	private void OnClickItemResult(string type, object data)
	{
		if (type == "DropSearch")
		{
			// Forwards this cell's entry rather than the popup's data, so the controller receives
			// the object the cell shows.
			eventHandler(type, mData);
		}
	}
	
	protected override void CommitData()
	{
		base.CommitData();
		
		if (mData is DaoHengHeroValue) 
		{
			DaoHengHeroValue data		= (DaoHengHeroValue)mData;
			mLblLevel.gameObject.SetActive(false);
			mLblBuff.text 				= data.buff;
			mLblBuff.MakePixelPerfect();
			
			ResourceValue res 			= new ResourceValue();
			res.id						= data.hero_id;
			res.num						= 1;
			res.ctype					= "hero";
			mItemRender.Data			= res.ToValue();
			
			XmlHero xmlData				= XmlModel.Get<XmlHero>(data.hero_id);
			mLblName.text				= xmlData.name;
			mLblName.color				= ColorConfig.GetColor(xmlData.quality);
			
			// Ownership sets the button first, and the activation block below then overrides it,
			// so an activated hero always ends with a disabled button and green buff text.
			if (data.is_have == 1) 
			{
				mEffect.gameObject.SetActive(true);
				mBtn.isEnabled			= true;
				mLblBtn.text 			= "啟用";
			}
			else
			{
				mEffect.gameObject.SetActive(false);
				mBtn.isEnabled			= false;
				mLblBtn.text 			= "啟用";
			}
			
			if (data.activate == 1) 
			{
				mBlack.gameObject.SetActive(false);
				mEffect.gameObject.SetActive(false);
				mLblBuff.color			= ColorConfig.Green;
				mLblBtn.text	 		= "已啟用";
				mBtn.isEnabled			= false;
			}
			else
			{
				// The black overlay and grey text mark a hero that is not yet activated, whether
				// owned or not.
				mBlack.gameObject.SetActive(true);
				
				mLblName.color			= ColorConfig.Gray;
				mLblBuff.color			= ColorConfig.Gray;
				mLblBtn.text 			= "啟用";
			}
			mLblBtn.MakePixelPerfect();
		}
		
		if (mData is CollectInfoVO)
		{
			CollectInfoVO data			= (CollectInfoVO)mData;
			mLblBuff.text 				= data.buff;
			mLblBuff.MakePixelPerfect();
			
			if (data.redDot == 1) 
			{
				mRedDot.gameObject.SetActive(true);
			}
			else
			{
				mRedDot.gameObject.SetActive(false);
			}
			
			ResourceValue res 			= new ResourceValue();
			res.id						= data.id;
			res.num						= 1;
			res.ctype					= data.type;
			mItemRender.Data			= res.ToValue();
			
			// activate 1 leaves the button enabled, with the overlay on and grey text; activate 0
			// disables the button; activate 2 is handled per type below.
			if (data.activate == 1) 
			{
				mEffect.gameObject.SetActive(true);
				mBlack.gameObject.SetActive(false);
				mBtn.isEnabled			= true;
				
				mBlack.gameObject.SetActive(true);
				mLblName.color			= ColorConfig.Gray;
				mLblBuff.color			= ColorConfig.Gray;
				mLblBtn.text 			= "啟用";
			}
			if (data.activate == 0) 
			{
				mEffect.gameObject.SetActive(false);
				mBlack.gameObject.SetActive(true);
				
				mBtn.isEnabled			= false;
				
				mLblName.color			= ColorConfig.Gray;
				mLblBuff.color			= ColorConfig.Gray;
				
				mLblBtn.text 			= "啟用";
			}
			
			if (data.type == "item") 
			{
				XmlItemArm xmlItem		= XmlModel.Get<XmlItemArm>(data.id);
				mLblName.text			= xmlItem.name;
				// The level label is hidden by default and shown only for activate 2.
				mLblLevel.gameObject.SetActive(false);
				
				if (data.activate == 2)
				{
					mLblLevel.gameObject.SetActive(true);
					mLblLevel.text		= "[00ff00]+" + data.level;
					mLblLevel.MakePixelPerfect();
					
					mLblName.color		= ColorConfig.GetColor(xmlItem.quality);
					mBlack.gameObject.SetActive(false);
					mEffect.gameObject.SetActive(false);
					mLblBuff.color		= ColorConfig.Green;
					mLblBtn.text 		= "升級";
					// Upgrading stays enabled while level_attribute exceeds the level. With
					// level_attribute 5, level 4 enables the button, and level 5 shows the
					// full-level text and disables it.
					if (xmlItem.level_attribute > data.level)
					{
						mBtn.isEnabled 	= true;
					}
					else
					{
						mLblBtn.text 	= "已滿級";
						mBtn.isEnabled 	= false;
					}
				}
			}
			
			if (data.type == "treasure") 
			{
				mLblLevel.gameObject.SetActive(false);
				XmlItemTreasure xmlItem	= XmlModel.Get<XmlItemTreasure>(data.id);
				mLblName.text			= xmlItem.name;
				if (data.activate == 2)
				{
					mLblLevel.gameObject.SetActive(true);
					mLblLevel.text		= "[00ff00]+" + data.level;
					mLblLevel.MakePixelPerfect();
					
					mLblName.color		= ColorConfig.GetColor(xmlItem.quality);
					mBlack.gameObject.SetActive(false);
					mEffect.gameObject.SetActive(false);
					mLblBuff.color		= ColorConfig.Green;
					mLblBtn.text 		= "升級";
					if (xmlItem.level_attribute > data.level)
					{
						mBtn.isEnabled 	= true;
					}
					else
					{
						mLblBtn.text 	= "已滿級";
						mBtn.isEnabled 	= false;
					}
				}
			}
			
			mLblName.MakePixelPerfect();
			mLblBtn.MakePixelPerfect();
		}
	}
}
