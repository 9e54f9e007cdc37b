/*
 * Renders one treasure as its body image with a ring of fragment renderers around it. CommitData
 * destroys the fragments from the previous data, then places one fragment per entry at fixed
 * offsets from GetPosition and gives each its id and owned count. Fragment clicks are passed on as
 * 'click_frag', and a click on the body as 'click_body', through this renderer's own eventHandler.
 * ShowComposeEffect starts each fragment's move tween.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISnatchTreasureBodyItemRenderer : UIItemRenderer
{
    //body:UITexture,treasureName:UILabel,nameBg:UISprite
    public UITexture body;
    public UILabel treasureName;
    public UISprite nameBg;

    // List<UISnatchTreasureFragItemRenderer>
    private List<UISnatchTreasureFragItemRenderer> mFrags; // data
    // the cell of mFrags
    private List<GameObject> mFragBodys;

    private UISprite mFrag;
    protected override void Start()
    {
        mFrags = new List<UISnatchTreasureFragItemRenderer>();
        mFragBodys = new List<GameObject>();
        base.Start();
    }

    protected override void CommitData()
    {
        SnatchTreasureItemValue data = (SnatchTreasureItemValue)mData;

        // Old fragment objects are destroyed before rebuilding, so setting new data does not pile
        // up fragments.
        for (int i = 0; i < mFragBodys.Count; i++)
        {
            Destroy(mFragBodys[i]);
        }
        mFragBodys.Clear();
        mFrags.Clear();

        // instatiate the frg 
        GameObject fragBody = AssetManager.LoadAtModule("SnatchTreasureFragItemRenderer", "SnatchTreasure");

        // Only counts 3 to 6 have a layout; any other count shows no fragments, though the body is
        // still shown.
        if (GetPosition(data.frag.Count)!=null)
        {
            string[] position = GetPosition(data.frag.Count).Split('|');
            for (int i = 0; i < data.frag.Count; i++)
            {
                // Each '|' entry is an 'x,y' offset; with three fragments, frag0 sits at (0,145)
                // and frag1 at (-140,-75).
                string[] pos = position[i].Split(',');
                Vector3 vec = new Vector3();
                vec.x = float.Parse(pos[0]);
                vec.y = float.Parse(pos[1]);
                vec.z = 0;
                var tempObj = Instantiate(fragBody) as GameObject;
                tempObj.transform.parent = transform;
                tempObj.transform.localScale = Vector3.one;
                tempObj.transform.localPosition =vec;
                tempObj.name="frag"+ i;
                mFragBodys.Add(tempObj);
                SnatchTreasureFragValue value = new SnatchTreasureFragValue();
                TreasureFragmentValue temp = data.frag[i];
                value.fragId = temp.item_id;
                value.fragCount = temp.num;
                UISnatchTreasureFragItemRenderer render = tempObj.GetComponent<UISnatchTreasureFragItemRenderer>();
                render.Data = value;
                render.eventHandler = OnClickFrag;
                mFrags.Add(render);
            }
        }
        XmlItemTreasure tempTreasure = XmlModel.Get<XmlItemTreasure>(data.treaid);
        body.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTreasureBodyPath(tempTreasure.body_img));

        // minor_type 5 and 6 get fixed square sizes; other types keep the body's current size.
        if (tempTreasure.minor_type == 5)
        {
            body.width = 345;
            body.height = 345;
        }
        else if (tempTreasure.minor_type == 6)
        {
            body.width = 307;
            body.height = 307;
        }
        body.gameObject.SetActive(true);
        nameBg.gameObject.SetActive(true);
        treasureName.text = GetColor(tempTreasure.quality) + tempTreasure.name + "[-]";
    }

    /// <summary>
    /// Maps quality 1 to 6 to a colour tag; any other quality gives an empty string.
    /// </summary>
    private string GetColor(int quality)
    {
        string reString = string.Empty;
        switch (quality)
        {
            case 1:
                reString = "[FFFFFF]";
                break;
            case 2:
                reString = ColorConfig.GreenString;
                break;
            case 3:
                reString = ColorConfig.BlueString;
                break;
            case 4:
                reString = ColorConfig.PurpleString;
                break;
            case 5:
                reString = ColorConfig.OrangeString;
                break;
            case 6:
                reString = ColorConfig.RedString;
                break;
        }
        return reString;
    }

    public void ShowComposeEffect()
    {
        // Index i means the same fragment in mFrags and mFragBodys because CommitData fills both
        // together. Each icon tweens to its fragment's placement offset negated.
        for (int i = 0; i < mFrags.Count; i++)
        {
            mFrags[i].MoveTheFrag(mFragBodys[i].transform.localPosition);
        }
    }

    private string GetPosition(int count)
    {
        if (count == 3)
        {
            return "0,145|-140,-75|140,-75";
        }
        else if (count == 4)
        {
            return "0,145|-160,15|160,15|0,-120";
        }
        else if (count == 5)
        {
            return "0,145|-135,40|-100,-100|100,-100|135,40";
        }
        else if (count == 6)
        {
            return "0,145|-150,83|-150,-57|0,-120|150,-57|150,83";
        }
        return null;
    }

    /// <summary>
    /// Passes a fragment click on as 'click_frag' with that fragment's SnatchTreasureFragValue and
    /// drops the original type.
    /// </summary>
    private void OnClickFrag(string type,object data)
    {
        if (eventHandler != null)
        {
            eventHandler("click_frag", data);
        }
    }

    /// <summary>
    /// NGUI calls this when the body is clicked; it sends the whole SnatchTreasureItemValue as
    /// 'click_body'.
    /// </summary>
    private void OnClick()
    {
        if (eventHandler!=null)
        {
            eventHandler("click_body", mData);
        }
    }
}
