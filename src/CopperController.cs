/*
 * Drives a scrolling, paged map of slots split into three regions. Page layouts come from
 * XmlPeentoPage data: they fill the horizontal page list and the page-button strip, and they give
 * each slot its type. Swiping the list, clicking page, region or search buttons, or clicking one
 * of the two user-info renderers all end in OnCreateClickPage, which scrolls, and OnCreatePage,
 * which asks CopperModel for page data and records the new mRegion and mPage. Results come back
 * through the observers registered in Start and removed in OnDestroy. OnGetCopperResult stores the
 * response, and CommitData resets the current page to its XML defaults before overlaying the
 * server's slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CopperController : Controller
{
    private UIButton mBtnReturn;
    private UIPanel mList;
    private UIListContent mListContent;
    private ListCollection mListCollection;
    private UICenterOnChild mCenter;
    private CopperMailPanelController mMailPanel;
    private CopperInfoPanelController mInfoPanel;
    private CopperMsgPanelController mMsgPanel;
    private UIButton mBtnSearch;
    private GameObject mObjSearch;
    private GameObject mGridBtnBg;
    private UIGrid mGridBtnSearch;
    private List<GameObject> mGameBtnSearch;
    private List<CopperUserInfoItemRenderer> mCopperUseInfo;
    private UIButton mBtnMail;
    private UIButton mBtnMsg;
    private List<GameObject> mGameBtnRegion;
    private UIPanel mPnlPage;
    private UIListContent mListBtnPage;
    private ListCollection mCollectionPage;
    private UISprite mArrowRight;
    private UISprite mArrowLeft;
    /// <summary>
    /// mRegion is the 1-based region id (region buttons give 1 to 3). mPage is the 1-based page,
    /// used as index+1 into mListCollection and mCollectionPage.
    /// </summary>
    private int mRegion = 1;
    private int mPage = 1;
    /// <summary>
    /// When true, the next OnGetCopperResult skips the region/page toast. It is reset to false
    /// after every result.
    /// </summary>
    private bool mAfter = false;
    /// <summary>
    /// Last GetCopperResult payload, an ASObject whose "UserInfo" and "PageInfo" lists CommitData
    /// reads.
    /// </summary>
    private object mData;
    private CopperModel mCopperModel;
    private UIButton mBtnExplain;
    private CopperExplainController mCopperExplain;

    protected override void Start()
    {
        mCopperModel = ModelManager.GetModel<CopperModel>();
        // Every observer added here is removed in OnDestroy, so a destroyed controller receives no
        // model callbacks.
        mCopperModel.AddObserver("GetCopperResult", OnGetCopperResult);
        mCopperModel.AddObserver("OpenPeentoMailResult", OnOpenPeentoMailResult);
        mCopperModel.AddObserver("OpenServerOccupResult", OnOpenServerOccupResult);
        mCopperModel.AddObserver("FindpeentoResult", OnFindpeentoResult);
        mCopperModel.AddObserver("OccupPeentoPosResult", OnOccupPeentoPosResult);

        SubUserInfoMoreController.Show(gameObject.transform, 40, -67);

        mListCollection = new ListCollection();
        mCollectionPage = new ListCollection();

        UISprite background = UnityHelper.GetSprite(transform, "Background");
        background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);
        UITexture bg = UnityHelper.Get<UITexture>(transform, "Bg");
        bg.height = 960;
        bg.transform.localPosition = new Vector3(0,-Config.RealHeight/2);
        UISprite bottom = UnityHelper.GetSprite(transform, "Bottom");
        bottom.transform.localPosition = new Vector3(0, -Config.RealHeight);

        mList = UnityHelper.Get<UIPanel>(transform, "List");
        // The clip height is set to the screen height and its centre to minus half of it, so the
        // clip runs from the panel origin down the full screen. For example, RealHeight 960 gives
        // w=960 and y=-480.
        Vector4 baseClipRegion = mList.baseClipRegion;
        baseClipRegion.w = Config.RealHeight;
        baseClipRegion.y = -baseClipRegion.w / 2.0f;
        mList.baseClipRegion = baseClipRegion;
        mList.transform.localPosition = new Vector3(0,-Config.RealHeight/2);
        mListContent = mList.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("CopperPanel", "Copper");
        mListContent.eventHandler = OnClickCopperItem;
        // UICenterOnChild calls OnMoveFinish after a drag or Recenter settles on a page; that is
        // how swiping loads a page.
        mCenter = mListContent.GetComponent<UICenterOnChild>();
        mCenter.onCenter = OnMoveFinish;

        mMailPanel = UnityHelper.Get<CopperMailPanelController>(transform, "MailPanel");
        mMailPanel.transform.localPosition = Vector3.zero;
        mMailPanel.gameObject.SetActive(false);

        mInfoPanel = UnityHelper.Get<CopperInfoPanelController>(transform, "CopperInfo");
        mInfoPanel.transform.localPosition = Vector3.zero;
        mInfoPanel.gameObject.SetActive(false);

        mMsgPanel = UnityHelper.Get<CopperMsgPanelController>(transform, "CopperMsg");
        mMsgPanel.transform.localPosition = Vector3.zero;
        mMsgPanel.gameObject.SetActive(false);

        Transform border = UnityHelper.Get<Transform>(transform, "Border");
        border.localPosition = new Vector3(0, -50);
        mBtnMail = UnityHelper.GetButton(border.transform, "Top/BtnMail");
        EventDelegate.Add(mBtnMail.onClick, OnClickMail);

        mBtnReturn = UnityHelper.GetButton(border.transform, "Top/BtnReturn");
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);

        mBtnSearch = UnityHelper.GetButton(border.transform, "Top/BtnSearch");
        EventDelegate.Add(mBtnSearch.onClick, OnClickSearch);
        mObjSearch = UnityHelper.GetObject(mBtnSearch, "OtherNavigations");
        mObjSearch.gameObject.SetActive(false);
        mGridBtnBg = UnityHelper.GetObject(mBtnSearch, "OtherNavigations/Bg");
        // The search popup starts at zero scale; OnClickSearch tweens it open and closed.
        mGridBtnBg.transform.localScale = new Vector3(0,0,0);
        GameObject mOverlay = UnityHelper.GetObject(mBtnSearch, "OtherNavigations/Overlay");
        // A click on the overlay behind the popup goes through OnClickSearch, which closes the
        // popup while it is open.
        UIEventListener.Get(mOverlay).onClick = OnClickOverlay;
        mGridBtnSearch = UnityHelper.Get<UIGrid>(mGridBtnBg, "Buttons");
        mGameBtnSearch = new List<GameObject>();

        mCopperUseInfo = new List<CopperUserInfoItemRenderer>();
        Transform top = UnityHelper.Get<Transform>(border, "Top");
        // Two renderers at x=-260 and x=-140. CommitData puts the occupied slot from region 3 in
        // index 1 and any other region's slot in index 0.
        for (int i = 0; i < 2; i++)
        {
            GameObject tempCopperInfo = AssetManager.LoadAtModule("CopperUserInfoItemRenderer", "Copper");
            GameObject objCopperInfo = GameObject.Instantiate(tempCopperInfo) as GameObject;
            objCopperInfo.transform.parent = top.transform;
            objCopperInfo.transform.localScale = new Vector3(0.6f, 0.6f);
            objCopperInfo.transform.localPosition = new Vector3(-260 + i * 120, -96);
            CopperUserInfoItemRenderer mCopperInfo = objCopperInfo.GetComponent<CopperUserInfoItemRenderer>();
            mCopperUseInfo.Add(mCopperInfo);
            mCopperUseInfo[i].eventHandler = OnClikcUserInfo;
        }

        Transform pageTransform = UnityHelper.Get<Transform>(transform, "Page");
        pageTransform.transform.localPosition = new Vector3(0, -Config.RealHeight + 130);
        UIGrid grid = UnityHelper.Get<UIGrid>(pageTransform.transform,"Grid");

        // Region buttons must exist before OnGetCopperResult loops over mGameBtnRegion.
        OnCreateBtnRegion(grid);

        mPnlPage = UnityHelper.Get<UIPanel>(pageTransform,"Background/List");
        mListBtnPage = UnityHelper.Get<UIListContent>(pageTransform, "Background/List/Grid");
        mListBtnPage.ItemRenderer = AssetManager.LoadAtModule("CopperBtnPageItemRenderer", "Copper");
        mListBtnPage.eventHandler = OnClickPage;

        mArrowRight = UnityHelper.GetSprite(pageTransform, "Background/arrowRight");
        mArrowRight.spriteName = "arrow_gold";

        mArrowLeft = UnityHelper.GetSprite(pageTransform, "Background/arrowLeft");
        mArrowLeft.spriteName = "arrow_silver";

        mBtnMsg = UnityHelper.GetButton(border.transform, "Top/BtnCopperMsg");
        EventDelegate.Add(mBtnMsg.onClick, OnClickMsg);

        // Default arguments load region 1, page 1: they build the page list and page buttons from
        // XML, scroll there and request the page.
        OnCreateXmlPage();

        mBtnExplain = UnityHelper.GetButton(border.transform, "Top/BtnExplain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);

        mCopperExplain = UnityHelper.Get<CopperExplainController>(transform, "Explain");
        mCopperExplain.gameObject.SetActive(false);
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mCopperModel != null)
        {
            mCopperModel.RemoveObserver("GetCopperResult", OnGetCopperResult);
            mCopperModel.RemoveObserver("OpenPeentoMailResult", OnOpenPeentoMailResult);
            mCopperModel.RemoveObserver("OpenServerOccupResult", OnOpenServerOccupResult);
            mCopperModel.RemoveObserver("FindpeentoResult", OnFindpeentoResult);
            mCopperModel.RemoveObserver("OccupPeentoPosResult", OnOccupPeentoPosResult);
            mCopperModel = null;
        }
        base.OnDestroy();
    }

    private void OnClickExplain()
    {
        mCopperExplain.gameObject.SetActive(true);
    }

    private void OnOccupPeentoPosResult(object data)
    {
        // After occupying a slot, the current page is requested again. Because region and page are
        // unchanged, OnCreatePage sets mAfter and no toast is shown.
        OnCreatePage(mRegion, mPage);
        mInfoPanel.gameObject.SetActive(false);
    }

    private void OnClickMail()
    {
        // The mail request always asks for page 1; each result then advances mMailPanel.Page
        // before its data is assigned.
        ASObject tempData = new ASObject();
        tempData["page"] = 1;
        mCopperModel.DoOpenPeentoMailRequest(tempData);
        mMailPanel.gameObject.SetActive(true);
    }

    private void OnOpenPeentoMailResult(object data)
    {
        mMailPanel.Page++;
        mMailPanel.Data = data;
    }

    private void OnClickMsg()
    {
        mCopperModel.DoOpenServerOccupRequest();
        mMsgPanel.gameObject.SetActive(true);
    }

    private void OnOpenServerOccupResult(object data)
    {
        mMsgPanel.Data = data;
    }

    private void OnClickReturn()
    {
        ModuleManager.Show("Activity");
    }

    private void OnClikcUserInfo(string type, object data)
    {
        // When the clicked slot is in the current region, user=true skips rebuilding the list and
        // buttons and only scrolls and requests the page.
        if (type == CopperUserInfoItemRenderer.ITEM_CLICK)
        {
            CopperPageInfoVO tempCopper = (CopperPageInfoVO)data;
            if(tempCopper.region_id == mRegion)
                OnCreateXmlPage(tempCopper.region_id, tempCopper.page_id,true);
            else
                OnCreateXmlPage(tempCopper.region_id, tempCopper.page_id);
        }
    }

    private void OnCreateBtnRegion(UIGrid gird)
    {
        mGameBtnRegion = new List<GameObject>();
        // Three buttons for regions 1 to 3. "is_on" starts as the current region and is rewritten
        // in OnGetCopperResult after each page load.
        for (int i = 0; i < 3; i++)
        {
            ASObject tempASObj = new ASObject();
            tempASObj["region"] = i+1;
            tempASObj["is_on"] = mRegion;
            GameObject tempCopperBtn = AssetManager.LoadAtModule("CopperBtnRegionItemRenderer", "Copper");
            GameObject objCopperBtn = GameObject.Instantiate(tempCopperBtn) as GameObject;
            objCopperBtn.transform.parent = gird.transform;
            objCopperBtn.transform.localScale = Vector3.one;
            objCopperBtn.transform.localPosition = Vector3.zero;
            CopperBtnRegionItemRenderer copperBtn = objCopperBtn.GetComponent<CopperBtnRegionItemRenderer>();
            copperBtn.Data = tempASObj;
            copperBtn.eventHandler = OnClickRegion;
            mGameBtnRegion.Add(objCopperBtn);
        }
        gird.repositionNow = true;
    }

    private void OnCreateBtnPage(int pageLength)
    {
        // The page-button collection is rebuilt from scratch, one entry per XML page. "is_on"
        // starts at 1 and is later set to the current page by OnCreatePage and CommitData.
        mCollectionPage.Clear();
        for (int i = 0; i < pageLength; i++)
        {
            ASObject tempASObj = new ASObject();
            tempASObj["page"] = i + 1;
            tempASObj["is_on"] = 1;
            mCollectionPage.Add(tempASObj);
        }
        mListBtnPage.DataProvider = mCollectionPage;
    }

    private void OnClickPage(string type, object data)
    {
        if (type == CopperBtnPageItemRenderer.ITEM_CLICK)
        {
            ASObject tempASObj = (ASObject)data;
            // This only scrolls. The page itself loads when centring fires OnMoveFinish, which
            // updates the mPage field through OnCreatePage.
            int mPage = (int)tempASObj["page"];
            OnCreateClickPage(mPage);
        }
    }

    private void OnCreateClickPage(int page)
    {
        // Scroll offset: normally itemSize*(page-1), clamped so the list never scrolls past its
        // end. For example, with itemSize 640, 5 pages and width 1280: page 2 gives 640, but page
        // 5 gives 3200-1280=1920 because only 640 remains after offset 2560.
        int tempPage = page - 1;
        int huadong2mLength = mListContent.itemSize * mListCollection.Count;
        int targetPosition = (huadong2mLength - (mListContent.itemSize * tempPage)) > mList.width ? (mListContent.itemSize * tempPage) : (huadong2mLength - (int)mList.width);
        // The panel springs to the negated offset at strength 52. On finish, Recenter snaps to the
        // nearest page so OnMoveFinish fires.
        SpringPanel.Begin(mList.gameObject, new Vector3(-targetPosition, mList.transform.localPosition.y), 52).onFinished = delegate
        {
            mCenter.Recenter();
        };
    }

    private void OnClickRegion(string type, object data)
    {
        if (type == CopperBtnRegionItemRenderer.BTN_CLICK)
        {
            ASObject tempASObj = (ASObject)data;
            int tempRegion = (int)tempASObj["region"];
            OnCreateXmlPage(tempRegion);
        }
    }

    private void OnClickSearch()
    {
        // Toggle: when open, the background shrinks over 0.2s and the popup is deactivated by a
        // one-shot callback, so the handler does not pile up.
        if (mObjSearch.gameObject.activeSelf)
        {
            TweenScale tweenSC = TweenScale.Begin(mGridBtnBg, 0.2f, Vector3.zero);
            tweenSC.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenSC.onFinished, delegate()
            {
                mObjSearch.SetActive(false);
            }, true);
        }
        else
        {
            // Icons from a previous opening are destroyed so each opening holds exactly three.
            for (int i = 0; i < mGameBtnSearch.Count; i++)
            {
                GameObject.Destroy(mGameBtnSearch[i].gameObject);
            }
            mGameBtnSearch.Clear();

            for (int i = 0; i < 3; i++)
            {
                CopperPageInfoVO data = new CopperPageInfoVO();
                // Icon types follow the current region: region 1 gives 1, 2, 3; region 2 gives 2,
                // 3, 4; region 3 gives 4, 5, 6.
                if (mRegion == 3)
                    data.type = (mRegion + i + 1);
                else
                    data.type = (mRegion + i);
                data.region_id = mRegion;
                data.page_pos = 0;
                data.nickname = string.Empty;
                data.family_name = string.Empty;
                data.level = 0;
                data.search = 1;

                GameObject tempIcon = AssetManager.LoadAtModule("CopperItemRenderer", "Copper");
                GameObject mIcon = GameObject.Instantiate(tempIcon) as GameObject;
                mIcon.transform.parent = mGridBtnSearch.transform;
                mIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                mIcon.transform.localPosition = new Vector3(0, -45);

                CopperItemRendererController Copper = mIcon.GetComponent<CopperItemRendererController>();
                Copper.Data = data;
                Copper.eventHandler = OnClickCopperSearchItem;

                mGameBtnSearch.Add(mIcon);
            }
            mGridBtnSearch.repositionNow = true;
            mObjSearch.SetActive(true);
            // Scale resets to zero before the tween, so the popup always grows from nothing, even
            // if a closing tween was interrupted.
            mGridBtnBg.transform.localScale = Vector3.zero;
            TweenScale tweenSC = TweenScale.Begin(mGridBtnBg, 0.2f, Vector3.one);
            tweenSC.method = UITweener.Method.EaseOut;
        }
    }

    /// <summary>
    /// 点击蒙板
    /// </summary>
    private void OnClickOverlay(GameObject go)
    {
        OnClickSearch();
    }

    private void OnClickCopperSearchItem(string type, object data)
    {
        if (type == CopperItemRendererController.ITEM_CLICK)
        {
            CopperPageInfoVO tempInfo = (CopperPageInfoVO)data;
            ASObject tempASObj = new ASObject();
            // The icon's type is sent as tree_id. The following OnClickSearch call closes the
            // popup, since it is open at this point.
            tempASObj["tree_id"] = tempInfo.type;
            tempASObj["region_id"] = tempInfo.region_id;
            mCopperModel.DoFindpeentoRequest(tempASObj);
            OnClickSearch();
        }
    }

    private void OnFindpeentoResult(object data)
    {
        ASObject tempASObj = (ASObject)data;
        int page = (int)tempASObj["page_id"];
        // The returned page is in the current region. Setting mAfter suppresses the toast for the
        // page load that the scroll triggers.
        mAfter = true;
        OnCreateClickPage(page);
    }

    private void OnClickCopperItem(string type, object data)
    {
        if (type == CopperPanelController.ITEM_CLICK)
        {
            mInfoPanel.gameObject.SetActive(true);
            mInfoPanel.Data = data;
        }
    }

    private void OnMoveFinish(GameObject go)
    {
        // Reacts only when the centred page differs from mPage, so recentring on the same page
        // sends no request.
        GameObject centeredObject = mCenter.centeredObject;
        CopperPanelController panel = centeredObject.GetComponent<CopperPanelController>();
        if (panel != null)
        {
            CopperPanelVO data = (CopperPanelVO)panel.Data;
            if (mPage != data.id)
            {
                int index = data.id - 1;
                // The same clamp as in OnCreateClickPage, applied to the page-button strip. When
                // all buttons fit inside the panel, the offset is 0.
                int huadong2mLength = mListBtnPage.itemSize * mCollectionPage.Count;
                int targetPosition = (huadong2mLength - mListBtnPage.itemSize * index) > mPnlPage.width ? mListBtnPage.itemSize * index : huadong2mLength - (int)mPnlPage.width;
                if (huadong2mLength < mPnlPage.width)
                    targetPosition = 0;
                // -261 is the strip's resting x; the clamped offset is subtracted from it.
                SpringPanel.Begin(mPnlPage.gameObject, new Vector3(-261 - targetPosition, 0), 8);
                // At offset 0 only the left arrow is silver; at the clamped end only the right one
                // is; in between both are gold.
                if (targetPosition == 0)
                {
                    mArrowRight.spriteName = "arrow_gold";
                    mArrowLeft.spriteName = "arrow_silver";
                }
                else if (targetPosition == huadong2mLength - (int)mPnlPage.width)
                {
                    mArrowRight.spriteName = "arrow_silver";
                    mArrowLeft.spriteName = "arrow_gold";
                }
                else
                {
                    mArrowRight.spriteName = "arrow_gold";
                    mArrowLeft.spriteName = "arrow_gold";
                }
                // The region is read from the page's first slot, so every page list needs at least
                // one slot.
                OnCreatePage(data.list[0].region_id, data.id);
            }
        }
    }

    private void OnCreatePage(int region, int page)
    {
        ASObject asObj = new ASObject();
        asObj["region_id"] = region;
        asObj["page_id"] = page;
        mCopperModel.DoGetCopperRequest(asObj);

        // Moves the highlight onto the requested page.
        if (mCollectionPage.Count >= page)
        {
            // Every button gets the same "is_on", the requested page. The guard skips this when
            // the page exceeds the button count.
            for (int i = 0; i < mCollectionPage.Count; i++)
            {
                ASObject tempObj = (ASObject)mCollectionPage[i];
                tempObj["is_on"] = page;
                mListBtnPage.DataProvider.UpdateItem(tempObj);
            }
        }
        // Re-requesting the page already shown sets mAfter, so that result shows no toast.
        if (mRegion == region && mPage == page)
            mAfter = true;
        mRegion = region;
        mPage = page;
    }

    private void OnCreateXmlPage(int region = 1, int page = 1, bool user = false)
    {
        if (!user)
        {
            // page_position holds pages separated by '|'. Each page is "prefix_types", where types
            // is a comma list of slot types and the prefix is ignored. For example,
            // "a_3,3,2|b_1,4" gives page 1 with types 3,3,2 and page 2 with types 1,4.
            XmlPeentoPage mXmlPeentoPage = XmlModel.Get<XmlPeentoPage>(region);
            string[] mXmlPage = mXmlPeentoPage.page_position.Split('|');
            int mXmlLength = mXmlPage.Length;
            mListCollection.Clear();
            for (int i = 0; i < mXmlLength; i++)
            {
                CopperPanelVO copperPanelVO = new CopperPanelVO();
                string[] temp = mXmlPage[i].Split('_');
                string[] mXmlPagePos = temp[1].Split(',');
                copperPanelVO.list = new List<CopperPageInfoVO>();
                for (int j = 0; j < mXmlPagePos.Length; j++)
                {
                    CopperPageInfoVO copper = new CopperPageInfoVO();
                    // int.Parse throws FormatException on a non-numeric entry, and temp[1] throws
                    // when a page has no '_'.
                    copper.type = int.Parse(mXmlPagePos[j]);
                    copper.region_id = region;
                    copper.page_id = i + 1;
                    copper.page_pos = j + 1;
                    // Every slot starts as an empty placeholder with a fixed nickname; server data
                    // later replaces occupied ones.
                    copper.nickname = "空位";
                    copper.family_name = string.Empty;
                    copper.level = 0;
                    copperPanelVO.list.Add(copper);
                }
                copperPanelVO.id = i + 1;
                mListCollection.Add(copperPanelVO);
            }
            mListContent.DataProvider = mListCollection;

            OnCreateBtnPage(mXmlLength);
        }

        // The scroll starts before the request; OnCreatePage then updates mRegion and mPage.
        OnCreateClickPage(page);
        OnCreatePage(region, page);
    }

    private void OnUpdataPage(List<CopperPageInfoVO> PageInfo, int index)
    {
        // index is 1-based. Each slot whose page_pos matches an incoming entry is replaced by that
        // entry. Its type is then taken again from XML, whatever the entry carried. Slots with no
        // match keep their previous VO.
        CopperPanelVO tempCopperPanel = (CopperPanelVO)mListCollection[index - 1];
        for (int i = 0; i < tempCopperPanel.list.Count; i++)
        {
            foreach (CopperPageInfoVO mCopperVO in PageInfo)
            {
                if (mCopperVO.page_pos == tempCopperPanel.list[i].page_pos)
                {
                    tempCopperPanel.list[i] = mCopperVO;
                    tempCopperPanel.list[i].type = OnGetCopperType(mCopperVO.region_id, mCopperVO.page_id, mCopperVO.page_pos);
                }
            }
        }
        mListContent.DataProvider.UpdateItem(tempCopperPanel);
    }

    private void OnGetCopperResult(object data)
    {
        mData = data;
        // CommitData runs before the toast and before the region buttons are refreshed, using the
        // mRegion and mPage set by OnCreatePage.
        CommitData();
        string tempRegion = string.Empty;
        // Only regions 1 to 3 have a label; any other id leaves the toast with just the page text.
        if (mRegion == 1)
            tempRegion = "[00ff00]普通區域[-]";
        if (mRegion == 2)
            tempRegion = "[ff00ff]高階區域[-]";
        if (mRegion == 3)
            tempRegion = "[ff6600]金判區域[-]";
        if (mAfter == false)
            LabelAlert.Show(tempRegion + mPage + "號資源區", null);
        for (int i = 0; i < mGameBtnRegion.Count; i++)
        {
            CopperBtnRegionItemRenderer tempCopperBtn = mGameBtnRegion[i].GetComponent<CopperBtnRegionItemRenderer>();
            ASObject tempASObj = (ASObject)tempCopperBtn.Data;
            tempASObj["is_on"] = mRegion;
            tempCopperBtn.Data = tempASObj;
        }
        mAfter = false;
    }

    private int OnGetCopperType(int region, int page, int pos)
    {
        // Same parsing as OnCreateXmlPage, returning the type at the 1-based slot position. For
        // example, page 2, pos 1 of "a_3,3,2|b_1,4" gives 1. An out-of-range page or pos throws
        // IndexOutOfRangeException.
        XmlPeentoPage mXmlPeentoPage = XmlModel.Get<XmlPeentoPage>(region);
        string[] mXmlPage = mXmlPeentoPage.page_position.Split('|');
        string[] temp = mXmlPage[page - 1].Split('_');
        string[] mXmlPagePos = temp[1].Split(',');
        int type = int.Parse(mXmlPagePos[pos - 1]);
        return type;
    }

    private List<CopperPageInfoVO> OnGetCopperXmlList(int region,int page)
    {
        // Builds fresh placeholder slots for one page, matching what OnCreateXmlPage creates, so
        // CommitData can clear stale occupants.
        XmlPeentoPage mXmlPeentoPage = XmlModel.Get<XmlPeentoPage>(region);
        string[] mXmlPage = mXmlPeentoPage.page_position.Split('|');
        string[] temp = mXmlPage[page - 1].Split('_');
        string[] mXmlPagePos = temp[1].Split(',');
        List<CopperPageInfoVO> list = new List<CopperPageInfoVO>();
        for (int j = 0; j < mXmlPagePos.Length; j++)
        {
            CopperPageInfoVO copper = new CopperPageInfoVO();
            copper.type = int.Parse(mXmlPagePos[j]);
            copper.region_id = region;
            copper.page_id = page;
            copper.page_pos = j + 1;
            copper.nickname = "空位";
            copper.family_name = string.Empty;
            copper.level = 0;
            list.Add(copper);
        }
        return list;
    }

    private void CommitData()
    {
        if (mData != null)
        {
            ASObject mASObj = (ASObject)mData;
            List<CopperUserInfoVO> UserInfo = (List<CopperUserInfoVO>)mASObj["UserInfo"];
            // Both renderers first get a default VO (type 1, end_time 0), so a slot absent from
            // UserInfo shows as empty. If several non-region-3 entries arrive, the last one wins
            // index 0.
            for (int i = 0; i < 2; i++)
            {
                CopperUserInfoVO mUserInfoVO = new CopperUserInfoVO();
                mUserInfoVO.type = 1;
                mUserInfoVO.end_time = 0;
                mCopperUseInfo[i].Data = mUserInfoVO;
            }
            for (int i = 0; i < UserInfo.Count; i++)
            {
                CopperUserInfoVO mUserInfoVO = UserInfo[i];
                mUserInfoVO.type = OnGetCopperType(UserInfo[i].region_id, UserInfo[i].page_id, UserInfo[i].page_pos);
                if (mUserInfoVO.region_id == 3)
                {
                    mCopperUseInfo[1].Data = mUserInfoVO;
                }
                else
                {
                    mCopperUseInfo[0].Data = mUserInfoVO;
                }
            }
            // Reset first, then overlay. Without the reset, a slot vacated since the last load
            // would keep its old occupant.
            OnUpdataPage(OnGetCopperXmlList(mRegion, mPage), mPage);

            List<CopperPageInfoVO> PageInfo = (List<CopperPageInfoVO>)mASObj["PageInfo"];
            if(PageInfo.Count != 0)
                OnUpdataPage(PageInfo, mPage);

            // mPage-1 indexes the button list, so mPage must lie within the XML page count.
            ASObject gridBtn = (ASObject)mCollectionPage[mPage - 1];
            gridBtn["page"] = mPage;
            gridBtn["is_on"] = mPage;
            mListBtnPage.DataProvider.UpdateItem(gridBtn);
        }
    }
}
