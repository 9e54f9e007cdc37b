/*
 * Shows one fighter as a half-body texture, a name and a win or lose marker, read from an ASObject
 * with the keys "id", "win", "by" and "name". A click forwards "checkHero" and the data to
 * eventHandler when one is set.
 */
using UnityEngine;

/// <summary>
/// 钻石竞技武将半身元素渲染器
/// </summary>
public class MatchMagicalHalfBodyRenderController : UIItemRenderer
{
    private UITexture mBody;
    private UILabel mLblName;
    private UISprite mWin;

    protected override void Start()
    {
        mBody = this.Get<UITexture>("Body");
        mLblName = this.GetLabel("LabelName");
        mWin = this.GetSprite("Win");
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
        var data = (ASObject)mData;
        if (data != null)
        {
            int id = (int)data["id"];
            // An id with no XmlHero entry falls back to the "body_none" texture.
            XmlHero hero = XmlModel.Get<XmlHero>(id);
            if (hero != null)
            {
                mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            }
            else
            {
                mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_none"));
            }
            bool win = (bool)data["win"];
            string by = (string)data["by"];
            // A loser shows the lose marker and a half-grey body only when "by" is non-empty.
            // Otherwise the marker stays hidden and the body keeps its normal colour. A winner
            // always shows the win marker.
            if (!win)
            {
                mWin.spriteName = "loseTab";
                mWin.gameObject.SetActive(false);
                if (by != string.Empty)
                {
                    mWin.gameObject.SetActive(true);
                    mBody.color = new Color(0.5f, 0.5f, 0.5f);
                }
                else
                {
                    mBody.color = Color.white;
                }
            }
            else
            {
                mWin.spriteName = "winTab";
                mWin.gameObject.SetActive(true);
                mBody.color = Color.white;
            }
            string name = (string)data["name"];
            mLblName.text = name;
            mLblName.MakePixelPerfect();
        }
    }
    #endregion
}
