/*
 * Hero list row for choosing a hero to awaken. It wraps the shared hero item renderer, hides that
 * renderer's relive and operate buttons, and adds an awaken button.
 */
using UnityEngine;

public class AwakeHeroItemRenderer : UIItemRenderer
{
    private UIHeroItemRenderer mItemRenderer;

    private UIButton mBtnAwake;
    protected override void Start()
    {
        GameObject go1 = AssetManager.LoadAtModule("HeroItemRenderer", "Hero");
        GameObject obj = Instantiate(go1) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        mItemRenderer = obj.GetComponent<UIHeroItemRenderer>();
        UnityHelper.GetButton(mItemRenderer, "ButtonRelive").gameObject.SetActive(false);
        UnityHelper.GetButton(mItemRenderer, "ButtonOperate").gameObject.SetActive(false);

        mBtnAwake = UnityHelper.GetButton(transform, "BtnAwake");
        EventDelegate.Add(mBtnAwake.onClick, OnClickAwake);
        UILabel label = UnityHelper.GetLabel(mBtnAwake, "Label");
        label.text = "覺醒";
        label.MakePixelPerfect();

        base.Start();
    }

    void OnClickAwake()
    {
        if (eventHandler != null)
        {
            // Sends the row's HeroValue to the owner. AwakeController.OnAwakeBagCanvas requests
            // that hero's info and closes the bag.
            eventHandler(AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE, mData);
        }
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            HeroValue value = (HeroValue)mData;
            // Display of the hero is delegated entirely to the inner renderer.
            mItemRenderer.Data = value;
        }
    }


}
