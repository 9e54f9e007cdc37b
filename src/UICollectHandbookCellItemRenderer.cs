/*
 * Shows one handbook cell: its attribute bonus text, a grid of item renderers, a shine and a
 * status label. The cell can be activated only while status is 0 and every item's level has
 * reached its openLevel. Clicks on any child item reach OnClick, which reports the cell's config
 * id under ON_CLICK_ACTIVATE only in that case. Child renderers are pooled in mGo, grown on demand
 * and hidden when unused.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICollectHandbookCellItemRenderer 
	:UIItemRenderer 
{


	private UILabel mAttributeAdd;
	private UILabel mOpenCondition;
	private UISprite mShine;
	private UIGrid mListGrid;
	private UILabel mStatus;
	private List<GameObject> mGo;

	private bool mIsCanActivity = true;
	protected override void Start()
	{
		InitView();
		InitEvent();
		base.Start ();
	}
	
	private void InitView()
	{
		mAttributeAdd = UnityHelper.GetLabel(transform, "AttributeAdd");


		mShine = UnityHelper.GetSprite(transform,"Shine");
		UIPanel panel = UnityHelper.Get<UIPanel>(transform,"ScrollView");
		mListGrid = panel.GetComponentInChildren<UIGrid>();
		mStatus = UnityHelper.GetLabel(transform, "Status/Label");
		mGo = new List<GameObject>();
	}
	
	private void InitEvent()
	{

	}
	
	protected override void CommitData()
	{
		HandbookListCellValue value = mData as HandbookListCellValue;
		if(value != null) 
		{
			string con = string.Empty;
			// The attribute string has the form id,value|id,value. Each entry becomes "display:
			// +value", with % added when num_type is 2. Entries are separated by spaces, and a
			// space also follows the colour code because con is never empty here.
			string[] att = value.xmlHandbookCell.attribute.Split(new char[]{'|'});

            if(value.status == 0)
            {
                con += ColorConfig.WhiteString;
            }
            else
            {
                con += ColorConfig.GreenString;
            }
			for (int i = 0; i < att.Length; i++)
			{
				string[] st = att[i].Split(new char[]{','});
				XmlNumericBaseCell xmlObj = XmlModel.Get<XmlNumericBaseCell>(st[0]);
				if(xmlObj == null) continue;
				if(con != string.Empty)
					con += " ";
				con += xmlObj.display + ": +"+st[1];
				if(xmlObj.num_type == 2) con += "%";
			}

		    mAttributeAdd.text = con;
		    List<HandbookCellListItemValue> listHandbook = value.listItemValue;
		    
		    GameObject cell = AssetManager.LoadAtModule("CollectHandbookCellBaseItemRenderer", "CollectActivity");
		    if (mGo.Count < listHandbook.Count)
		    {
		        // Creates only the shortfall between list size and pool size; the next loop gives
		        // each visible child its data and hides the rest.
		        for (int a = listHandbook.Count - mGo.Count, i = 0; i < a; i++)
		        {
		            var newSR = Instantiate(cell) as GameObject;
		            newSR.transform.parent = mListGrid.transform;
		            newSR.transform.localScale = Vector3.one;
                    UICollectHandbookCellBaseItemRenderer gsr = newSR.GetComponent<UICollectHandbookCellBaseItemRenderer>();
		            gsr.Data = listHandbook[i];
		            gsr.eventHandler = OnClickItem;
		            mGo.Add(newSR);
		        }
		    }
		    for (int i = 0; i < mGo.Count; i++)
		    {
		        mGo[i].gameObject.SetActive(i < listHandbook.Count);
                if (i < listHandbook.Count)
                {
                    mGo[i].GetComponent<UICollectHandbookCellBaseItemRenderer>().Data = listHandbook[i];
                }
		    }
		    mListGrid.Reposition();
            //刷新按钮状态
		    mIsCanActivity = value.status == 0;
		    for (int i = 0; i < value.listItemValue.Count; i++)
		    {
		        if (value.listItemValue[i].openLevel > value.listItemValue[i].level)
		            mIsCanActivity = false;
		    }
		    mShine.gameObject.SetActive(mIsCanActivity);
            if (mIsCanActivity)
            {
                mStatus.text = ColorConfig.BlueString + "可啟用";
            }
            else
            {
                if (value.status == 0)
                {
                    mStatus.text = ColorConfig.RedString + "未達成";
                }
                else
                {
                    mStatus.text = ColorConfig.GreenString + "已啟用";
                }
            }
		}
	}


    private void OnClickItem(string type, object data)
    {
        OnClick();
    }

	private void OnClick()
	{
        if(mIsCanActivity && eventHandler != null)
		{
            HandbookListCellValue value = mData as HandbookListCellValue;
            eventHandler(CollectActivityEventType.ON_CLICK_ACTIVATE, value.xmlHandbookCell.id);
		}
	}
}
