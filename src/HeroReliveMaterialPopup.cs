/*
 * Shows a scrollable list of what each relive level of one hero costs. Show instantiates the popup
 * under the first UIRoot and gives it a hero id. Start wires the row prefab into the layout.
 * CommitData reads the hero's awake table and builds one row per qualifying level. The close
 * button destroys the popup object directly rather than going through a popup manager.
 */
using System;
using UnityEngine;

public class HeroReliveMaterialPopup : UIScriptBehaviour
{
    private UIListLayout mLayout;
   
    protected override void Start()
    {
        GameObject prefab = AssetManager.LoadAtControls("HeroReliveMaterialRender");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = prefab;

        UIButton closeBtn = UnityHelper.GetButton(transform, "Title/Close");
        EventDelegate.Add(closeBtn.onClick, OnClickClose);

        base.Start();
    }
    
    protected override void CommitData()
    {
        int data = (int)mData;
        XmlHero xmlHero = XmlModel.Get<XmlHero>(data);

        if (xmlHero != null)
        {
            XmlAwakeLevelUp awakeBase = XmlModel.Get<XmlAwakeLevelUp>(xmlHero.awake_consume);

            ListCollection coll = new ListCollection();
            // Only levels with a positive level_limit_lv entry get a row. The row's level is the
            // 1-based array index, so index 0 becomes level 1 and index 4 becomes level 5.
            for (int i = 0; i < awakeBase.level_limit_lv.Length; i++)
            {
                if (awakeBase.level_limit_lv[i] > 0)
                {
                    ASObject oneRowItem = new ASObject();
                    oneRowItem["level"] = i + 1;
                    oneRowItem["cost"] = awakeBase.spend_resouce_lv[i];
                    oneRowItem["self"] = awakeBase.spend_oneself_lv[i];
                    // Each row also carries the hero record itself, together with that level's
                    // resource and self-copy cost strings.
                    oneRowItem["own"] = xmlHero;
                    coll.Add(oneRowItem);
                }
            }

            mLayout.DataProvider = coll;
        }
    }

    private void OnClickClose()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    public static void Show(int heroID)
    {
        GameObject prefab = AssetManager.LoadAtControls("HeroReliveMaterialPopup");
        GameObject item = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        HeroReliveMaterialPopup exec = item.GetComponent<HeroReliveMaterialPopup>();
        exec.Data = heroID;
    }
}
