/*
 * Shows one shared popup for a direct item, tactics fragment or resource, filling icon, quality
 * frame, name, count and description from the matching XML record. Show creates the one instance
 * from a prefab when none exists, opens it through PopupManager and assigns Data. CommitData then
 * picks a branch by the runtime type of mData. Direct items with minor_type 7 also get a list of
 * preview rewards and a larger, raised frame; every other case goes back to the compact layout.
 */
using UnityEngine;

public class DirectPopup : UIScriptBehaviour
{
    /// <summary>
    /// The one open popup, shared by the static Show and Hide; it is null when none is open.
    /// </summary>
    private static DirectPopup mInstance = null;

    private GameObject mMain;

    private UISprite mFrameColor;
    private UISprite mFrameBorder;
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mNumber;
    private UILabel mDescription;

    private UISprite mBackground;
    private UISprite mForm;
    private GameObject mSelectReward;
    private UIListLayoutTiled mListContent;

    protected override void Start()
    {
        mMain = UnityHelper.GetObject(transform, "Main");

        GameObject form = UnityHelper.GetObject(transform, "Main/Form");        
        mFrameColor = UnityHelper.GetSprite(form, "Item/Color");
        mFrameBorder = UnityHelper.GetSprite(form, "Item/Border");
        mIcon = UnityHelper.GetSprite(form, "Item/Icon");
        mName = UnityHelper.GetLabel(form, "Name");
        mNumber = UnityHelper.GetLabel(form, "Number");
        mDescription = UnityHelper.GetLabel(form, "Description");

        mBackground = UnityHelper.GetSprite(transform, "Main/Background");
        mForm = UnityHelper.GetSprite(transform, "Main/Form");

        mSelectReward = UnityHelper.GetObject(transform, "Main/Form/SelectReward");
        UIPanel panel = UnityHelper.Get<UIPanel>(mSelectReward, "ScrollView");
        mListContent = UnityHelper.Get<UIListLayoutTiled>(panel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        base.Start();
    }

    protected override void CommitData()
    {
        // Branches are tested in order on the runtime type; data of any other type leaves the
        // previous display as it was.
        if (mData is DirectValue)
        {
            DirectValue data = mData as DirectValue;
            XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(data.item_id);
            GameObject obj = AssetManager.LoadAtCommon("DirectIcon");
            UIAtlas atlas = obj.GetComponent<UIAtlas>();
            mIcon.atlas = atlas;
            mIcon.spriteName = xml.head_icon;
            // Frame sprites are named by quality, so quality 3 selects "frame_color_3" and
            // "item_frame_3"; all three branches use this scheme.
            mFrameColor.spriteName = "frame_color_" + xml.quality;
            mFrameBorder.spriteName = "item_frame_" + xml.quality;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mNumber.text = "數量: " + data.num;
            mDescription.text = xml.info;

            if (xml.minor_type == 7)
            {
                ShowSelectReward();
                // The list is activated again because a HideSelectReward from an earlier call may
                // have deactivated it.
                mSelectReward.SetActive(true);
            }
            else
            {
                HideSelectReward();
            }
        }
        else if (mData is TacticsFragmentValue)
        {
            TacticsFragmentValue data = mData as TacticsFragmentValue;
            XmlFormationFragment xml = XmlModel.Get<XmlFormationFragment>(data.item_id);
            GameObject obj = AssetManager.LoadAtCommon("TacticsIcon");
            UIAtlas atlas = obj.GetComponent<UIAtlas>();
            mIcon.atlas = atlas;
            mIcon.spriteName = xml.fargment_pic;
            mFrameColor.spriteName = "frame_color_" + xml.quality;
            mFrameBorder.spriteName = "item_frame_" + xml.quality;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mNumber.text = "數量: " + data.num;
            mDescription.text = xml.fargment_dec;
            HideSelectReward();
        }
        else if (mData is ResourceValue)
        {
            ResourceValue data = mData as ResourceValue;
            XmlResourceBaseCell xml = XmlModel.Get<XmlResourceBaseCell>(data.id);
            GameObject obj = AssetManager.LoadAtCommon("DirectIcon");
            UIAtlas atlas = obj.GetComponent<UIAtlas>();
            mIcon.atlas = atlas;
            mIcon.spriteName = xml.head_icon;
            mFrameColor.spriteName = "frame_color_" + xml.quality;
            mFrameBorder.spriteName = "item_frame_" + xml.quality;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mNumber.text = "數量: " + data.num;
            mDescription.text = xml.desc;
            HideSelectReward();
        }
    }

    /// <summary>
    /// Restores the compact layout (background 235, form 175, Main at the origin) and hides the
    /// reward list, undoing ShowSelectReward's enlargement.
    /// </summary>
    private void HideSelectReward()
    {
        mBackground.height = 235;
        mForm.height = 175;
        mSelectReward.SetActive(false);
        mMain.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, true);
    }

    public void Close()
    {
        // Clearing the static instance makes the next Show create a new popup instead of reusing
        // this one.
        mData = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// An open instance only has its Data replaced; a new one is instantiated and opened only when
    /// none exists.
    /// </summary>
    public static void Show(object data)
    {
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtControls("DirectPopup");
            GameObject component = GameObject.Instantiate(obj) as GameObject;
            mInstance = component.GetComponent<DirectPopup>();
            mInstance.Open();
        }
        mInstance.Data = data;
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    #region 自选奖励

    private void ShowSelectReward()
    {
        // Only reached from the DirectValue branch, so the cast holds; preview is a '|'-separated
        // list of reward entries, each converted by ToValueByBID before it is listed.
        DirectValue data = mData as DirectValue;
        XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(data.item_id);
        string[] attributes = xml.preview.Split('|');
        ListCollection list = new ListCollection();
        for (var i = 0;i < attributes.Length;i++)
        {
            list.Add(GetResourceValue(attributes[i]).ToValueByBID());
        }

        mListContent.DataProvider = list;

        // Up to four rewards use the shorter frame, 400 and 342 high with Main raised to y 120;
        // five or more use 465 and 410 with y 160.
        if (attributes.Length <= 4)
        {
            mBackground.height = 400;
            mForm.height = 342;
            mMain.transform.localPosition = new Vector3(0, 120, 0);
        }
        else
        {
            mBackground.height = 465;
            mForm.height = 410;
            mMain.transform.localPosition = new Vector3(0, 160, 0);
        }
    }

    /// <summary>
    /// Parses one "bid,id,num" entry, so "1,1001,5" gives bid 1, id 1001 and num 5. A non-numeric
    /// field makes int.Parse throw, and fewer than three fields throw IndexOutOfRangeException.
    /// </summary>
    private ResourceValue GetResourceValue(string reward)
    {
        ResourceValue result = new ResourceValue();
        string[] attribute = reward.Split(',');
        result.bid = int.Parse(attribute[0]);
        result.id = int.Parse(attribute[1]);
        result.num = int.Parse(attribute[2]);
        return result;
    }

    #endregion

    /// <summary>
    /// Reacts only to the "clickGoodsItem" event with non-null data and opens that reward's detail
    /// view through UIGoodsItemRenderer.ShowItem.
    /// </summary>
    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem")
        {
            if (data != null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        }
    }
}
