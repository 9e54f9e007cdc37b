using UnityEngine;
using PartTreasurePopup;

/// <summary>
/// Shown after a refine succeeds: the treasure and its refine attribute before and after. A tap
/// anywhere closes it.
/// </summary>
public class TreasureRefineSuccPopup : UIAutoCommitBehaviour
{
    private static TreasureRefineSuccPopup mInstance = null;

    private UITreasureBodyRender mBodyRender;
    private TreasureRefineAttribute mSourceAttribute;
    private TreasureRefineAttribute mTargetAttribute;
    private UISprite mRefineSuccess;

    private TreasureValue Data;

    protected override void Start()
    {
        UISprite bg = UnityHelper.GetSprite(transform, "Background");
        bg.height = (int)Config.RealHeight + 1;
        GameObject light = UnityHelper.GetObject(transform, "Light");
        mRefineSuccess = UnityHelper.GetSprite(light, "RefineSuccess");
        mSourceAttribute = UnityHelper.Get<TreasureRefineAttribute>(transform, "Attribute/SourceAttribute");
        mTargetAttribute = UnityHelper.Get<TreasureRefineAttribute>(transform, "Attribute/TargetAttribute");

        GameObject prefab = AssetManager.LoadAtControls("TreasureBodyRender");
        GameObject card = Instantiate(prefab);
        card.transform.parent = light.transform;
        card.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        card.transform.localPosition = Vector3.zero;
        mBodyRender = card.GetComponent<UITreasureBodyRender>();

        base.Start();
    }

    /// <summary>
    /// Data is the refined treasure, so the left column shows refine - 1 and the right the current
    /// refine.
    /// </summary>
    protected override void CommitData()
    {
        if (Data != null)
        {
            XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
            TreasureValue before = new TreasureValue();
            before.item_id = Data.item_id;
            before.level = Data.level;
            before.refine = Data.refine - 1;

            mBodyRender.Data = Data;

            mSourceAttribute.SetName(itemTreasure.name);
            mSourceAttribute.SetRefine(before.refine);
            mSourceAttribute.SetRefineAttribute(TreasureHelper.GetRefineAttributeString(before));

            mTargetAttribute.SetName(itemTreasure.name);
            mTargetAttribute.SetRefine(Data.refine);
            mTargetAttribute.SetRefineAttribute(TreasureHelper.GetRefineAttributeString(Data));

            mRefineSuccess.transform.localScale = new Vector3(3, 3, 1);
            TweenScale.Begin(mRefineSuccess.gameObject, 0.3f, Vector3.one);
        }
    }

    /// <summary>
    /// NGUI calls this through its OnClick message on this object's collider.
    /// </summary>
    private void OnClick()
    {
        Close();
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject, true);
    }

    private void Close()
    {
        Data = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// Plays the refine effect over the screen, locked until it ends; onFinish then runs.
    /// </summary>
    public static void ShowEffect(EventDelegate.Callback onFinish)
    {
        HeroReliveSuccPopup.ShowEffect(onFinish);
    }

    public static void Show(TreasureValue value)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtControls("TreasureRefineSuccPopup");
            GameObject item = Instantiate(prefab);
            mInstance = item.GetComponent<TreasureRefineSuccPopup>();
            mInstance.Open();
        }
        mInstance.Data = value;
        mInstance.InvalidNow();
    }
}
