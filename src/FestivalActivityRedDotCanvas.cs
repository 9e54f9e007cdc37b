/*
 * Red-dot overlay. It shows how many of the activity's reward item the player holds. It then
 * lights the day button for each day listed in the red VO, and for the entry matching the selected
 * day, lights tab dots by code.
 */
using UnityEngine;

public class FestivalActivityRedDotCanvas : SevenDayRedDotCanvas
{
	UISprite mIcon;
	UILabel mIconNum;
	UILabel mIconTittle;
	
	protected override void Start()
    {
		mIcon = UnityHelper.GetSprite(transform, "DayCanvas/Icon");
		mIconNum = UnityHelper.GetLabel(mIcon, "Label");
		mIconTittle = UnityHelper.GetLabel(mIcon, "LabelTittle");
		mIconTittle.text = string.Empty;
		mIconTittle.MakePixelPerfect();
		
        base.Start();
	}
	protected override void CommitData()
	{
		if (mData != null)
		{
			// Reads the model's cached info rather than mData, so nothing is drawn until a
			// day-info result has succeeded.
			FestivalActivityInfoVO infoVO = ModelManager.GetModel<FestivalActivityModel>().InfoVo;
			if (infoVO != null)
			{
				int id = infoVO.rewardId;
				// num stays 0 when GlobalModel has no entry for the item.
				int num = 0;
				GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
				DirectValue value = globalModel.GetDirectByID(id);
				if (value != null)
				{
					num = value.num;
				}
				mIcon.spriteName = XmlModel.Get<XmlItemDirect>(id).head_icon;
				mIconTittle.text = "[00ff00]擁有"+XmlModel.Get<XmlItemDirect>(id).name+"：";
				mIconTittle.MakePixelPerfect();
				mIconNum.text = "[00ff00]"+num;
				mIconNum.MakePixelPerfect();
				// OnInit is called before any dot is switched on below.
				OnInit();
				SevenDayRedVO RedVo = (SevenDayRedVO)mData;
				for (int i = 0; i < RedVo.info.Count; i++)
				{
					for (int j = 0; j < mBtnRed.Count; j++)
					{
						// Day d lights mBtnRed[d-1]. Days outside 1 to mBtnRed.Count light
						// nothing.
						if (RedVo.info[i].day == (j+1))
						{
							mBtnRed[j].gameObject.SetActive(true);
						}
					}
					if (RedVo.info[i].day == RedVo.day)
					{
						for (int j = 0; j < RedVo.info[i].red.Count; j++)
						{
							// Code 1 lights mTabAwardRed, 2 lights mTabHalfRed, 3 lights
							// mTabDay1Red and 4 lights mTabDay2Red. Any other code is ignored.
							if (RedVo.info[i].red[j] == 1)
							{
								mTabAwardRed.gameObject.SetActive(true);
							}
							if (RedVo.info[i].red[j] == 2)
							{
								mTabHalfRed.gameObject.SetActive(true);
							}
							if (RedVo.info[i].red[j] == 3)
							{
								mTabDay1Red.gameObject.SetActive(true);
							}
							if (RedVo.info[i].red[j] == 4)
							{
								mTabDay2Red.gameObject.SetActive(true);
							}
						}	
					}
				}
			}
		}
	}
}
