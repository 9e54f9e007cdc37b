/*
 * Status panel for the battle: Start looks up and lays out the labels and grids once, and
 * CommitData rebuilds everything from a HellBattleVO each time data is set. Each commit builds
 * four property labels and one buff renderer per tmp_property entry. It destroys the previous set
 * first, so repeated commits do not pile up children. Each buff renderer reports clicks back to
 * OnClickBuff, which sends that buff's star value to the model.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellBattleWinBuffController : UIScriptBehaviour
{
    private UILabel mLblCopy;
    private UILabel mLblSum;
    private UILabel mLblLeft;

    private UILabel mLblDesc;

    private UIGrid mGridLbl;
    private List<GameObject> mGameLbl;

    private UIGrid mGrid;
    private List<GameObject> mGameObj;

    protected override void Start()
    {
        UISprite spr = UnityHelper.GetSprite(transform, "Canvas");
        spr.transform.localPosition = new Vector3(0f, -140f);

        UILabel lblTitle = UnityHelper.GetLabel(transform, "Canvas/LabelTittle");
        lblTitle.text = "[f8e406]闖關狀態";
        lblTitle.MakePixelPerfect();

        mLblCopy = UnityHelper.GetLabel(transform, "Canvas/LabelCopy");
        mLblCopy.text = string.Empty;

        UILabel lblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum");
        lblSum.text = "[f8e406]共得";
        lblSum.MakePixelPerfect();

        mLblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum/Sprite/Label");
        mLblSum.text = string.Empty;

        UILabel lblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft");
        lblLeft.text = "[f8e406]剩餘";
        lblLeft.MakePixelPerfect();

        mLblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft/Sprite/Label");
        mLblLeft.text = string.Empty;

        mGridLbl = UnityHelper.Get<UIGrid>(transform,"Canvas/Grid");
        mGameLbl = new List<GameObject>();

        mGameObj = new List<GameObject>();

        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        // The lower grid is placed below the canvas sprite at y = -140 - sprite height - 220, so a
        // sprite 300 high puts it at -660.
        mGrid.transform.localPosition = new Vector3(0f, spr.transform.localPosition.y - spr.height - 60f - 160f);

        mLblDesc = UnityHelper.GetLabel(transform, "Canvas/LabelDesc");
        mLblDesc.text = "消耗星星，使上陣夥伴獲得臨時屬性加成";
        mLblDesc.MakePixelPerfect();

        base.Start();
    }

    /// <summary>
    /// Assumes mData is a HellBattleVO with non-null property and tmp_property lists, and that
    /// Start has already run so the lists and grids exist.
    /// </summary>
    protected override void CommitData()
    {
        HellBattleVO vo = mData as HellBattleVO;

        for (int i = 0; i < mGameLbl.Count; i++)
        {
            Destroy(mGameLbl[i].gameObject);
        }
        mGameLbl.Clear();
        // Exactly four labels are built, one for each fixed property type chosen by j below.
        for (int j = 0; j < 4; j++)
        {
            GameObject item = AssetManager.LoadAtModule("HellBattleLabel", "HellBattle");
            GameObject obj = Instantiate(item) as GameObject;
            obj.transform.parent = mGridLbl.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            HellBattleLabel label = obj.GetComponent<HellBattleLabel>();
            HellBattleProperty data = new HellBattleProperty();
            if (j == 0)
            {
                data.type = 11;
            }
            if (j == 1)
            {
                data.type = 12;
            }
            if (j == 2)
            {
                data.type = 16;
            }
            if (j == 3)
            {
                data.type = 17;
            }
            // If several entries share the type, the last one wins; with no match the value keeps
            // its default.
            for (int k = 0; k < vo.property.Count; k++)
            {
                if (vo.property[k].type == data.type)
                {
                    data.value = vo.property[k].value;
                }
            }
            label.Data = data;
            mGameLbl.Add(obj);
        }
        // repositionNow lets the grid lay out the new children on its next update instead of at
        // once.
        mGridLbl.repositionNow = true;

        for (int l = 0; l < mGameObj.Count; l++)
        {
            Destroy(mGameObj[l].gameObject);
        }
        mGameObj.Clear();
        // Renderers are created in tmp_property order, and each one gets OnClickBuff as its
        // handler.
        for (int i = 0; i < vo.tmp_property.Count; i++)
        {
            GameObject item = AssetManager.LoadAtModule("HellBattleWinBuffItemRenderer", "HellBattle");
            GameObject obj = Instantiate(item) as GameObject;
            obj.transform.parent = mGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            HellBattleWinBuffItemRenderer b = obj.GetComponent<HellBattleWinBuffItemRenderer>();
            b.Data = vo.tmp_property[i];
            b.eventHandler = OnClickBuff;
            mGameObj.Add(obj);
        }
        mGrid.repositionNow = true;

        // floor is shown one-based, so floor 0 displays as 1.
        mLblCopy.text = "[0cedde]第" + (vo.floor + 1).ToString() + "關";
        mLblCopy.MakePixelPerfect();
        mLblSum.text = "[f8e406]" + vo.total_star.ToString();
        mLblSum.MakePixelPerfect();
        mLblLeft.text = "[f8e406]" + vo.consume_star.ToString();
        mLblLeft.MakePixelPerfect();
    }

    /// <summary>
    /// Ignores any event type other than ClickBuff; the request carries only the clicked buff's
    /// star value under cstar.
    /// </summary>
    private void OnClickBuff(string type, object data)
    {
        if (type == HellBattleWinBuffItemRenderer.ClickBuff)
        {
            HellBattleWinBuffVO vo = data as HellBattleWinBuffVO;
            ASObject value = new ASObject();
            value["cstar"] = vo.star;
            HellBattleModel model = ModelManager.GetModel<HellBattleModel>() as HellBattleModel;
            model.DoAddCurAttRequest(value);
        }
    }
}
