/*
 * Drives a window for creating a family. Data receives an array of BuildSpendValue cost entries,
 * and Update applies it on the next frame through CommitData, which renames each button after its
 * entry's type and fills the matching icon and cost label. Clicking a cost button checks that a
 * name was typed, finds the entry whose type matches the clicked button's name, stores the
 * currency in mCtype and asks for confirmation. OnOK then sends ctype and family_name to
 * ArmyGroupModel.OnCreateFamily. Closing calls the registered close handler with the current data
 * and hides the window.
 */
using UnityEngine;
using System;

public class CreateArmyGroupWin : MonoBehaviour {

    public UIInput input;
    public UIButton[] buttons;
    public UIButton closeBtn;

    public UISprite[] icons;
    public UILabel[] spendLabels;

    /// <summary>
    /// Dirty flag set by the Data setter and cleared by Update, so a newly assigned array is
    /// applied once, on the next frame, rather than inside the setter.
    /// </summary>
    private bool mInvalidData = false;
    private object mData;
    private EventHandler mCloseHandler;

    private ArmyGroupModel mModel;
    /// <summary>
    /// 0 for gold and 1 for silver; it is chosen in OnClickButton and read later by OnOK, after the
    /// player confirms.
    /// </summary>
    private int mCtype;
	
	void Start () {
        EventDelegate.Add(closeBtn.onClick, OnClose);

        for (int i = 0 ; i < buttons.Length ; i++)
        {
            EventDelegate.Add(buttons[i].onClick, OnClickButton);
        }

        mModel = ModelManager.GetModel<ArmyGroupModel>();
	}
	
	void Update () {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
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

    void CommitData()
    {
        if (mData != null)
        {
            for (int i = 0 ; i < (mData as Array).Length ; ++i)
            {
                BuildSpendValue info = (mData as Array).GetValue(i) as BuildSpendValue;

                if (i < buttons.Length)
                {
                    // Renaming the button to its cost type is what lets OnClickButton match
                    // UIButton.current.name back to the entry.
                    buttons[i].name = info.type;
                }
                

                if ( i < icons.Length && i < spendLabels.Length )
                {
                    switch (info.type)
                    {
                        case "gold":
                            buttons[i].GetComponentInChildren<UILabel>().text = "金判創建";
                            icons[i].spriteName = "gold";
                            spendLabels[i].text = "[ffff00]" + info.num + "[-]";
                            break;
                        case "silver":
                            buttons[i].GetComponentInChildren<UILabel>().text = "銀幣創建";
                            icons[i].spriteName = "coin_silver";
                            spendLabels[i].text = "[ffff00]" + info.num + "[-]";
                            break;
                    }
                }
                
            }
            
            
        }
    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }

        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    void OnClickButton()
    {
        AudioManager.PlayButtonSound();

        // An empty name stops here with an alert, before any cost entry is looked up.
        if (input.value == null || input.value == string.Empty)
        {
            Alert.Show("請先輸入家族名字");
            return;
        }
        for (int i = 0; i < (mData as Array).Length; ++i)
        {
            BuildSpendValue info = (mData as Array).GetValue(i) as BuildSpendValue;

            if (UIButton.current.name == info.type)
            {
                switch (UIButton.current.name)
                {
                    case "gold":
                        mCtype = 0;
                        Alert.Show("確實花費[ffff00]" + info.num + "[-][ffffff]金判[-]創建" + input.value + "家族嗎？", "提示", 15, null, OnOK);
                        break;
                    case "silver":
                        mCtype = 1;
                        Alert.Show("確實花費[ffff00]" + info.num + "[-][ffffff]銀幣[-]創建" + input.value + "家族嗎？", "提示", 15, null, OnOK);
                        break;
                }    
            }
        }
        
    }

    /// <summary>
    /// detail is the result the alert passes back; only 1 sends the create request, and any other
    /// value does nothing.
    /// </summary>
    void OnOK(uint detail)
    {
        if (detail == 1)
        {
            ASObject asobj = new ASObject();
            asobj["ctype"] = mCtype;
            asobj["family_name"] = input.value;
            mModel.OnCreateFamily(asobj);
        }
    }
}
