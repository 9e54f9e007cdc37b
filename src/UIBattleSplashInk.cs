/*
 * Plays a skill splash once Data is set. CommitData plays the skill's effect animation, mirrored
 * for the negative direction, along with a fixed overlay animation. It can also slide a hero
 * picture across, and it slides the skill name the opposite way. onFinished is called when the
 * effect ends, or at once if the effect prefab fails to load. Direction and TimeScale are read
 * during the commit, so set them before Data.
 */
using UnityEngine;

public class UIBattleSplashInk : UIAutoCommitBehaviour
{
	public EventDelegate.Callback onFinished;
	private UISprite mBackground;
	private UITexture mHeroBody;
	private UILabel mName;

	private XmlBaseSkill mData;
	private BattleDirection mDirection;
	private float mTimeScale = 1f;

	// Use this for initialization
	protected override void Start()
	{
		mBackground = UnityHelper.GetSprite (transform, "Background");
		mHeroBody = UnityHelper.Get<UITexture>(transform, "HeroBody");
		mName = UnityHelper.GetLabel (transform, "Name");
		// Stretches the background to the screen height.
		mBackground.height = (int)Config.RealHeight;
		base.Start ();
	}

	protected override void CommitData ()
	{
		if (mData != null)
		{
			// skill_effect_id is comma separated: entry 0 names the effect animation and entry 1
			// the sound. The sound plays only when there are at least three entries.
			string[] effects = mData.skill_effect_id.Split (',');
			if (effects.Length > 2)
			{
				AudioManager.GetInstance ().PlaySound ("Battle", effects [1], mTimeScale);
			}
			UIMovableSpriteAnimation animation =  LoadAnimation (effects [0]);
			if (animation == null)
			{
				onFinished ();
				return;
			}
			// Positive gives dir 1 and the hero enters from x = -490. Otherwise the hero enters
			// from 490 and the effect is flipped on x.
			int dir = mDirection == BattleDirection.Positive ? 1 : -1;
			animation.transform.localScale = new Vector3(dir, 1, 1);
			animation.onFinished = onFinished;
			animation.Play ();

			// This overlay has no onFinished hook and draws at depth 10.
			animation = LoadAnimation ("130155");
			animation.depth = 10;
			animation.Play ();

			if (mData.head_effect_id != string.Empty)
			{
				string path = AssetURI.GetHeroPath(mData.head_effect_id);
				mHeroBody.mainTexture = AssetManager.Load<Texture>(path);
				// With dir 1 the hero moves from -490 to 100, drifts to 155, then leaves to 490
				// while fading to 0.3. The stages take 0.2, 1.7 and 0.1 s divided by mTimeScale.
				// The callbacks share the captured target.
				mHeroBody.transform.localPosition = new Vector3(-490 * dir, 0, 0);
				Vector3 target = mHeroBody.transform.localPosition;
				target.x = 100 * dir;
				TweenPosition tweenPosition = TweenPosition.Begin(mHeroBody.gameObject, 0.2f / mTimeScale, target);
				tweenPosition.method = UITweener.Method.EaseOut;
				EventDelegate.Add (tweenPosition.onFinished, delegate() {
					target.x = 155 * dir;
					tweenPosition = TweenPosition.Begin (mHeroBody.gameObject, 1.7f / mTimeScale, target);
					tweenPosition.method = UITweener.Method.Linear;
					EventDelegate.Add (tweenPosition.onFinished, delegate() {
						target.x = 490 * dir;
						TweenAlpha.Begin(mHeroBody.gameObject, 0.1f / mTimeScale, 0.3f);
						TweenPosition.Begin (mHeroBody.gameObject, 0.1f / mTimeScale, target);
					}, true);
				}, true);
			}

			// The name mirrors the hero's path: it moves 470 to -120, then to -160 while fading to
			// full, then off to -470 at half alpha.
			Vector3 position = new Vector3 (470 * dir, 40, 0);
			mName.text = mData.name;
			mName.transform.localPosition = position;
			mName.alpha = 0.5f;
			position.x = -120 * dir;
			TweenPosition tween = TweenPosition.Begin (mName.gameObject, 0.2f / mTimeScale, position);
			EventDelegate.Add (tween.onFinished, delegate() {
				TweenAlpha.Begin (mName.gameObject, 0.5f / mTimeScale, 1);
				position.x = -160 * dir;
				tween = TweenPosition.Begin (mName.gameObject, 1.7f / mTimeScale, position);
				EventDelegate.Add (tween.onFinished, delegate() {
					position.x = -470 * dir;
					TweenAlpha.Begin(mName.gameObject, 0.1f / mTimeScale, 0.5f);
					TweenPosition.Begin (mName.gameObject, 0.1f / mTimeScale, position);
				}, true);
			}, true);
		}
	}

	UIMovableSpriteAnimation LoadAnimation (string id)
	{
		string path = AssetURI.GetEffectPath(id);
		GameObject prefab = AssetManager.Load(path);
		if (prefab == null)
			return null;

		// The effect loads as a child of this object at 8 times mTimeScale frames per second,
		// truncated. The method returns null if no prefab loads.
		GameObject container = NGUITools.AddChild(gameObject, prefab);
		UIMovableSpriteAnimation animation = container.GetComponent<UIMovableSpriteAnimation>();
		animation.framerate = (int)(8 * mTimeScale);
		animation.RebuildSpriteList();

		return animation;
	}

	public BattleDirection Direction
	{
		set { mDirection = value; }
	}

	public float TimeScale
	{
		set { mTimeScale = value; }
	}

	public XmlBaseSkill Data
	{
		set
		{
			mData = value;
			InvalidNow();
		}
	}
}
