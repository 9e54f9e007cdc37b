/*
 * Shows a single popup for one awaken skill, with a goods icon, a quality-coloured description and
 * a close button. Show creates the popup from the module asset on its first call, opens it through
 * PopupManager and caches it in a static field. Every call then assigns the data that CommitData
 * renders. Close removes the popup through PopupManager.
 */
using UnityEngine;

public class AwakeHeroSkillPopup : UIScriptBehaviour
{
    /// <summary>
    /// Cached instance that Show reuses, so repeated calls update one popup instead of creating new
    /// ones.
    /// </summary>
    private static AwakeHeroSkillPopup mInstance = null;
    private UILabel mLblDesc;
    private UIGoodsItemRenderer mItemRenderer;
    private UIButton mBtnClose;

    public AwakeHeroSkillPopup()
    {

    }

    protected override void Start()
    {
        GameObject skillObj = UnityHelper.GetObject(transform, "Main/Skill");

        // A goods item renderer is created at runtime under the Skill node and placed left of the
        // description at local (-210, 10).
        GameObject itemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject item = Instantiate(itemPrefab) as GameObject;
        item.transform.parent = skillObj.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(-210, 10);
        mItemRenderer = item.GetComponent<UIGoodsItemRenderer>();

        mLblDesc = UnityHelper.GetLabel(skillObj, "Desc/Label");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mBtnClose = UnityHelper.GetButton(skillObj, "Close");
        mBtnClose.onClick.Add(new EventDelegate(OnClickClose));

        base.Start();
    }

    private void OnClickClose()
    {
        Close();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakenSkillVO vo = (AwakenSkillVO)mData;
            mItemRenderer.Data = vo;

            XmlHeroAwakenSkill skill = XmlModel.Get<XmlHeroAwakenSkill>(vo.id);
            // The colour prefix from the skill's quality is prepended, so the whole description is
            // tinted by quality.
            mLblDesc.text = ColorConfig.GetColorStr(skill.quality) + skill.awaken_skill_info;
            mLblDesc.MakePixelPerfect();
        }
    }

    public static AwakeHeroSkillPopup Show(object data)
    {
        // Only the first call loads, instantiates and opens the popup. Later calls skip straight
        // to replacing Data on the cached instance.
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtModule("AwakeHeroSkillPopup", "Awake");
            GameObject go = Instantiate(obj) as GameObject;
            mInstance = go.GetComponent<AwakeHeroSkillPopup>();
            mInstance.Open();
        }
        mInstance.Data = data;
        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject, true, true);
    }

    public void Close()
    {
        PopupManager.RemovePopup(this.gameObject, true);
    }

}
