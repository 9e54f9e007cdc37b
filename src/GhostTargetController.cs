using UnityEngine;

/// <summary>
/// Target row of the ghost screen: the title of the target list and its four ghosts, each marked
/// once caught. ShowEffect plays when the row is complete and reports its end through eventHandler.
/// </summary>
public class GhostTargetController : MonoBehaviour
{
	public UILabel title;
	public TypeEventHandler eventHandler;
	private UISprite[] mHeads;
	private UISprite[] mCatched;
	private UISprite mEffect;

	private void Awake()
	{
		mHeads = new UISprite[4];
		mCatched = new UISprite[4];
		for(int i = 0; i < 4; ++i)
		{
			mHeads[i] = UnityHelper.GetSprite(transform,"Target" + (i + 1) + "/Head");
			mCatched[i] = UnityHelper.GetSprite(transform,"Target" + (i + 1) + "/Catched");
		}
		mEffect = UnityHelper.GetSprite(transform,"Effect");
		mEffect.gameObject.SetActive(false);
	}

	/// <summary>
	/// 更新目标鬼
	/// </summary>
	public void UpdateGhostTarget(object data)
	{
		GhostListValue value = (GhostListValue)data;
		title.text = value.target.title;
		for(int i = 0; i < value.target.list.Count; i ++)
		{
			GhostTargetValue target = value.target.list[i];
			XmlGhost xml = XmlModel.Get<XmlGhost>(target.target);
			mHeads[i].spriteName = xml.ghost_head_icon;
			mCatched[i].gameObject.SetActive(target.status == 1);
		}
	}

	/// <summary>
	/// 四个目标鬼都抓到后的特效
	/// </summary>
	public void ShowEffect()
	{
		mEffect.gameObject.SetActive(true);
		mEffect.transform.localScale = new Vector3(0.1f,0.1f,1);
		TweenScale tween = TweenScale.Begin(mEffect.gameObject,0.5f,Vector3.one);
		tween.AddOnFinished(OnFinishedEffect);
	}

	private void OnFinishedEffect()
	{
		mEffect.gameObject.SetActive(false);
		if(eventHandler != null)
		{
			eventHandler(GhostEventType.FINISH_GHOST_TARGET_EFFECT,null);
		}
	}
}
