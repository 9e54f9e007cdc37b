/*
 * Draws one awaken skill slot with a goods icon, a wash button and a lock overlay. Start creates
 * the icon renderer as a child and wires both click handlers. CommitData first puts the slot in
 * its locked state and unlocks it only for a skill with a nonzero id. The button forwards the
 * slot's skill record to the owner's eventHandler.
 */
using UnityEngine;

public class AwakeSkillItemRenderer : UIItemRenderer
{
    private UIButton mBtnSkill;
    private UISprite mLock;
    private UILabel mLblLvOpen;
    private UIGoodsItemRenderer mItemRenderer;

    public AwakeSkillItemRenderer()
    {
    }

    protected override void Start()
    {
        GameObject itemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject item = Instantiate(itemPrefab) as GameObject;
        item.transform.parent = this.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        mItemRenderer = item.GetComponent<UIGoodsItemRenderer>();
        // Hides the goods renderer's name label, so the slot shows only the icon.
        UnityHelper.GetLabel(mItemRenderer, "Name").gameObject.SetActive(false);
        // Clicking the icon shows item details through OnClickSkillItem. The wash button raises
        // ON_CLICK_AWAKEN_SKILL instead.
        mItemRenderer.eventHandler = new TypeEventHandler(OnClickSkillItem);

        mBtnSkill = UnityHelper.GetButton(transform, "BtnAwakeWash");
        mBtnSkill.onClick.Add(new EventDelegate(OnClickSkill));

        mLock = UnityHelper.GetSprite(transform, "lock");
        mLock.gameObject.SetActive(false);

        mLblLvOpen = UnityHelper.GetLabel(mLock, "Label");
        mLblLvOpen.text = string.Empty;
        mLblLvOpen.MakePixelPerfect();

        base.Start();
    }

    private void OnClickSkillItem(string type, object data)
    {
        if (data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
    private void OnClickSkill()
    {
        if (eventHandler != null)
        {
            eventHandler(AwakeEventType.ON_CLICK_AWAKEN_SKILL, mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakenSkillVO data = (AwakenSkillVO)mData;
            // Defaults to the locked look: icon hidden, button disabled and lock shown. A nonzero
            // id below reverses all three.
            mItemRenderer.gameObject.SetActive(false);
            mBtnSkill.isEnabled = false;
            mLock.gameObject.SetActive(true);
            // A positive lvOpen shows the unlock level in red. For example, lvOpen 30 shows
            // "覺醒\n30級". Zero shows nothing.
            mLblLvOpen.text = data.lvOpen > 0 ? "[ff0000]覺醒\n" + data.lvOpen + "級" : string.Empty;
            mLblLvOpen.MakePixelPerfect();
            // An id of 0 marks an empty slot, which stays locked.
            if (data.id != 0)
            {
                mItemRenderer.gameObject.SetActive(true);
                mLock.gameObject.SetActive(false);
                mBtnSkill.isEnabled = true;
                mItemRenderer.Data = data;
            }
        }
    }
}
