/*
 * Announces a newly gained awaken skill with its goods icon, quality-coloured description, a fixed
 * heading and an OK button. Start builds the icon renderer and sets the static texts. CommitData
 * fills the icon and description from the skill config entry found by id. Pressing OK only
 * deactivates the object, so it can be shown again later.
 */
using UnityEngine;

public class AwakeSkillPopup : UIScriptBehaviour
{
    private UILabel mLblDesc;
    private UIGoodsItemRenderer mItemRenderer;
    private UIButton mBtnOK;

    public AwakeSkillPopup()
    {

    }

    protected override void Start()
    {
        GameObject awakeSkillObj = UnityHelper.GetObject(transform, "Background/Canvas/Skill");

        GameObject itemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject item = Instantiate(itemPrefab) as GameObject;
        item.transform.parent = awakeSkillObj.transform;
        item.transform.localScale = Vector3.one;
        // The icon renderer is placed left of the description at local (-210, 10) inside the Skill
        // node.
        item.transform.localPosition = new Vector3(-210, 10);
        mItemRenderer = item.GetComponent<UIGoodsItemRenderer>();

        mLblDesc = UnityHelper.GetLabel(awakeSkillObj, "Desc/Label");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mBtnOK = UnityHelper.GetButton(transform, "Background/Canvas/BtnOK");
        mBtnOK.onClick.Add(new EventDelegate(OnClickOK));
        UILabel lblBtnLabel = UnityHelper.GetLabel(mBtnOK, "Label");
        lblBtnLabel.text = "[ffff00]確定";
        lblBtnLabel.MakePixelPerfect();

        UILabel lblLabelDesc = UnityHelper.GetLabel(transform, "Background/Canvas/LabelDesc");
        lblLabelDesc.text = "[ffff00]恭喜你獲得如下覺醒技";
        lblLabelDesc.MakePixelPerfect();

        base.Start();
    }

    private void OnClickOK()
    {
        // Deactivates rather than destroys, so Start does not run again when the popup is shown
        // again.
        this.gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakenSkillVO vo = (AwakenSkillVO)mData;
            mItemRenderer.Data = vo;

            XmlHeroAwakenSkill skill = XmlModel.Get<XmlHeroAwakenSkill>(vo.id);
            // The quality colour prefix tints the whole description.
            mLblDesc.text = ColorConfig.GetColorStr(skill.quality) + skill.awaken_skill_info;
            mLblDesc.MakePixelPerfect();
        }
    }
}
