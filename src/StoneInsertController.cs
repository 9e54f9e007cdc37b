/*
 * Shows the stone-inlay page. Level toggles pick a suit, and six slots show the stones inlaid in
 * that suit together with the suit bonus tiers that have been reached. A grid lists the summed
 * attribute bonuses. Start finds the widgets, hooks up the toggles and slots, and subscribes to
 * GlobalModel and StoneModel events; OnDestroy unsubscribes them. Clicking a slot opens a
 * StonePopup or a list popup, and both report back through OnTypeEvent. An insert request goes
 * through StoneModel, and the server's reply comes back as the "InsertSucceed" event, which
 * refreshes the slots and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

///<summary>
///石头镶嵌页
///</summary>
public class StoneInsertController : UIScriptBehaviour
{
    private UIGrid mGrid;
    private UILabel mAttributeTips;
    private UILabel mStoneAttribute;
    private List<UILabel> mAttributes;
    private GameObject mAttributeRender;
    /// <summary>
    /// Slot widgets. A stone whose minor_type is n goes in slot n-1. An icon alpha of exactly 1
    /// marks a filled slot, and CheckRedPoint relies on that.
    /// </summary>
    private UIStonePart[] mStoneInsertParts;
    private TweenAlpha[] mStoneLight;
    private UISprite[] mAddTips;
    private UIToggle[] mLevelToggles;
    private UIStoneListPopup mListPopup;

    /// <summary>
    /// Suit chosen by the active level toggle, parsed from the toggle name (e.g. "Level31" gives
    /// 31). It stays 0 until a toggle turns on, and CheckRedPoint does nothing while it is 0.
    /// </summary>
    private int mSelectSuit;

    private StoneModel mModel;
    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        mAttributes = new List<UILabel>();
        
        var topObj = UnityHelper.GetObject(transform, "Top");
        var bottomObj = UnityHelper.GetObject(transform, "Bottom");
        mGrid = UnityHelper.Get<UIGrid>(topObj, "ScrollView/Grid");
        mAttributeTips = UnityHelper.GetLabel(topObj, "Tips");

        // 全面屏适配
        var offsetY = (int)Config.RealHeight - 910;
        
        // When the real height is above 910 (e.g. 1010, so the offset is 100), the top block moves
        // down by half the offset (50). Otherwise the block is shrunk to fixed sizes and
        // positions.
        if(offsetY > 0)
        {
            topObj.transform.localPosition -= new Vector3(0, offsetY / 2f, 0); 
        }            
        else
        {
            var topSprite = UnityHelper.GetSprite(topObj, "Background");
            var label = UnityHelper.GetLabel(topObj, "Label");
            var rect = UnityHelper.GetObject(topObj, "ScrollView");
            topSprite.height = 280;     
            mGrid.cellHeight = 50;
            label.transform.localPosition = new Vector3(0, -360, 0);
            rect.transform.localPosition = new Vector3(0, -155, 0);
        }

        mAttributeRender = AssetManager.LoadAtModule("StoneAttributeRender", "Stone");

        var stoneObj = UnityHelper.GetObject(bottomObj, "Stone");
        mStoneAttribute = UnityHelper.GetLabel(bottomObj, "Attribute/Label");   
        mStoneInsertParts = stoneObj.GetComponentsInChildren<UIStonePart>(); 
        mStoneLight = new TweenAlpha[6];
        mAddTips = new UISprite[6];
        // Light and tip objects are found by name with the suffixes 1 through 6 and stored at
        // index i-1. The lights start hidden until an insert flashes one.
        for(var i=1; i<=6; i++)
        {
            mStoneLight[i-1] = UnityHelper.Get<TweenAlpha>(bottomObj, "Stone/Light" + i);
            mStoneLight[i-1].gameObject.SetActive(false);
            mAddTips[i-1] =UnityHelper.GetSprite(bottomObj, "Tips/Part" + i);
        }

        var menuObj = UnityHelper.GetObject(bottomObj, "Menu");
        mLevelToggles = menuObj.GetComponentsInChildren<UIToggle>(); 
        for(var i=0; i<mLevelToggles.Length; i++)
        {
            EventDelegate.Add(mLevelToggles[i].onChange, OnToggleChange);
        }

        for(var i=0; i<mStoneInsertParts.Length; i++)
        {
            // Every slot shares one click handler, which finds the clicked slot from the
            // GameObject it is given.
            UIEventListener.Get(mStoneInsertParts[i].gameObject).onClick = OnClickInsertStone;
        }

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UserLevelup", OnUserLevelup);

        mModel = ModelManager.GetModel<StoneModel>();
        mModel.AddObserver("InsertSucceed", OnInsertSucceed);
        mModel.AddObserver("IdentifySucceed", OnIdentifySucceed);
        
        // Subscriptions are added first. Then the lock state is applied once for the current user
        // level and the attribute grid is filled.
        OnUserLevelup(null);
        CommitData();

        base.Start();
    }



    /// <summary>
    /// Rebuilds the attribute grid from StoneHelper.CalculateAttribute and reuses a pool of labels
    /// that only grows. Labels left over from earlier, longer results are hidden at the end.
    /// </summary>
    protected override void CommitData()
    {
        var map = StoneHelper.CalculateAttribute();

        var index = 0;
        foreach (var pair in map)
        {
            if(index >= mAttributes.Count)
            {
                // A label is created only when the pool runs out. If the config cell below is
                // missing, the new label stays unused and the next pair takes it, because index
                // does not advance.
                var child = NGUITools.AddChild(mGrid.gameObject, mAttributeRender);
                mAttributes.Add(child.GetComponent<UILabel>());
            }

            XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(pair.Key);
            if(cell == null)
                continue;

            // num_type 2 is shown as a percentage rounded to one decimal place (12.345 gives
            // "12.3%"). Other types are shown as whole numbers (12.6 gives "13").
            var value = (cell.num_type == 2) ? System.Math.Round(pair.Value, 1) + "%" : pair.Value.ToString("0");
            // The display_st name is used when it is set. When it is empty, the generic display
            // name is used.
            var dispaly = (cell.display_st == string.Empty) ? cell.display : cell.display_st;
            mAttributes[index].text = dispaly + ":[ffff00] +" + value;
            mAttributes[index].gameObject.SetActive(true);
            index ++;
        } 

        // The empty-state tip shows only when no attributes came back at all.
        mAttributeTips.gameObject.SetActive(map.Count == 0);

        mGrid.repositionNow = true;

        for(int i = index; i < mAttributes.Count; i ++)
        {
            mAttributes[i].gameObject.SetActive(false);
        }        
    }



    protected void OnDestroy()
    {
        if(mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UserLevelup", OnUserLevelup);
            mGlobalModel = null;
        }

        if(mModel != null)
        {
            mModel.RemoveObserver("InsertSucceed", OnInsertSucceed);
            mModel.RemoveObserver("IdentifySucceed", OnIdentifySucceed);
            mModel = null;
        }
    }



    /// <summary>
    /// Redraws the bonus text and the slots for one suit. Each '|' entry in the suit config is
    /// split on ','. Entries with fewer than three fields, or with no matching description, are
    /// skipped. The first field is the number of stones that tier needs. With 4 stones inlaid and
    /// tiers needing 2, 4 and 6, suitLevel ends at 4: the first two descriptions are shown in
    /// yellow and the third in grey.
    /// </summary>
    protected virtual void ChangeStoneSuit(int suit)
    {
        var cell = XmlModel.Get<XmlFushiSet>(suit);
        if(cell != null)
        {
            var stones = mGlobalModel.GetStoneBySuit(suit);

            var suits = cell.suit.Split('|');
            var suitDesc = cell.suit_desc.Split('|');

            var suitLevel = 0;
            var attriDesc = string.Empty;

            for(var i=0; i<suits.Length; i++)
            {
                var subSuits = suits[i].Split(',');
                if(subSuits.Length < 3 || i >= suitDesc.Length)
                    continue;

                if(attriDesc != string.Empty)
                    attriDesc += "\n";

                var count = int.Parse(subSuits[0]);
                if(count <= stones.Count)
                {
                    suitLevel = count;
                    attriDesc += "[ffea00]" + suitDesc[i] + "[-]";
                }
                else
                {
                    attriDesc += "[b7b7b7]" + suitDesc[i] + "[-]";
                }
            }
                
            mStoneAttribute.text = attriDesc;

            for(var i=0; i<mStoneInsertParts.Length; i++)
            {
                // Every slot is reset to a near-zero alpha and no stone. A slot keeps an alpha
                // other than 1 unless a stone below fills it.
                mStoneInsertParts[i].icon.alpha = 0.005f;
                mStoneInsertParts[i].value = null;
            }

            for(var i=0; i<stones.Count; i++)
            {
                var icon = XmlModel.Get<XmlFushi>(stones[i].item_id);
                if(icon == null)
                    continue;

                var index = icon.minor_type - 1;
                if(index >= 0 && index < mStoneInsertParts.Length)
                {
                    mStoneInsertParts[index].icon.alpha = 1;
                    // The first suitLevel stones in the list use the head_icon sprite with "a"
                    // appended. The rest use the plain sprite.
                    var icons = (i < suitLevel) ? icon.head_icon +"a" :icon.head_icon;
                    mStoneInsertParts[index].icon.spriteName = icons;
                    mStoneInsertParts[index].value = stones[i];
                }
            }             
        }         
    }

    /// <summary>
    /// Each call creates a new popup instance. Choices made in it come back through OnTypeEvent,
    /// and CloseListPopup destroys the current one.
    /// </summary>
    private void ShowListPopup(ListCollection data)
    {
        var popupObj = AssetManager.LoadAtModule("StoneListPopup", "Stone");     
        var obj = NGUITools.AddChild(gameObject, popupObj);   

        mListPopup = obj.GetComponent<UIStoneListPopup>();  
        mListPopup.onTrigger = OnTypeEvent;

        mListPopup.type = UIStoneListPopup.Type.Insert;
        mListPopup.Data = data;            
    }

    private void CloseListPopup()
    {
        if(mListPopup != null)
        {
            Object.Destroy(mListPopup.gameObject);
            mListPopup = null;
        }        
    }



    private void OnUserLevelup(object data)
    {
        // Checks the two toggles Level41 and Level51. level/10-1 gives indexes 3 and 4, which read
        // OPEN_LV values 50 and 55. A toggle with no "Disable" child is left alone. Otherwise the
        // overlay shows, and clicks are blocked through the collider, while the user level is
        // below the threshold.
        for(var level = 41; level <= 51; level += 10)
        {
            var dest = "Bottom/Menu/Level" + level;
            var collider = UnityHelper.Get<BoxCollider>(transform, dest);            
            var disable = UnityHelper.GetObject(collider, "Disable");
            if(disable != null)
            {
                var index = level / 10 - 1;
                var enabled = (mGlobalModel.User.level >= StoneModel.OPEN_LV[index]);
                disable.SetActive(!enabled);
                collider.enabled = enabled;
            }
        }
    }

    private void OnInsertSucceed(object data)
    {
        var value = data as StoneValue;
        if(value != null)
        {          
            var icon = XmlModel.Get<XmlFushi>(value.item_id);
            // The slot index comes from minor_type, and only the lower bound is not checked here.
            // The light fades in from its start state and is hidden again by a delayed call of 2.
            var index = icon.minor_type - 1;
            if(index < mStoneLight.Length)
            {
                var tween = mStoneLight[index];
                tween.ResetToBeginning();
                tween.gameObject.SetActive(true);

                UIDelayCall.Begin(tween.gameObject, 2, ()=> { 
                    tween.gameObject.SetActive(false); 
                });
            }

            // The slots are redrawn only when the inserted stone belongs to the suit on screen.
            if(icon.suit == mSelectSuit)
            {
                ChangeStoneSuit(mSelectSuit);  
            }   
        }

        CloseListPopup();              
        InvalidNow();
    }

    private void OnIdentifySucceed(object data)
    {
        var value = data as StoneValue;
        // A refresh happens only when the identified stone belongs to a suit (suit not 0), because
        // only those stones affect this page.
        if(value != null && value.suit != 0)
        {
            InvalidNow();
        }
    }

    private void OnToggleChange()
    {
        var toggle = UIToggle.current;
        if(toggle.value == true)
        {
            // The toggle name with "Level" removed gives the suit number, so each toggle must be
            // named "Level" followed by digits.
            var level = int.Parse(toggle.name.Replace("Level", string.Empty));
            if(mSelectSuit == level)
                return;
            
            // Suits above 20 need the suit 10 below to hold 6 stones. When it doesn't, an alert
            // shows and the previously selected toggle is switched back on. That toggle is found
            // at index mSelectSuit/10-1 in child order (e.g. 21 gives index 1).
            if(level > 20)
            {
                var oldLevel = mSelectSuit / 10 - 1;

                var items = mGlobalModel.GetStoneBySuit(level - 10);
                if(items.Count < 6 && oldLevel < mLevelToggles.Length)
                {
                    LabelAlert.Show("需要鑲嵌滿上一重符石", null); 
                    mLevelToggles[oldLevel].value = true;                                                                
                    return;
                }
            }
                        
            mSelectSuit = level;                    
            ChangeStoneSuit(level);
            CheckRedPoint();
        }  
    }

    private void OnClickInsertStone(GameObject go)
    {
        var part = go.GetComponent<UIStonePart>();
        if(part == null)
            return;
        
        if(part.value != null)
        {
            StonePopup.Show(part.value, false, OnTypeEvent);
        }
        else
        {
            // The first four characters of the slot's name are dropped and the rest is parsed as
            // the stone type, so the name must end in the type number after a four-character
            // prefix.
            var type = int.Parse(part.name.Remove(0, 4));
            // An empty slot lists the owned stones that match this slot's type and the selected
            // suit.
            ShowListPopup(mModel.GetStoneByTypeSuit(type, mSelectSuit));
        }
    }

    /// <summary>
    /// Handles every popup action by its event string. Unknown strings are ignored.
    /// </summary>
    private void OnTypeEvent(string type, object data)
    {
        if(type == "DoInsertStone")
        {                        
            OnInsertStone(data);                     
        } 
        else if(type == "ShowListPopup")
        {
            var value = data as StoneValue;
            // The list is built from the clicked stone's own type and suit from config, not from
            // the current selection.
            var cell = XmlModel.Get<XmlFushi>(value.item_id);
            ShowListPopup(mModel.GetStoneByTypeSuit(cell.minor_type, cell.suit));     
        } 
        else if(type == "ShowIdentifyStone")
        {
            var value = data as StoneValue;
            // An is_can of 0 means the stone cannot be identified any further.
            if(value.is_can == 0)
            {
                LabelAlert.Show("符石已達到鑑定的最大等級!", null);
                return;
            }

            // The stone is stored in the model before switching tabs, so the identify page can
            // read it from StoneModel.SelectStone.
            mModel.SelectStone = value;

            var toggle = UnityHelper.Get<UIToggle>(transform.parent, "Menu/TabIdentify"); 
            toggle.value = true;       
        } 
        else if(type == "ClosePopup")
        {
            CloseListPopup();
        }
    }

    private void OnInsertStone(object data)
    {
        var value = data as StoneValue;   
        // The currently selected suit is sent along with the stone's etid. The outcome comes back
        // as the model's "InsertSucceed" event.
        mModel.DoInsertStone(mSelectSuit, value.etid); 
    }

    /// <summary>
    /// Resets every slot's tip to "add". Then any slot without a stone (alpha not 1) that has no
    /// candidate stones for the selected suit gets "add_c". The loop indexes mStoneInsertParts by
    /// the tip count (6), so it expects at least six slots.
    /// </summary>
    public void CheckRedPoint()
    {
        if(mSelectSuit == 0)
            return;
        
        for(var i=0; i<mAddTips.Length; i++)
        {
            mAddTips[i].spriteName = "add";
        }

        for(var i=0; i<mAddTips.Length; i++)
        {
            if(mStoneInsertParts[i].icon.alpha == 1)
                continue;

            var data = mModel.GetStoneByTypeSuit(i+1, mSelectSuit);
            if(data.Count == 0)
            {
                mAddTips[i].spriteName = "add_c";
            }
        }  
    }
}
