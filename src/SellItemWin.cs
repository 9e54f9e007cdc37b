/*
 * Runs a sell window for equipment or equipment fragments. The caller sets Data, and the next
 * Update fills the list with a renderer chosen by the first item's type. As the player ticks
 * items, their ids and prices collect in mSellArr, and the count and price labels keep running
 * totals. OnSell sends the picks to EquipModel as one string; on the Sell_item_succ notification
 * the sold entries are removed from both mData and GlobalModel. The batch button hands the list to
 * StarToSellWin, whose confirm callback rebuilds the selection from the priceValue flags it set.
 * Closing hides the window and passes the data back to CloseHandler.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SellItemWin : MonoBehaviour 
{
    public UIButton batchBtn;
    public UIButton returnBtn;
    public UIButton sellbtn;
    public UILabel itemNumLabel;
    public UILabel priceNumLabel;
    public GameObject bottomCanvas;
    public UIPanel panel;

    /// <summary>
    /// Set by the Data setter, so the data is committed once, on the next Update, rather than
    /// inside the setter.
    /// </summary>
    private bool mInvalidData = false;
    private EventHandler mCloseHandler;
    private object mData;
    private UIListContent mListContent;
    /// <summary>
    /// Bag type sent with the sell request; it is taken from the sellType of the item toggled most
    /// recently.
    /// </summary>
    protected int mBagFlag;
    /// <summary>
    /// SellItemValue entries picked for sale, with at most one per itid.
    /// </summary>
    protected ArrayList mSellArr;
    protected EquipModel mModel;
    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }
    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }
    public int BagFlag
    {
        get 
        {
            return mBagFlag;
        }
        set 
        {
            mBagFlag = value;
        }
    }
    // Use this for initialization
	private void Start () 
    {
        // The clip region keeps x and z but takes its height from the screen. For example,
        // RealHeight 1136 gives a height of 726 and a centre y of -373, so the top edge sits 10
        // units below the panel origin.
        Vector4 panelVec4 = new Vector4();
        Vector4 oldPos = panel.baseClipRegion;
        panelVec4.x = oldPos.x;
        panelVec4.z = oldPos.z;
        panelVec4.w = Config.RealHeight - 410;
        panelVec4.y = -panelVec4.w / 2 - 10;
        panel.baseClipRegion = panelVec4;
        this.mListContent = panel.GetComponentInChildren<UIListContent>();
        this.mListContent.eventHandler = OnTriggerEvent;
        this.mSellArr = new ArrayList();
        mModel = ModelManager.GetModel<EquipModel>();

        // Removed again in OnDestroy.
        mModel.AddObserver("Sell_item_succ", OnSellItemSucc);
        EventDelegate.Add(returnBtn.onClick, OnClose);
        EventDelegate.Add(sellbtn.onClick, OnSell);
        EventDelegate.Add(batchBtn.onClick, OnBatch);
	}

    /// <summary>
    /// Orders equipment by quality ascending, then qualifications ascending, then level descending.
    /// So quality 2 sorts before quality 3, and at equal quality and qualifications a level 10 item
    /// sorts before a level 5 one. Items equal on all three compare as 0.
    /// </summary>
    public class EquipReverserClass : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            XmlItemArm arm1 = XmlModel.Get<XmlItemArm>(((CopyEquipValue)x).item_id);
            XmlItemArm arm2 = XmlModel.Get<XmlItemArm>(((CopyEquipValue)y).item_id);
            int num = 0;
            if (arm2.quality > arm1.quality)
            {
                num = -1;
            }
            else if ((arm2.quality == arm1.quality) && (arm2.qualifications > arm1.qualifications))
            {
                num = -1;
            }
            else if (((arm2.quality == arm1.quality) && (arm2.qualifications == arm1.qualifications)) && (((CopyEquipValue)y).level < ((CopyEquipValue)x).level))
            {
                num = -1;
            }
            else if (arm2.quality < arm1.quality)
            {
                num = 1;
            }
            else if ((arm2.quality == arm1.quality) && (arm2.qualifications < arm1.qualifications))
            {
                num = 1;
            }
            else if (((arm2.quality == arm1.quality) && (arm2.qualifications == arm1.qualifications)) && (((CopyEquipValue)y).level > ((CopyEquipValue)x).level))
            {
                num = 1;
            }
            return num;
        }
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Sell_item_succ", OnSellItemSucc);
        }
    }

	// Update is called once per frame
	private void Update () 
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
	}

    /// <summary>
    /// Resets the selection and both labels, then picks the renderer from the first item: equipment
    /// shows the batch button and fragments hide it. An empty list or a null first item keeps the
    /// current renderer and button state.
    /// </summary>
    private void CommitData()
    {
        if (mData != null)
        {
            itemNumLabel.text = "0";
            priceNumLabel.text = "0";
            mSellArr.Clear();
            if ((mData as ListCollection).Count != 0 && (mData as ListCollection)[0] != null)
            {
                if ((mData as ListCollection)[0] is CopyEquipValue)
                {
                    batchBtn.gameObject.SetActive(true);
                    mListContent.ItemRenderer = AssetManager.LoadAtModule("EquipSellItemRenderer", "Equip");
                }
                else if ((mData as ListCollection)[0] is CopyEquipFragmentValue)
                {
                    batchBtn.gameObject.SetActive(false);
                    mListContent.ItemRenderer = AssetManager.LoadAtModule("EquipFragmentSellItemRenderer", "Equip");
                }
            }

            // The count test comes first, and a non-empty filtered list implies mData is
            // non-empty, so the [0] type check can always index it.
            ListCollection itemList = RemoveInHeroEquip(mData as ListCollection);
            if ((itemList.Count > 0) && ((mData as ListCollection)[0] is CopyEquipValue))
            {
                itemList.Sort(new EquipReverserClass());
            }
            mListContent.DataProvider = itemList;
            mListContent.InvalidAnimateNow(1);
        }
    }

    /// <summary>
    /// For equipment lists, returns a new list holding only items with hero_id 0 and quality below
    /// 4, leaving the input as it was. Any other list, including an empty one, is returned
    /// unchanged. Only the first item's type decides which path is taken.
    /// </summary>
    private ListCollection RemoveInHeroEquip(ListCollection list)
    {
        /* 过滤出根本不属于缘者的装备*/
        if (list.Count != 0 && list[0] is CopyEquipValue)
        {
            var items = list.ToArray();
            ListCollection filtered = new ListCollection();
            
            for (var i = 0; i < items.Length; i++)
            {
                var xmlArm = XmlModel.Get<XmlItemArm>((items.GetValue(i) as CopyEquipValue).item_id);
                if ((items.GetValue(i) as CopyEquipValue).hero_id == 0 && xmlArm.quality < 4)
                    filtered.Add(items.GetValue(i));
            }

            return filtered;
        }
        return list;
    }

    /// <summary>
    /// The price total lives only in priceNumLabel's text, which is parsed and rewritten each time:
    /// 100 plus price 20 times num 3 gives 160. A tick whose itid is already picked returns early
    /// and leaves both labels as they were. An untick removes only the first matching entry.
    /// </summary>
    private void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "Click_check":
                SellItemValue itemData = data as SellItemValue;
                this.mBagFlag = itemData.sellType;
                if (itemData.value)
                {
                    for (int j = 0; j < mSellArr.Count; j++)
                    {
                        if ((mSellArr[j] as SellItemValue).itid == itemData.itid)
                        {
                            return;
                        }
                    }
                    mSellArr.Add(itemData);
                    Logger.Log("賣出價錢" + itemData.sellPrice);
                    priceNumLabel.text = (int.Parse(priceNumLabel.text) + itemData.sellPrice * itemData.num).ToString();
                }
                else 
                {
                    for (int j = 0; j < mSellArr.Count; j++)
                    {
                        if ((mSellArr[j] as SellItemValue).itid == itemData.itid)
                        {
                            mSellArr.Remove(mSellArr[j]);
                            priceNumLabel.text = (int.Parse(priceNumLabel.text) - itemData.sellPrice * itemData.num).ToString();
                            break;
                        }
                    }
                }
                break;
            default:
                break;
        }
        // Runs after every event type, so the count label always matches mSellArr.
        itemNumLabel.text = mSellArr.Count.ToString();
    }

    /// <summary>
    /// Hands back mData, from which sold items have already been removed, and then hides the window
    /// rather than destroying it.
    /// </summary>
    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Serialises the picks as itid:num joined by a pipe, with no trailing separator; two picks
    /// give, for example, 11:1|12:3. Nothing is sent when the selection is empty.
    /// </summary>
    private void OnSell()
    {
        AudioManager.PlayButtonSound();
        if (mSellArr.Count == 0)
        {
            Alert.Show("還沒有選擇需要出售的物品");
            return;
        }
        string _itemStr = string.Empty;
        for (var i = 0; i < mSellArr.Count; i++)
        {
            _itemStr += (mSellArr[i] as SellItemValue).itid + ":" + (mSellArr[i] as SellItemValue).num + (i != mSellArr.Count - 1 ? "|" : string.Empty);
        }
        mModel.DoSellItem(mBagFlag, _itemStr);
    }

    /// <summary>
    /// Passes the currently shown filtered list, not the full Data.
    /// </summary>
    private void OnBatch()
    {
        AudioManager.PlayButtonSound();
        StarToSellWin.Show(this.mListContent.DataProvider,null,null,StarToSellOnYes);
    }

    /// <summary>
    /// Rebuilds the selection from scratch, using only items whose priceValue is set. An equipment
    /// price adds the item's own sellPrice to the table's sell_num, while a fragment price uses
    /// sell_num alone.
    /// </summary>
    private void StarToSellOnYes(object data)
    {
        this.mListContent.DataProvider = data as ListCollection;
        this.mSellArr.Clear();
        itemNumLabel.text = "0";
        priceNumLabel.text = "0";
        for (int i = 0; i < mListContent.DataProvider.Count;i++)
        {
            SellItemValue sellItem = new SellItemValue();
            if (mListContent.DataProvider[i] is CopyEquipValue)
            {
                CopyEquipValue vo = mListContent.DataProvider[i] as CopyEquipValue;
                if (vo.priceValue)
                {
                    sellItem.value = vo.priceValue;
                    sellItem.itid = vo.etid;
                    sellItem.num = vo.num;
                    sellItem.sellPrice = XmlModel.Get<XmlItemArm>(vo.item_id).sell_num + vo.sellPrice;
                    sellItem.sellType = XmlModel.Get<XmlItemArm>(vo.item_id).sell_type;
                    mSellArr.Add(sellItem);
                }
            }
            else if(mListContent.DataProvider[i] is CopyEquipFragmentValue)
            {
                CopyEquipFragmentValue vo = mListContent.DataProvider[i] as CopyEquipFragmentValue;
                if (vo.priceValue)
                {
                    sellItem.value = vo.priceValue;
                    sellItem.itid = vo.etid;
                    sellItem.num = vo.num;
                    sellItem.sellPrice = XmlModel.Get<XmlItemFragment>(vo.item_id).sell_num;
                    sellItem.sellType = XmlModel.Get<XmlItemFragment>(vo.item_id).sell_type;
                    mSellArr.Add(sellItem);
                }
            }
            priceNumLabel.text = (int.Parse(priceNumLabel.text) + sellItem.sellPrice * sellItem.num).ToString();
        }
        itemNumLabel.text = mSellArr.Count.ToString();
    }

    /// <summary>
    /// For each picked entry, removes the first mData item with the same etid from both mData and
    /// GlobalModel, then clears the selection and shows the list filtered again. Items in mData are
    /// read as EquipItemValue here.
    /// </summary>
    private void OnSellItemSucc(object data)
    {
        if (mSellArr.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < mSellArr.Count; ++i)
        {
            for (int j = 0; j < (mData as ListCollection).Count; ++j)
            {
                EquipItemValue entity = (mData as ListCollection)[j] as EquipItemValue;
                if ((mSellArr[i] as SellItemValue).itid == entity.etid)
                {
                    var _globalModel = ModelManager.GetModel<GlobalModel>();
                    _globalModel.RemoveEquip(entity.etid);
                    (mData as ListCollection).Remove((mData as ListCollection)[j]);
                    // Stops at the first match, so one picked entry removes at most one item.
                    break;
                }
            }
        }
        mSellArr.Clear();
        itemNumLabel.text = "0";
        priceNumLabel.text = "0";
        mListContent.DataProvider = RemoveInHeroEquip(mData as ListCollection);
    }
}
