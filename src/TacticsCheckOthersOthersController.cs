/*
 * Shows a single given tactic as one body render, with its name colored by quality, its level and
 * a tip. SetTactics must be called before Start, because InitView copies mTacticsValue into the
 * render and into Data at that point. A later SetTactics call does not update either of them.
 * CommitData does nothing when the data is not a TacticsValue or has no formation config entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsCheckOthersOthersController : UIScriptBehaviour
{
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mTipsLabel;

    private UIScrollView mScrollView;
    private UIWrapContent mWrapContent;
    private UITacticsCatalog mCatalog;

    private UITacticsBodyRender mSelectRender;

    private List<TacticsValue> mTactics;

    private TacticsModel mModel;
    private GlobalModel mGlobalModel;

    private TacticsValue mTacticsValue;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mTipsLabel = UnityHelper.GetLabel(transform, "Bottom/Tips");
        mName = UnityHelper.GetLabel(transform, "Bottom/Name/Label");
        mLevel = UnityHelper.GetLabel(transform, "Bottom/Name/Level");

        mScrollView = UnityHelper.Get<UIScrollView>(transform, "Center/ScrollView");
        mWrapContent = UnityHelper.Get<UIWrapContent>(mScrollView, "Content");


        // Only one render is created here, so the wrap content has nothing to recycle.
        GameObject go = AssetManager.LoadAtModule("TacticsBodyRender", "Tactics");
        GameObject instance = GameObject.Instantiate(go) as GameObject;
        instance.transform.parent = mWrapContent.transform;
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = Vector3.zero;

        UITacticsBodyRender render = instance.GetComponent<UITacticsBodyRender>();
        render.eventHandler = OnClickBody;
        mSelectRender = render;
        // Captures whatever SetTactics stored before Start ran.
        mSelectRender.Data = mTacticsValue;
        Data = mTacticsValue;
    }

    private void InitEvent()
    {

    }

    //设置陣法背景值
    public void SetTactics(TacticsValue value)
    {
        mTacticsValue = value;
    }


    protected override void CommitData()
    {
        TacticsValue value = mData as TacticsValue;
        if (value == null)
        {
            return;
        }

        XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
        if (xml == null)
        {
            return;
        }

        mName.text = xml.name;
        mName.color = ColorConfig.GetColor(xml.quality);
        // Resizes the label to fit the new name text.
        mName.MakePixelPerfect();
        // For example, level 7 is shown as a green "lv.7".
        mLevel.text = "[00ff00]lv." + value.level + "[-]";
        mTipsLabel.text = "點選陣法可以檢視具體奧義屬性";
    }


    private void OnClickBody(string type, object data)
    {
        // Clicking the body opens the tactic popup for the render's tactic.
        TacticsPopup.Show(data as TacticsValue);
    }

}
