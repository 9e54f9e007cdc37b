/*
 * Shows a list of activity buttons and loads the selected activity's module beneath this view.
 * Start hides the top bar and requests the list; OnInitView shows the bar, picks the model's
 * default module or else the first entry, and loads that module. A click swaps the selected entry
 * and its module, and the model's selectID plus the "ChangeActivity" notification tell other
 * listeners which activity is current. OnDestroy resets the selection flag and the default module
 * so the next opening starts fresh.
 */
using UnityEngine;

public class MoreActivityController:Controller
{
	protected Transform mTop;//顶部的UI
	
	protected UIListContent mActivityList;//活动列表
	
	protected MoreActivityModel mModel  = null;

    /// <summary>
    /// The list entry currently marked select = 1; null until OnInitView selects one.
    /// </summary>
    private MoreActivityBtnValue mIsSelectBtnData = null;//是否正选中按钮
    private string mShowName = null; //显示模块名
    private GameObject mActModule = null;
    
    

	protected override void Start()
	{
		InitializeView(transform);
		
		mModel  = ModelManager.GetModel<MoreActivityModel>();
		mModel.AddObserver("Init_more_activity_succ",OnInitView);
		
		ASObject aso = new ASObject();
		aso["show"] = string.Empty;
		// The request carries an empty "show" value; its reply reaches OnInitView through the
		// observer registered above.
		mModel.DoAwesomeActivityActive(aso);
	}
	
	protected override void OnDestroy()
	{
        if (mIsSelectBtnData != null)
        {
            // Unmarks the selected entry and updates its row, so it no longer shows as selected.
            mIsSelectBtnData.select = 0;
            mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
        }

        if (mModel != null)
        {
            // Clearing defaultModule makes the next opening fall back to the first entry unless it
            // is set again.
            mModel.defaultModule = null;
            mModel.RemoveObserver("Init_more_activity_succ", OnInitView);
        }

		base.OnDestroy ();
    }

	protected void InitializeView(Transform go)
	{
		mTop = UnityHelper.Get<Transform>(go,"Top");
		mTop.gameObject.SetActive(false);
		
		mActivityList = UnityHelper.Get<UIListContent>(go, "Top/ScrollView/ListContent");
        mActivityList.ItemRenderer = LoadAtModule("MoreActivityBtnItemRenderer", "MoreActivity");

		mActivityList.eventHandler = OnChangeList;
    }
	
	protected void OnInitView(object data)
	{
		mTop.gameObject.SetActive(true);
		
		mActivityList.DataProvider = data as ListCollection;
		
		// An empty list leaves nothing selected and no module loaded.
		if(mActivityList.DataProvider.Count>0)
		{
            if(mModel.defaultModule != null)
            {
                mIsSelectBtnData = mModel.GetActivityData(mModel.defaultModule);
            }
            // If no entry comes back for defaultModule, the first entry is used.
            if (mIsSelectBtnData == null)
            {
                mIsSelectBtnData = mActivityList.DataProvider[0] as MoreActivityBtnValue;
            }
			mIsSelectBtnData.select = 1;

			ActivityShow(mIsSelectBtnData.moduleName,mIsSelectBtnData.id);
			
			mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
		}
	}
	
	private void OnChangeList(string type,object data)
	{
		switch(type)
		{
			case "Click_activity_button":
                // Clicking the entry that is already selected does nothing, which avoids reloading
                // its module.
                if (mIsSelectBtnData == data)
                {
                    return;
                }
				MoreActivityBtnValue item = data as MoreActivityBtnValue;
                ActivityShow(item.moduleName, item.id);
                if (mIsSelectBtnData != null)
                {
                    mIsSelectBtnData.select = 0;
                    mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
                }
                mIsSelectBtnData = item;
				mActivityList.DataProvider.UpdateItem(mIsSelectBtnData);
				break;
		}
	}
	
	
	private void ActivityShow(string moduleName,int id)
	{
        mModel.selectID = id;
        // The notification goes out only when something is observing, and it is sent before the
        // old module is removed.
        if (mModel.HasObserver("ChangeActivity"))
        {
            mModel.NotifyAnObserver("ChangeActivity",null);
        }
        
        RemoveActivity();
        mShowName = moduleName;
        mActModule = ModuleManager.Show(moduleName, transform, false);
	}

    private void RemoveActivity()
    {
        // Before the first module is shown there is nothing to destroy.
        if (mShowName == null || mActModule == null)
        {
            return;
        }
        GameObject.Destroy(mActModule);
        mActModule = null;
    }
	
}
