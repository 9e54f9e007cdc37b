/*
 * List of awakening skills: CommitData creates one description row for each AwakenSkillVO in mData
 * under the Form layout box.
 */
using System.Collections.Generic;
using UnityEngine;

public class AwakeHeroSkillDesc : UIScriptBehaviour
{
    private UILayoutBox mLayout;
    private UILabel mLbLTittle;
    

    protected override void Start()
    { 
        mLayout = UnityHelper.Get<UILayoutBox>(transform, "Form");
        mLbLTittle = UnityHelper.GetLabel(transform, "Head/Label");
        mLbLTittle.text = "覺醒技";
        mLbLTittle.MakePixelPerfect();
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List<AwakenSkillVO> items = (List<AwakenSkillVO>)mData;
            for (int i = 0; i < items.Count; i++)
            {
                // The row prefab is loaded and instantiated once per skill, then given that skill
                // as its Data.
                GameObject p = AssetManager.LoadAtModule("AwakeHeroSkillDescItemRenderer", "Awake");
                GameObject go = Instantiate(p) as GameObject;
                go.transform.parent = mLayout.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.one;
                AwakeHeroSkillDescItemRenderer skill = go.GetComponent<AwakeHeroSkillDescItemRenderer>();
                skill.Data = items[i];
            }
            // Asks the layout box to arrange the new rows; each row was spawned at Vector3.one.
            mLayout.layoutNow = true;
        }
    }
}
