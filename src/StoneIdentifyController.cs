/*
 * Drives the identify and smelt panel: one slot for identifying a stone and three slots for
 * smelting stones together. Each slot is filled from a list popup or by auto-put, filtered by a
 * quality chosen in a shared filter popup. Start lays out the top and bottom halves for the screen
 * height, wires every widget, subscribes to the model's identify and smelt success events, and
 * applies CheckDefault. Chosen stones travel from StoneModel lists through ShowListPopup and
 * OnTypeEvent into SetIdentifyItem or SetSmeltItem, which render attributes and prices. The
 * identify and smelt buttons send requests to the model, whose success events then refresh the
 * slots. Both qualities are stored on the model rather than here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoneIdentifyController : UIScriptBehaviour
{
    #region 鉴定符石
    private UIStoneIconRender mIdentifyItem;
    private UILabel mStoneAttribute;
    private UILabel mPerfectPrice;
    private UILabel mHighestPrice;
    private UILabel mQuality1;
    private UILabel mBookNumber;
    private UIToggle mPerfect;
    private UIToggle mHighest;
    private GameObject mAttribute;
    private GameObject mIdentifyTips1;
    private GameObject mIdentifyTips2;
    #endregion

    #region 熔炼符石
    private UIStoneFilterPopup mFilterPopup;
    private UIStoneListPopup mListPopup;
    private UIStoneIconRender mSmeltItem1;
    private UIStoneIconRender mSmeltItem2;
    private UIStoneIconRender mSmeltItem3;
    private UILabel mStoneAttribute1;
    private UILabel mStoneAttribute2;
    private UILabel mStoneAttribute3;
    private UILabel mSmeltTips;
    private UILabel mQuality2;
    private List<GameObject> mAnimations;
    #endregion
    
    private int mItemType; // 放入类型(0=鉴定符石，1=熔鍊符石1，2=熔鍊符石2，3=熔鍊符石3)
    private int mQualityType; // 品级类型(1=鉴定品级，2=熔炼品级)
    /// <summary>
    /// Position in the auto-put list for the identify slot. Each auto-put click advances it, and it
    /// is reset to 0 whenever a stone is placed from the popup or the slot is emptied.
    /// </summary>
    private int mAutoIndex;
    /// <summary>
    /// True while the smelt effects play, so a second smelt click cannot send a duplicate request.
    /// </summary>
    private bool mIsSmelting;

    private StoneModel mModel;

    protected override void Start()
    {
        GameObject top = UnityHelper.GetObject(transform, "Top");
        GameObject bottom = UnityHelper.GetObject(transform, "Bottom");
        // Tall screens keep scale 1 and move both halves further down as height grows. For
        // example, RealHeight 1136 gives top y = -160 - 176*0.3409 ≈ -220 and bottom y = -490 -
        // 176*0.625 = -600.
        if (Config.RealHeight >= 950)
        {
            Vector3 vec = new Vector3();
            vec.y = -160 - (Config.RealHeight - 960) * 0.3409f;
            top.transform.localPosition = vec;
            vec.y = -490 - (Config.RealHeight - 960) * 0.625f;
            bottom.transform.localPosition = vec;
        }
        else
        {
            // Shorter screens use fixed positions and shrink both halves to 80%.
            Vector3 scale = new Vector3(0.8f, 0.8f, 1);
            Vector3 vec = new Vector3();
            vec.y = -157;
            top.transform.localPosition = vec;
            top.transform.localScale = scale;
            vec.y = -450;
            bottom.transform.localPosition = vec;
            bottom.transform.localScale = scale;
        }

        #region 鉴定符石
        GameObject identify = UnityHelper.GetObject(top, "Item");
        mIdentifyItem = UnityHelper.Get<UIStoneIconRender>(identify, "IconRender");
        UIEventListener.Get(identify).onClick = OnClickIdentifyItem;
        mAttribute = UnityHelper.GetObject(top, "Attribute");
        mIdentifyTips1 = UnityHelper.GetObject(top, "Tips");
        mStoneAttribute = UnityHelper.GetLabel(mAttribute, "Label");
        mIdentifyTips2 = UnityHelper.GetObject(mAttribute, "Tips");
        mPerfect = UnityHelper.Get<UIToggle>(top, "Perfect");
        mHighest = UnityHelper.Get<UIToggle>(top, "Highest");
        EventDelegate.Add(mPerfect.onChange, OnChangePerfect);
        EventDelegate.Add(mHighest.onChange, OnChangeHighest);
        mPerfectPrice = UnityHelper.GetLabel(mPerfect, "Price");
        mHighestPrice = UnityHelper.GetLabel(mHighest, "Price");
        mBookNumber = UnityHelper.GetLabel(top, "BookNumber");
        UIButton identifyButton = UnityHelper.GetButton(top, "Identify");
        UIButton autoPut1 = UnityHelper.GetButton(top, "AutoPut");
        UIButton quality1 = UnityHelper.GetButton(top, "Quality");
        mQuality1 = UnityHelper.GetLabel(quality1, "Label");
        EventDelegate.Add(identifyButton.onClick, OnClickIdentify);
        EventDelegate.Add(autoPut1.onClick, OnClickAutoPut1);
        EventDelegate.Add(quality1.onClick, OnClickQuality1);
        #endregion

        #region 熔炼符石
        GameObject smelt1 = UnityHelper.GetObject(bottom, "Item1");
        mSmeltItem1 = UnityHelper.Get<UIStoneIconRender>(smelt1, "IconRender");
        mStoneAttribute1 = UnityHelper.GetLabel(smelt1, "Label");
        UIEventListener.Get(smelt1).onClick = OnClickSmeltItem;
        GameObject smelt2 = UnityHelper.GetObject(bottom, "Item2");
        mSmeltItem2 = UnityHelper.Get<UIStoneIconRender>(smelt2, "IconRender");
        mStoneAttribute2 = UnityHelper.GetLabel(smelt2, "Label");
        UIEventListener.Get(smelt2).onClick = OnClickSmeltItem;
        GameObject smelt3 = UnityHelper.GetObject(bottom, "Item3");
        mSmeltItem3 = UnityHelper.Get<UIStoneIconRender>(smelt3, "IconRender");
        mStoneAttribute3 = UnityHelper.GetLabel(smelt3, "Label");
        UIEventListener.Get(smelt3).onClick = OnClickSmeltItem;
        mSmeltTips = UnityHelper.GetLabel(bottom, "Tips");
        UIButton smelt = UnityHelper.GetButton(bottom, "Smelt");
        UIButton autoPut2 = UnityHelper.GetButton(bottom, "AutoPut");
        UIButton quality2 = UnityHelper.GetButton(bottom, "Quality");
        mQuality2 = UnityHelper.GetLabel(quality2, "Label");
        EventDelegate.Add(smelt.onClick, OnClickSmelt);
        EventDelegate.Add(autoPut2.onClick, OnClickAutoPut2);
        EventDelegate.Add(quality2.onClick, OnClickQuality2);
        #endregion

        // OnDestroy removes these two observers, so the registrations here and the removals there
        // must stay paired.
        mModel = ModelManager.GetModel<StoneModel>();
        mModel.AddObserver(StoneEventType.IDENTIFY_SUCCEED, OnIdentifySucceed);
        mModel.AddObserver(StoneEventType.SMELT_SUCCEED, OnSmeltSucceed);
        // CheckDefault does nothing until mModel is set, so this is the first point where it can
        // take effect.
        CheckDefault();

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            // Removing the observers stops the model from calling back into a destroyed component.
            mModel.RemoveObserver(StoneEventType.IDENTIFY_SUCCEED, OnIdentifySucceed);
            mModel.RemoveObserver(StoneEventType.SMELT_SUCCEED, OnSmeltSucceed);
            mModel = null;
        }
    }

    string GetQualityString(int quality)
    {
        // Qualities 1 to 5 map to their display names; any other value gives an empty label.
        switch (quality)
        {
            case 1: return "一重";
            case 2: return "二重";
            case 3: return "三重";
            case 4: return "四重";
            case 5: return "五重";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Scans a list of type,max pairs separated by '|' and returns the max text for the matching
    /// attribute type. For example, "3,50|7,10%" with type 7 returns "10%". Entries with fewer than
    /// two fields are skipped, a non-numeric type field makes int.Parse throw, and no match gives
    /// an empty string.
    /// </summary>
    string GetMaxString(int type, string maxArgs)
    {
        string[] args = maxArgs.Split('|');
        for (int i = 0; i < args.Length; i++)
        {
            string[] parameters = args[i].Split(',');
            if (parameters.Length < 2) continue;
            int key = int.Parse(parameters[0]);
            if (key == type)
                return parameters[1];
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks a colour by how close value is to max, in quarter steps: a ratio under 0.25 gives
    /// colour 2, under 0.5 colour 3, under 0.75 colour 4, under 1 colour 5, and 1 or more colour 6.
    /// For example, 30 of 50 is 0.6, giving colour 4. An unparsable or zero max falls back to
    /// colour 2 before any division.
    /// </summary>
    string GetColorString(float value, string maxStr)
    {
        float max = 0;
        float.TryParse(maxStr, out max);
        if (max == 0) return ColorConfig.GetColorStr(2);
        float level = value / max;
        if (level < 0.25f) return ColorConfig.GetColorStr(2);
        if (level < 0.50f) return ColorConfig.GetColorStr(3);
        if (level < 0.75f) return ColorConfig.GetColorStr(4);
        if (level < 1.00f) return ColorConfig.GetColorStr(5);
        return ColorConfig.GetColorStr(6);
    }

    void ShowListPopup(ListCollection data, int select)
    {
        // The prefab is loaded and added as a child only when no popup exists. Because
        // CloseListPopup destroys the popup, each opening after a close builds a new one.
        if (mListPopup == null)
        {
            GameObject refObj = AssetManager.LoadAtModule("StoneListPopup", "Stone");
            GameObject go = NGUITools.AddChild(gameObject, refObj);
            mListPopup = go.GetComponent<UIStoneListPopup>();
        }
        mListPopup.gameObject.SetActive(true);
        // The trigger and PutOn mode are set on every opening because the popup may have just been
        // created.
        mListPopup.onTrigger = OnTypeEvent;
        mListPopup.type = UIStoneListPopup.Type.PutOn;
        mListPopup.Data = data;
        // Remembers which slot opened the popup, so OnTypeEvent knows where the chosen stone goes.
        mItemType = select;
    }

    void CloseListPopup()
    {
        if(mListPopup != null)
        {
            mListPopup.gameObject.SetActive(false);
            // The popup is destroyed after hiding, so the next ShowListPopup instantiates a new
            // popup and no hidden one stays in the hierarchy.
            Destroy(mListPopup.gameObject);
            mListPopup = null;
        }
    }

    public void ShowIdentifyAnimation()
    {
        // Both effects play once, are set to destroy on finish, and are drawn at depth 10.
        UIAnimation anim = EffectManager.Show("Mirror", string.Empty, mIdentifyItem.transform);
        anim.destroyOnFinish = true;
        anim.loop = false;
        anim.depth = 10;
        anim.width = 110;
        anim.height = 110;
        anim.framerate = 12;
        anim.Play();

        Transform parent = transform.Find("Top/Attribute");
        // The second effect is placed at the attribute panel's origin and starts from frame 6.
        UIAnimation anim2 = EffectManager.Show("Strengthen", "hit_", parent);
        anim2.transform.localPosition = Vector3.zero;
        anim2.destroyOnFinish = true;
        anim2.loop = false;
        anim2.depth = 10;
        anim2.width = 180;
        anim2.height = 160;
        anim2.CurrentFrame = 6;
        anim2.framerate = 12;
        anim2.Play();
    }

    /// <summary>
    /// Plays one non-looping smelt effect on the given slot and records its object in mAnimations.
    /// When onFinish is given, it is the effect's finish callback.
    /// </summary>
    void ShowSmeltAnimation(Transform parent, EventDelegate.Callback onFinish = null)
    {
        if (mAnimations == null)
            mAnimations = new List<GameObject>();
        UIAnimation anim = EffectManager.Show("GhostEffects", "ghost_move_", parent);
        anim.destroyOnFinish = true;
        anim.loop = false;
        anim.depth = 10;
        anim.width = 100;
        anim.height = 100;
        anim.framerate = 10;
        anim.onFinished = onFinish;
        anim.Play();
        mAnimations.Add(anim.gameObject);
    }

    void SetAdditionEnable(bool perfect, bool highest)
    {
        SetToggleEnable(mPerfect, mPerfectPrice, perfect);
        SetToggleEnable(mHighest, mHighestPrice, highest);
    }

    void SetToggleEnable(UIToggle toggle, UILabel price, bool value)
    {
        BoxCollider collider = toggle.GetComponent<BoxCollider>();
        // Returns early when the collider already has the wanted state, so the colours, toggle
        // value and price text change only on a real switch.
        if (collider.enabled == value) return;
        collider.enabled = value;

        UISprite normal = UnityHelper.GetSprite(toggle, "Normal");
        UILabel label = UnityHelper.GetLabel(toggle, "Label");
        UISprite sprite = UnityHelper.GetSprite(price, "Sprite");
        if (value)
        {
            normal.color = Color.white;
            label.color = Color.yellow;
            sprite.color = Color.white;
            price.color = Color.yellow;
        }
        else
        {
            // Disabling also unchecks the toggle and shows a zero price, so a greyed option cannot
            // stay selected for the next identify.
            toggle.value = false;
            normal.color = Color.gray;
            label.color = Color.gray;
            sprite.color = Color.gray;
            price.color = Color.gray;
            price.text = "0";
        }
    }

    /// <summary>
    /// Shows a stone in the identify slot, or, given null, empties the slot and resets auto-put.
    /// For a stone, it lists each attribute coloured by its share of the configured max and shows
    /// the cost for the stone's level. It also places the second tip under the attribute text and
    /// enables the perfect and highest options with their prices.
    /// </summary>
    void SetIdentifyItem(StoneValue value)
    {
        mIdentifyItem.Data = value;
        mIdentifyItem.gameObject.SetActive(value != null);
        if(value != null)
        {
            XmlFushi xml = XmlModel.Get<XmlFushi>(value.item_id);
            // Without a config entry the icon is shown, but the labels, cost and options keep
            // their previous state.
            if (xml == null) return;

            string label = string.Empty;
            for (int i = 0; i < value.wash_add.Length; i++)
            {
                int type = value.wash_add[i].type;
                // The shown number for each attribute is value divided by cu, the same as in
                // SetSmeltItem.
                float v = value.wash_add[i].value / value.wash_add[i].cu;
                XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
                if (cell == null) continue;
                if (label != string.Empty) label += "\n";
                string maxStr = GetMaxString(type, xml.stat_max);
                // The '%' is stripped from the max text so that it parses as a number for the
                // colour ratio. The colour code goes in front of each attribute line.
                label += GetColorString(v, maxStr.Replace("%", string.Empty));
                label = label + (cell.display + "+" + v);
                if (cell.num_type == 2) label += "%";
                if (maxStr != string.Empty)
                    label = label + " [00ff00](最大" + maxStr + ")[-]";
            }
            mStoneAttribute.text = label;

            string[] costs = xml.normal_cost.Split('|');
            int cost = 0;
            // normal_cost holds one '|' entry per level, with the cost in the fourth comma field.
            // A level past the end shows a cost of 0, while an entry with fewer than four fields
            // makes the lookup throw.
            if (value.level < costs.Length)
                cost = int.Parse(costs[value.level].Split(',')[3]);
            mBookNumber.text = "鑑定花費:   " + cost.ToString();

            Vector3 position = mIdentifyTips2.transform.localPosition;
            // The tip sits 7 units below the attribute label's position and moves down by the
            // label's height when any attribute text exists.
            position.y = mStoneAttribute.transform.localPosition.y - 7;
            if (label != string.Empty) position.y -= mStoneAttribute.height;
            mAttribute.SetActive(true);
            mIdentifyTips1.SetActive(false);
            mIdentifyTips2.SetActive(value.is_can == 1);
            mIdentifyTips2.transform.localPosition = position;

            // Perfect is offered only while the stone has fewer than 3 attributes and can still be
            // identified. Highest is offered whenever the stone can be identified, and a stone
            // that cannot be identified gets neither.
            if (value.wash_add.Length == 3 || value.is_can == 0)
            {
                if (value.is_can == 1)
                {
                    SetAdditionEnable(false, true);

                    string[] data = xml.super_cost.Split('|');
                    // Prices are indexed by the current attribute count in the '|' list, with the
                    // price in the second comma field, so a stone with 3 attributes reads entry 3.
                    // A missing entry or field shows 0.
                    int index = value.wash_add.Length;
                    if (index < data.Length)
                    {
                        string[] priceStr = data[index].Split(',');
                        if (priceStr.Length > 1)
                        {
                            mHighestPrice.text = priceStr[1];
                        }
                        else
                        {
                            mHighestPrice.text = "0";
                        }
                    }
                    else
                    {
                        mHighestPrice.text = "0";
                    }
                }
                else
                {
                    SetAdditionEnable(false, false);
                }
            }
            else
            {
                SetAdditionEnable(true, true);

                // This is the same count-indexed lookup, done for perfect_cost and then for
                // super_cost.
                string[] data = xml.perfect_cost.Split('|');
                int index = value.wash_add.Length;
                if (index < data.Length)
                {
                    string[] priceStr = data[index].Split(',');
                    if (priceStr.Length > 1)
                    {
                        mPerfectPrice.text = priceStr[1];
                    }
                    else
                    {
                        mPerfectPrice.text = "0";
                    }
                }
                else
                {
                    mPerfectPrice.text = "0";
                }

                data = xml.super_cost.Split('|');
                index = value.wash_add.Length;
                if (index < data.Length)
                {
                    string[] priceStr = data[index].Split(',');
                    if (priceStr.Length > 1)
                    {
                        mHighestPrice.text = priceStr[1];
                    }
                    else
                    {
                        mHighestPrice.text = "0";
                    }
                }
                else
                {
                    mHighestPrice.text = "0";
                }
            }
        }
        else
        {
            // An empty slot disables both options and shows the first tip in place of the
            // attribute panel.
            SetAdditionEnable(false, false);
            mAttribute.SetActive(false);
            mIdentifyTips1.SetActive(true);
            mIdentifyTips2.SetActive(false);
            mStoneAttribute.text = string.Empty;
            mAutoIndex = 0;
        }
    }

    /// <summary>
    /// Puts a stone in smelt slot 1 or 2 by index, with any other index meaning slot 3, and lists
    /// its attributes under it. value must not be null, because its wash_add is read.
    /// </summary>
    void SetSmeltItem(StoneValue value, int index)
    {
        UIStoneIconRender render = null;
        UILabel label = null;
        if(index == 1)
        {
            render = mSmeltItem1;
            label = mStoneAttribute1;
        }
        else if (index == 2)
        {
            render = mSmeltItem2;
            label = mStoneAttribute2;
        }
        else
        {
            render = mSmeltItem3;
            label = mStoneAttribute3;
        }
        render.Data = value;
        render.gameObject.SetActive(true);
        // The shared smelt tip is hidden as soon as any slot holds a stone; ChangeSmeltQuality
        // shows it again.
        mSmeltTips.gameObject.SetActive(false);
        string log = string.Empty;
        for (int i = 0; i < value.wash_add.Length; i++)
        {
            float v = value.wash_add[i].value / value.wash_add[i].cu;
            XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
            if (cell == null) continue;
            if (log != string.Empty) log += "\n";
            log = log + (cell.display + "+" + v);
            if (cell.num_type == 2) log += "%";
        }
		label.text = log;
    }

    /// <summary>
    /// Changing the identify quality first empties the identify slot. The label colour index is
    /// quality + 1, so quality 3 uses colour 4.
    /// </summary>
    void ChangeIdentifyQuality(int quality)
    {
        SetIdentifyItem(null);
        mModel.IdentifyQuality1 = quality;
        mQuality1.text = GetQualityString(quality);
        mQuality1.color = ColorConfig.GetColor(quality + 1);
    }

    /// <summary>
    /// Empties all three smelt slots and resets their labels, then stores the new quality on the
    /// model.
    /// </summary>
    void ChangeSmeltQuality(int quality)
    {
        mSmeltItem1.Data = null;
        mSmeltItem1.gameObject.SetActive(false);
        mSmeltItem2.Data = null;
        mSmeltItem2.gameObject.SetActive(false);
        mSmeltItem3.Data = null;
        mSmeltItem3.gameObject.SetActive(false);
        mSmeltTips.gameObject.SetActive(true);
        mStoneAttribute1.text = "[ffff00]請放入符石[-]";
        mStoneAttribute2.text = "[ffff00]請放入符石[-]";
		mStoneAttribute3.text = "[ffff00]請放入符石[-]";
        mQuality2.text = GetQualityString(quality);
        mQuality2.color = ColorConfig.GetColor(quality + 1);
        mModel.IdentifyQuality2 = quality;
    }

    void OnIdentifySucceed(object data)
    {
        // The event's stone replaces the one in the slot, so its new attributes and prices are
        // shown after the effects start.
        StoneValue value = data as StoneValue;
        ShowIdentifyAnimation();
        SetIdentifyItem(value);
    }

    void OnSmeltSucceed(object data)
    {
        // The smelt result is a list of rewards, shown only when it is not empty. The slots are
        // then emptied by re-applying the current quality.
        ArrayList list = data as ArrayList;
        if (list.Count > 0)
        {
			RewardPopup.Show(list);
        }
        ChangeSmeltQuality(mModel.IdentifyQuality2);
    }

    void OnTypeEvent(string type, object data)
    {
        if (type == StoneEventType.CLOSE_POPUP)
        {
            CloseListPopup();
        }
        else if (type == StoneEventType.PUT_ON_STONE)
        {
            StoneValue v = data as StoneValue;
            // mItemType, set by ShowListPopup, routes the chosen stone to the identify slot or to
            // smelt slot 1 to 3.
            if (mItemType == 0) SetIdentifyItem(v);
            else SetSmeltItem(v, mItemType);
            CloseListPopup();
            // Placing a stone by hand restarts auto-put from the first stone.
            mAutoIndex = 0;
        }
    }

    void OnClickIdentifyItem(GameObject go)
    {
        StoneValue v = mIdentifyItem.Data as StoneValue;
        // The current stone's id, or 0 when the slot is empty, is passed to the model along with
        // the identify quality.
        int etid = v != null ? v.etid : 0;
        ShowListPopup(mModel.GetIdentifyStones(mModel.IdentifyQuality1, etid, 1), 0);
    }

    void OnChangePerfect()
    {
        if (mPerfect.value)
        {
            Alert.Show("使用完美鑑定可100%鑑定出下一項屬性", string.Empty);
        }
        // The two options are exclusive: checking one unchecks the other. The other handler then
        // runs with value false and shows no alert.
        if (mPerfect.value && mHighest.value) mHighest.value = false;
    }

    void OnChangeHighest()
    {
        if (mHighest.value)
        {
            Alert.Show("使用[ff0000]極品鑑定[-]可100%鑑定出下一項屬性[ff9c00]且鑑定出的屬性必然為最大值[-]", string.Empty);
        }
        if (mHighest.value && mPerfect.value) mPerfect.value = false;
    }

    void OnClickIdentify()
    {
        if (mIdentifyItem.Data == null)
        {
            LabelAlert.Show("請先放入一塊符石!");
            return;
        }

        StoneValue v = mIdentifyItem.Data as StoneValue;
        if (v.is_can == 0)
        {
            LabelAlert.Show("符石已達到鑑定的最大等級!");
            return;
        }

        // The request type is 1 for perfect, 2 for highest and 0 for a plain identify.
        int type = mPerfect.value ? 1 : (mHighest.value ? 2 : 0);
        mModel.DoIdentifyStone(v.etid, type);
    }

    void OnClickAutoPut1()
    {
        ListCollection data = mModel.GetIdentifyStones(mModel.IdentifyQuality1, 0, 0);
        if (data.Count == 0)
        {
            LabelAlert.Show("沒有可鑑定的符石!");
            return;
        }

        // Wraps the index so that repeated clicks cycle through the list even if it has shrunk;
        // for example, 3 stones and index 4 gives 1. The index is advanced after placing, so the
        // next click takes the next stone.
        if (mAutoIndex >= data.Count)
            mAutoIndex %= data.Count;

        SetIdentifyItem(data[mAutoIndex] as StoneValue);
        mAutoIndex++;
    }

    void OnClickQuality1()
    {
        // Identify and smelt share one filter popup, built on first use with its trigger wired
        // only once.
        if(mFilterPopup == null)
        {
            GameObject refObj = AssetManager.LoadAtModule("StoneQuality2Popup", "Stone");
            GameObject go = NGUITools.AddChild(gameObject, refObj);
            mFilterPopup = go.GetComponent<UIStoneFilterPopup>();
            mFilterPopup.onTrigger = OnFilterQuality;
        }
        // mQualityType tells OnFilterQuality which quality to change. The popup receives the
        // quality minus 1, so quality 3 is passed as 2.
        mQualityType = 1;
        mFilterPopup.Data = mModel.IdentifyQuality1 - 1;
        mFilterPopup.gameObject.SetActive(true);
    }

    void OnFilterQuality(string type, object data)
    {
        // The popup returns the chosen quality as a boxed int. Nothing happens when it matches the
        // stored quality, so the slots are not emptied for no change.
        int quality = (int)data;
        if (mQualityType == 1 && mModel.IdentifyQuality1 != quality)
        {
            ChangeIdentifyQuality(quality);
        }
        else if(mQualityType == 2 && mModel.IdentifyQuality2 != quality)
        {
            ChangeSmeltQuality(quality);
        }
    }

    void OnClickSmeltItem(GameObject go)
    {
        // The slot number comes from the clicked object's name, so "Item2" gives 2. The ids of
        // stones already placed are passed to the model with the smelt quality.
        int index = int.Parse(go.name.Replace("Item", string.Empty));
        StoneValue v1 = mSmeltItem1.Data as StoneValue;
        StoneValue v2 = mSmeltItem2.Data as StoneValue;
        StoneValue v3 = mSmeltItem3.Data as StoneValue;
        List<int> etids = new List<int>();
        if (v1 != null) etids.Add(v1.etid);
        if (v2 != null) etids.Add(v2.etid);
        if (v3 != null) etids.Add(v3.etid);
        ShowListPopup(mModel.GetSmeltStones(etids, mModel.IdentifyQuality2, 1), index);
    }

    void OnClickSmelt()
    {
        // All three slots must be filled before smelting can start.
        if (mSmeltItem1.Data == null || mSmeltItem2.Data == null || mSmeltItem3.Data == null)
        {
            LabelAlert.Show("請填滿3個需要熔鍊的符石");
            return;
        }

        if (mIsSmelting) return;
        mIsSmelting = true;

        // The request goes out only when the third slot's effect finishes, after re-checking that
        // all slots still hold stones. mIsSmelting is cleared at that point too, even when no
        // request is sent.
        ShowSmeltAnimation(mSmeltItem1.transform);
        ShowSmeltAnimation(mSmeltItem2.transform);
        ShowSmeltAnimation(mSmeltItem3.transform, delegate()
        {
            mIsSmelting = false;
            StoneValue v1 = mSmeltItem1.Data as StoneValue;
            StoneValue v2 = mSmeltItem2.Data as StoneValue;
            StoneValue v3 = mSmeltItem3.Data as StoneValue;
            if (v1 == null || v2 == null || v3 == null) return;
            mModel.DoSmeltStone(v1.etid, v2.etid, v3.etid);
        });
    }

    void OnClickAutoPut2()
    {
        StoneValue v1 = mSmeltItem1.Data as StoneValue;
        StoneValue v2 = mSmeltItem2.Data as StoneValue;
        StoneValue v3 = mSmeltItem3.Data as StoneValue;
        List<int> etids = new List<int>();
        if (v1 != null) etids.Add(v1.etid);
        if (v2 != null) etids.Add(v2.etid);
        if (v3 != null) etids.Add(v3.etid);
        ListCollection data = mModel.GetSmeltStones(etids, mModel.IdentifyQuality2, 0);
        if(data.Count == 0)
        {
            LabelAlert.Show("沒有可熔鍊的符石!");
            return;
        }
        // Fills each empty slot from the end of the list and removes the used stone, so no stone
        // lands in two slots. Slots that are already filled are kept.
        if (data.Count > 0 && v1 == null)
        {
            int i = data.Count - 1;
            SetSmeltItem(data[i] as StoneValue, 1);
            data.RemoveAt(i);
        }
        if (data.Count > 0 && v2 == null)
        {
            int i = data.Count - 1;
            SetSmeltItem(data[i] as StoneValue, 2);
            data.RemoveAt(i);
        }
        if (data.Count > 0 && v3 == null)
        {
            int i = data.Count - 1;
            SetSmeltItem(data[i] as StoneValue, 3);
            data.RemoveAt(i);
        }
    }

    void OnClickQuality2()
    {
        if (mFilterPopup == null)
        {
            GameObject refObj = AssetManager.LoadAtModule("StoneQuality2Popup", "Stone");
            GameObject go = NGUITools.AddChild(gameObject, refObj);
            mFilterPopup = go.GetComponent<UIStoneFilterPopup>();
            mFilterPopup.onTrigger = OnFilterQuality;
        }
        mQualityType = 2;
        mFilterPopup.Data = mModel.IdentifyQuality2 - 1;
        mFilterPopup.gameObject.SetActive(true);
    }

    public void CheckDefault()
    {
        // Returns until Start has fetched the model.
        if (mModel == null) return;

        // A stone selected elsewhere is placed once. The quality is switched to the stone's own
        // quality first, because switching empties the slot, and SelectStone is then cleared. In
        // this branch the smelt slots are left unchanged.
        if (mModel.SelectStone != null)
        {
            XmlFushi xml = XmlModel.Get<XmlFushi>(mModel.SelectStone.item_id);
            ChangeIdentifyQuality(xml.quality);
            SetIdentifyItem(mModel.SelectStone);
            mModel.SelectStone = null;
        }
        else
        {
            ChangeIdentifyQuality(mModel.IdentifyQuality1);
            ChangeSmeltQuality(mModel.IdentifyQuality2);
        }
    }
}
