/*
 * Detail view for one handbook: the left list shows its cells with their activation state, and the
 * right list shows the achievement tiers for its type. CommitData and UpdateActivateNumber both
 * rebuild the two lists from the model's selected id and type. A click on a cell sends the
 * activation request, and a click on a tier fills the tips label with that tier's bonuses.
 */
using UnityEngine;

public class CollectHandbookDetailCanvas : UIScriptBehaviour
{
    GameObject mLeft;
    GameObject mRight;

    UIListContent mLeftListContent;
    UIListContent mRightListContent;

    UISprite mTips;

    UILabel mTipsLabel;

    ICollectActivityModel mModel;

    protected override void Start() 
    {
        InitView();
        InitEvent();
        base.Start();
    }

    void InitView()
    {
        mLeft = UnityHelper.GetObject(this.transform, "Left");
        mRight = UnityHelper.GetObject(this.transform, "Right");

        UIPanel leftPanel = UnityHelper.Get<UIPanel>(mLeft, "Background/ScrollView");
        mLeftListContent = leftPanel.GetComponentInChildren<UIListContent>();
        mLeftListContent.ItemRenderer = AssetManager.LoadAtModule("CollectHandbookCellItemRenderer", "CollectActivity");
        mLeftListContent.eventHandler = OnEventType;

        // Clip heights follow the screen height minus fixed margins, and the centre sits half the
        // height below the origin so the top edge stays in place. Example: RealHeight 1280 gives
        // the left side w 960, y -480 and a background 980 high. The right side gets w 885, a
        // background of 950 and an inner panel of 912.
        Vector4 leftBaseClipRegion = leftPanel.baseClipRegion;
        leftBaseClipRegion.w = Config.RealHeight - 320f;
        leftBaseClipRegion.y = -leftBaseClipRegion.w / 2;
        leftPanel.baseClipRegion = leftBaseClipRegion;

        UISprite background = UnityHelper.GetSprite(mLeft, "Background");
        background.height = (int)(leftBaseClipRegion.w + 20f);

        UIPanel rightPanel = UnityHelper.Get<UIPanel>(mRight, "Background/ScrollView");
        mRightListContent = rightPanel.GetComponentInChildren<UIListContent>();
        mRightListContent.ItemRenderer = AssetManager.LoadAtModule("CollectAchievementItemRenderer", "CollectActivity");
        mRightListContent.eventHandler = OnEventType;

        Vector4 rightBaseClipRegion = rightPanel.baseClipRegion;
        rightBaseClipRegion.w = Config.RealHeight - 395f;
        rightBaseClipRegion.y = -rightBaseClipRegion.w / 2;
        rightPanel.baseClipRegion = rightBaseClipRegion;

        UISprite background1 = UnityHelper.GetSprite(mRight, "Background");
        background1.height = (int)(rightBaseClipRegion.w + 65f);

        UISprite panel = UnityHelper.GetSprite(mRight, "Background/Panel");
        panel.height = background1.height - 38;

        mTips = UnityHelper.GetSprite(mRight, "Tips/Background");
        mTipsLabel = UnityHelper.GetLabel(mTips, "Label");

       
    }

    void InitEvent()
    {
        mModel = ModelManager.GetModel("CollectActivityModel") as ICollectActivityModel;
    }

    protected override void CommitData()
    {
        mLeftListContent.DataProvider = mModel.GetListHandbookCellByType(mModel.SelectedHandbookId);
        mRightListContent.DataProvider = mModel.GetListAchievementByType(mModel.SelectedHandbookType, mModel.SelectedHandbookId);
    }

    void OnEventType(string type, object data)
    {
        if (type == CollectActivityEventType.ON_CLICK_ACTIVATE)
        {
            ASObject request = new ASObject();
            // data is the cell id passed by the renderer, unboxed to int.
            request["handbook_cell_id"] = (int)data;

            mModel.DoHandbookActivating(request);
        }
        else if (type == CollectActivityEventType.ON_CLICK_ACHIEVEMENT)
        {
            CollectAchievementItemValue achievementItemValue = data as CollectAchievementItemValue;
            // A tier has the form threshold:id,value;id,value. Each line uses
            // ColorConfig.GreenString once activityNum reaches the threshold and WhiteString
            // otherwise. Unknown attribute ids are skipped, and num_type 2 adds a percent sign.
            // Example: "5:2,100" with activityNum 7 gives one green-string line for attribute 2
            // ending in "+100".
            string[] coupleGroups = achievementItemValue.couple_group.Split(':');

            string tempstr = achievementItemValue.activityNum >= int.Parse(coupleGroups[0]) ? ColorConfig.GreenString : ColorConfig.WhiteString;
            string tempstr1 = string.Empty;
            string[] arr = coupleGroups[1].Split(';');
            for (int i = 0; i < arr.Length; i++)
            {
                string[] arr1 = arr[i].Split(',');

                XmlNumericBaseCell xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(arr1[0]);
                if (xmlNumericBaseCell == null) { continue; }
                if (tempstr1 != string.Empty) { tempstr1 += "\n"; }
                tempstr1 += tempstr + xmlNumericBaseCell.display + ": +" + arr1[1];
                if (xmlNumericBaseCell.num_type == 2) { tempstr1 += "%"; }
            }
            mTipsLabel.text = tempstr1;
            // The tips panel is shown by raising its alpha to 1.
            mTips.alpha = 1;
        }
    }

    /// <summary>
    /// Performs the same refresh as CommitData but can be called without setting Data.
    /// </summary>
    public void UpdateActivateNumber()
    {
        mLeftListContent.DataProvider = mModel.GetListHandbookCellByType(mModel.SelectedHandbookId);
        mRightListContent.DataProvider = mModel.GetListAchievementByType(mModel.SelectedHandbookType, mModel.SelectedHandbookId);
    }
}
