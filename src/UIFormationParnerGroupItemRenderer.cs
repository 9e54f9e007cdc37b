/*
 * Fills one partner-union card for a hero: the hero's head, frame, name and awake level, plus up
 * to three union rows, each with up to four partner heads and a bonus text. Start builds the view
 * once. It looks up the child widgets and instantiates twelve head renderers, four per grid, and
 * wires each one to open the hero popup on click. CommitData then hides every group and head and
 * lays out the groups and connector lines for the union count. It fills each union in turn,
 * lighting its text and line only when every partner in it is online. Union index 0 fills group1,
 * index 1 fills group3 and index 2 fills group2.
 */
using UnityEngine;

public class UIFormationParnerGroupItemRenderer : UIItemRenderer
{
    public UISprite head;

    public UISprite background;

    public UISprite headBg;

    public UILabel heroName;

    public UILabel awakeLevel;

    public GameObject group1;

    public GameObject group2;

    public GameObject group3;

    public UIGrid headGrid1;

    public UIGrid headGrid2;

    public UIGrid headGrid3;

    /// <summary>
    /// Reassigned in InitPartnerHeadItemRenderer from the heads under headGrid1, so an inspector
    /// value does not survive Start; CommitData uses this array's length for all three arrays.
    /// </summary>
    public UIFormationParnerHeadItemRenderer[] parnerHeadItems1;

    public UIFormationParnerHeadItemRenderer[] parnerHeadItems2;

    public UIFormationParnerHeadItemRenderer[] parnerHeadItems3;

    public UILabel unionCount;

    /// <summary>
    /// Found in InitView as the first UILabel under group1 to group3; each shows the bonus text of
    /// its union.
    /// </summary>
    private UILabel union1;

    private UILabel union2;

    private UILabel union3;

    /// <summary>
    /// line is the connector backdrop, and its sprite depends on the union count; line1 to line3
    /// are per-union highlight segments, left visible only for complete unions.
    /// </summary>
    private UISprite line;

    private UISprite line1;

    private UISprite line2;

    private UISprite line3;

    private UILabel noPartner;

    /// <summary>
    /// Reused for every head click; only hero_id is set before it goes to HeroPopup.
    /// </summary>
    private HeroValue mHeroValue;

    public ParnerGroupValue val;

    protected override void Start()
    {
        // CommitData reads the widgets and head arrays that these two calls set up.
        InitView();
        InitPartnerHeadItemRenderer();
        
        mHeroValue = new HeroValue();
        base.Start();
    }

    private void InitView()
    {
        // GetComponentInChildren returns the first match it finds, so the union label must be the
        // first UILabel found under each group.
        union1 = group1.GetComponentInChildren<UILabel>();
        union2 = group2.GetComponentInChildren<UILabel>();
        union3 = group3.GetComponentInChildren<UILabel>();

        line = transform.GetSprite("Line");
        line1 = transform.GetSprite("Line/Line1");
        line2 = transform.GetSprite("Line/Line2");
        line3 = transform.GetSprite("Line/Line3");

        noPartner = transform.GetLabel("NoPartner");
    }

    private void InitPartnerHeadItemRenderer()
    {
        GameObject itemRender = AssetManager.LoadAtModule("FormationPartnerHeadGridItemRenderer", "Formation");
        // Twelve heads, four per grid: i / 4 is integer division, so i = 0..3 go to headGrid1,
        // 4..7 to headGrid2 and 8..11 to headGrid3. For example, i = 6 gives 1.
        for (int i = 0; i < 12; i++)
        {
            GameObject o = Instantiate(itemRender) as GameObject;

            // set grid index
            if (Mathf.FloorToInt(i / 4) == 0)
            {
                o.transform.parent = headGrid1.transform;
            }
            else if (Mathf.FloorToInt(i / 4) == 1)
            {
                o.transform.parent = headGrid2.transform;
            }
            else if (Mathf.FloorToInt(i / 4) == 2)
            {
                o.transform.parent = headGrid3.transform;
            }
            // Assigning transform.parent keeps the world transform, so local scale and position
            // are reset into the grid's space.
            o.transform.localScale = Vector3.one;
            o.transform.localPosition = Vector3.zero;
            // The listener sits on the instantiated root, and OnClickHead searches down from it
            // for the head renderer.
            UIEventListener.Get(o).onClick = OnClickHead;
        }

        // Ask each grid to re-lay out the children just added.
        headGrid1.repositionNow = true;
        headGrid2.repositionNow = true;
        headGrid3.repositionNow = true;
        // Read after instantiation, so each array holds the head renderers now under its grid,
        // including the four created above.
        parnerHeadItems1 = headGrid1.GetComponentsInChildren<UIFormationParnerHeadItemRenderer>();
        parnerHeadItems2 = headGrid2.GetComponentsInChildren<UIFormationParnerHeadItemRenderer>();
        parnerHeadItems3 = headGrid3.GetComponentsInChildren<UIFormationParnerHeadItemRenderer>();
    }

    private void OnClickHead(GameObject go)
    {
        // Uses the head's bound data, so only heads filled by CommitData carry a hero to show.
        UIFormationParnerHeadItemRenderer parnerHeadItem = go.GetComponentInChildren<UIFormationParnerHeadItemRenderer>();
        ParnerHeadItemValue parnerHeadItemValue = parnerHeadItem.Data as ParnerHeadItemValue;
        mHeroValue.hero_id = parnerHeadItemValue.hero.id;
        HeroPopup.Show(mHeroValue, "Back");
    }

    private void OnShowHero()
    {

    }


    /// <summary>
    /// Builds the bonus text for one union id: the union name, then one entry per attribute.
    /// attribute_type is a '|'-separated list of 'type,value' pairs. Types 11, 12, 16 and 17 each
    /// get their own label and a percent, and any other type is skipped. For example, '11,10|12,5'
    /// yields the name and ': ', then the type-11 label with +10% and the type-12 label with +5%,
    /// each followed by a space.
    /// </summary>
    private string GetUnionAdd(string unionId)
    {
        string returnStr;

        XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(unionId);

        returnStr = xmlUnion.name + ": ";

        string[] attributeStr = xmlUnion.attribute_type.Split('|');

        for (int j = 0; j < attributeStr.Length; j++)
        {
            string[] strings = attributeStr[j].Split(',');
            // int.Parse throws if a type or a value is not a whole number.
            switch (int.Parse(strings[0]))
            {
                case 11:
                    returnStr = returnStr + "生命+" + int.Parse(strings[1]) + "% ";
                    break;
                case 12:
                    returnStr = returnStr + "攻擊力+" + int.Parse(strings[1]) + "% ";
                    break;
                case 16:
                    returnStr = returnStr + "法防+" + int.Parse(strings[1]) + "% ";
                    break;
                case 17:
                    returnStr = returnStr + "物防+" + int.Parse(strings[1]) + "% ";
                    break;
            }
        }

        return returnStr;
    }

    protected override void CommitData()
    {
        // parnerHeadItemData is a list of unions, each a list of partner heads; unions is a
        // '|'-separated list of union ids, read with the same index.
        FormationPartnerItemValue data = (FormationPartnerItemValue)mData;
        GameObject headIcon = AssetManager.LoadAtCommon("HeadIcon");
        GameObject controls = AssetManager.LoadAtCommon("Controls");
        XmlHero heroXml = XmlModel.Get<XmlHero>(data.hero.hero_id);

        head.atlas = headIcon.GetComponent<UIAtlas>();
        head.spriteName = heroXml.head_icon;

        background.atlas = controls.GetComponent<UIAtlas>();
        background.spriteName = "hero_frame_" + heroXml.quality;

        headBg.atlas = controls.GetComponent<UIAtlas>();
        headBg.spriteName = "frame_color_" + heroXml.quality;

        heroName.text = getColorName(data.hero.qua, data.hero.hero_name);

        awakeLevel.text = "+" + data.hero.relive_level;

        // Green "(active/max)" counter, for example (2/3).
        unionCount.text = "[00FF00](" + data.nowAcitveUnions + "/" + data.maxUnion + ")[-]";

        // Start from a blank card: groups and all heads are hidden, and only those with data are
        // shown again below.
        group1.gameObject.SetActive(false);
        group2.gameObject.SetActive(false);
        group3.gameObject.SetActive(false);
        // Called before the union loop because it switches the highlight lines on for the layout;
        // the loop then turns each one off again unless its union is complete.
        SetItemPositionByCount(data.parnerHeadItemData.Count);

        // The first array's length bounds all three arrays, so headGrid2 and headGrid3 must hold
        // at least as many heads as headGrid1.
        for (int j = 0; j < parnerHeadItems1.Length; j++)
        {
            parnerHeadItems1[j].gameObject.SetActive(false);
            parnerHeadItems2[j].gameObject.SetActive(false);
            parnerHeadItems3[j].gameObject.SetActive(false);
        }

        // A hero with no unions gets a message label in place of the groups.
        if (data.parnerHeadItemData.Count == 0)
        {
            noPartner.gameObject.SetActive(true);
            noPartner.text = "該夥伴沒有小夥伴緣分";
            noPartner.MakePixelPerfect();
        }
        else
        {
            noPartner.gameObject.SetActive(false);
        }

        // Only indices 0 to 2 have a case, so at most three unions are drawn;
        // SetItemPositionByCount likewise has layouts only for zero to three.
        for (int i = 0; i < data.parnerHeadItemData.Count; i++)
        {
            // The id list is split again on each pass, and unions[i] must exist for every drawn
            // union.
            string[] unions = data.unions.Split('|');
            // j counts the online partners in this union; the union is complete when j equals the
            // union's size.
            int j = 0;

            switch (i)
            {
                case 0:
                    group1.gameObject.SetActive(true);
                    // A union can show at most four partners, the number of heads in each grid.
                    for (int k = 0; k < data.parnerHeadItemData[i].Count; k++)
                    {
                        parnerHeadItems1[k].gameObject.SetActive(true);
                        parnerHeadItems1[k].Data = data.parnerHeadItemData[i][k];
                        if (data.parnerHeadItemData[i][k].isOnLine)
                        {
                            j++;
                        }
                    }
                    // A complete union gets yellow text and its highlight line; any other union
                    // gets gray text and no line.
                    if (j == data.parnerHeadItemData[i].Count)
                    {
                        union1.text = "[FFFF00]" + GetUnionAdd(unions[0]) + "[-]";
                    }
                    else
                    {
                        union1.text = "[A4A4A4]" + GetUnionAdd(unions[0]) + "[-]";
                    }

                    line1.gameObject.SetActive(j == data.parnerHeadItemData[i].Count);

                    break;
                case 1:
                    // The second union goes to group3, the bottom slot, which the two-union layout
                    // places at -230 below group1 at -60.
                    group3.gameObject.SetActive(true);
                    for (int k = 0; k < data.parnerHeadItemData[i].Count; k++)
                    {
                        parnerHeadItems3[k].gameObject.SetActive(true);
                        parnerHeadItems3[k].Data = data.parnerHeadItemData[i][k];
                        if (data.parnerHeadItemData[i][k].isOnLine)
                        {
                            j++;
                        }
                    }
                    if (j == data.parnerHeadItemData[i].Count)
                    {
                        union3.text = "[FFFF00]" + GetUnionAdd(unions[1]) + "[-]";
                    }
                    else
                    {
                        union3.text = "[A4A4A4]" + GetUnionAdd(unions[1]) + "[-]";
                    }

                    line3.gameObject.SetActive(j == data.parnerHeadItemData[i].Count);

                    break;
                case 2:
                    // The third union fills group2, the middle slot of the three-union layout.
                    group2.gameObject.SetActive(true);
                    for (int k = 0; k < data.parnerHeadItemData[i].Count; k++)
                    {
                        parnerHeadItems2[k].gameObject.SetActive(true);
                        parnerHeadItems2[k].Data = data.parnerHeadItemData[i][k];
                        if (data.parnerHeadItemData[i][k].isOnLine)
                        {
                            j++;
                        }
                    }
                    if (j == data.parnerHeadItemData[i].Count)
                    {
                        union2.text = "[FFFF00]" + GetUnionAdd(unions[2]) + "[-]";
                    }
                    else
                    {
                        union2.text = "[A4A4A4]" + GetUnionAdd(unions[2]) + "[-]";
                    }

                    line2.gameObject.SetActive(j == data.parnerHeadItemData[i].Count);

                    break;
            }
        }
    }

    /// <summary>
    /// Places the groups and picks the connector sprites for 0 to 3 unions; any other count leaves
    /// the positions and lines as they were. With three unions, the groups sit at y 0, -145 and
    /// -290. With two, group1 and group3 move to -60 and -230, and the middle line2 is hidden. With
    /// one, group1 alone sits at -145, and only line1 shows, moved to the center. With none, every
    /// line is hidden.
    /// </summary>
    private void SetItemPositionByCount(int count)
    {
        if (count == 3)
        {
            group1.transform.localPosition = new Vector3(0, 0, 0);
            group2.transform.localPosition = new Vector3(0, -145, 0);
            group3.transform.localPosition = new Vector3(0, -290, 0);

            line.gameObject.SetActive(true);
            line.spriteName = "line-three";

            line1.gameObject.SetActive(true);
            line2.gameObject.SetActive(true);
            line3.gameObject.SetActive(true);

            line1.spriteName = "line-three-shine-1";
            line2.spriteName = "line-three-shine-2";
            line3.spriteName = "line-three-shine-3";

            line1.transform.localPosition = new Vector3(0, 64, 0);
            line2.transform.localPosition = new Vector3(0, 0, 0);
            line3.transform.localPosition = new Vector3(0, -63, 0);
        }
        else if (count == 2)
        {
            group1.transform.localPosition = new Vector3(0, -60, 0);
            group3.transform.localPosition = new Vector3(0, -230, 0);

            line.gameObject.SetActive(true);
            line.spriteName = "line-two";

            line1.gameObject.SetActive(true);
            line2.gameObject.SetActive(false);
            line3.gameObject.SetActive(true);

            line1.spriteName = "line-two-shine-1";
            line3.spriteName = "line-two-shine-3";

            line1.transform.localPosition = new Vector3(0, 60, 0);
            line2.transform.localPosition = new Vector3(0, 0, 0);
            line3.transform.localPosition = new Vector3(0, -60, 0);
        }
        else if (count == 1)
        {
            group1.transform.localPosition = new Vector3(0, -145, 0);

            line.gameObject.SetActive(true);
            line.spriteName = "line-one";

            line1.gameObject.SetActive(true);
            line2.gameObject.SetActive(false);
            line3.gameObject.SetActive(false);

            // The single-union case reuses the middle segment sprite of the three-union set.
            line1.spriteName = "line-three-shine-2";
            line1.transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (count == 0)
        {
            line.gameObject.SetActive(false);
            line1.gameObject.SetActive(false);
            line2.gameObject.SetActive(false);
            line3.gameObject.SetActive(false);

        }
    }


    /// <summary>
    /// Wraps the name in a color tag for quality 1 to 6, from white up to red; any other quality
    /// returns an empty string, so the label shows nothing.
    /// </summary>
    private string getColorName(int quality, string name)
    {
        string nameStr = string.Empty;
        switch (quality)
        {
            case 1:
                nameStr = "[FFFFFF]" + name + "[-]";
                break;
            case 2:
                nameStr = "[00FF00]" + name + "[-]";
                break;
            case 3:
                nameStr = "[63B8FF]" + name + "[-]";
                break;
            case 4:
                nameStr = "[8A2BE2]" + name + "[-]";
                break;
            case 5:
                nameStr = "[EE7621]" + name + "[-]";
                break;
            case 6:
                nameStr = "[FF0000]" + name + "[-]";
                break;
        }
        return nameStr;
    }
}
