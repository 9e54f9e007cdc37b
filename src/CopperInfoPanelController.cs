/*
 * Popup that shows details for one copper page entry and the actions the current user may take on
 * it. The Data setter stores a CopperPageInfoVO and calls InvalidNow. CommitData then rebuilds
 * four info rows and a set of CopperBtnItemRenderer buttons from that entry and the XmlPeento and
 * XmlPeentoPage config. Button clicks come back to OnClickCopper, which builds a region, page and
 * position request from the same mData and sends it to CopperModel, either at once or after an
 * Alert confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperInfoPanelController : UIAutoCommitBehaviour
{
	private UILabel mTittle;
	private UILabel mLblDesc;
	private UIButton mBtnClose;

	private UIGrid mGrid;
	/// <summary>
	/// Rows created by the last CommitData, kept so that the next commit can destroy them before it
	/// builds new ones.
	/// </summary>
	private List<GameObject> mGame;

	private UIGrid mGridBtn;
	/// <summary>
	/// Buttons created by the last CommitData, destroyed and rebuilt in the same way.
	/// </summary>
	private List<GameObject> mGameBtn;

	private object mData;

	protected override void Start()
	{
		mGame = new List<GameObject>();
		mGameBtn = new List<GameObject>();

		mTittle = UnityHelper.GetLabel (transform, "Popup/Tittle/Label");
		mTittle.text = string.Empty;

		mLblDesc = UnityHelper.GetLabel (transform, "Popup/Desc/Label");
		mLblDesc.text = string.Empty;

		mBtnClose = UnityHelper.Get<UIButton> (transform, "Popup/BtnPanel/CloseBtn");
		EventDelegate.Add (mBtnClose.onClick, OnClickClose);

		mGridBtn = UnityHelper.Get<UIGrid> (transform, "Popup/GridBtn");
		mGrid = UnityHelper.Get<UIGrid> (transform, "Popup/Grid");
		mGrid.cellHeight = 60;

		base.Start ();
	}

	/// <summary>
	/// Only clicks tagged CopperBtnItemRenderer.ITEM_CLICK are handled. The occupy request goes out
	/// at once, while special and cancel first open a confirmation whose callback rebuilds the same
	/// request from mData.
	/// </summary>
	private void OnClickCopper(string type, object data)
	{
		if (type == CopperBtnItemRenderer.ITEM_CLICK) {
			ASObject obj = (ASObject)data;
			string btnType = (string)obj ["type"];
			int num = (int)obj ["num"];
			CopperModel model = ModelManager.GetModel<CopperModel> ();
			ASObject requestObj = new ASObject ();
			CopperPageInfoVO info = (CopperPageInfoVO)mData;
			requestObj ["region_id"] = info.region_id;
			requestObj ["page_id"] = info.page_id;
			requestObj ["page_pos"] = info.page_pos;
			if (btnType == "normal") {
				model.DoOccupPeentoPosRequest (requestObj);
			}

			if (btnType == "special") {
				Alert.Show ("確定花費[ffff00]" + num.ToString () + "金判[-]延長[00ff00]8小時[-]的佔領時間嗎？", string.Empty, 3, null, OnClickSpecial);
			}

			if (btnType == "cancel") {
				Alert.Show ("確定要放棄該藥田嗎？", "提示", 3, null, OnClickCancel);
			}
		}
	}

	/// <summary>
	/// Sends the time-extension request only when the confirmation returns 1; any other detail does
	/// nothing.
	/// </summary>
	private void OnClickSpecial(uint detail)
	{
		if (detail == 1) {
			CopperModel model = ModelManager.GetModel<CopperModel> ();
			ASObject requestObj = new ASObject ();
			CopperPageInfoVO info = (CopperPageInfoVO)mData;
			requestObj ["region_id"] = info.region_id;
			requestObj ["page_id"] = info.page_id;
			requestObj ["page_pos"] = info.page_pos;
			model.DoOverPeentoTimeRequest (requestObj);
		}
	}

	/// <summary>
	/// Same pattern as OnClickSpecial, but this one sends the drop request.
	/// </summary>
	private void OnClickCancel(uint detail)
	{
		if (detail == 1) {
			CopperModel model = ModelManager.GetModel<CopperModel> ();
			ASObject requestObj = new ASObject ();
			CopperPageInfoVO info = (CopperPageInfoVO)mData;
			requestObj ["region_id"] = info.region_id;
			requestObj ["page_id"] = info.page_id;
			requestObj ["page_pos"] = info.page_pos;
			model.DoDropPeentoTreeRequest (requestObj);
		}
	}

	protected virtual void OnClickClose()
	{
		gameObject.SetActive (false);
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			CopperPageInfoVO pageInfo = (CopperPageInfoVO)mData;
			XmlPeento xmlPeento = XmlModel.Get<XmlPeento> (pageInfo.type);

			// Old rows are destroyed and the list is cleared first, so repeated commits do not
			// stack rows under the grid.
			for (int i = 0; i < mGame.Count; i++) {
				Destroy (mGame [i].gameObject);
			}

			mGame.Clear ();

			GameObject item = AssetManager.LoadAtModule ("CopperInfoItemRenderer", "Copper");
			// Exactly four rows are built. Index i picks the field that row i shows, and every row
			// also gets its index and end_time.
			for (int i = 0; i < 4; i++) {
				GameObject ben = Instantiate (item) as GameObject;
				ben.transform.parent = mGrid.transform;
				ben.transform.localScale = Vector3.one;
				CopperInfoItemRenderer renderer = ben.GetComponent<CopperInfoItemRenderer> ();
				ASObject obj = new ASObject ();
				if (i == 0) {
					obj ["tittle"] = "產量";
					obj ["desc"] = "[00ff00]" + xmlPeento.base_output.ToString ();
				}

				if (i == 1) {
					// Region 3 always estimates with an overtime of zero and ignores
					// pageInfo.overtime.
					int over = 0;
					if (pageInfo.region_id != 3) {
						over = pageInfo.overtime;
					}
					obj ["tittle"] = "估計收益";
					// Example: base_output 10, base_time 8 and over 1 give 10 / 2.5 * 8 * 2 * 60 =
					// 3840, shown together with 8 * 2 = 16 hours.
					double precent = xmlPeento.base_output / 2.5 * xmlPeento.base_time * (over + 1) * 60;
					obj ["desc"] = "[FF8A00]佔領" + ((xmlPeento.base_time * (over + 1))).ToString () + "小時[00ff00]預計獲得[ffff00]" + precent + "[00ff00]銀幣";
				}

				if (i == 2) {
					obj ["tittle"] = "佔領時間";
					obj ["desc"] = pageInfo.end_time;
				}

				if (i == 3) {
					obj ["tittle"] = "佔領者";
					string str = string.Empty;
					if (pageInfo.level > 0) {
						str = "[ffff00]lv." + pageInfo.level + "[-]";
					}
					obj ["desc"] = str + " " + pageInfo.nickname;
				}

				obj ["index"] = i;
				obj ["end"] = pageInfo.end_time;
				renderer.Data = obj;
				mGame.Add (ben);
			}

			mGrid.repositionNow = true;

			mTittle.text = xmlPeento.info;
			mTittle.MakePixelPerfect ();

			int region = pageInfo.region_id;
			// The region 3 text adds a second looked-up cost and the difference between its
			// special and normal values; for example, special 30 and normal 20 show 10.
			if (region == 3) {
				mLblDesc.text = "金判區域佔領藥田會消耗[6ecefd]" + OnCreatePageData (region, 99904) + "點體力[-]和[ffff00]" + OnCreatePageData (region, 99902) + "金判[-]\n[00ff00]每天" + XmlModel.Get<XmlPeentoPage> (region).special_time + "搶奪藥田需要額外花費[ffff00]" + (OnCreatePageData (region, 99902, "sp") - OnCreatePageData (region, 99902)) + "金判";
			} else {
				mLblDesc.text = "佔領藥田會消耗[6ecefd]" + OnCreatePageData (region, 99904) + "點體力";
			}
			mLblDesc.MakePixelPerfect ();

			GameObject btnItem = AssetManager.LoadAtModule ("CopperBtnItemRenderer", "Copper");
			for (int i = 0; i < mGameBtn.Count; i++) {
				Destroy (mGameBtn [i].gameObject);
			}

			mGameBtn.Clear ();

			// The owner gets special plus cancel, or cancel alone once overtime reaches 2; anyone
			// else gets a single normal button. Grid position and pivot change so that a single
			// button sits centred and two buttons start at x -110.
			if (pageInfo.cuser_id == GlobalModel.GetUser ().id) {
				int count;
				if (pageInfo.overtime >= 2) {//延長打上限兩倍
					mGridBtn.transform.localPosition = new Vector3 (0, mGridBtn.transform.localPosition.y);
					mGridBtn.pivot = UIWidget.Pivot.Center;
					count = 1;
				} else {
					mGridBtn.transform.localPosition = new Vector3 (-110, mGridBtn.transform.localPosition.y);
					mGridBtn.pivot = UIWidget.Pivot.TopLeft;
					count = 2;
				}

				for (int i = 0; i < count; i++) {
					GameObject ben = Instantiate (btnItem) as GameObject;
					ben.transform.parent = mGridBtn.transform;
					ben.transform.localScale = Vector3.one;
					ASObject obj = new ASObject ();
					// With count 2, index 0 is special and index 1 is cancel. With count 1, the
					// overtime check sends index 0 to cancel.
					if (i == 0 && pageInfo.overtime < 2) {
						obj ["type"] = "special";
					} else {
						obj ["type"] = "cancel";
					}
					obj ["num"] = pageInfo.gold;
					CopperBtnItemRenderer renderer = ben.GetComponent<CopperBtnItemRenderer> ();
					renderer.Data = obj;
					renderer.eventHandler = OnClickCopper;
					mGameBtn.Add (ben);
				}
			} else {
				mGridBtn.transform.localPosition = new Vector3 (0, mGridBtn.transform.localPosition.y);
				mGridBtn.pivot = UIWidget.Pivot.Center;
				for (int i = 0; i < 1; i++) {
					GameObject ben = Instantiate (btnItem) as GameObject;
					ben.transform.parent = mGridBtn.transform;
					ben.transform.localScale = Vector3.one;
					ASObject obj = new ASObject ();
					obj ["type"] = "normal";
					obj ["num"] = pageInfo.gold;
					CopperBtnItemRenderer renderer = ben.GetComponent<CopperBtnItemRenderer> ();
					renderer.Data = obj;
					renderer.eventHandler = OnClickCopper;
					mGameBtn.Add (ben);
				}
			}

			mGridBtn.repositionNow = true;
		}
	}

	/// <summary>
	/// Reads a '|'-separated list of comma-separated entries from the page config (gold_consume, or
	/// special_consume for any sp other than normal). It returns the third field of the entry whose
	/// second field equals type. Example: entries a,7,5|b,9,20 with type 9 return 20. If several
	/// entries match, the last one wins; if none match, the result is 0. Field 0 is never read.
	/// </summary>
	private int OnCreatePageData(int id, int type, string sp = "normal")
	{
		int num = 0;
		string[] strlist = new string[]{ string.Empty};
		XmlPeentoPage xmlPage = XmlModel.Get<XmlPeentoPage> (id);
		if (sp == "normal") {
			strlist = xmlPage.gold_consume.Split ('|');
		} else {
			strlist = xmlPage.special_consume.Split ('|');
		}
			
		for (int i = 0; i < strlist.Length; i++) {
			string[] splist = strlist [i].Split (',');
			int tpye = int.Parse (splist [1]);
			if (tpye == type) {
				num = int.Parse (splist [2]);
			}
		}
		return num;
	}

	/// <summary>
	/// Setting data goes through InvalidNow instead of calling CommitData directly.
	/// </summary>
	public object Data
	{
		set {
			mData = value;
			InvalidNow ();
		}
		get {
			return mData;
		}
	}
}
