/*
 * Shows the player's score and a grid of reward boxes. Start finds the grid, score label and close
 * button under "Background", and wires the close button to hide the panel. CommitData runs only
 * when mData is set: it writes the score text, then rebuilds one box renderer per
 * XmlAttributeGameReward record. Box clicks from the renderers are passed on through onTrigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttrbuteGameBoxCanvas : UIScriptBehaviour
{
		
		private UIGrid mGrid;
		
		private List<GameObject> mGame;
		
		private UILabel mLblScore;
		
		private UIButton mBtnClose;
		
		protected override void Start ()
		{
				this.mGrid = UnityHelper.Get<UIGrid> (this.transform, "Background/Grid");
				this.mGame = new List<GameObject> ();
				this.mLblScore = UnityHelper.GetLabel (this.transform, "Background/Label");
				this.mLblScore.text = string.Empty;
				this.mLblScore.MakePixelPerfect ();
				this.mBtnClose = UnityHelper.GetButton (this.transform, "Background/BtnClose");
				EventDelegate.Add (this.mBtnClose.onClick, OnClickClose);
				base.Start ();
		}
		
		private void OnClickClose ()
		{
				// Hides the panel rather than destroying it.
				base.gameObject.SetActive (false);
		}
		
		protected override void CommitData ()
		{
				if (this.mData != null) {
						AttributeGameViewVO vo = (AttributeGameViewVO)this.mData;
						this.mLblScore.text = "個人鑑識點：" + vo.info.score + "\n[00ff00]1.鑑識可以通過戰鬥關卡獲得\n2.寶箱可獲得寶石等資源，可點選寶箱檢視獎品";
						this.mLblScore.MakePixelPerfect ();
						// Boxes built by an earlier CommitData are destroyed first, so repeated
						// data updates do not stack duplicate boxes in the grid.
						for (int i = 0; i < this.mGame.Count; i++) {
								Destroy (this.mGame [i].gameObject);
						}
						this.mGame.Clear ();
						List<XmlAttributeGameReward> list = XmlModel.GetAll<XmlAttributeGameReward> ();
						GameObject pref = AssetManager.LoadAtModule ("AttributeGameBoxItemRenderer", "AttributeGame");
						for (int i = 0; i<list.Count; i++) {
								GameObject go = Instantiate (pref) as GameObject;
								go.transform.parent = this.mGrid.transform;
								go.transform.localScale = Vector3.one;
								AttributeGameBoxItemRenderer render = go.GetComponent<AttributeGameBoxItemRenderer> ();
								render.Data = list [i];
								render.eventHandler = OnClickBox;
								this.mGame.Add (go);
						}
						// Asks the grid to lay out the newly parented boxes.
						this.mGrid.repositionNow = true;
				}
		}
		
		private void OnClickBox (string type, object data)
		{
				// Only the box-click event type is forwarded; any other type from a renderer is
				// ignored.
				if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX) {
						this.onTrigger (AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX, data);
				}
		}
}
