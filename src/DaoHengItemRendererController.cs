/*
 * Shows one hero in the picker grid: a hero icon centered on the background, the hero's
 * daoheng_lv, and a black cover when is_have is not 1. Clicking an owned hero sends
 * checkDaoHengHero with its value through DaoHengModel, and the main screen centers that hero.
 * Clicks on heroes not owned do nothing.
 */
using UnityEngine;

public class DaoHengItemRendererController : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;

    private UILabel mLblLevle;
    private UISprite mBlack;

    protected override void Start()
    {
        UISprite _back = UnityHelper.GetSprite(transform, "Background");
        GameObject _item = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject _goods = Instantiate(_item) as GameObject;
        _goods.transform.parent = gameObject.transform;
        _goods.transform.localPosition = new Vector3(_back.width / 2, -_back.height  / 2, 0);
        _goods.transform.localScale = Vector3.one;
        // Removing the icon's collider leaves clicks to this item's own listener.
        Destroy(_goods.GetComponent<BoxCollider>());
        mItemRender = _goods.GetComponent<UIGoodsItemRenderer>();

        mLblLevle = UnityHelper.GetLabel(transform, "Lv/Label");
        mBlack = UnityHelper.GetSprite(transform, "Black");
        mBlack.gameObject.SetActive(false);

        UIEventListener.Get(gameObject).onClick = OnClickHero;

        base.Start();
    }

    private void OnClickHero(GameObject go)
    {
        DaoHengHeroValue _date = (DaoHengHeroValue)mData;
        DaoHengModel _daoHengModel = ModelManager.GetModel<DaoHengModel>();
        if (_date.is_have == 1)
        {
            _daoHengModel.NotifyAnObserver("checkDaoHengHero", mData);
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        DaoHengHeroValue _hero = (DaoHengHeroValue)mData;

        mLblLevle.text = _hero.daoheng_lv.ToString();
        mLblLevle.MakePixelPerfect();

        ResourceValue _data = new ResourceValue();
        _data.id = _hero.hero_id;
        _data.num = 1;
        _data.ctype = "hero";
        mItemRender.Data = _data.ToValue();

        if (_hero.is_have == 1)
        {
            mBlack.gameObject.SetActive(false);
        }
        else
        {
            mBlack.gameObject.SetActive(true);
        }
    }
}
