/*
 * Shows one equipment or treasure entry: its quality-colored name, an embedded goods icon, and a
 * level progress bar measured against maxLevel. Start builds the icon from a prefab and wires
 * click handling. Data assigned later flows through CommitData, which hands equipment and treasure
 * to separate methods that fill the icon, name and progress.
 */
using UnityEngine;

public class UIFormationIntensifyMasterItemRenderer : UIItemRenderer {

    //物品名字标签  
    private UILabel mName;
    //物品进度标签
    private UILabel mProgressLabel;
    //物品进度栏
    private UIProgressBar mProgressBar;
    //物品渲染
    private UIGoodsItemRenderer mItemRenderer;

    /// <summary>
    /// Denominator for the progress bar and label, so it must be set before data is committed.
    /// </summary>
    public int maxLevel = 0;
    /// <summary>
    /// Read only once, in Start, so it has to be assigned before Start runs.
    /// </summary>
    public UIEventListener.VoidDelegate onClickLevel;

	protected override void Start() {
        mName = UnityHelper.Get<UILabel>(transform,"Name");
        mProgressLabel = UnityHelper.GetLabel(transform, "Progress/Label");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Progress/ProgressBar");
        //初始化一个物品
        GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
        // Parenting to this transform and then resetting scale and position keeps the icon at the
        // renderer's origin at natural size.
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        mItemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
        mItemRenderer.eventHandler = OnClickItem;

        UILabel nameLabel = UnityHelper.GetLabel(obj,"Name");
        nameLabel.gameObject.SetActive(false);

        // With the icon's collider off, clicks reach this object's listener and onClickLevel.
        BoxCollider c = obj.GetComponent<BoxCollider>();
        c.enabled = false;

        UIEventListener.Get(gameObject).onClick = this.onClickLevel;

        base.Start();
	}

    //点击了物品
    private void OnClickItem(string type , object data) {
        if (type == "clickGoodsItem" && data != null) {
            
        }
    }

    /// <summary>
    /// Any other data type leaves the display unchanged.
    /// </summary>
    protected override void CommitData() {
        if (mData != null) {

            if (mData is EquipValue) {
                CommitEquip();
            } else if (mData is TreasureValue) {
                CommitTreasure();
            }
        }
    }

    //刷新装备
    private void CommitEquip() {
        EquipValue equip = (EquipValue)mData;
        if (equip != null) {
            mItemRenderer.Data = equip;

            XmlItemArm arm = XmlModel.Get<XmlItemArm>(equip.item_id);
            if (arm == null) {
                return;
            }

            //显示进度
            mName.text = ColorConfig.QulityStr[arm.quality] + arm.name;
            // Float division, e.g. level 3 with maxLevel 10 gives 0.3 and the label "3/10".
            mProgressBar.value = (float)equip.level / (float)maxLevel;
            mProgressLabel.text = equip.level + "/" + maxLevel;
        }
    }

    //刷新宝物
    private void CommitTreasure() {
        TreasureValue treasure = (TreasureValue)mData;
        if (treasure != null) {
            mItemRenderer.Data = treasure;

            XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(treasure.item_id);
            if (xml == null) {
                return;
            }

            //显示进度
            mName.text = ColorConfig.QulityStr[xml.quality] + xml.name;
            // Same progress rule as equipment.
            mProgressBar.value = (float)treasure.level / (float)maxLevel;
            mProgressLabel.text = treasure.level + "/" + maxLevel;
        }
    }
}
