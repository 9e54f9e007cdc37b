/*
 * Shows a quality filter for a batch list, created on first use. It has one button per distinct
 * quality among the items, plus buttons for qualities 1 to 3 when they are missing, sorted by
 * quality. Ticking a quality sets the selection flag on every matching item in the list passed to
 * Show, and the all button flips every flag at once. Confirm passes that same list, with its flags
 * changed in place, to YesHandler and destroys the window. The static Show sets Data and the
 * handler, and the buttons are built on the next Update, after Start has found the child widgets.
 */
using UnityEngine;
using System.Collections;

public class StarToSellWin : MonoBehaviour 
{
    private UISprite mBackground;
    private UIButton mAllButton;
    private UIButton mYesButton;
    private UILabel mTitle;
    private UIListContent mListContent;
    private bool mInvalidData = false;
    private object mData;
    private string mTitleStr;
    private ListCollection mList;
    private EventHandler mYesHandler;
    /// <summary>
    /// Shared toggle for OnALL; it starts false, so the first press selects everything.
    /// </summary>
    protected bool allSelect = false;

    public EventHandler YesHandler
    {
        set { mYesHandler = value; }
    }

    /// <summary>
    /// Ascending quality by subtraction: qualities 3 and 1 give 2, so quality 1 sorts first.
    /// </summary>
    public class myReverserClass : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            return (x as StarBtnValue).quality - (y as StarBtnValue).quality; ;
        }
    }

    // Use this for initialization
    void Start()
    {
        mBackground = UnityHelper.GetSprite(transform, "Background");
        mAllButton = UnityHelper.GetButton(transform, "AllBtn");
        mYesButton = UnityHelper.GetButton(transform, "YesBtn");
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mListContent = gameObject.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("StarBtnItemRenderer","Equip");
        mListContent.eventHandler = OnTriggerEvent;

        // Layout reads the BoxCollider that Show adds right after instantiating, which is already
        // in place when Start runs.
        Layout();
        mList = new ListCollection();
        // An empty list until the first CommitData replaces it.
        mListContent.DataProvider = mList;
        EventDelegate.Add(this.mAllButton.onClick, OnALL);
        EventDelegate.Add(this.mYesButton.onClick, OnYes);       
    }

    /// <summary>
    /// Single shared instance. Unity's overloaded null test treats it as null once the window is
    /// destroyed, so the next Show instantiates a fresh one.
    /// </summary>
    private static StarToSellWin mInstance = null;
    public static void Show(object value = null,string title = null,Transform parent = null, EventHandler yesHandler = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("StarToSellWin","Equip");
            GameObject o = (GameObject)Instantiate(go);
            o.transform.parent = UIRoot.list[0].transform;
            o.transform.localScale = Vector3.one;
            o.transform.localPosition = Vector3.zero;
            mInstance = o.GetComponent<StarToSellWin>();
            // A 640 by 1280 collider, added here so that Layout can find it in Start.
            BoxCollider mColloder = o.AddComponent<BoxCollider>();
            mColloder.size = new Vector3(640, 1280, 0);
        }
        mInstance.Data = value;
        if (title != null)
        {
            mInstance.Title = title;
        } 
       // Set on every call, so a call without a handler clears the previous one.
       mInstance.YesHandler = yesHandler;
    }

	// Update is called once per frame
	void Update () 
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
	}

    /// <summary>
    /// For a quality button, copies its select state onto each item of that quality. The quality
    /// comes from the XML table for the item's kind, and items of any other kind are skipped.
    /// </summary>
    private void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "Select_star":
                ListCollection _list = mData as ListCollection;
                StarBtnValue _itemData = data as StarBtnValue;
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i] is CopyEquipValue)
                    {
                        CopyEquipValue vo = _list[i] as CopyEquipValue;
                        if (XmlModel.Get<XmlItemArm>(vo.item_id).quality == _itemData.quality)
                        {
                            vo.priceValue = _itemData.select;
                        }
                    }
                    else if (_list[i] is CopyEquipFragmentValue)
                    {
                        CopyEquipFragmentValue vo = _list[i] as CopyEquipFragmentValue;
                        if (XmlModel.Get<XmlItemFragment>(vo.item_id).quality == _itemData.quality)
                        {
                            vo.priceValue = _itemData.select;
                        }
                    }
                    else if (_list[i] is HeroSaleValue)
                    {
                        HeroSaleValue vo = _list[i] as HeroSaleValue;
                        if (XmlModel.Get<XmlHero>(vo.hero.hero_id).quality == _itemData.quality)
                        {
                            vo.selectFalg = _itemData.select;
                        }
                    }
                    else if (_list[i] is GenuineValue)
                    {
                        GenuineValue vo = _list[i] as GenuineValue;
                        if (XmlModel.Get<XmlZhenqi>(vo.item_id).quality == _itemData.quality)
                        {
                            vo.check = _itemData.select;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds mList, using _list to track which qualities already have a button so that each
    /// quality gets exactly one. Equipment and fragment flags are reset to false here, while hero
    /// and zhenqi flags keep their values.
    /// </summary>
    private void CommitData()
    {
        if (mData != null)
        {
            ArrayList _list = new ArrayList();
            mList = new ListCollection();
            ListCollection _datalist = mData as ListCollection;
            int _num = 0;
            for (var i = 0; i < _datalist.Count; i++)
            {
                if (_datalist[i] is CopyEquipValue)
                {
                    CopyEquipValue vo = _datalist[i] as CopyEquipValue;
                    vo.priceValue = false;
                    if (_list.IndexOf(XmlModel.Get<XmlItemArm>(vo.item_id).quality) == -1)
                    {
                        _list.Add(XmlModel.Get<XmlItemArm>(vo.item_id).quality);
                        StarBtnValue equipbtn = new StarBtnValue();
                        equipbtn.quality = XmlModel.Get<XmlItemArm>(vo.item_id).quality;
                        mList.Add(equipbtn);
                    }
                }
                else if (_datalist[i] is CopyEquipFragmentValue)
                {
                    CopyEquipFragmentValue vo = _datalist[i] as CopyEquipFragmentValue;
                    vo.priceValue = false;
                    if (_list.IndexOf(XmlModel.Get<XmlItemFragment>(vo.item_id).quality) == -1)
                    {
                        _list.Add(XmlModel.Get<XmlItemFragment>(vo.item_id).quality);
                        StarBtnValue equipbtn = new StarBtnValue();
                        equipbtn.quality = XmlModel.Get<XmlItemFragment>(vo.item_id).quality;
                        mList.Add(equipbtn);
                    }
                }
                else if (_datalist[i] is HeroSaleValue)
                {
                    HeroSaleValue vo = _datalist[i] as HeroSaleValue;
                    XmlHero hero = XmlModel.Get<XmlHero>(vo.hero.hero_id);
                    if (_list.IndexOf(hero.quality) == -1)
                    {
                        _list.Add(hero.quality);
                        StarBtnValue equipbtn = new StarBtnValue();
                        equipbtn.quality = hero.quality;
                        mList.Add(equipbtn);
                    }
                }
                else if (_datalist[i] is GenuineValue)
                {
                    // Marks the list as holding GenuineValue items, which changes the layout
                    // below.
                    _num = 12;
                    GenuineValue vo = _datalist[i] as GenuineValue;
                    XmlZhenqi hero = XmlModel.Get<XmlZhenqi>(vo.item_id);
                    if (_list.IndexOf(hero.quality) == -1)
                    {
                        _list.Add(hero.quality);
                        StarBtnValue equipbtn = new StarBtnValue();
                        equipbtn.quality = hero.quality;
                        mList.Add(equipbtn);
                    }
                }
            }

            // Adds buttons for qualities 1 to 3 when no item had them.
            for (int i = 1; i <= 3; i++)
            {
                if (_list.IndexOf(i) == -1)
                {
                    StarBtnValue equipbtn = new StarBtnValue();
                    equipbtn.quality = i;
                    mList.Add(equipbtn);
                }
            }

            // With GenuineValue items, the all button is hidden, confirm is centred at x 0 and the
            // buttons for qualities 1 and 7 are dropped. The i-- keeps the loop from skipping the
            // button that shifts into the removed slot.
            if (_num == 12)
            {
                mAllButton.gameObject.SetActive(false);
                mYesButton.transform.localPosition = new Vector3(0, mYesButton.transform.localPosition.y);

                for (int i = 0;i<mList.Count;i++)
                {
                    StarBtnValue btn = (StarBtnValue)mList[i];
                    if (btn.quality == 7 || btn.quality == 1)
                    {
                        mList.Remove(mList[i]);
                        i--;
                    }
                }
            }
            mList.Sort(new myReverserClass());
            mListContent.DataProvider = mList;
            if (mTitleStr != null)
            {
                mTitle.text = mTitleStr;
            }
            
        }    
    }

    /// <summary>
    /// Moves the window up by half the background height and shifts the collider centre down by the
    /// same amount. With the unit scale set in Show, the collider stays where it was in world
    /// space.
    /// </summary>
    private void Layout()
    {
        BoxCollider mColloder = gameObject.GetComponent<BoxCollider>();
        this.transform.localPosition += new Vector3(0, mBackground.height / 2f,0);
        mColloder.center -= new Vector3(0,mBackground.height / 2f,0);
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    public string Title
    {
        set
        {
            mTitleStr = value;
        }
    }

    /// <summary>
    /// Destroys the window without calling YesHandler.
    /// </summary>
    private void OnClose() 
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Flips allSelect and applies it to every quality button and every item flag; equipment items
    /// are matched as EquipItemValue here. Because everything shares one toggle, a press after some
    /// individual ticks sets all flags to the new state.
    /// </summary>
    private void OnALL()
    {
        AudioManager.PlayButtonSound();
        allSelect = allSelect ? false : true;
        for (int i = 0; i<mList.Count;i++)
        {
            (mList[i] as StarBtnValue).select = allSelect;
        }
        mListContent.DataProvider = mList;
        ListCollection _list = mData as ListCollection;
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i] is EquipItemValue)
            {
                EquipItemValue vo = _list[i] as EquipItemValue;
                vo.priceValue = allSelect;
            }
            if (_list[i] is HeroSaleValue)
            {
                HeroSaleValue hero = _list[i] as HeroSaleValue;
                hero.selectFalg = allSelect;
            }
            if (_list[i] is GenuineValue)
            {
                GenuineValue genu = _list[i] as GenuineValue;
                genu.check = allSelect;
            }
        }
    }

    /// <summary>
    /// The handler receives the same list with its flags changed in place. The window is then
    /// destroyed, so the next Show builds a new one.
    /// </summary>
    private void OnYes()
    {
        AudioManager.PlayButtonSound();
        if (mYesHandler!=null)
        {
            mYesHandler(mData);
        }
        Destroy(gameObject);
    }
}
