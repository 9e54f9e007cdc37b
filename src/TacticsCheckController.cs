/*
 * Shows every tactic from TacticsModel in a looping carousel of three recycled body renders, with
 * a detail panel for the tactic currently shown. Start builds the view and then wires events.
 * Centering a render, or a MOVE_TO_BODY notification, sets Data. CommitData then reads mData to
 * fill in the name, the fragment count, the compose or activate button and a list of attribute
 * changes. Compose and activate requests go to the model, and its success notifications refresh
 * the panel through InvalidNow while this object is active. OnDestroy removes the three observers
 * that InitEvent adds.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsCheckController : UIScriptBehaviour
{
    /// <summary>
    /// Shown only when the displayed tactic has is_on equal to 1.
    /// </summary>
    private GameObject mActiveIcon;
    private GameObject mComposeButton;
    private GameObject mActiveButton;

    private UILabel mFragmentNumber;
    private UILabel mName;
    private UILabel mTipsLabel;

    private UIScrollView mScrollView;
    private UIWrapContent mWrapContent;
    private UITacticsCatalog mCatalog;
    private AttributeComparer mComparer;

    /// <summary>
    /// Set in OnCenterBody. OnComposeSucceed compares its Data with the composed tactic to decide
    /// whether to play the render's animation.
    /// </summary>
    private UITacticsBodyRender mSelectRender;

    /// <summary>
    /// Fetched once in InitEvent. Indexes into this list map wrap items to tactics and set scroll
    /// offsets in OnMoveToBody.
    /// </summary>
    private List<TacticsValue> mTactics;

    private TacticsModel mModel;
    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        // InitView must run first, because InitEvent reads mWrapContent, mComposeButton and
        // mActiveButton, which InitView fills in.
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mActiveIcon = UnityHelper.GetObject(transform, "Top/ActiveIcon");
        mComposeButton = UnityHelper.GetObject(transform, "Top/Compose");
        mActiveButton = UnityHelper.GetObject(transform, "Top/Active");

        mTipsLabel = UnityHelper.GetLabel(transform, "Bottom/Tips");
        mFragmentNumber = UnityHelper.GetLabel(transform, "Top/FragmentNumber");
        mName = UnityHelper.GetLabel(transform, "Bottom/Name/Label");

        mScrollView = UnityHelper.Get<UIScrollView>(transform, "Center/ScrollView");
        mWrapContent = UnityHelper.Get<UIWrapContent>(mScrollView, "Content");

        mComparer = new AttributeComparer();

        // Only three render instances exist. UIWrapContent recycles them while scrolling, and
        // OnInitBody maps each one's realIndex onto mTactics.
        for (int i = 0; i < 3; i++)
        {
            GameObject go = AssetManager.LoadAtModule("TacticsBodyRender", "Tactics");
            GameObject instance = GameObject.Instantiate(go) as GameObject;
            instance.transform.parent = mWrapContent.transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;

            UITacticsBodyRender render = instance.GetComponent<UITacticsBodyRender>();
            render.eventHandler = OnClickBody;
        }
    }

    private void InitEvent()
    {
        // The wrap content calls OnInitBody whenever a recycled child needs data for a new
        // position.
        mWrapContent.onInitializeItem = OnInitBody;
        UICenterOnChild center = mWrapContent.GetComponent<UICenterOnChild>();
        // UICenterOnChild reports the child that snaps to the center, and that child becomes the
        // displayed tactic.
        center.onCenter = OnCenterBody;

        UIButton btnDescription = UnityHelper.GetButton(transform, "Top/BtnDescription");
        UIButton btnCatalog = UnityHelper.GetButton(transform, "Top/BtnCatalog/Button");

        UIButton composeButton = mComposeButton.GetComponent<UIButton>();
        UIButton activeButton = mActiveButton.GetComponent<UIButton>();

        EventDelegate.Add(btnDescription.onClick, OnClickDescription);
        EventDelegate.Add(btnCatalog.onClick, OnClickCatalog);

        EventDelegate.Add(composeButton.onClick, OnClickCompose);
        EventDelegate.Add(activeButton.onClick, OnClickActive);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel<TacticsModel>();
        mTactics = mModel.GetAllTactics();

        // These three observers are removed again in OnDestroy.
        mModel.AddObserver(TacticsEventType.MOVE_TO_BODY, OnMoveToBody);
        mModel.AddObserver(TacticsEventType.COMPOSE_SUCCEED, OnComposeSucceed);
        mModel.AddObserver(TacticsEventType.ACTIVE_SUCCEED, OnActiveSucceed);
    }

    protected override void CommitData()
    {
        // If mData is null or not a TacticsValue, the panel is left unchanged.
        TacticsValue value = mData as TacticsValue;
        if (value == null)
        {
            return;
        }

        // If the tactic's fid has no formation config entry, the panel is left as it was.
        XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
        if (xml == null)
        {
            return;
        }

        mName.text = xml.name;
        mName.color = ColorConfig.GetColor(xml.quality);

        // Records the displayed tactic as the model's SelectTactics.
        mModel.SelectTactics = value;

        mActiveIcon.SetActive(value.is_on == 1);

        // A combine value of 0 takes the fragment path, which shows the fragment count and the
        // compose button. Any other value takes the activation path.
        if (value.combine == 0)
        {
            mActiveButton.SetActive(false);
            TacticsFragmentValue fvalue = mGlobalModel.GetTacticsFragmentByID(value.fid);
            mFragmentNumber.gameObject.SetActive(true);
            // A missing fragment record counts as 0. For example, 3 of 5 fragments gives a red
            // "3/5" and a disabled compose button, while 5 of 5 gives a green count and an enabled
            // button.
            int num = (fvalue == null) ? 0 : fvalue.num;
            string color = (num >= xml.fragment_nums) ? "[00ff00]" : "[ff0000]";
            mFragmentNumber.text = "殘章數量：" + color + num + "/" + xml.fragment_nums;
            mComposeButton.SetActive(true);
            UIButton button = mComposeButton.GetComponent<UIButton>();
            button.isEnabled = (num >= xml.fragment_nums);
            mTipsLabel.text = "啟用：收集滿一套陣法殘章，即可掌握陣法\n[ffff00]出戰:可使所有上陣夥伴獲得陣法增益";
        }
        else
        {
            // The activate button appears only when the tactic is not already on.
            mActiveButton.SetActive(value.is_on == 0);
            mFragmentNumber.gameObject.SetActive(false);
            mComposeButton.SetActive(false);
            mTipsLabel.text = "點選陣法可以檢視具體奧義屬性";

            List<TacticsAttributeValue> attributeList = new List<TacticsAttributeValue>();
            Dictionary<int, float> currentAttribute = TacticsHelper.CalculateAttribute(value);

            // With no active tactic, or when this tactic is the active one, every attribute is
            // listed as is. Change is 1 when nothing is active and 0 when this tactic is itself
            // active.
            if ((mModel.ActiveTactics == value) || (mModel.ActiveTactics == null))
            {
                foreach (KeyValuePair<int, float> pair in currentAttribute)
                {
                    TacticsAttributeValue cell = new TacticsAttributeValue();
                    cell.type = pair.Key;
                    cell.value = pair.Value;
                    cell.change = (mModel.ActiveTactics != null) ? 0 : 1;
                    attributeList.Add(cell);
                }
            }
            else
            {
                // Otherwise each attribute is compared with the active tactic. Both values are
                // truncated before subtracting, so 12.7 against 10.2 gives 12 - 10 = 2. Attributes
                // found only here get change 1.
                Dictionary<int, float> activeAttribute = TacticsHelper.CalculateAttribute(mModel.ActiveTactics);
                foreach (KeyValuePair<int, float> pair in currentAttribute)
                {
                    int change = 1;
                    if (activeAttribute.ContainsKey(pair.Key))
                    {
                        int a = (int)pair.Value;
                        int b = (int)activeAttribute[pair.Key];
                        change = a - b;
                    }
                    TacticsAttributeValue cell = new TacticsAttributeValue();
                    cell.type = pair.Key;
                    cell.value = pair.Value;
                    cell.change = change;
                    attributeList.Add(cell);
                }
                foreach (KeyValuePair<int, float> pair in activeAttribute)
                {
                    // Attributes that only the active tactic has are added with value 0 and change
                    // -1.
                    if (!currentAttribute.ContainsKey(pair.Key))
                    {
                        TacticsAttributeValue cell = new TacticsAttributeValue();
                        cell.type = pair.Key;
                        cell.value = 0;
                        cell.change = -1;
                        attributeList.Add(cell);
                    }
                }
            }

            // Orders the entries by ascending attribute type, using AttributeComparer.
            attributeList.Sort(mComparer);
        }
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(TacticsEventType.MOVE_TO_BODY, OnMoveToBody);
            mModel.RemoveObserver(TacticsEventType.COMPOSE_SUCCEED, OnComposeSucceed);
            mModel.RemoveObserver(TacticsEventType.ACTIVE_SUCCEED, OnActiveSucceed);
            // Clearing the reference makes any later OnDestroy call skip observer removal.
            mModel = null;
        }
    }

    private void OnMoveToBody(object data)
    {
        TacticsValue value = data as TacticsValue;
        // A tactic that is not in mTactics gives -1 and is ignored.
        int  index = mTactics.IndexOf(value);
        if (index != -1)
        {
            Vector3 to = mScrollView.transform.localPosition;
            // The offset is one item width per index. For example, itemSize 200 and index 3 give x
            // = -600. Data is set right away, while SpringPanel animates the scroll with strength
            // 20.
            to.x = -mWrapContent.itemSize * index;
            Data = data;

            SpringPanel.Begin(mScrollView.gameObject, to, 20);
        }
    }

    private void OnInitBody(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex goes negative when scrolling left, and C# % keeps the sign. So with 5 tactics,
        // -1 % 5 = -1, and adding 5 gives 4. mTactics must hold at least one entry here.
        int index = realIndex % mTactics.Count;
        if (index < 0)
        {
            index += mTactics.Count;
        }

        UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
        render.Data = mTactics[index];
    }

    private void OnCenterBody(GameObject go)
    {
        UITacticsBodyRender render = go.GetComponent<UITacticsBodyRender>();
        // The centered render's tactic becomes this panel's Data, which drives CommitData.
        mSelectRender = render;
        Data = render.Data;
    }

    private void OnClickBody(string type, object data)
    {
        TacticsPopup.Show(data as TacticsValue);
    }

    private void OnClickDescription()
    {
        // A new description panel is created on every click. It gets the full tactic list and
        // reuses OnClickBody for clicks on its items.
        GameObject go = AssetManager.LoadAtModule("TacticsDescription", "Tactics");
        GameObject instance = GameObject.Instantiate(go) as GameObject;
        instance.transform.parent = transform;
        instance.transform.localScale = Vector3.one;
        UITacticsDescription controller = instance.GetComponent<UITacticsDescription>();
        controller.eventHandler = OnClickBody;
        controller.Data = new ListCollection(mTactics);
    }

    private void OnClickCatalog()
    {
        // The catalog is created once, hidden, under Top/BtnCatalog. Every click refreshes its
        // data and toggles its visibility.
        if (mCatalog == null)
        {
            GameObject go = AssetManager.LoadAtModule("TacticsCatalog", "Tactics");
            GameObject instance = GameObject.Instantiate(go) as GameObject;
            instance.transform.parent = transform.Find("Top/BtnCatalog");
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;
            instance.SetActive(false);
            mCatalog = instance.GetComponent<UITacticsCatalog>();
        }
        mCatalog.Data = new ListCollection(mTactics);
        mCatalog.Toggle();
    }

    private void OnClickCompose()
    {
        TacticsValue value = mData as TacticsValue;
        // Compose uses the fragment's item_id. With no fragment record for the tactic, no request
        // is sent.
        TacticsFragmentValue fvalue = mGlobalModel.GetTacticsFragmentByID(value.fid);
        if (fvalue != null)
        {
            mModel.DoCompose(fvalue.item_id);
        }
    }

    private void OnClickActive()
    {
        TacticsValue value = mData as TacticsValue;
        if (value != null)
        {
            // Activation is requested by tid, not by fid.
            mModel.DoActive(value.tid);
        }
    }

    private void OnComposeSucceed(object data)
    {
        TacticsValue value = data as TacticsValue;
        // The animation plays only if the centered render shows the composed tactic. The panel is
        // refreshed only while this object is active.
        if (mSelectRender.Data == value)
        {
            mSelectRender.Animate();
        }
        if (gameObject.activeSelf)
        {
            InvalidNow();
        }
    }

    private void OnActiveSucceed(object data)
    {
        if (gameObject.activeSelf)
        {
            InvalidNow();
        }
    }

    public class AttributeComparer : IComparer<TacticsAttributeValue>
    {
        /// <summary>
        /// Sorts by type alone, so value and change play no part in the order.
        /// </summary>
        public int Compare(TacticsAttributeValue valueA, TacticsAttributeValue valueB)
        {
            return valueA.type.CompareTo(valueB.type);
        }
    }
}
