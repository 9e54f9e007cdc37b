/*
 * Shows one fighter as a hero icon with a name and a win or lose marker, using the same ASObject
 * keys as the half-body renderer. The icon is a goods item renderer instantiated in Start at 0.8
 * scale. The icon's own name label is hidden and its BoxCollider removed, so clicks reach this
 * object's listener. That listener forwards "checkHero" and the data to eventHandler when one is
 * set.
 */
using UnityEngine;

/// <summary>
/// 钻石竞技武将头像元素渲染器
/// </summary>
public class MatchMagicalHeadRenderController : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;
    private UILabel mLblName;
    private UISprite mBlack;
    private UISprite mWin;

    protected override void Start()
    {
        mBlack = this.GetSprite("ImgBlack");
        mBlack.gameObject.SetActive(false);
        mWin = this.GetSprite("Win");
        var listItem = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject Scripts = Instantiate(listItem) as GameObject;
        Scripts.transform.parent = this.gameObject.transform;
        Scripts.transform.localPosition = new Vector3(0, 10);
        Scripts.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        mItemRender = Scripts.GetComponent<UIGoodsItemRenderer>();
        mLblName = this.GetLabel("Name");
        UILabel name = mItemRender.GetLabel("Name");
        name.gameObject.SetActive(false);
        Destroy(Scripts.GetComponent<BoxCollider>());
        UIEventListener.Get(gameObject).onClick = OnShowHero;
        base.Start();
    }

    private void OnShowHero(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("checkHero", mData);
        }
    }
    #region 刷新数据
    protected override void CommitData()
    {
        base.CommitData();
        if (mData != null)
        {
            var data = (ASObject)mData;
            int hero_id = (int)data["id"];
            // The hero id is wrapped as a "hero" resource with count 1 so the goods renderer can
            // draw its icon.
            ResourceValue res = new ResourceValue();
            res.id = hero_id;
            res.num = 1;
            res.ctype = "hero";
            mItemRender.Data = res.ToValue();
            bool win = (bool)data["win"];
            string by = (string)data["by"];
            // A loser with a non-empty "by" shows the lose marker and the black overlay. Without
            // "by", both stay hidden. A winner shows the win marker with no overlay.
            if (!win)
            {
                mWin.gameObject.SetActive(false);
                mWin.spriteName = "loseTab";
                if (by != string.Empty)
                {
                    mWin.gameObject.SetActive(true);
                    mBlack.gameObject.SetActive(true);
                }
                else
                {
                    mBlack.gameObject.SetActive(false);
                }
            }
            else
            {
                mWin.spriteName = "winTab";
                mWin.gameObject.SetActive(true);
                mBlack.gameObject.SetActive(false);
            }
            string name = (string)data["name"];
            mLblName.text = name;
            mLblName.MakePixelPerfect();
        }
    }
    #endregion
}
