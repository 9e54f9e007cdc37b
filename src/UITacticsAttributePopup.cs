/*
 * Shows a tactic's name, level, type and level-gated attribute list in a panel that grows to fit
 * the text and opens with a vertical scale tween. CommitData fills it from a TacticsValue, and a
 * click on this object collapses the panel and then deactivates it.
 */
using UnityEngine;

public class UITacticsAttributePopup : UIScriptBehaviour
{
	GameObject mPanel;
	GameObject mTop;
	UILabel mName;
	UILabel mLevel;
	UILabel mType;
	UILabel mAttribute;
	UISprite mBackground;
	
	protected override void Start()
	{
		mPanel = UnityHelper.GetObject(transform, "Panel");
		mTop   = UnityHelper.GetObject(mPanel, "Top");
		mName  = UnityHelper.GetLabel(mTop, "Name");
		mLevel = UnityHelper.GetLabel(mTop, "Level");
		mType  = UnityHelper.GetLabel(mTop, "Type");
		mAttribute = UnityHelper.GetLabel(mPanel, "Attribute");
		mBackground = UnityHelper.GetSprite(mPanel, "Background");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		TacticsValue data = mData as TacticsValue;
		if (data != null)
		{
			XmlFormation xml = XmlModel.Get<XmlFormation>(data.fid);
			if (xml == null)
				return;
			
			mName.text = xml.name;
			mName.color = ColorConfig.GetColor(xml.quality);
			mType.text = xml.formation_type;
			mLevel.text = "+" + data.level;
			string arr = string.Empty;
			// Same level:id parsing and yellow or gray coloring as the strengthen screen's top
			// block.
			string[] attrs = xml.formation_att.Split(',');
			for (int i = 0; i < attrs.Length; i++)
			{
				string[] temp = attrs[i].Split(':');
				if (temp.Length < 2) 
					continue;

				XmlFormationAdd add = XmlModel.Get<XmlFormationAdd>(temp[1]);
				if (add == null)
					continue;

				if (arr != string.Empty)
					arr += "\n";
				
				string color = "[aaaaaa]";
				if (data.level >= int.Parse(temp[0]))
					color = "[ffff00]";
				arr += ColorConfig.FormatText("(" + temp[0] + "級) " + add.info, color);
			}
			mAttribute.text = arr;			
			// The background is 100 taller than the text, and the header sits 55 below its top
			// half: a text height of 200 gives a background of 300 and a header y of 95.
			int height = mAttribute.height + 100;
			mBackground.height = height;
			mTop.transform.localPosition = new Vector3(0, height / 2f - 55, 0);
			// Starts flat in Y and scales to full size over 0.15 s.
			mPanel.transform.localScale = new Vector3(1, 0, 1);			
			TweenScale scale = TweenScale.Begin(mPanel, 0.15f, Vector3.one);
			scale.method = UITweener.Method.EaseOut;
			
			Vector3 levelPos = mLevel.transform.localPosition;
			levelPos.x = mName.width / 2f + 3;		
			mLevel.transform.localPosition = levelPos;
		}
	}
	
	void OnClick()
	{
		TweenScale scale = TweenScale.Begin(mPanel, 0.15f, new Vector3(1, 0, 1));
		scale.method = UITweener.Method.EaseOut;
		// A one-shot listener, so repeated closes don't stack handlers; deactivation waits until
		// the collapse finishes.
		EventDelegate.Add(scale.onFinished, ()=>{
			gameObject.SetActive(false);
		}, true);
	}
}
