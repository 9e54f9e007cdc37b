///<summary>
///符石背包
///</summary>
public class StonePackageController : UIScriptBehaviour
{
   private UILabel mFilter1;
   private UILabel mFilter2;
   private UILabel mFilter3;

   private UIListContent mLayout;

   private UIStoneFilterPopup mQualityFilter;
   private UIStoneFilterPopup mTypeFilter;
   private UIStoneFilterPopup mAttributeFilter;

   private StoneModel mModel;
   private GlobalModel mGlobalModel;

    protected override void Start()
    {          
        // The clip height follows the screen: height minus 356. Its centre y is set to minus half
        // the height, so the top edge stays at 0. For height 1280 the region is 924 tall, centred
        // at -462.
        var panel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        var rect = panel.baseClipRegion;
        rect.w = Config.RealHeight - 356;
        rect.y = -rect.w / 2;
        panel.baseClipRegion = rect;

        mLayout = UnityHelper.Get<UIListContent>(panel, "Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("StoneInsertRender", "Stone");
        // Clicks on list items go to OnClickInsert, which receives the item's StoneValue.
        mLayout.eventHandler = OnClickInsert;        

        UIButton button1 = UnityHelper.GetButton(transform, "Menu/Filter1");
        UIButton button2 = UnityHelper.GetButton(transform, "Menu/Filter2");
        UIButton button3 = UnityHelper.GetButton(transform, "Menu/Filter3");
        EventDelegate.Add(button1.onClick, OnClickFilter1);
        EventDelegate.Add(button2.onClick, OnClickFilter2);
        EventDelegate.Add(button3.onClick, OnClickFilter3);

        mFilter1 = button1.GetComponentInChildren<UILabel>();
        mFilter2 = button2.GetComponentInChildren<UILabel>();
        mFilter3 = button3.GetComponentInChildren<UILabel>();

        mModel = ModelManager.GetModel<StoneModel>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        CheckDefault();

        base.Start();
    }

    /// <summary>
    /// The list is rebuilt from the stored filters only while the model is marked invalid, and then
    /// the flag is cleared. An unchanged list is not rebuilt when this runs again.
    /// </summary>
    public void CheckDefault()
    {
         if(mModel != null && mModel.IsInvalid)
         {
            ChangeFilter(mModel.SelectQuality, mModel.SelectType, mModel.SelectAttribute);
            mModel.IsInvalid = false;
         }        
    }

    private void ChangeFilter(int quality, int type, int attribute)
    {
        // Each call makes StoneModel cache a new filtered list, which its callbacks keep current
        // afterwards.
        mLayout.DataProvider = mModel.GetStoneByFilter(quality, type, attribute);
    }

    private void OnSmeltSucceed(object data)
    {
        ChangeFilter(mModel.SelectQuality, mModel.SelectType, mModel.SelectAttribute);      
    }

    private void OnClickInsert(string type, object data)
    {
        var value = data as StoneValue;            

        var icon = XmlModel.Get<XmlFushi>(value.item_id);
        // suit/10-1 selects the unlock level, e.g. suit 51 gives index 4 in OPEN_LV.
        var index = icon.suit / 10 - 1;
        if(mGlobalModel.User.level < StoneModel.OPEN_LV[index])
        {
            LabelAlert.Show("等級未達到無法鑲嵌本重符石", null);    
            return;
        }

        var items = mGlobalModel.GetStoneBySuit(icon.suit - 10);
        // Suits above 20 need the suit 10 below to be full (6 stones), e.g. suit 31 needs 21 full.
        if(icon.suit > 20 && items.Count < 6)
        {
            LabelAlert.Show("需要鑲嵌滿上一重符石", null);  
            return;
        }

        // Unlike the inlay page, this sends the stone's own suit. The result arrives through
        // StoneModel's "InsertSucceed" event.
        mModel.DoInsertStone(icon.suit, value.etid);                            
    }

    #region 筛选

    private void OnClickFilter1()
    {
        // Each filter popup is created on first use and reused afterwards. Before it shows, it is
        // given the current selection.
        if(mQualityFilter == null)
        {
            var popupObj = AssetManager.LoadAtModule("StoneQualityPopup", "Stone");     
            var obj = NGUITools.AddChild(gameObject, popupObj);   

            mQualityFilter = obj.GetComponent<UIStoneFilterPopup>();  
            mQualityFilter.onTrigger = OnFilterQuality;
        }
        
        mQualityFilter.Data = mModel.SelectQuality;
        mQualityFilter.gameObject.SetActive(true);
    }

    /// <summary>
    /// The type string from the popup becomes the button label. A choice equal to the current value
    /// changes nothing.
    /// </summary>
    private void OnFilterQuality(string type, object data)
    {
        var value = (int)data;
        if(mModel.SelectQuality == value)
            return;
        
        mModel.SelectQuality = value;
        mFilter1.text = type + "▼";
        ChangeFilter(mModel.SelectQuality, mModel.SelectType, mModel.SelectAttribute);
    }

    private void OnClickFilter2()
    {
        if(mTypeFilter == null)
        {
            var popupObj = AssetManager.LoadAtModule("StoneTypePopup", "Stone");     
            var obj = NGUITools.AddChild(gameObject, popupObj);   

            mTypeFilter = obj.GetComponent<UIStoneFilterPopup>();  
            mTypeFilter.onTrigger = OnFilterType;
        }
        
        mTypeFilter.Data = mModel.SelectType;
        mTypeFilter.gameObject.SetActive(true);
    }

    private void OnFilterType(string type, object data)
    {
        var value = (int)data;
        if(mModel.SelectType == value)
            return;
        
        mModel.SelectType = value;
        mFilter2.text = type + "▼";
        ChangeFilter(mModel.SelectQuality, mModel.SelectType, mModel.SelectAttribute);
    }

    private void OnClickFilter3()
    {
        if(mAttributeFilter == null)
        {
            var popupObj = AssetManager.LoadAtModule("StoneAttributePopup", "Stone");     
            var obj = NGUITools.AddChild(gameObject, popupObj);   

            mAttributeFilter = obj.GetComponent<UIStoneFilterPopup>();  
            mAttributeFilter.onTrigger = OnFilterAttribute;
        }
        
        // The popup counts from 0 while the model uses -1 for "any", so one is added here and
        // taken off in OnFilterAttribute. A popup value of 3 means attribute 2.
        mAttributeFilter.Data = mModel.SelectAttribute + 1;
        mAttributeFilter.gameObject.SetActive(true);
    }

    private void OnFilterAttribute(string type, object data)
    {
        var value = (int)data - 1;
        if(mModel.SelectAttribute == value)
            return;
        
        mModel.SelectAttribute = value;
        mFilter3.text = type + "▼";
        ChangeFilter(mModel.SelectQuality, mModel.SelectType, mModel.SelectAttribute);
    }

    #endregion
}
