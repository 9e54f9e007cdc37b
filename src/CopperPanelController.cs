/*
 * Map view holding five CopperItemRenderer plots at fixed positions. Item clicks are re-raised
 * under this class's own ITEM_CLICK, and CommitData hands each plot its CopperPageInfoVO.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperPanelController : UIItemRenderer
{
	public static string ITEM_CLICK = "onClickCopperItem";
	private Transform mPanel;
	private List<CopperItemRendererController> mItems;
	/// <summary>
	/// Parallel coordinate arrays: slot i is placed at (mPosX[i], mPosY[i]).
	/// </summary>
	int[] mPosX = new int[]{-161,85,14,-50,204};
	int[] mPosY = new int[]{15,78,-45,-171,-85};
	protected override void Start ()
	{
		mPanel = UnityHelper.Get<Transform> (transform, "Panel");
		mItems = new List<CopperItemRendererController> ();
		for (int i = 0; i < 5; i++) {
			GameObject item = AssetManager.LoadAtModule ("CopperItemRenderer", "Copper");
			GameObject ben = Instantiate (item) as GameObject;
			ben.transform.parent = mPanel.transform;
			ben.transform.localScale = new Vector3 (1.2f, 1.2f, 1.2f);
			ben.transform.localPosition = new Vector3 (mPosX [i], mPosY [i]);
			CopperItemRendererController ctrl = ben.GetComponent<CopperItemRendererController>();
			ctrl.eventHandler = OnClickCopperItem;
			mItems.Add (ctrl);
		}
		base.Start();
	}

	private void OnClickCopperItem(string type, object data)
	{
		if (type == CopperItemRendererController.ITEM_CLICK) {
			if (eventHandler != null) {
				eventHandler (ITEM_CLICK, data);
			}
		}
	}

	protected override void CommitData()
	{
		base.CommitData ();
		CopperPanelVO datas = (CopperPanelVO)mData;

		for (int i = 0; i < datas.list.Count; i++) {
			// Slot i is filled only when entry i has page_pos i + 1. For example, if entry 1 has
			// page_pos 3, slot 1 keeps its previous data.
			if (datas.list[i].page_pos == i + 1) {
				mItems [i].Data = datas.list [i];
			}
		}

	}


}
