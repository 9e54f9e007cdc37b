/*
 * Shows the summed attribute bonus of one collection group as six label rows. CommitData receives
 * a list of CollectActivitySumValue entries and reads each entry's attribute id and base value
 * from the hero, item or treasure table. It adds that value into one of six totals according to
 * the entry's is_have, activate and level, and then adds the server-sent handbook bonuses for the
 * same collection type from CollectActivityModel. CreatSumBuff then replaces the previous rows
 * with newly instantiated label renderers. CommitData uses the title label, grid and model that
 * Start fetches, so Start must run first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CollectActivitySumCanvas : UIScriptBehaviour
{
    private   CollectActivityModel mModel;  
    /// <summary>
    /// HP, AT, DF, MDF, FAT and FDF hold the totals for attribute ids 1, 2, 6, 7, 32 and 34, in
    /// that order; every CommitData resets them to 0.
    /// </summary>
    protected int HP;     
    protected int AT;
    protected int DF;
    protected int MDF;

    protected int FAT;
    protected int FDF;
    /// <summary>
    /// These are six parallel slots in the same id order: mArrStr holds each row's display name
    /// followed by ": ", and mArrStrNum holds the formatted total.
    /// </summary>
    protected string[] mArrStr;
    protected string[] mArrStrNum;

    private UIGrid mGridLbl;
    private List<GameObject> mLblGame;
    private UILabel mLblTittle;
    /// <summary>
    /// CreatData sets this from each entry's type (item 1, hero 2, treasure 3), so the last entry's
    /// type picks the server bonus list.
    /// </summary>
    private int mCollectType;

    protected override void Start()
    {
        UILabel labelDesc = UnityHelper.GetLabel(this.transform, "LabelDesc");
        labelDesc.text = "所有上陣夥伴將永久加成";
        labelDesc.MakePixelPerfect();
        mGridLbl = UnityHelper.Get<UIGrid>(this.transform, "Grid");
        mLblGame = new List<GameObject>();

        mLblTittle = UnityHelper.GetLabel(this.transform, "Tittle/Label");
        mLblTittle.text = string.Empty;
        mLblTittle.MakePixelPerfect();

        mModel = ModelManager.GetModel<CollectActivityModel>();

        base.Start();
    }

    /// <summary>
    /// Destroys the rows from the previous call before adding new ones, so repeated CommitData
    /// calls do not stack rows. Exactly six rows are built, one per slot, and a slot that no entry
    /// filled passes a null name.
    /// </summary>
    protected virtual void CreatSumBuff()
    {
        for (int i = 0; i < mLblGame.Count; i++)
        {
            GameObject.Destroy(mLblGame[i].gameObject);
        }
        mLblGame.Clear();

        for (int i = 0; i < 6; i++)
        {
            ASObject tempObj = new ASObject();
            tempObj["val"] = mArrStr[i];                                             
            tempObj["num"] = mArrStrNum[i];

            GameObject objLbl = AssetManager.LoadAtModule("HeroBuffLabelItemRenderer","HeroBuff");
            GameObject objLblClone = GameObject.Instantiate(objLbl) as GameObject;
            objLblClone.transform.parent = mGridLbl.transform;
            objLblClone.transform.localScale = Vector3.one;
            objLblClone.transform.localPosition = Vector3.zero;

            HeroBuffLabelItemRenderer itemRender = objLblClone.GetComponent<HeroBuffLabelItemRenderer>();
            itemRender.Data = tempObj;
            mLblGame.Add(objLblClone);
        }

        mGridLbl.repositionNow = true;
    }

    /// <summary>
    /// Returns the entry's attribute pair as [id, value] strings. Heroes use the part of
    /// list_attribute before ':', items use list_attribute3 and treasures use list_attribute1.
    /// Every call also overwrites the title, so with mixed entries the last one wins.
    /// </summary>
    private string[] CreatData(CollectActivitySumValue data)
    {
        string[] tempArrStr = new string[1];

        if (data.type == "hero")
        {
            var xmlHero = XmlModel.Get<XmlHero>(data.id);
            // Example: a list_attribute of "2,150:6,40" keeps "2,150" and splits it into ["2",
            // "150"].
            string[] tempArrStrAll = xmlHero.list_attribute.Split(':');
            tempArrStr = tempArrStrAll[0].Split(',');
            mLblTittle.text = "夥伴狂人加成";
            mCollectType = 2;
        }
        
        if (data.type == "item")
        {
            var xmlItem = XmlModel.Get<XmlItemArm>(data.id);
            tempArrStr = xmlItem.list_attribute3.Split(',');
            mLblTittle.text = "裝備狂人加成";
            mCollectType = 1;
            
        }

        if (data.type == "treasure")
        {         
            var xmlTreasure = XmlModel.Get<XmlItemTreasure>(data.id);
            tempArrStr = xmlTreasure.list_attribute1.Split(',');
            mLblTittle.text = "寶物狂人加成";
            
            mCollectType = 3;
        }
        mLblTittle.MakePixelPerfect();

        return tempArrStr;
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List<CollectActivitySumValue> tempList = (List<CollectActivitySumValue>)mData;

            mArrStr = new string[6];
            mArrStrNum = new string[6];

            HP = 0;
            AT = 0;
            DF = 0;
            MDF = 0;
            FAT = 0;
            FDF = 0;

            for (int i = 0; i < tempList.Count; i++)
            {
                string[] tempArrStr = CreatData(tempList[i]);

                // The attribute id chooses both the label slot and the total that receives the
                // value; ids outside the six are neither shown nor summed.
                XmlNumericBaseCell xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(tempArrStr[0]));
                if (xmlNumericBaseCell.id == 1) 
                {
                    mArrStr[0] = xmlNumericBaseCell.display_st + ": ";
                }
                if (xmlNumericBaseCell.id == 2)
                {
                    mArrStr[1] = xmlNumericBaseCell.display_st + ": ";
                }
                if (xmlNumericBaseCell.id == 6) 
                {
                    mArrStr[2] = xmlNumericBaseCell.display_st + ": ";
                }
                if (xmlNumericBaseCell.id == 7)
                {
                    mArrStr[3] = xmlNumericBaseCell.display_st + ": ";
                }
                if (xmlNumericBaseCell.id == 32) 
                {
                    mArrStr[4] = xmlNumericBaseCell.display_st + ": ";
                }
                if (xmlNumericBaseCell.id == 34)
                {
                    mArrStr[5] = xmlNumericBaseCell.display_st + ": ";
                }

                // Three separate rules add to the same total. is_have 1 together with activate 1
                // adds the base value for any type. activate 2 adds a level-scaled value, but only
                // for treasures and items. Heroes with activate 2 add nothing.
                if (tempList[i].is_have == 1 && tempList[i].activate == 1)
                {
                    if (xmlNumericBaseCell.id == 1)
                    {
                        HP = HP + int.Parse(tempArrStr[1]);
                    }
                    if (xmlNumericBaseCell.id == 2)
                    {
                        AT = AT + int.Parse(tempArrStr[1]);
                    }
                    if (xmlNumericBaseCell.id == 6)
                    {
                        DF = DF + int.Parse(tempArrStr[1]);
                    }
                    if (xmlNumericBaseCell.id == 7)
                    {
                        MDF = MDF + int.Parse(tempArrStr[1]);
                    }
                    if (xmlNumericBaseCell.id == 32)
                    {
                        FAT = FAT + int.Parse(tempArrStr[1]);
                    }
                    if (xmlNumericBaseCell.id == 34)
                    {
                        FDF = FDF + int.Parse(tempArrStr[1]);
                    }                    
                }

                if (tempList[i].type == "treasure")
                {
                    var xmlTreasure = XmlModel.Get<XmlItemTreasure>(tempList[i].id);
                    string[] tempArrAll = xmlTreasure.add_attribute.Split(',');
                    // Treasure example: base 50, add_attribute second field 10 and level 4 give
                    // tempInt 3, which adds 50 + 3 × 10 = 80. At level 0 or 1 only the base value
                    // is added.
                    int tempInt = Math.Max(tempList[i].level - 1, 0);
                    if (tempList[i].activate == 2)
                    {
                        if (xmlNumericBaseCell.id == 1)
                        {
                            HP = HP + int.Parse(tempArrStr[1]) + tempInt * int.Parse(tempArrAll[1]);
                        }
                        if (xmlNumericBaseCell.id == 2)
                        {
                            AT = AT + int.Parse(tempArrStr[1]) + tempInt * int.Parse(tempArrAll[1]);
                        }
                        if (xmlNumericBaseCell.id == 6)
                        {
                            DF = DF + int.Parse(tempArrStr[1]) + tempInt * int.Parse(tempArrAll[1]);
                        }
                        if (xmlNumericBaseCell.id == 7)
                        {
                            MDF = MDF + int.Parse(tempArrStr[1]) + tempInt * int.Parse(tempArrAll[1]);
                        }
                        if (xmlNumericBaseCell.id == 32)
                        {
                            FAT = FAT + int.Parse(tempArrStr[1]) + tempInt * int.Parse(tempArrAll[1]);
                        }
                        if (xmlNumericBaseCell.id == 34)
                        {
                            FDF = FDF + int.Parse(tempArrStr[1]) + tempInt * int.Parse(tempArrAll[1]);
                        }  
                    }
                    
                }

                if (tempList[i].type == "item")
                {
                    // Item example: base 20 at level 3 adds 60, and level 0 adds nothing.
                    if (tempList[i].activate == 2)
                    {
                        if (xmlNumericBaseCell.id == 1)
                        {
                            HP = HP + int.Parse(tempArrStr[1]) * tempList[i].level;
                        }
                        if (xmlNumericBaseCell.id == 2)
                        {
                            AT = AT + int.Parse(tempArrStr[1]) * tempList[i].level;
                        }
                        if (xmlNumericBaseCell.id == 6)
                        {
                            DF = DF + int.Parse(tempArrStr[1]) * tempList[i].level;
                        }                      
                        if (xmlNumericBaseCell.id == 7)
                        {
                            MDF = MDF + int.Parse(tempArrStr[1]) * tempList[i].level;
                        }
                        if (xmlNumericBaseCell.id == 32)
                        {
                            FAT = FAT + int.Parse(tempArrStr[1]) * tempList[i].level;
                        }
                        if (xmlNumericBaseCell.id == 34)
                        {
                            FDF = FDF + int.Parse(tempArrStr[1]) * tempList[i].level;
                        }
                    }                  
                }
            }

            // If several server entries share this stype, the last one's list is used. If none
            // match, the list stays empty and nothing is added. The model must already hold the
            // attributes reply (command 11).
            List<HandbookAttributesAddValue> handbookAttributesAddValues = new List<HandbookAttributesAddValue>();
            for (int i = 0; i < mModel.ListHandbookAttributesDataValue.Count; i++)
            {
                if(mModel.ListHandbookAttributesDataValue[i].stype == mCollectType)
                {
                    handbookAttributesAddValues = mModel.ListHandbookAttributesDataValue[i].list;
                }
            }
            if (handbookAttributesAddValues != null)
            {
                for (int i = 0; i < handbookAttributesAddValues.Count; i++)
                {
                    // Server bonus types use the same codes as the table attribute ids, so each
                    // value lands in the matching one of the six totals.
                    if (handbookAttributesAddValues[i].type == 1)
                    {
                        HP = HP + handbookAttributesAddValues[i].value;
                    }
                    if (handbookAttributesAddValues[i].type == 2)
                    {
                        AT = AT + handbookAttributesAddValues[i].value;
                    }
                    if (handbookAttributesAddValues[i].type == 6)
                    {
                        DF = DF + handbookAttributesAddValues[i].value;
                    }
                    if (handbookAttributesAddValues[i].type == 7)
                    {
                        MDF = MDF + handbookAttributesAddValues[i].value;
                    }
                    if (handbookAttributesAddValues[i].type == 32)
                    {
                        FAT = FAT + handbookAttributesAddValues[i].value;
                    }
                    if (handbookAttributesAddValues[i].type == 34)
                    {
                        FDF = FDF + handbookAttributesAddValues[i].value;
                    }
                }
            }


            // Each total gets an NGUI color tag and a plus sign in front of it; for example, AT
            // 230 becomes "[00ff00]+230".
            mArrStrNum[0] = "[00ff00]+" + HP;
            mArrStrNum[1] = "[00ff00]+" + AT;
            mArrStrNum[2] = "[00ff00]+" + DF;
            mArrStrNum[3] = "[00ff00]+" + MDF;
            mArrStrNum[4] = "[00ff00]+" + FAT;
            mArrStrNum[5] = "[00ff00]+" + FDF;

            CreatSumBuff();
        }
    }
}
