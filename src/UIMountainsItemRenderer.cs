/*
 * Shows one family as a mountain whose sprite and name colour depend on how many dragon balls it
 * holds, with an icon, the count and a marker for hostile families; a click raises
 * "Open_snatch_win" with the family data.
 */
using UnityEngine;

public class UIMountainsItemRenderer : UIItemRenderer
{
	private UISprite mImage;
	private UILabel mNameLabel;
	private UISprite mIcon;
	private UILabel mNumLabel;
	private UISprite mDiDui;

	protected override void Start()
	{
		mImage = UnityHelper.GetSprite(transform, "Image");
		mNameLabel = UnityHelper.GetLabel(transform, "NameLabel");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mNumLabel = UnityHelper.GetLabel(mIcon.transform, "Label");
		mDiDui = UnityHelper.GetSprite(transform, "Didui");

		base.Start();

		UIEventListener.Get(gameObject).onClick = OnClickImage;
	}


	protected override void CommitData()
	{
		if (mData != null)
		{
			FamilyDragonInfValue val = mData as FamilyDragonInfValue;

			// Only the first XmlBallRob row is used for the thresholds.
			XmlBallRob xml = XmlModel.GetAll<XmlBallRob>()[0];

			mNameLabel.text = "[00A2FF]";

			string[] str = xml.building_change.Split('|');
			// building_change holds "threshold,index" pairs split by '|', scanned from last to
			// first; with "0,1|10,2|20,3" and 15 balls, 20 fails and 10 passes, giving sprite
			// mountains2.
			for (int i = str.Length - 1; i >= 0; i--)
			{
				string[] str1 = str[i].Split(',');

				// The image is reset to mountains1 on each pass, so it stays mountains1 when no
				// threshold is reached.
				mImage.spriteName = "mountains1";

				if (val.dragon_ball_num >= int.Parse(str1[0]))
				{
					mImage.spriteName = "mountains" + str1[1];
					switch (str1[1])
					{
						case "3": 
							mNameLabel.text = "[FFAE00]"; 
							break;
						case "2": 
							mNameLabel.text = "[FF00C6]"; 
							break;
					}

					break;
				}


			}

			mNameLabel.text += val.family_name + "[-]";
			mIcon.spriteName = "daoju_" + GrabPearlModel.dragon_type;
			mNumLabel.text = "X" + val.dragon_ball_num;
			mDiDui.gameObject.SetActive(false);
			// The marker shows when the family id is in the model's hostile list.
			for (int i = 0; i < GrabPearlModel.hostile_list.Count; i++)
			{
				if (val.family_id == GrabPearlModel.hostile_list[i])
				{
					mDiDui.gameObject.SetActive(true);
					break;
				}
			}

		}
	}

	void OnClickImage(GameObject go)
	{
		eventHandler("Open_snatch_win", mData);
	}
	
}
