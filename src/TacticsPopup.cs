/*
 * Shows a single popup describing one tactic: its name, type, description, how it is obtained and
 * the attribute bonuses it unlocks by level. Show loads the prefab once, registers it with
 * PopupManager and then assigns Data; CommitData fills the labels from the tactic's XmlFormation
 * entry and plays a spring animation on the attribute panel. The close button and Hide both
 * destroy the popup object.
 */
using UnityEngine;

public class TacticsPopup : UIScriptBehaviour
{
    private UILabel mName;
    private UILabel mType;
    private UILabel mDescription;
    private UILabel mGetting;
    private UILabel mAttribute;
    private UITacticsIconRender mIconRender;
    private UIPanel mPanel;

    static private TacticsPopup mInstance = null;

	/// <summary>
	/// Looks up the labels, icon renderer and attribute panel under the "Info" child and wires the
	/// close button before base.Start runs.
	/// </summary>
	protected override void Start()
	{
        GameObject go = UnityHelper.GetObject(transform, "Info");
        mName = UnityHelper.GetLabel(go, "Name");
        mType = UnityHelper.GetLabel(go, "Type");
        mDescription = UnityHelper.GetLabel(go, "Description");
        mAttribute = UnityHelper.GetLabel(go, "Attribute/Label");
        mGetting = UnityHelper.GetLabel(go, "Getting");
        mIconRender = UnityHelper.Get<UITacticsIconRender>(go, "IconRender");
        mPanel = UnityHelper.Get<UIPanel>(go, "Attribute");

        UIButton button = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(button.onClick, OnClickClose);

        base.Start();
	}

    protected override void CommitData()
    {
        TacticsValue tvalue = mData as TacticsValue;
        if (tvalue != null)
        {
            // If no XmlFormation entry matches the tactic's fid, the popup keeps whatever it
            // showed before and no animation is played.
            XmlFormation xml = XmlModel.Get<XmlFormation>(tvalue.fid);
            if (xml == null)
            {
                return;
            }
            mIconRender.Data = tvalue;
            mName.text = xml.name;
            mName.color = ColorConfig.GetColor(xml.quality);
            mType.text = xml.formation_type;
            mDescription.text = xml.desc;
            mGetting.text = xml.re_desc.Replace("|", "\n");

            // Places the type label 5 units to the right of the name's rendered width and 5 units
            // lower, so that it follows names of any length.
            Vector3 pos = mName.transform.localPosition;
            pos.x += mName.width + 5f;
            pos.y -= 5f;
            mType.transform.localPosition = pos;

            string temp = string.Empty;
            // formation_att holds comma-separated "level:id" pairs; for "3:101,5:102" this builds
            // two lines, each starting with the level number in parentheses followed by the bonus
            // info looked up by id.
            string[] results1 = xml.formation_att.Split(new char[] { ',' });
            for (int i = 0; i < results1.Length; i++)
            {
                string[] results2 = results1[i].Split(new char[] { ':' });
                // Entries without a colon, or whose id has no XmlFormationAdd entry, are skipped
                // without leaving a blank line.
                if (results2.Length < 2)
                {
                    continue;
                }
                XmlFormationAdd xmlFormationAdd = XmlModel.Get<XmlFormationAdd>(results2[1]);
                if (xmlFormationAdd == null)
                {
                    continue;
                }
                if (temp != string.Empty)
                {
                    temp += "\n";
                }
                temp += "(" + results2[0] + "級解鎖) " + xmlFormationAdd.info;
            }
            mAttribute.text = temp;

            TweenOut();
        }
    }

    private void TweenOut()
    {
        // Each data commit resets the panel position and clip offset to zero, then springs it down
        // to y -100 at strength 30; TweenIn springs it back once that finishes.
        Vector3 target = new Vector3(0, -100f, 0);
        mPanel.transform.localPosition = Vector3.zero;
        mPanel.clipOffset = Vector2.zero;
        SpringPanel sp = SpringPanel.Begin(mPanel.gameObject, target, 30f);
        sp.onFinished = TweenIn;
    }

    private void TweenIn()
    {
        SpringPanel.Begin(mPanel.gameObject, Vector3.zero, 30f);
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }

    static public void Show(TacticsValue value)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TacticsPopup", "Tactics");
            GameObject temp = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(temp, true, false, null);
            mInstance = temp.GetComponent<TacticsPopup>();
        }
        // Setting Data on an existing instance refreshes the open popup instead of opening a
        // second one.
        mInstance.Data = value;
    }

    static public void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClickClose();
            mInstance = null;
        }
    }
}
