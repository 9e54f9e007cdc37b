/*
 * Renders one DaoHeng improvement row: Start caches the background, three labels and the icon
 * before base.Start, and CommitData styles and fills the row from the DaoHengImprovement in mData.
 */
using UnityEngine;

public class DaoHengNatureItemRendererController : UIItemRenderer {
	private UISprite mBg;
	private UILabel mLblName;
	private UILabel mLblValue;
	private UILabel mLblLevel;
	private UISprite mIcon;

	protected override void Start() {
		mBg  = UnityHelper.GetSprite(this.transform, "Bg");
		mLblName = UnityHelper.GetLabel(this.transform,"LabelName");
		mLblValue = UnityHelper.GetLabel(this.transform,"LabelValue");
		mLblLevel = UnityHelper.GetLabel(this.transform,"Label");
		mIcon = UnityHelper.GetSprite(this.transform,"Icon");
		base.Start();
	}
	 
	protected override void CommitData() {
		base.CommitData();
		DaoHengImprovement d = (DaoHengImprovement)mData;
		// Even indexes show the background strip and odd ones hide it, so rows 0, 2, 4 are striped
		// and rows 1, 3, 5 are not.
		if (d.index % 2 == 0) {
			mBg.gameObject.SetActive(true);
		} else {
			mBg.gameObject.SetActive(false);			
		}

		// Active improvements get green outlined text and a full-colour icon; inactive ones get
		// grey text without outline and a dimmed icon.
		if (d.is_on) {
			mLblName.color = new Color (0f, 0.86f, 0f);
			mLblName.effectStyle = UILabel.Effect.Outline;
			mLblValue.color = new Color (0f, 0.86f, 0f);
			mLblValue.effectStyle = UILabel.Effect.Outline;
			mLblLevel.color = new Color (0f, 0.86f, 0f);
			mLblLevel.effectStyle = UILabel.Effect.Outline;
			mIcon.color = new Color(1f, 1f, 1f);
		} else {
			mLblName.color = new Color (0.30f, 0.30f, 0.30f);
			mLblName.effectStyle = UILabel.Effect.None;
			mLblValue.color = new Color (0.30f, 0.30f, 0.30f);
			mLblValue.effectStyle = UILabel.Effect.None;
			mLblLevel.color = new Color (0.30f, 0.30f, 0.30f);
			mLblLevel.effectStyle = UILabel.Effect.None;
			mIcon.color = new Color(0.5f, 0.5f, 0.5f);
		}

		mLblName.text = d.name;
		mLblName.MakePixelPerfect();
		// The value is prefixed with a plus sign, so a value of 12 shows as +12.
		mLblValue.text = "+" + d.value;
		mLblValue.MakePixelPerfect();
		mLblLevel.text = d.level.ToString();
		mLblLevel.MakePixelPerfect();	
	}
}
