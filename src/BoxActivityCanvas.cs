/*
 * Lays out the box activity screen: a scrolling row of possible rewards read from XmlShowBaoxiang
 * entry 1, three BoxActivityItemRenderer tiers at fixed positions, and an optional discount banner
 * and time label. CommitData fills each tier with owned box and key counts from GlobalModel and
 * with the discount factor. Box clicks are forwarded to the owner as "ClickBox".
 */
using UnityEngine;
using System.Collections.Generic;
public class BoxActivityCanvas : UIScriptBehaviour
{
	private UILabel mLblItemShow;
	private UIGrid mGrid;
	private List<BoxActivityItemRenderer> mLstBox = null;
	private Transform mDiscount;
	private UILabel mLblDis;
	private UILabel mLblTime;
	
	private GlobalModel mGlobalModel;
	
	/// <summary>
	/// Positions of the three tier renderers, indexed together with mPosY: (0,-75), (-180,-180) and
	/// (180,-180).
	/// </summary>
	private int[] mPosX = {0,-180,180};
	private int[] mPosY = {-75,-180,-180};
	
	protected override void Start ()
	{
		Transform itemShow = UnityHelper.Get<Transform>(transform, "ItemShow");
		itemShow.localPosition = new Vector3(0, -Config.RealHeight / 2f+130f);
		itemShow.gameObject.SetActive(true);
		
		mLblItemShow = UnityHelper.GetLabel(transform, "ItemShow/Tittle/Label");		
		mLblItemShow.text = "金箱有機率開出";
		mLblItemShow.MakePixelPerfect();
		
		UITexture back = UnityHelper.Get<UITexture>(transform, "Background");
		
		// The background is at least 960 high and grows with taller screens.
		back.height = Mathf.Max((int)Config.RealHeight, 960);
		back.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
		
		mGrid = UnityHelper.Get<UIGrid>(transform, "ItemShow/ScrollView/Grid");
		
		
		string str = XmlModel.Get<XmlShowBaoxiang>(1).show;
		// show is a '|'-separated list of reward entries, each "bid,id,num"; entries with one
		// field are skipped, and any entry with more than one field must hold all three integers
		// or parsing throws.
		string[] sShow = str.Split('|');
		GameObject resource = AssetManager.LoadAtControls("GoodsItemRenderer");
		for(int i = 0; i<sShow.Length;i++)
		{
			string[] sCost= sShow[i].Split(',');
			if(sCost.Length > 1)
			{
				GameObject mItem = Object.Instantiate(resource) as GameObject;
       			mItem.transform.parent = mGrid.transform;
        		mItem.transform.localScale = Vector3.one;
				mItem.GetComponent<BoxCollider>().size =  new Vector2(103f,103f);
				
				ResourceValue vo = new ResourceValue();
				vo.bid = int.Parse(sCost[0]);
				vo.id = int.Parse(sCost[1]);
				vo.num  = int.Parse(sCost[2]);
				
				UIGoodsItemRenderer items = mItem.GetComponent<UIGoodsItemRenderer>();
				items.Data = vo.ToValueByBID();
				items.eventHandler = OnClickItemRenderer;
			}
		}
		mGrid.repositionNow = true;
		
		Transform mCanvas = UnityHelper.Get<Transform>(transform, "Canvas");
		mCanvas.localPosition = new Vector3(0, -Config.RealHeight / 2f);
		mCanvas.gameObject.SetActive(true);

		
		GameObject element = AssetManager.LoadAtModule("BoxActivityItemRenderer","BoxActivity");
		mLstBox = new List<BoxActivityItemRenderer>();
		
		for(int i = 0;i<3;i++)
		{
			GameObject mItem = Object.Instantiate(element) as GameObject;
       		mItem.transform.parent = mCanvas;
        	mItem.transform.localScale = Vector3.one;
			mItem.transform.localPosition = new Vector3(mPosX[i],mPosY[i]);
			BoxActivityItemRenderer items = mItem.GetComponent<BoxActivityItemRenderer>();
			items.eventHandler = OnClickBox;
			mLstBox.Add(items);
		}
		
		mDiscount = UnityHelper.Get<Transform>(mCanvas, "TittleDiscount");
		mDiscount.gameObject.SetActive(false);
		mLblDis = UnityHelper.GetLabel(mDiscount, "Label");
		mLblDis.text = string.Empty;
		mLblDis.MakePixelPerfect();
		
		mLblTime = UnityHelper.GetLabel(transform, "LabelTime");
		mLblTime.text = string.Empty;
		mLblTime.MakePixelPerfect();
		mLblTime.gameObject.SetActive(true);
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		
		base.Start ();
	}
	
	private void OnClickItemRenderer(string type, object data)
	{
		if(type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
        	UIGoodsItemRenderer.ShowItem(data);
        }
	}
	
	private void OnClickBox(string type, object data)
	{
		if (onTrigger != null)
		{
			onTrigger.Invoke("ClickBox", data);
		}
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			BoxActivityVO vo = mData as BoxActivityVO;
			// vo.list may have at most three items, since each one is paired by index with a
			// renderer in mLstBox.
			for(int i=0;i<vo.list.Count;i++)
			{
				vo.list[i] = OnCreateNum(vo.list[i]);
				// dis is a tenths string: "8" becomes 0.8, and an empty string means no discount,
				// so the factor is 1.
				vo.list[i].dis = vo.dis != string.Empty ? float.Parse(vo.dis)/10f : 1f;
				mLstBox[i].Data = vo.list[i];
			}
			
			
			// Hidden first so a commit without a discount clears a banner left from an earlier
			// one.
			mDiscount.gameObject.SetActive(false);
			if(vo.dis != string.Empty)
			{
				mDiscount.gameObject.SetActive(true);
				mLblDis.text = "限時" + vo.dis + "折";
				mLblDis.MakePixelPerfect();
			}
			
			
			mLblTime.text = string.Empty;
			if(vo.time_str != string.Empty)
			{	
				mLblTime.text = "限時折扣時間: " + vo.time_str;
			}
			mLblTime.MakePixelPerfect();
			
		}
	}
	
	/// <summary>
	/// Fills boxnum and keynum in place from the owned counts for ids 70003-ctid+1 and
	/// 71003-ctid+1, using 0 when GlobalModel has no entry, and returns the same object;
	/// mGlobalModel is set in Start, so this needs Start to have run.
	/// </summary>
	private BoxActivityItemValue OnCreateNum(BoxActivityItemValue val)
	{
		BoxActivityItemValue vo = val;
		int ticket = vo.ctid;
		DirectValue val1 = mGlobalModel.GetDirectByID(70003-ticket+1);
		val.boxnum = val1 != null? val1.num:0;
		DirectValue val2 = mGlobalModel.GetDirectByID(71003-ticket+1);
		val.keynum = val2 != null? val2.num:0;
		return vo;
	}
}
