using UnityEngine;

/// <summary>
/// Head in another player's formation strip. Hero, partner and locked heads draw like the own
/// formation's heads; the three entries after them open that player's tactics, stones and
/// collection, each locked below its level.
/// </summary>
public class UICheckFormationHeadItemRenderer : UIFormationHeadRenderer {

	protected override void CommitData() {
		FormationItemValue value = (FormationItemValue)mData;
		if (value != null && (value.isTactics || value.isStone || value.isCollection)) {
			addition.SetActive(false);
			partner.SetActive(false);
			highlight.gameObject.SetActive(false);
			iconBg.gameObject.SetActive(false);
			border.spriteName = "hero_frame_1";

			bool isLock;
			int lockLevel;
			if (value.isTactics) {
				icon.spriteName = "tactics";
				isLock = value.isLockTactics;
				lockLevel = CheckFormationModel.lockTacticsLevel;
			} else if (value.isStone) {
				icon.spriteName = "stone";
				isLock = value.isLockStone;
				lockLevel = CheckFormationModel.lockStoneLevel;
			} else {
				icon.spriteName = "collection";
				isLock = value.isLockCollection;
				lockLevel = CheckFormationModel.lockCollectionLevel;
			}
			icon.gameObject.SetActive(true);
			locker.SetActive(isLock);
			lockerLabel.text = lockLevel + "級開放";
		} else {
			base.CommitData();
		}
	}
}
