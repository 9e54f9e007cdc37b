/*
 * Shows a player's inlaid stones in an inlay view, using a StoneValue list and userLevel that are
 * assigned from outside. Start sets up the layout, the six slot parts, the slot lights, the level
 * toggles and the model observers, then fills the attribute list. CommitData adds up each stone's
 * wash bonuses plus every met suit bonus from the XmlFushiSet table and writes the totals into
 * pooled labels. Choosing a level toggle fills the slots with that suit's stones through
 * ChangeStoneSuit and records mSelectSuit, which later insert requests use. Clicking a filled slot
 * opens StonePopup, and its events come back through OnTypeEvent; the observers added in Start are
 * removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class StoneCheckOthersInsertController : UIScriptBehaviour
{
    // the data
    public List<StoneValue> StoneValue;

    // the data
    public int userLevel;

    private UIGrid mGrid;  // prefab : show

    private UILabel mStoneAttribute;  // prefab : show

    private List<UILabel> mAttributes;  // prefab : show

    private GameObject mAttributeRender;  // prefab : show

    /// <summary>
    /// Slot parts found under Bottom/Stone; ChangeStoneSuit puts a stone in slot minor_type - 1, so
    /// the hierarchy order decides which slot holds which stone type.
    /// </summary>
    private UIStonePart[] mStoneInsertParts; // 6  stone

    /// <summary>
    /// Indexed like mStoneInsertParts: Light1 is index 0 and flashes for a stone whose minor_type
    /// is 1.
    /// </summary>
    private TweenAlpha[] mStoneLight;  // 6 stone

    private UIToggle[] mLevelToggles;   //  4 level

    /// <summary>
    /// Only one list popup is tracked at a time; CloseListPopup destroys it and clears this field.
    /// </summary>
    private UIStoneListPopup mListPopup;
    // the openLevel
    private static int[] OPEN_LV = new int[] { 45, 50, 55, 60 };
    // mSelectSuit
    private int mSelectSuit; // 选中的套装ID
    // mModel:StoneModel
    private StoneModel mModel;

    private GlobalModel mGlobalModel;
    protected override void Start()
    {
        mAttributes = new List<UILabel>();
        GameObject top = UnityHelper.GetObject(transform, "Top");
        GameObject bottom = UnityHelper.GetObject(transform, "Bottom");
        mGrid = UnityHelper.Get<UIGrid>(top, "ScrollView/Grid");

        // Screens taller than 910 units move the top panel down by half the excess, so RealHeight
        // 1010 moves it 50 down. Shorter or equal screens get a compact layout instead, with a
        // 280-high background and 50-high grid rows.
        int departY = (int)Config.RealHeight - 910;
        if (departY > 0)
        {
            top.transform.localPosition -= new Vector3(0, departY / 2f, 0);
        }
        else
        {
            UISprite background = UnityHelper.GetSprite(top, "Background");
            UILabel label = UnityHelper.GetLabel(top, "Label");
            GameObject scrollView = UnityHelper.GetObject(top, "ScrollView");
            background.height = 280;
            mGrid.cellHeight = 50;
            label.transform.localPosition = new Vector3(0, -360, 0);
            scrollView.transform.localPosition = new Vector3(0, -155, 0);
        }
        mAttributeRender = AssetManager.LoadAtModule("StoneAttributeRender", "Stone");

        GameObject target = UnityHelper.GetObject(bottom, "Stone");

        mStoneAttribute = UnityHelper.GetLabel(bottom, "Attribute/Label");

        mStoneInsertParts = target.GetComponentsInChildren<UIStonePart>();

        mStoneLight = new TweenAlpha[6];
        for (int i = 1; i <= 6; i++)
        {
            // Light1 to Light6 map to indices 0 to 5 and start hidden until OnInsertSucceed
            // flashes one.
            mStoneLight[i - 1] = UnityHelper.Get<TweenAlpha>(bottom, "Stone/Light" + i);
            mStoneLight[i - 1].gameObject.SetActive(false); // 默认
        }
        // stone level menu
        GameObject menu = UnityHelper.GetObject(bottom, "Menu");
        mLevelToggles = menu.GetComponentsInChildren<UIToggle>();
        for (int i = 0; i < mLevelToggles.Length; i++)
        {
            // Every toggle shares OnToggleChange, which reads UIToggle.current to find out which
            // toggle fired.
            EventDelegate.Add(mLevelToggles[i].onChange, OnToggleChange);
        }
        for (int i = 0; i < mStoneInsertParts.Length; i++)
        {
            UIEventListener.Get(mStoneInsertParts[i].gameObject).onClick = OnClickInsertStone;
        }


        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UserLevelup", OnUserLevelup);

        mModel = ModelManager.GetModel<StoneModel>();
        mModel.AddObserver("InsertSucceed", OnInsertSucceed);
        mModel.AddObserver("IdentifySucceed", OnIdentifySucceed);

        // Sets the lock state of the level toggles from userLevel now, without waiting for a
        // UserLevelup notification.
        OnUserLevelup(null);

        // 开始显示数据
        CommitData();

        base.Start();
    }


    protected override void CommitData()
    {
        Dictionary<int, float> attrs = CalculateAttribute();

        // i counts the labels actually filled. A key with no XmlNumericBaseCell is skipped without
        // advancing i, so the next key reuses its label.
        int i = 0;
        foreach (KeyValuePair<int, float> kvp in attrs)
        {
            // Labels are pooled: new ones are added only when there are more attributes than
            // before, and none are ever removed.
            if (i >= mAttributes.Count)
            {
                GameObject attr = NGUITools.AddChild(mGrid.gameObject, mAttributeRender);
                mAttributes.Add(attr.GetComponent<UILabel>());
            }
            XmlNumericBaseCell typeCell = XmlModel.Get<XmlNumericBaseCell>(kvp.Key);

            if (typeCell == null) continue;

            // num_type 2 shows a percent rounded to one decimal, so 12.34 becomes 12.3%. Other
            // types are rounded to a whole number, so 7.6 becomes 8. display_st is used as the
            // name when it is not empty.
            string num = typeCell.num_type == 2 ? Math.Round(kvp.Value, 1).ToString() + "%" : kvp.Value.ToString("0");
            string name = typeCell.display_st == string.Empty ? typeCell.display : typeCell.display_st;
            mAttributes[i].text = name + ":[ffff00] +" + num;
            mAttributes[i].gameObject.SetActive(true);
            i++;
        }
        mGrid.repositionNow = true;

        // Hides labels left over from an earlier, longer attribute list.
        for (; i < mAttributes.Count; i++)
        {
            mAttributes[i].gameObject.SetActive(false);
        }


    }

    protected void OnDestroy()
    {
        // Removes the observers added in Start; both models are still null if Start never ran, and
        // then nothing is removed.
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UserLevelup", OnUserLevelup);
            mGlobalModel = null;
        }

        if (mModel != null)
        {
            mModel.RemoveObserver("InsertSucceed", OnInsertSucceed);
            mModel.RemoveObserver("IdentifySucceed", OnIdentifySucceed);
            mModel = null;
        }
    }

    /// <summary>
    /// Fills the slots with one suit's stones and lists the suit's tier descriptions, with met
    /// tiers shown in green. suit holds 'count,type,value' entries separated by '|', matched by
    /// position to the '|'-separated suit_desc. Entries with fewer than three parts or no
    /// description are skipped. Nothing changes if the suit has no XmlFushiSet record.
    /// </summary>
    protected virtual void ChangeStoneSuit(int suit)
    {
        XmlFushiSet suitDesc = XmlModel.Get<XmlFushiSet>(suit);

        if (suitDesc != null)
        {
            // 套装满足的条件
            List<StoneValue> stones = GetStoneBySuit(suit);

            string[] conditions = suitDesc.suit.Split('|');
            string[] descs = suitDesc.suit_desc.Split('|');

            int opened = 0;
            string suitDes = string.Empty;
            for (int i = 0; i < conditions.Length; i++)
            {
                string[] item = conditions[i].Split(',');
                if (item.Length < 3 || i >= descs.Length)
                {
                    continue;
                }
                if (suitDes != string.Empty)
                {
                    suitDes += "\n";
                }
                // opened ends as the count of the last met tier in list order. For example, tiers
                // 2|4|6 with 4 stones give opened = 4, so the first four stones below get the 'a'
                // icon variant.
                int count = int.Parse(item[0]);
                if (count <= stones.Count)
                {
                    opened = count;
                    suitDes += "[00ff00]" + descs[i] + "[-]";
                }
                else
                {
                    suitDes += descs[i];
                }
            }
            mStoneAttribute.text = suitDes;

            // Every slot is emptied first: its icon becomes nearly transparent and its value null,
            // so OnClickInsertStone ignores it.
            for (int i = 0; i < mStoneInsertParts.Length; i++)
            {
                mStoneInsertParts[i].icon.alpha = 0.005f;
                mStoneInsertParts[i].value = null;
            }

            for (int i = 0; i < stones.Count; i++)
            {
                XmlFushi stone = XmlModel.Get<XmlFushi>(stones[i].item_id);
                if (stone == null) continue;
                // minor_type starts at 1; stones whose type falls outside the slot range are not
                // shown, and a later stone of the same type overwrites an earlier one.
                int type = stone.minor_type - 1;
                if (type >= 0 && type < mStoneInsertParts.Length)
                {
                    mStoneInsertParts[type].icon.alpha = 1f;
                    string icon = i < opened ? stone.head_icon + "a" : stone.head_icon;
                    mStoneInsertParts[type].icon.spriteName = icon;
                    mStoneInsertParts[type].value = stones[i];
                }
            }
        }
    }

    private void ShowListPopup(ListCollection data)
    {
        // Creates a new list popup on each call and sends its events to OnTypeEvent in insert
        // mode.
        GameObject obj = AssetManager.LoadAtModule("StoneListPopup", "Stone");
        GameObject go = NGUITools.AddChild(gameObject, obj);
        mListPopup = go.GetComponent<UIStoneListPopup>();
        mListPopup.onTrigger = OnTypeEvent;
        mListPopup.type = UIStoneListPopup.Type.Insert;
        mListPopup.Data = data;
    }

    private void CloseListPopup()
    {
        if (mListPopup != null)
        {
            Destroy(mListPopup.gameObject);
            mListPopup = null;
        }
    }

    private void OnUserLevelup(object data)
    {

        int i = 0;
        // The toggles are Level21, Level31, Level41 and Level51. i advances only when a Disable
        // child exists, so OPEN_LV entries are used in order by the toggles that have one;
        // Level21, for example, unlocks at level 45. A locked toggle shows its Disable object and
        // has its collider turned off.
        for (int n = 21; n <= 51; n += 10)
        {
            string path = "Bottom/Menu/Level" + n;
            BoxCollider collider = UnityHelper.Get<BoxCollider>(transform, path);
            GameObject disable = UnityHelper.GetObject(collider, "Disable");
            if (disable != null)
            {
                bool flag = userLevel >= OPEN_LV[i];
                disable.SetActive(!flag);
                collider.enabled = flag;
                i++;
            }
        }
    }

    private void OnInsertSucceed(object data)
    {
        StoneValue value = data as StoneValue;
        if (value != null)
        {
            XmlFushi stone = XmlModel.Get<XmlFushi>(value.item_id);
            // Flashes the light of the stone's slot for two seconds; the tween is reset first, so
            // repeated inserts replay it.
            if (stone.minor_type - 1 < mStoneLight.Length)
            {
                TweenAlpha tween = mStoneLight[stone.minor_type - 1];
                tween.ResetToBeginning();
                tween.gameObject.SetActive(true);
                UIDelayCall.Begin(tween.gameObject, 2f, delegate
                {
                    tween.gameObject.SetActive(false);
                });
            }
            // The slots are redrawn only when the inserted stone belongs to the suit currently
            // shown.
            if (stone.suit == mSelectSuit)
            {
                ChangeStoneSuit(mSelectSuit);
            }
        }
        CloseListPopup();


        InvalidNow();
    }

    private void OnIdentifySucceed(object data)
    {
        StoneValue value = data as StoneValue;
        // Only identified stones that belong to a suit (suit not 0) trigger InvalidNow.
        if (value != null && value.suit != 0)
        {
            // 鑑定符石成功，处理界面
            InvalidNow();
        }
    }

    private void OnToggleChange()
    {
        UIToggle toggle = UIToggle.current;
        if (toggle.value)
        {
            // The suit id is the toggle's name without 'Level', so Level31 gives 31.
            int suit = int.Parse(toggle.name.Replace("Level", string.Empty));

            if (mSelectSuit == suit)
            {
                return;
            }

            // A tier above 21 opens only when the tier below it (suit - 10) holds six stones.
            // Otherwise an alert is shown and the previous toggle is switched back on.
            if (suit > 21)
            {
                // The index is taken from the tier that was selected before this change, so that
                // toggle can be switched back on. For example, from 21 the index is 0.
                int index = (mSelectSuit / 10) - 2;
                List<StoneValue> stones = GetStoneBySuit(suit - 10);
                if (stones.Count < 6 && index < mLevelToggles.Length)
                {
                    LabelAlert.Show("該玩家還沒鑲嵌滿上一重符石", null);

                    mLevelToggles[index].value = true;

                    return;
                }
            }
            // mSelectSuit is set after the slots are filled, and later insert requests are sent
            // for this suit.
            ChangeStoneSuit(suit);
            mSelectSuit = suit;
        }
    }

    private void OnClickInsertStone(GameObject go)
    {
        UIStonePart stonePart = go.GetComponent<UIStonePart>();
        if (stonePart == null)
        {
            return;
        }
        else if (stonePart.value != null)
        {
            StonePopup.Show(stonePart.value, true, OnTypeEvent);
        }
    }

    /// <summary>
    /// Handles events from StonePopup and the list popup by name. 'ShowListPopup' lists the stones
    /// matching the clicked stone's minor_type and suit. 'ShowIdentifyStone' refuses a stone whose
    /// is_can is 0; otherwise it stores the stone in the model and switches on the parent's
    /// Menu/TabIdentify tab.
    /// </summary>
    private void OnTypeEvent(string type, object data)
    {
        if (type == "DoInsertStone")
        {
            OnInsertStone(data);
        }
        else if (type == "ShowListPopup")
        {
            StoneValue value = data as StoneValue;
            XmlFushi stone = XmlModel.Get<XmlFushi>(value.item_id);
            ShowListPopup(mModel.GetStoneByTypeSuit(stone.minor_type, stone.suit));
        }
        else if (type == "ShowIdentifyStone")
        {

            StoneValue value = data as StoneValue;
            if (value.is_can == 0)
            {
                LabelAlert.Show("符石已達到鑑定的最大等級!", null);
                return;
            }
            mModel.SelectStone = value as StoneValue;

            UIToggle tab = UnityHelper.Get<UIToggle>(transform.parent, "Menu/TabIdentify");
            tab.value = true;

        }
        else if (type == "ClosePopup")
        {
            CloseListPopup();
        }
    }

    private void OnInsertStone(object data)
    {
        // Sends mSelectSuit with the stone's etid, so the stone goes into the suit currently
        // shown.
        StoneValue value = data as StoneValue;
        // target "DoInsertStone",
        // prarameter one: mSelectSuit 
        // prarameter two ...
        mModel.DoInsertStone(mSelectSuit, value.etid);
    }

    /// <summary>
    /// Filters the assigned StoneValue list by suit id and keeps list order; returns an empty list
    /// when no stone matches.
    /// </summary>
    private List<StoneValue> GetStoneBySuit(int suit)
    {
        List<StoneValue> stones = new List<StoneValue>();
        for (int i = 0; i < StoneValue.Count; i++)
        {
            if (StoneValue[i].suit == suit)
            {
                stones.Add(StoneValue[i]);
            }
        }
        return stones;
    }

    /// <summary>
    /// Adds value to the running total for type, and creates the entry the first time the type
    /// appears.
    /// </summary>
    private static void AddAttribute(Dictionary<int, float> result, int type, float value)
    {
        if (result.ContainsKey(type))
        {
            result[type] += value;
        }
        else
        {
            result.Add(type, value);
        }
    }

    /// <summary>
    /// Two passes fill one dictionary keyed by attribute type. The first adds each stone's wash_add
    /// entries as value divided by cu, so value 150 with cu 10 adds 15. The second goes through
    /// every XmlFushiSet record, keyed by suit id, and adds the type and value of each tier whose
    /// count the stones of that suit reach. Tiers add up: with entries 2,1,10|4,1,20 and four
    /// stones, type 1 gains 30.
    /// </summary>
    private Dictionary<int, float> CalculateAttribute()
    {
        Dictionary<int, float> result = new Dictionary<int, float>();

        XmlModel record = ModelManager.GetModel<XmlModel>();

        List<StoneValue> stones = StoneValue;
        for (int i = 0; i < stones.Count; i++)
        {
            TacticsAttributeValue[] attrs = stones[i].wash_add;
            for (int j = 0; j < attrs.Length; j++)
            {
                float value = attrs[j].value / attrs[j].cu;
                AddAttribute(result, attrs[j].type, value);
            }
        }

        Dictionary<string, object> all = record.GetXml(typeof(XmlFushiSet).Name);
        foreach (KeyValuePair<string, object> kvp in all)
        {
            XmlFushiSet tempData = kvp.Value as XmlFushiSet;
            List<StoneValue> stonesTemp = GetStoneBySuit(int.Parse(kvp.Key));
            string[] conditions = tempData.suit.Split('|');
            for (int j = 0; j < conditions.Length; j++)
            {
                string[] item = conditions[j].Split(',');
                if (item.Length < 3)
                {
                    continue;
                }
                int count = int.Parse(item[0]);
                if (count <= stonesTemp.Count)
                {
                    int type = int.Parse(item[1]);
                    int value = int.Parse(item[2]);
                    AddAttribute(result, type, value);
                }
            }
        }
        return result;
    }

}
