/*
 * Draws one attribute row of the wash window from a WashBonusesValue. It shows the name and
 * current value, and then either the saved bonus with its cap or, during a wash preview, the saved
 * bonus beside the previewed change with an up or down arrow. The two modes put the max label at
 * different x positions and alignments.
 */
using UnityEngine;

public class UIBonusesItemRenderer : UIItemRenderer
{
	private UILabel mNameLabel;
	private UILabel mNum;
	private UILabel mAddLabel;
	private UILabel mMaxLabel;
	private UISprite mArrow;
	
	protected override void Start ()
	{
		mNameLabel = UnityHelper.GetLabel(transform ,"NameLabel");
		
		mNum = UnityHelper.GetLabel(transform ,"Num");
		
		mAddLabel = UnityHelper.GetLabel(transform ,"AddLabel");
		
		mMaxLabel = UnityHelper.GetLabel(transform ,"MaxLabel");
		
		mArrow = UnityHelper.GetSprite(transform ,"Arrow");
		
		base.Start();
		
		mNameLabel.text = string.Empty;
		mNum.text = string.Empty;
		mAddLabel.text = string.Empty;
		mMaxLabel.text = string.Empty;
	}
	
	protected override void CommitData ()
	{
		// Every label is cleared first, so a row given different data keeps nothing from before.
		WashBonusesValue val = (WashBonusesValue)mData;
		if (val != null)
		{
			mArrow.gameObject.SetActive(false);
			mNameLabel.text = string.Empty;
			mNum.text = string.Empty;
			mAddLabel.text = string.Empty;
			mMaxLabel.text = string.Empty;
			mNameLabel.text = "[4A190A]" + val.name;
			// A negative value leaves the number blank.
			if(val.num >= 0)
			{
				mNum.text = val.num.ToString();
			}
			mNum.gameObject.SetActive(!(val.name==null));
			if(!val.isReplace)
			{
				
				// In normal mode a nonzero bonus shows as "(+3)" or "(-2)" with its cap. A zero
				// bonus shows "(+0)" and the cap only for a base stat, and otherwise nothing.
				if(val.add != 0)
				{
					mMaxLabel.alignment = NGUIText.Alignment.Right;
					mAddLabel.text = "[0033ff]"+ (val.add>0?"(+":"(") + val.add.ToString() +")";
					mMaxLabel.text = "[ff0000](最大" + val.max.ToString() + ")[-]";
				}
				else if(val.add == 0 && val.isBase)
				{
					mMaxLabel.alignment = NGUIText.Alignment.Right;
					mAddLabel.text = "[0033ff](+0)";
					mMaxLabel.text = "[ff0000](最大" + val.max.ToString() + ")[-]";
				}
				else
				{
					mAddLabel.text = string.Empty;
					mMaxLabel.text = string.Empty;
				}
				(mMaxLabel.transform).localPosition = new Vector3(159,(mMaxLabel.transform).localPosition.y);
			}
			else
			{
				(mMaxLabel.transform).localPosition = new Vector3(129,(mMaxLabel.transform).localPosition.y);
				mMaxLabel.alignment = NGUIText.Alignment.Left;
				// Preview mode splits one bracket over two labels: the add label opens it and the
				// max label closes it. For example, add 3 and washAdd 2 give "(+3" and "+2)".
				mAddLabel.text = "[0033ff]" + (val.add>0?"(+":"(") + val.add.ToString();
				// At or over the cap with a positive change, the right half reads "Max)" instead.
				if(val.add >= val.max && val.washAdd > 0)
				{
					mMaxLabel.text = "[ff0000]Max)[-]";
				}
				else
				{
					mMaxLabel.text = (val.washAdd >= 0 ?"[009933]+":"[ff0000]") + val.washAdd.ToString() + ")";
				}
				mArrow.gameObject.SetActive(true);
				// The arrow points up when the change is positive and the bonus is below its cap,
				// and is hidden when the change is zero. Otherwise it points down, but stays
				// hidden at the cap with a non-negative change. With add 9 and max 9, washAdd 2
				// shows no arrow and washAdd -1 shows a down arrow.
				if(val.washAdd>0 && val.add < val.max)
				{
					mArrow.gameObject.SetActive(true);
					mArrow.spriteName = "up_arrow";
				}
				else if(val.washAdd == 0)
				{
					mArrow.gameObject.SetActive(false);
				}
				else
				{
					if(val.add >= val.max && val.washAdd >= 0)
					{
						mArrow.gameObject.SetActive(false);
					}
					else
					{
						mArrow.gameObject.SetActive(true);
					}
					mArrow.spriteName = "down_arrow";
				}
				(mArrow.transform).localPosition = new Vector3((mMaxLabel.transform).localPosition.x, (mArrow.transform).localPosition.y);
			}
		}
	}
}
