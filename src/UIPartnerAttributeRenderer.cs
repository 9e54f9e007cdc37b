/*
 * Shows one formation partner's body, name and aptitude, with a list below of the bonuses that
 * partner grants by level and by relive level. CommitData finds the bonus-table rows whose
 * qualifications match the hero's. It turns their 'strengthen' and 'advanced' threshold lists into
 * four rows: reached and next bonuses for level, then the same for relive. Clicking the body
 * raises SHOW_HERO_FROM_PARTNER with the bound hero.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPartnerAttributeRenderer : UIItemRenderer
{
    private GameObject mHeroHead;

    private UILabel mName;

    private UILabel mQualifications;

    private UITexture mBody;

    private UIListLayoutTiled mListContent;

    /// <summary>
    /// Reused across CommitData calls; it is cleared only when a matching table row is found, and
    /// it is handed to the list as it stands.
    /// </summary>
    private List<PartnerAttributeCellValue> mList;

    /// <summary>
    /// Loaded once in InitEvent and scanned on every CommitData.
    /// </summary>
    private List<XmlLittleFriendAdd> mAllLittleFriendAdds;

    protected override void Start()
    {
        InitView();
        InitEvent();


        base.Start();
    }

    private void InitView()
    {
        mHeroHead = transform.GetObject("HeroHead");
        mName = mHeroHead.GetLabel("Name");
        mQualifications = mHeroHead.GetLabel("Qualifications");
        mBody = mHeroHead.Get<UITexture>("Body");

        UIPanel attributePanel = transform.Get<UIPanel>("Attribute");
        mListContent = attributePanel.GetComponentInChildren<UIListLayoutTiled>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("AttributeCellRenderer", "Formation");
    }

    private void InitEvent()
    {
        mList = new List<PartnerAttributeCellValue>();
        mAllLittleFriendAdds = XmlModel.GetAll<XmlLittleFriendAdd>();

        UIEventListener.Get(mBody.gameObject).onClick = OnClickBody;
    }

    /// <summary>
    /// Reports a body click, with the bound hero, to whoever set eventHandler.
    /// </summary>
    private void OnClickBody(GameObject go)
    {
        if (eventHandler != null)
        {
           eventHandler("SHOW_HERO_FROM_PARTNER", mData);
        }
    }

    protected override void CommitData()
    {

        // Null data leaves the card as it was.
        HeroValue heroValue = (HeroValue)mData;
        if (heroValue != null)
        {
            XmlHero heroXml = XmlModel.Get<XmlHero>(heroValue.hero_id);
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(heroXml.body_img));
            mName.text = ColorConfig.GetColorStr(heroValue.qua) + heroValue.hero_name;
            mQualifications.text = ColorConfig.RedString + heroXml.qualifications + "資質";

            for (int i = 0; i < mAllLittleFriendAdds.Count; i++)
            {
                // Every row with the hero's qualifications rebuilds mList from the start, so if
                // several rows match, only the last one's bonuses stay shown.
                if (mAllLittleFriendAdds[i].qualifications == heroXml.qualifications)
                {
                    // Both columns are '|'-separated 'threshold:attributes' entries, expected in
                    // rising threshold order because each walk stops at the first threshold not
                    // yet reached; the attribute text is passed through as is.
                    string[] strAdvanced = mAllLittleFriendAdds[i].advanced.Split('|');
                    string[] strStrength = mAllLittleFriendAdds[i].strengthen.Split('|');
                    bool isLevel = true;
                    bool isRelive = true;
                    mList.Clear();
                    PartnerAttributeCellValue currentLevel = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue nextLevel = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue currentRelive = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue nextRelive = new PartnerAttributeCellValue();

                    string[] currAttr = new string[2];
                    string[] nextAttr = new string[2];

                    // Walks the level thresholds; currAttr is the previous entry, or a zero
                    // placeholder before the first. Each reached threshold appends the previous
                    // entry's attributes to currentLevel. At the first threshold above hero_level,
                    // it appends the previous entry once more and adds currentLevel at the hero's
                    // level. nextLevel follows with that threshold's attributes and level. For
                    // example, with '10:a|20:b|30:c' and level 25, currentLevel collects the
                    // placeholder, a and b, and nextLevel gets c at level 30.
                    for (int j = 0; j < strStrength.Length; j++)
                    {
                        string[] str = strStrength[j].Split(':');
                        if (j > 0)
                        {
                            currAttr = strStrength[j - 1].Split(':');
                        }
                        else
                        {
                            currAttr = "0:0,0;0,0".Split(':');
                        }

                        // Empty entries, such as one left by a trailing '|', are skipped.
                        if (str[0] != string.Empty)
                        {
                            // int.Parse throws if a threshold is not a whole number.
                            if (heroValue.hero_level < int.Parse(str[0]))
                            {
                                if (j == 0)
                                {
                                    currentLevel.id = mList.Count + 1;
                                    currentLevel.attributes = "0,0;0,0";
                                    currentLevel.level = heroValue.hero_level;
                                    mList.Add(currentLevel);
                                }
                                else
                                {
                                    currentLevel.id = mList.Count + 1;
                                    currentLevel.attributes = currentLevel.attributes + "|" + currAttr[1];
                                    currentLevel.level = heroValue.hero_level;
                                    mList.Add(currentLevel);
                                }

                                nextLevel.id = mList.Count + 1;
                                nextLevel.attributes = str[1];
                                nextLevel.level = int.Parse(str[0]);
                                mList.Add(nextLevel);

                                isLevel = false;
                                break;
                            }

                            if (currentLevel.attributes != string.Empty)
                            {
                                currentLevel.attributes = currentLevel.attributes + "|" + currAttr[1];
                            }
                            else
                            {
                                currentLevel.attributes += currAttr[1];
                            }
                        }
                    }

                    // Every threshold reached: the last entry's attributes close the current row,
                    // both rows get level -1, and the next row carries only the zero placeholder.
                    if (isLevel)
                    {
                        if (strStrength[strStrength.Length - 1] != string.Empty)
                        {
                            currAttr = strStrength[strStrength.Length - 1].Split(':');
                        }
                        currentLevel.id = mList.Count + 1;
                        currentLevel.level = -1;
                        currentLevel.attributes = currentLevel.attributes + "|" + currAttr[1];

                        mList.Add(currentLevel);

                        nextLevel.id = mList.Count + 1;
                        nextLevel.attributes = "0,0;0,0";
                        nextLevel.level = -1;

                        mList.Add(nextLevel);
                    }

                    // The same walk for relive thresholds against relive_level, except that here
                    // nextRelive accumulates the reached bonuses and currentRelive holds the
                    // upcoming threshold; the accumulated row is still added first.
                    for (int j = 0; j < strAdvanced.Length; j++)
                    {
                        string[] str = strAdvanced[j].Split(':');
                        if (j > 0)
                        {
                            nextAttr = strAdvanced[j - 1].Split(':');
                        }
                        else
                        {
                            nextAttr = "0:0,0;0,0".Split(':');
                        }

                        if (str[0] != string.Empty)
                        {
                            if (heroValue.relive_level < int.Parse(str[0]))
                            {
                                if (j == 0)
                                {
                                    nextRelive.id = mList.Count + 1;
                                    nextRelive.attributes = "0,0;0,0";
                                    nextRelive.level = heroValue.relive_level;
                                    mList.Add(nextRelive);
                                }
                                else
                                {
                                    nextRelive.id = mList.Count + 1;
                                    nextRelive.attributes = nextRelive.attributes + "|" + nextAttr[1];
                                    nextRelive.level = heroValue.relive_level;
                                    mList.Add(nextRelive);
                                }

                                currentRelive.id = mList.Count + 1;
                                currentRelive.attributes = str[1];
                                currentRelive.level = int.Parse(str[0]);
                                mList.Add(currentRelive);

                                isRelive = false;
                                break;
                            }

                            if (nextRelive.attributes != string.Empty)
                            {
                                nextRelive.attributes = nextRelive.attributes + "|" + nextAttr[1];
                            }
                            else
                            {
                                nextRelive.attributes += nextAttr[1];
                            }
                        }
                    }

                    // Every relive threshold reached: both rows get level -1, as in the level case
                    // above.
                    if (isRelive)
                    {
                        if (strAdvanced[strAdvanced.Length - 1] != string.Empty)
                        {
                            nextAttr = strAdvanced[strAdvanced.Length - 1].Split(':');
                        }
                        nextRelive.id = mList.Count + 1;
                        nextRelive.level = -1;
                        nextRelive.attributes = nextRelive.attributes + "|" + nextAttr[1];

                        mList.Add(nextRelive);

                        currentRelive.id = mList.Count + 1;
                        currentRelive.attributes = "0,0;0,0";
                        currentRelive.level = -1;

                        mList.Add(currentRelive);

                    }
                    // With one matching row, the list reads current level, next level, reached
                    // relive and upcoming relive, with ids 1 to 4.
                    mListContent.DataProvider = new ListCollection(mList);
                }
            }
        }
    }
}
