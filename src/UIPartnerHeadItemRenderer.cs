/*
 * Renders one head slot of a formation row from a FormationItemValue and reports clicks through
 * eventHandler. CommitData hides every overlay, sizes the frame by selection, then shows one
 * state: locked with its unlock or buy requirements, empty, partner, or a hero with a
 * quality-based frame and icon. The mCanBuy flag it sets decides whether a click on the slot
 * reports "BUY_PARTNER_POS" or "ClickHead", while the Buy button reports "BUY_PARTNER_POS".
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPartnerHeadItemRenderer : UIItemRenderer 
{
	private UISprite mHighlight;
	
	private UISprite mIcon;
	
	private UISprite mBorder;
	
	private UISprite mIconBg;
	
	private GameObject mLocker;
	
	private GameObject mAddition;

    private GameObject mPartner;

    public UISprite[] lvs;

	private UIGrid mLvGrid;
	
	private UILabel mOpen;
	
	private UILabel mOpenVip;

    private UIButton mBuy;

    private UISprite mSplit;

    private bool mCanBuy = false;
	
	protected override void Start()
	{
		mHighlight = UnityHelper.GetSprite(transform, "Highlight");
		
		mBorder = UnityHelper.GetSprite(transform, "Border");
		
		mIcon = UnityHelper.GetSprite(transform, "Border/Icon");

		mIconBg = UnityHelper.GetSprite(transform, "Border/IconBg");

        mSplit = UnityHelper.GetSprite(transform, "Split");
		
		mLocker = UnityHelper.GetObject(transform, "Locker");
		
		mAddition = UnityHelper.GetObject(transform, "Addition");

        mPartner = UnityHelper.GetObject(transform, "Partner");

        mLvGrid = UnityHelper.Get<UIGrid>(mLocker, "OpenLvGrid");
		
		mOpen = UnityHelper.GetLabel(mLocker, "Open");
		
		mOpenVip = UnityHelper.GetLabel(mLocker, "OpenVip");

        mBuy = UnityHelper.GetButton(mLocker, "Buy");
        
        EventDelegate.Add(mBuy.onClick, OnClickBuy);
		
		base.Start();
	}
	
	/// <summary>
	/// NGUI sends OnClick to the object when it is clicked; a purchasable locked slot turns the
	/// whole head into a buy request.
	/// </summary>
	private void OnClick()
	{
		if (eventHandler != null)
		{
            if (mCanBuy)
                eventHandler("BUY_PARTNER_POS", mData);
            else
			    eventHandler("ClickHead", mData);
		}
	}

    private void OnClickBuy()
    {
        if (eventHandler != null)
        {
            eventHandler("BUY_PARTNER_POS", mData);
        }
    }
	
	protected override void CommitData()
	{
        FormationItemValue user = (FormationItemValue)mData;
		if (user != null)
		{
			// Every overlay is hidden first so the branches below decide what shows, with no state
			// left from an earlier item.
			mLocker.SetActive(false);
			
			mAddition.SetActive(false);

            mPartner.SetActive(false);
			
			mIcon.gameObject.SetActive(false);
			
			mHighlight.gameObject.SetActive(user.isSelected);

            mSplit.gameObject.SetActive(user.hpos == 13);
            
            // A selected slot draws a smaller frame, icon and background (86x88, 76, 90) than an
            // unselected one (96x98, 85, 100).
            if (user.isSelected)
            {
                mBorder.height = 86;
                mBorder.width = 88;
                mIcon.height = 76;
                mIcon.width = 76;
                mIconBg.height = 90;
                mIconBg.width = 90;
            }
            else
            { 
                mBorder.height = 96;
                mBorder.width = 98;
                mIcon.height = 85;
                mIcon.width = 85;
                mIconBg.height = 100;
                mIconBg.width = 100;
            }

            GameObject iconAsset = AssetManager.LoadAtCommon("HeadIcon");
            GameObject controlAsset = AssetManager.LoadAtCommon("Controls");

            UIAtlas iconAtlas = iconAsset.GetComponent<UIAtlas>();
            UIAtlas controlAtlas = controlAsset.GetComponent<UIAtlas>();

            mBorder.atlas = controlAtlas;

            if (user.isLock)
            {
                // Lock data is looked up by hpos minus 6; hpos 8 reads record 2.
                XmlLittleFriend lf = XmlModel.Get<XmlLittleFriend>(user.hpos - 6);

                mLocker.SetActive(true);

                mBorder.spriteName = "hero_frame_1";

                UserValue u = GlobalModel.GetUser();
                if (lf.vip > 0)
                {
                    List<XmlVip> list = XmlModel.GetAll<XmlVip>();

                    // vl ends as the vip_level of the last XmlVip row whose friend is 1, in list
                    // order; with no such row it stays 0 and any VIP level passes.
                    int vl = 0;
                    foreach (XmlVip v in list)
                    {
                        if (v.friend == 1)
                        { 
                            vl = v.vip_level;
                        }
                    }

                    // Either requirement is enough: the VIP level or a player level of at least
                    // lf.type.
                    if (u.vip_lv >= vl || u.level >= lf.type)
                    {
                        mCanBuy = true;
                    }
                    else
                    {
                        mCanBuy = false;

                        mOpenVip.text = "Vip" + vl + "\n或達到\n" + lf.type + "級";
                        mOpen.text = "可購買";
                    }
                }
                else
                {
                    // Without a VIP route the slot only shows the level at which it opens and
                    // cannot be bought.
                    mOpenVip.text = lf.type + "級";
                    mOpen.text = "開放";
                    mCanBuy = false;
                }

                // The Buy button depends only on buyOrnot, not on mCanBuy.
                if (user.isLock && lf.buyOrnot == 1)
                {
                    mBuy.gameObject.SetActive(true);
                }
                else
                { 
                    mBuy.gameObject.SetActive(false);
                }
            }
            else
            {
                mLocker.SetActive(false);

                mLvGrid.repositionNow = true;

                mCanBuy = false;
                
                if (user.isEmpty)
                {
                    mAddition.SetActive(true);
                    mIcon.gameObject.SetActive(false);
                    mIconBg.gameObject.SetActive(false);
                    mBorder.spriteName = "hero_frame_1";
                }
                else if (user.isPartner)
                {
                    mPartner.SetActive(true);

                    mBorder.spriteName = "hero_frame_1";
                }
                else
                {
                    XmlHero xmlHero = XmlModel.Get<XmlHero>(user.hero.hero_id);

                    // Hero quality picks both sprite names; quality 3 gives "hero_frame_3" and
                    // "frame_color_3".
                    mBorder.spriteName = "hero_frame_" + xmlHero.quality;

                    mIconBg.atlas = controlAtlas;

                    mIconBg.spriteName = "frame_color_" + xmlHero.quality;

                    mIconBg.gameObject.SetActive(true);

                    mIcon.atlas = iconAtlas;
                    
                    mIcon.spriteName = xmlHero.head_icon;

                    mIcon.gameObject.SetActive(true);
                }
            }
		}     
	}
}
