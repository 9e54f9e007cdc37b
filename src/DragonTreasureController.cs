/*
 * Treasure list item for dragon smelting. Start instantiates the Bag module's treasure sell
 * renderer as a child and hides its silver coin sprite. CommitData forwards mData to that
 * renderer, and its clicks are re-raised through this item's eventHandler.
 */
using System;
using UnityEngine;

/// <summary>
/// 龍神熔鍊，寶物列表
/// date:2016/8/8
/// name:DragonTreasureController
/// </summary>
public class DragonTreasureController : UIItemRenderer
{
    private UIBagTreasureSellRenderer mItemRender;
    private UILabel mPrice; 
    private UISprite mSilverCoin;

    protected override void Start()
    {
        GameObject obj = AssetManager.LoadAtModule("BagTreasureSellRenderer", "Bag");
        GameObject child = UnityEngine.Object.Instantiate(obj) as GameObject;
        child.transform.parent = gameObject.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
        mItemRender = child.GetComponent<UIBagTreasureSellRenderer>();
        mItemRender.eventHandler = OnClick;

        mSilverCoin = UnityHelper.GetSprite(mItemRender, "SilverCoin");
        mSilverCoin.gameObject.SetActive(false);

        base.Start();        
    }
    private void OnClick(string type, object data)
    {
        if (eventHandler != null)
        {
            // Re-raised as "Change" with the inner data, whatever type the inner renderer sent;
            // with no handler attached, the click is dropped.
            eventHandler("Change", data);
        }
    }  
    protected override void CommitData()
    {
        base.CommitData();
        mItemRender.Data = mData;
    }
}
