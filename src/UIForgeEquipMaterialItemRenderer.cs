/*
 * Renders one forge material cell. Start instantiates a goods renderer as a child, hides that
 * child's own count label, and caches the global and forge models. CommitData shows the material
 * through the child and writes owned/required in this object's Number label: green when owned
 * covers required, red otherwise. The owned count comes from a source picked by bid (1, 3, 6, 7 or
 * 9). Any other bid leaves the label unchanged.
 */
using UnityEngine;

public class UIForgeEquipMaterialItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Child created in InitView; CommitData does nothing while it is null.
    /// </summary>
    private UIGoodsItemRenderer mGoodsItemRenderer;
    private UILabel mNumber;
    private UILabel mCostNumber;
    private GlobalModel mGlobalModel;
    private ForgeEquipModel mForgeEquipModel;

    #region 初始化
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        GameObject refab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject obj = Instantiate(refab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        mGoodsItemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
        mNumber = obj.GetLabel("Number");
        mCostNumber = transform.GetLabel("Number");

        // The child's count is hidden; the visible count is mCostNumber.
        mNumber.gameObject.SetActive(false);
        mNumber.transform.localPosition = new Vector3(36, 60, 0);
    }

    private void InitEvent()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mForgeEquipModel = ModelManager.GetModel<ForgeEquipModel>();
    }
    #endregion

    #region 事件
    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
    #endregion

    #region 保护方法
    protected override void CommitData()
    {
        base.CommitData();
        // An explicit cast, so mData must be a ResourceValue or null.
        ResourceValue value = (ResourceValue)mData;
        string val = string.Empty;
        if (value != null && mGoodsItemRenderer != null)
        {
            mGoodsItemRenderer.Data = value.ToValueByBID();
            mGoodsItemRenderer.eventHandler = OnClickItem;

            //装备
            if (value.bid == 1)
            {
                XmlItemArm gear = XmlModel.Get<XmlItemArm>(value.id);
                if (gear == null)
                {
                    // A missing table entry leaves the count label as it was.
                    return;
                }
                // The etid of the model's SelectedEquip is passed, so that equipment is not counted
                // as a material for itself.
                int temp = mGlobalModel.GetEquipCountByID(gear.id, mForgeEquipModel.SelectedEquip.etid);
                val = value.num <= temp ? "[00FF00]" : "[FF0000]";
                mCostNumber.text = val + temp + "/" + value.num;
            }

            //宝物
            else if (value.bid == 3)
            {
                XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(value.id);
                if (treasure == null)
                {
                    return;
                }

                int temp = mGlobalModel.GetTresaureCountByID(treasure.id);
                val = value.num <= temp ? "[00FF00]" : "[FF0000]";
                mCostNumber.text = val + temp + "/" + value.num;
            }

            // 官衔
            else if (value.bid == 6)
            {
                DirectValue direct = mGlobalModel.GetDirectByID(value.id);
                if (direct == null)
                {
                    // No matching entry counts as 0 owned, shown in red.
                    val = "[FF0000]";
                    mCostNumber.text = val + 0 + "/" + value.num;
                }
                else
                {
                    val = value.num <= direct.num ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = val + direct.num + "/" + value.num;
                }
            }
            //英雄卡
            else if (value.bid == 7)
            {
                XmlHero hero = XmlModel.Get<XmlHero>(value.id);
                if (hero == null)
                {
                    return;
                }
                int temp = mGlobalModel.GetHeroesCountByID(hero.id, 0);
                val = value.num <= temp ? "[00FF00]" : "[FF0000]";
                mCostNumber.text = val + temp + "/" + value.num;
            }

            //资源
            else if (value.bid == 9)
            {
                // For resources, each of the five ids is compared with its matching field on the
                // user; other ids leave the label unchanged.
                UserValue user = GlobalModel.GetUser();
                XmlResourceBaseCell resource = XmlModel.Get<XmlResourceBaseCell>(value.id);
                if (resource == null)
                {
                    return;
                }

                //银两
                if (resource.id == 99901)
                {
                    val = value.num <= user.silver ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = val + user.silver + "/" + value.num;
                }
                else if (resource.id == 99902)
                {
                    val = value.num <= user.gold ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = val + user.gold + "/" + value.num;
                }
                else if (resource.id == 99903)
                {
                    val = value.num <= user.hero_soul ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = val + user.hero_soul + "/" + value.num;
                }
                else if (resource.id == 99906)
                {
                    val = value.num <= user.seyen ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = val + user.seyen + "/" + value.num;
                }
                else if (resource.id == 99921)
                {
                    val = value.num <= user.feats ? "[00FF00]" : "[FF0000]";
                    mCostNumber.text = val + user.feats + "/" + value.num;
                }
            }
        }
    }
    #endregion
}
