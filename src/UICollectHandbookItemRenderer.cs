/*
 * Shows one handbook category in the collection list and holds the value and event-name types the
 * collection screens share. A category with openF 0 is locked and shows what unlocks it. One with
 * openF 1 shows green curNum/maxNum progress. A NumberFlag marker child is kept only while the
 * category is open and something in it can be activated.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICollectHandbookItemRenderer 
    :UIItemRenderer
{
    private UISprite mLock;
    private UILabel mTitle;
    private UILabel mProgress;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mLock = UnityHelper.GetSprite(transform, "Lock");
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mProgress =UnityHelper.GetLabel(transform, "Progress");
    }

    private void InitEvent()
    {
    }

    protected override void CommitData()
    {
        CollectHandbookOpenItemValue value = mData as CollectHandbookOpenItemValue;
        if(value != null)
        {
            // Only openF 0 shows the lock. Values other than 0 and 1 hide the lock but still show
            // the unlock requirement.
            mLock.gameObject.SetActive(value.handbookOpenInfoValue.openF ==0);
            mTitle.text = value.xmlHandbook.info;
            if(value.handbookOpenInfoValue.openF == 1)
            {
                mProgress.text = ColorConfig.GreenString + "完成度:" + value.handbookOpenInfoValue.curNum + "/" + value.handbookOpenInfoValue.maxNum;
            }
            else
            {
                // The requirement comes from the entry whose id is one less. If its limit is
                // "5,2", the text reads that entry's info, then 5, then the open suffix, in red.
                // With no such entry, the text is left as it was.
                XmlHandbook preHandbook = XmlModel.Get<XmlHandbook>(value.xmlHandbook.id-1);
                if(preHandbook != null)
                {
                    string[] str = preHandbook.limit.Split(',');
                    mProgress.text = ColorConfig.RedString + preHandbook.info +str[0]+"項開啟";
                }    
            }

            // 收藏大類中是否有可激活收藏
            var numberHintGO = gameObject.transform.Find("NumberFlag");
            if (value.isHasCanActivate && value.handbookOpenInfoValue.openF != 0)
            {
                // The child is looked up by the name set below, so repeated commits add at most
                // one marker.
                if (numberHintGO == null)
                {
                    GameObject numberFlag = AssetManager.LoadAtModule("NumberFlag", "City");
                    var newHintGO = Instantiate(numberFlag) as GameObject;
                    newHintGO.name = "NumberFlag";
                    newHintGO.transform.parent = gameObject.transform;
                    newHintGO.transform.localScale = Vector3.one;
                    newHintGO.transform.localPosition = new Vector3(50, 45, 0);
                    var num = UnityHelper.GetSprite(transform, "NumberFlag");
                    num.depth = 10;
                }
            }
            else
            {
                // Unity defers Destroy to the end of the frame, so the marker stays a child until
                // then.
                if(numberHintGO != null) Destroy(numberHintGO.gameObject);
            }
            
        }

    }

    /// <summary>
    /// Reports the whole CollectHandbookOpenItemValue under ON_CLICK_ASSOCIATION_DETAIL, and does
    /// nothing when no handler is set.
    /// </summary>
    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler(CollectActivityEventType.ON_CLICK_ASSOCIATION_DETAIL, mData);
        }
    }
}
/// <summary>
/// Input for UICollectAchievementItemRenderer. couple_group and nextCouple_group use the form
/// count:id,value;id,value, and isLast hides the connecting line.
/// </summary>
public class CollectAchievementItemValue
{
    public int activityNum;
    public string couple_group;
    public bool isLast;
    public string nextCouple_group;
}
/// <summary>
/// Event names passed through the collection renderers' eventHandler calls. They are static fields
/// rather than constants, so they can be changed at runtime.
/// </summary>
public class CollectActivityEventType
{
    public static string ON_CLICK_SUM = "on_click_sum";    // 匯總
    public static string ON_CLICK_Explain = "on_click_explain";    // 說明
    public static string ON_CLICK_Collect = "on_click_collect";    // 收藏
    public static string ON_CLICK_ASSOCIATION_DETAIL = "ON_CLICK_ASSOCIATION_DETAIL"; //  收藏缘分详情
    public static string ON_CLICK_ACTIVATE = "ON_CLICK_ACTIVATE"; //交互成功后刷新
    public static string ON_CLICK_ACHIEVEMENT = "ON_CLICK_ACHIEVEMENT";  //  匯總圖鑒標題界面

    public static string GET_COLLECT_HANDBOOK_DETAIL_SUCCESS = "GET_COLLECT_HANDBOOK_DETAIL_SUCCESS";   //點擊單條收藏成功
    public static string GET_COLLECT_HANDBOOK_OPEN_INFO_SUCCESS = "GET_COLLECT_HANDBOOK_OPEN_INFO_SUCCESS"; // 收藏開啟項和匯總屬性
    public static string DO_HANDBOOK_ACTIVATING_SUCCESS = "DO_HANDBOOK_ACTIVATING_SUCCESS";      // 激活收藏
    public static string GET_HANDBOOK_ATTRIBUTES_SUCCESS = "GET_HANDBOOK_ATTRIBUTES_SUCCESS";   // 單個收藏匯總成功
    public static string GET_COLLECT_HANDBOOK_DETAIL_RED_DOT = "GET_COLLECT_HANDBOOK_DETAIL_RED_DOT";  // 收藏紅點
    public static string UPDATE_ACTIVATE_NUMBER = "UPDATE_ACTIVATE_NUMBER";
    public static string ON_BACK_TO_COLLECT = "ON_BACK_TO_COLLECT"; // 返回圖錄
}
public class CollectActivitySumValue
{
    public int id;    //  項目id
    public string type;       // 類型
    public int activate;	  //  是否激活
    public int level;    // 當前收藏等級
    public int is_have;  // 是否有收藏
}
public class CollectHandbookOpenItemValue
{
    public XmlHandbook xmlHandbook;
    public HandbookOpenInfoValue handbookOpenInfoValue;
    public bool isHasCanActivate;

}
public class HandbookAttributesAddValue
{
    public int type;    // 屬性類型
    public int value;  // 值

}
public class HandbookAttributesDataValue
{
    public int stype;   // 是否激活	
    public List<HandbookAttributesAddValue> list;
}
/// <summary>
/// The cell renderer compares openLevel with level to choose the lock and label colour; itemData
/// goes straight to the goods icon.
/// </summary>
public class HandbookCellListItemValue
{
    public object itemData; // 道具數據
    public int status; // 是否激活?
    public int level; // 道具等級
    public int id;       // id

    public int openLevel; //  收藏開啟等級
}
public class HandbookCollectInfoValue
{
    public int id;  // ：子項編號
    public int level;  // ：子項當前等級
}
public class HandbookDataValue
{
    public List<HandbookCollectInfoValue> data;
    public List<int> content;
}
/// <summary>
/// In the cell renderer, status 0 is the only state in which the cell can be activated.
/// </summary>
public class HandbookListCellValue
{
    public XmlHandbookCell xmlHandbookCell;
    public List<HandbookCellListItemValue> listItemValue;
    public int status;
    public bool isCanActivate;
}
public class HandbookListValue
{
    public HandbookCollectInfoValue data;
    public HandbookDataValue info;
}

/// <summary>
/// UICollectHandbookItemRenderer treats openF 1 as an open category and 0 as a locked one.
/// </summary>
public class HandbookOpenInfoValue
{
    public int id;    // 收藏ID
	public int openF;     // 此收藏是否開啟
	public int curNum;    // 當前匯總項可激活項數
	public int maxNum;    // 可激活項最大數量

}
