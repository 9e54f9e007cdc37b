using UnityEngine;

/// <summary>
/// Arena's win effect: after a win over a better-ranked opponent, the player's row rises from its
/// place to the opponent's and the opponent's row falls to the player's, each showing its new rank.
/// Data is an AreanEffectValue, whose height is how far apart the rows start. When the rows have
/// swapped, the effect hides and raises win_effect_finish. ArenaController adds it by name and
/// calls Show right after setting Data, before its first frame.
/// </summary>
public class AreanWinEffectController : UIScriptBehaviour
{
	private GameObject mMy;
	private GameObject mEnemy;
	private UILabel mMyName;
	private UILabel mMyRank;
	private UILabel mEnemyName;
	private UILabel mEnemyRank;

	public void Show()
	{
		if (mMy == null)
		{
			mMy = UnityHelper.GetObject(transform, "My");
			mEnemy = UnityHelper.GetObject(transform, "Enemy");
			mMyName = UnityHelper.GetLabel(mMy, "Name");
			mMyRank = UnityHelper.GetLabel(mMy, "Rank");
			mEnemyName = UnityHelper.GetLabel(mEnemy, "Name");
			mEnemyRank = UnityHelper.GetLabel(mEnemy, "Rank");
		}
		gameObject.SetActive(true);

		// The ranks trade places: the player takes the opponent's order_num and the other way round.
		AreanEffectValue value = mData as AreanEffectValue;
		mMyName.text = value.myValue.nickname;
		mMyRank.text = "[ffff00]排名:[-][00ff00]" + value.enemyValue.order_num + "[-]";
		mEnemyName.text = value.enemyValue.nickname;
		mEnemyRank.text = "[ffff00]排名:[-][00ff00]" + value.myValue.order_num + "[-]";

		mMy.transform.localPosition = new Vector3(0, -value.height, 0);
		mEnemy.transform.localPosition = Vector3.zero;
		TweenPosition.Begin(mEnemy, 0.5f, new Vector3(0, -value.height, 0));
		TweenPosition tween = TweenPosition.Begin(mMy, 0.5f, Vector3.zero);
		EventDelegate.Add(tween.onFinished, OnEffectFinish, true);
	}

	private void OnEffectFinish()
	{
		gameObject.SetActive(false);
		if (onTrigger != null)
		{
			onTrigger(ArenaEventType.WIN_EFFECT_FINISH, null);
		}
	}
}
