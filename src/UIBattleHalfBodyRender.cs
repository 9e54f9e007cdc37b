using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// UI战斗卡片渲染器
/// </summary>
public class UIBattleHalfBodyRender : MonoBehaviour
{
	public UIPanel panel;
	public UIWidget widget;
	public GameObject root;
	public UITexture image;
	public UILabel nickname;
	public GameObject god;
	public GameObject boss;
	public UISprite progressSprite;
	public UIProgressBar hpProgressBar;
	public GameObject rage;
	public UIPanel ragePanel;
	public GameObject rageOver;
	public GameObject stage;
	public GameObject top;
	public Animation mainAnimation;
	public Animation rootAnimation;
	public UISprite mAwakeSkillEffect;
	public UISpriteAnimation mAwakeSkillEffectAni;
	
	/// <summary>
	/// Set through Direction. It picks the wave clip and the sign of the shake and hit offsets, and
	/// it decides which death branch runs: the effect spawns for Own, the dropout items for Enemy.
	/// </summary>
	protected BattleDirection mDirection;
    protected int mCurrentRage;
	protected int mCurrentHP;
    /// <summary>
    /// Stored by SetHPRemain and read back through RemainHP only; no method here uses it for
    /// display.
    /// </summary>
    protected int mRemainHP;
    protected int mMaxHP;
    protected int mDepth;
	/// <summary>
	/// Spawned one by one after an Enemy card's death animation, flying toward the positions given
	/// by mRewardCtrl.
	/// </summary>
	protected List<BattleDropoutValue> mDropoutItem;
	protected BattleRewardController mRewardCtrl;
	/// <summary>
	/// Holds at most one looping effect per effect id, which is the first field of buf_icon_id.
	/// AddBuff skips an id already present and RemoveBuff destroys the effect and removes its
	/// entry.
	/// </summary>
	protected Dictionary<string, UIAnimation> mBuffMap = new Dictionary<string, UIAnimation>();
	/// <summary>
	/// Resting local position that ResetStatus puts the card back to.
	/// </summary>
	protected Vector3 mSavePosition;
	protected Color mSaveColor = Color.white;
	/// <summary>
	/// Height of root when SetPosition ran. The last step of InjureMore puts root back to it.
	/// </summary>
	protected float mSaveYPosition;
	protected bool mIsDied;
	/// <summary>
	/// Set while Shake or InjureOnce is running. A second call in that window returns at once and
	/// its onFinish is never called.
	/// </summary>
	protected bool mIsShaking;
    protected bool mIsBoss;
	protected bool mIsGhost;
    /// <summary>
    /// Set by ResetStatus and SetStatus. Pending InjureMore steps and the LongAttack3 update
    /// handler stop when they see it.
    /// </summary>
    protected bool mIsReset;
	
    public void SetHero(int id, bool isBoss, int awakenLv = 0)
    {
		XmlHero hero = XmlModel.Get<XmlHero>(id);
		if(hero == null) return;
		
		UserValue user = GlobalModel.GetUser();
		
		// The player's own hero shows the user's nickname instead of the configured hero name.
		SetName(user.hero_id != id ? hero.name : user.nickname);
		SetNameColor(hero.quality);
		SetAwakenLevel(id, awakenLv);
		
		image.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
		
		god.SetActive(hero.if_god == 1);
		boss.SetActive(isBoss);
		
		// Heroes with show_cardbox == 1 get a larger 440x440 layout. The boss badge, stage and top
		// are hidden even when isBoss is true.
		if (hero.show_cardbox == 1)
        {
			image.width = 440;
			image.height = 440;
			nickname.transform.localPosition = new Vector3(-100f, 110f, 0f);
			nickname.fontSize = 30;
			hpProgressBar.transform.localPosition = new Vector3(0f, -110f, 0f);
			boss.SetActive(false);
			stage.SetActive(false);
			top.SetActive(false);
        }
		
        // Kept even when the badge is hidden, because AddBuff scales effect positions for bosses.
        mIsBoss = isBoss;
    }

    public void SetName(string name)
    {
        string str = name;

        // Walks backward so earlier insert indexes stay valid: "ABC" becomes "A\nB\nC", giving a
        // vertical name. Strings of length 0 or 1 come out unchanged.
        for (int i = str.Length - 1; i > 0; i--)
        {
            str = str.Insert(i, "\n");
        }

        nickname.text = str;
    }

    public void SetAwakenLevel(int heroID, int level)
    {
		// Once an awaken effect is showing, later calls leave it as it is.
		if(mAwakeSkillEffect != null && mAwakeSkillEffect.gameObject.activeSelf)
            return;
		
		XmlHero hero = XmlModel.Get<XmlHero>(heroID);
		// awaken_eff holds "threshold,suffix" pairs joined by '|'. Every pair whose threshold is
		// at or below level loads its atlas, so the last matching pair wins. With "1,a|3,b", level
		// 4 ends on AwakeSkill_b, level 2 on AwakeSkill_a, and level 0 loads nothing.
		if(!string.IsNullOrEmpty(hero.awaken_eff))
		{
			string[] effect = hero.awaken_eff.Split('|');
			for(int i = 0; i < effect.Length; i++)
			{
				string[] val = effect[i].Split(',');
				if(level >= int.Parse(val[0]))
				{
					mAwakeSkillEffect.gameObject.SetActive(true);
					
					mAwakeSkillEffect.spriteName = string.Empty;					
					string uri = AssetURI.GetUIEffectsPath("AwakeSkill_" + val[1]);
					UIAtlas atlai = AssetManager.Load<UIAtlas>(uri);
					mAwakeSkillEffect.atlas = atlai;
					mAwakeSkillEffect.MakePixelPerfect();
					mAwakeSkillEffectAni.RebuildSpriteList();
				}
			}
		}
    }

    public void SetNameColor(int quality)
    {
		nickname.color = ColorConfig.GetColor(quality);
    }

    public void SetRage(int value)
    {
        // Rage 0 to 4 maps linearly onto a clip height of up to 50: value 2 gives w=25 and centre
        // y=12.5. Keeping y at half of w keeps the bottom edge fixed, so the bar fills upward.
        // Values above 4 use a fixed 60 and show rageOver.
        if (value <= 4)
        {
			float scale = value / 4f;
			
			Vector4 myclipregion = ragePanel.baseClipRegion;
			myclipregion.w = 50f * scale;
			myclipregion.y = myclipregion.w / 2;
			ragePanel.baseClipRegion = myclipregion;
			
			mCurrentRage = value;
			rageOver.SetActive(false);
        }
        else
        {
			Vector4 myclipregion = ragePanel.baseClipRegion;
			myclipregion.w = 60f;
			myclipregion.y = myclipregion.w / 2;
			ragePanel.baseClipRegion = myclipregion;
			
			mCurrentRage = value;
			rageOver.SetActive(true);
        }
    }
	
	public void SetMaxHP(int value)
	{
		mMaxHP = value;
        // Only refreshes the bar fill from the current HP. The low-HP sprite is chosen in SetHP
        // alone.
        hpProgressBar.value = (float)mCurrentHP / (float)mMaxHP;
	}

    public void SetHP(int value)
    {
		mCurrentHP = value;
		// SetHP divides by mMaxHP, so SetMaxHP is expected to run first.
		float progress = (float)mCurrentHP / (float)mMaxHP;
        hpProgressBar.value = progress;
		// Below 20% switches to the "hpline" sprite: 15/100 gives "hpline", while exactly 20/100
		// keeps "hpline2".
		progressSprite.spriteName = progress < 0.2f ? "hpline" : "hpline2";
    }

    public void SetHPRemain(int value)
    {
        mRemainHP = value;
    }
	
	public void SetHPActive(bool value)
	{
		hpProgressBar.gameObject.SetActive(value);
	}

    public void SetPosition(Vector3 value)
    {
		// Records root's current height as the rest height that InjureMore returns to.
		mSaveYPosition = root.transform.localPosition.y;
		mSavePosition = value;
        transform.localPosition = value;
    }
	
	public void SetColor(Color color, bool save)
	{
		// Temporary flashes pass save=false, so mSaveColor keeps the buff tint and can be put back
		// afterwards.
		if(save) mSaveColor = color;
		image.color = color;
	}

    public int Depth
    {
        get { return mDepth; }
        set { 
			// mDepth is the base depth. BeTopDepth raises the panel 10 above it and ResetDepth
			// returns to it.
			panel.depth = value;
			mDepth = value; 
		}
    }
	
	public void SetStatus(bool value)
	{
		mIsReset = value;
	}
	
	public void SetDropoutItem(List<BattleDropoutValue> value)
    {
		mDropoutItem = value;
    }
	
	public void SetDropoutCtrl(BattleRewardController value)
	{
		mRewardCtrl = value;
	}
	
	public void ChangeRage(int value)
	{
		SetRage(mCurrentRage + value);
	}
	
	public void ChangeHP(int value, float speed, bool check = true)
	{
		// A positive value is damage and a negative one heals. Once dead, HP is left untouched.
		// With check=false the caller must call CheckDie itself.
		if(!mIsDied) SetHP(mCurrentHP - value);
		if(check) CheckDie(speed);
	}
	
	public void BeTopDepth()
	{
		// Hides rage and name while the card is raised above the others.
		this.rage.SetActive(false);
		this.nickname.gameObject.SetActive(false);
		this.panel.depth = this.mDepth + 10;
	}
	
	public void ResetDepth()
	{
		this.rage.SetActive(true);
		this.nickname.gameObject.SetActive(true);
		this.panel.depth = this.mDepth;
	}
	
	public void ResetStatus()
	{
		// 重置战斗中的操作动作
		
		mIsReset = true;
		
		// Undoes everything the attack and hit animations can leave behind: position, scale,
		// rotation, playing clips and the tweens on the card, image and body. Without this, a
		// running tween could still move the card after a reset. Only SetStatus clears mIsReset
		// again.
		transform.localPosition = mSavePosition;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		root.transform.localScale = Vector3.one;
		root.transform.localRotation = Quaternion.identity;
		mainAnimation.Stop();
		rootAnimation.Stop();
		
		ResetDepth();
		
		TweenPosition tween = GetComponent<TweenPosition>();
		if(tween != null) Destroy(tween);
		
		tween = image.GetComponent<TweenPosition>();
		if(tween != null) Destroy(tween);
		
		GameObject body = image.transform.parent.gameObject;
		// (5,45) is the body's rest position. Rotation and LongAttack1 also bring the body's y
		// back to 45.
		body.transform.localPosition = new Vector3(5f, 45f, 0f);
		body.transform.localRotation = Quaternion.identity;
		image.transform.localPosition = Vector3.zero;
		
		TweenRotation rotation = body.GetComponent<TweenRotation>();
		if(rotation != null) Destroy(rotation);
		
		tween = body.GetComponent<TweenPosition>();
		if(tween != null) Destroy(tween);
	}
	
	public int CurrentHP
	{
		get { return mCurrentHP; }
	}
	
	public int RemainHP
	{
		get { return mRemainHP; }
	}

	public bool Dead
    {
		get { return mIsDied; }
	}
	
	public bool Ghost
	{
		get { return mIsGhost; }
		set { mIsGhost = value; }
	}
	
	public Vector3 GetPosition(Transform parent)
	{
		// Converts the card's world position into the parent's space, then adds root's current
		// local offset, which Shake and InjureMore move.
		Vector3 pos = parent.InverseTransformPoint(transform.position);
		return pos + root.transform.localPosition;
	}
	
	public BattleDirection Direction
	{
		get { return mDirection; }
		set { 
			mDirection = value;
			// Own cards use CardWave1 and others CardWave2. The clip is registered as "CardWave"
			// on both animations, and that name is what CenterWave plays.
			string wave = mDirection == BattleDirection.Own ? "CardWave1" : "CardWave2";
			string path = AssetURI.GetActionPath(wave);
			AnimationClip clip = AssetManager.Load<AnimationClip>(path);
			mainAnimation.AddClip(clip, "CardWave");
			rootAnimation.AddClip(clip, "CardWave");
		}
	}
	
	public void FadeShow()
	{
		widget.alpha = 0f;
		TweenAlpha.Begin(widget.gameObject, 0.5f, 1f);
	}
	
	public void FallShow(EventDelegate.Callback onFinish)
	{
		Vector3 pos = transform.localPosition;
		// The card starts 100 units higher at 4x scale and drops into its original position over
		// 0.45s while shrinking. onFinish is tied only to the position tween and is removed after
		// it fires once.
		transform.localPosition = pos + new Vector3(0f, 100f, 0f);
		
		TweenPosition tween1 = TweenPosition.Begin(gameObject, 0.45f, pos);
		tween1.animationCurve  = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 0f));
		
		transform.localScale = new Vector3(4f, 4f, 1);
		TweenScale tween2 = TweenScale.Begin(gameObject, 0.5f, new Vector3(1f, 1f, 1));
		tween2.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 4f, 0f));
		widget.alpha = 0f;
		TweenAlpha.Begin(widget.gameObject, 0.2f, 1f);
		EventDelegate.Add(tween1.onFinished, onFinish, true);
	}
	
	public void ShakerShow(EventDelegate.Callback onFinish)
	{
		widget.alpha = 0.5f;
		// onFinish follows the 0.2s alpha tween, so it fires before the 0.3s scale tween ends.
		TweenAlpha tween1 = TweenAlpha.Begin(widget.gameObject, 0.2f, 1f);
		transform.localScale = new Vector3(1.3f, 1.3f, 1f);
		TweenScale tween2 = TweenScale.Begin(gameObject, 0.3f, Vector3.one);
		tween2.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 4f, 0f));
		
		EventDelegate.Add(tween1.onFinished, onFinish, true);
	}
	
	public void Move(Vector3 target, float duration, EventDelegate.Callback onFinish, bool isDash = false)
	{
		TweenPosition tween = TweenPosition.Begin(gameObject, duration, target);
		// The dash curve leaves with slope 0 and arrives with slope 2, so it accelerates. The
		// normal curve has slope 1 at both ends, which is linear.
		if(isDash)
		{
			tween.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 0f));
		}
		else
		{
			tween.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		}
		EventDelegate.Add(tween.onFinished, onFinish, true);
	}

	/// <summary>
	///  波动
	/// </summary>
	/// <param name="speed"></param>
	public void Wave(float speed, EventDelegate.Callback onFinish)
    {
		CenterWave(speed, onFinish);
    }
	
	/// <summary>
	/// 中心波动
	/// </summary>
	/// <param name="speed"></param>
	public void CenterWave(float speed, EventDelegate.Callback onFinish)
    {
		// Completion time is clip length divided by speed: a 1s clip at speed 2 calls back after
		// 0.5s. onFinish still runs for a dead card, but the rotation reset is skipped.
		AnimationState state = rootAnimation["CardWave"];
		state.speed = speed;
		rootAnimation.enabled = true;
		rootAnimation.Play("CardWave");
		
		UpdateManager.GetInstance().DelayCall(delegate(){
			if(onFinish != null)
            {
				onFinish();
            }
			
			if(mIsDied) return;
			rootAnimation.transform.localRotation = Quaternion.identity;
			
		}, state.length / speed);
    }
	
	/// <summary>
	/// 膨胀
	/// </summary>
	/// <param name="speed"></param>
	public void Zoom(float speed, EventDelegate.Callback onFinish)
    {
		AnimationState state = rootAnimation["CardZoom"];
		state.speed = speed;
		rootAnimation.enabled = true;
		rootAnimation.Play("CardZoom");
		
		// Uses the same timing as CenterWave: clip length divided by speed.
		UpdateManager.GetInstance().DelayCall(delegate(){
			if(onFinish != null)
            {
				onFinish();
            }
        }, state.length / speed);
    }
	
	/// <summary>
	/// 震动
	/// </summary>
	/// <param name="speed"></param>
	public void Shake(float speed, EventDelegate.Callback onFinish)
    {
		if(this.mIsShaking) return;
		this.mIsShaking = true;
		
		SetColor(Color.red, false);
		
		Vector3 original = this.root.transform.localPosition;
		// Own cards dip down and enemy cards up.
		float offset = mDirection == BattleDirection.Own ? -10f : 10f;
		// Three chained tweens of 0.04, 0.03 and 0.06 seconds divided by speed: a vertical dip,
		// then x -5, then x +5, about 0.13s in all at speed 1. The last step calls onFinish and
		// then restores the position, the saved colour and the flag.
		TweenPosition tween = TweenPosition.Begin(this.root.gameObject, 0.04f / speed, original + new Vector3(0f, offset, 0f));
		EventDelegate.Add(tween.onFinished, delegate()
        {
			tween = TweenPosition.Begin(this.root.gameObject, 0.03f / speed, original + new Vector3(-5f, offset, 0f));
			EventDelegate.Add(tween.onFinished, delegate()
	        {
				tween = TweenPosition.Begin(this.root.gameObject, 0.06f / speed, original + new Vector3(5f, offset, 0f));
				EventDelegate.Add(tween.onFinished, delegate()
		        {
					if(onFinish != null)
		            {
						onFinish();
		            }
			        
					this.root.transform.localPosition = original;
					SetColor(mSaveColor, false);
					this.mIsShaking = false;
		        }, true);
	        }, true);
        }, true);
    }

	/// <summary>
	/// 开始走动
	/// </summary>
	public void StartWalk(float speed)
	{
		AnimationState state = rootAnimation["CardMove"];
        state.speed = speed;
        rootAnimation.enabled = true;
        rootAnimation.Play("CardMove");
	}

	/// <summary>
	/// 停止走动
	/// </summary>
    public void EndWalk()
	{
		// Puts root back to unit scale and stops the clip, so the card ends at rest size whatever
		// frame the walk was on.
		root.transform.localScale = Vector3.one;
		rootAnimation.enabled = false;
		rootAnimation.Stop();
	}
	
	/// <summary>
	/// 设置走动速度
	/// </summary>
	public void SetWalkSpeed(float speed)
	{
		AnimationState state = rootAnimation["CardMove"];
        state.speed = speed;
	}

	/// <summary>
	/// 死亡
	/// </summary>
	public void CheckDie(float speed)
	{
		// Runs only the first time HP reaches zero or below. After the CardDie clip length, which
		// here is not divided by speed, buffs are cleared and root is hidden.
		if (mCurrentHP <= 0 && !mIsDied)
        {
			mIsDied = true;
			
			AnimationState state = rootAnimation["CardDie"];
	        state.speed = speed;
	        rootAnimation.enabled = true;
	        rootAnimation.Play("CardDie");
            UpdateManager.GetInstance().DelayCall(delegate () {
				if(mDirection == BattleDirection.Own)
				{
					int direction = mDirection == BattleDirection.Own ? 1 : -1;
					string path = AssetURI.GetEffectPath("130122");
					GameObject effect = AssetManager.Load(path);
					GameObject clone = (GameObject)GameObject.Instantiate(effect);
					clone.transform.parent = this.transform;
					
					clone.transform.localScale = Vector3.one;
					// Sits 100 units above the card, since this branch only runs for Own cards.
					clone.transform.localPosition = new Vector3(-10f, 100f * direction, 0f);
				}
				
				RemoveAllBuff();
				
				root.SetActive(false);
				
				if(mDirection == BattleDirection.Enemy && mDropoutItem != null)
				{
					// Items come out 0.05s apart: three items start at 0, 0.05 and 0.1s. Each item
					// is passed as the call argument, so each callback gets its own item.
					for(int i = 0; i < mDropoutItem.Count; i++)
					{
						UpdateManager.GetInstance().DelayCall(delegate(object arg){
							Dropout(arg as BattleDropoutValue, speed);
						}, 0.05f * i, mDropoutItem[i]);
					}
				}
            }, state.length);
        }
	}

	/// <summary>
	/// 死亡掉落物
	/// </summary>
	public void Dropout(BattleDropoutValue item, float speed)
	{
		// Unity's null check also catches a destroyed root, so a drop that is still scheduled
		// after the card is torn down does nothing.
		if(root == null) return;
		
		GameObject prefab = AssetManager.LoadAtModule("BattleDropout", "Battle");
		GameObject clone = (GameObject)GameObject.Instantiate(prefab);
		clone.transform.parent = this.transform;
		clone.transform.localPosition = root.transform.localPosition;
		clone.transform.localScale = Vector3.one;
		
		Vector3 target;
		// The target is the matching reward counter converted into this card's local space. Any
		// type other than "spoils" or "soul" counts as silver.
		if(item.type == "spoils")
			target = transform.InverseTransformPoint(mRewardCtrl.GetSpoilsPos());
		else if(item.type == "soul")
			target = transform.InverseTransformPoint(mRewardCtrl.GetSoulPos());
		else
			target = transform.InverseTransformPoint(mRewardCtrl.GetSilverPos());
		
		BattleDropout drop = clone.GetComponent<BattleDropout>();
		drop.Data = item.type;
		// The value is credited only when the drop lands, in the StartDrop callback.
		drop.StartDrop(target, speed, delegate(){
			if(item.type == "spoils")
				mRewardCtrl.AddSpoils(item.value);
			else if(item.type == "soul")
				mRewardCtrl.AddSoul(item.value);
			else
				mRewardCtrl.AddSilver(item.value);
		});
	}
	
	/// <summary>
	/// 复活
	/// </summary>
	public void Rebirth(float speed)
    {
		// Only dead cards revive. mIsDied is cleared at once, while root stays hidden until frame
		// 7 of the effect.
		if(!mIsDied) return;
		mIsDied = false;
		
		// 复活特效
		string path = AssetURI.GetEffectPath("130136");
		GameObject effect = AssetManager.Load(path);
		GameObject clone = (GameObject)GameObject.Instantiate(effect);
		clone.transform.parent = this.transform;
		clone.transform.localScale = Vector3.one;
		clone.transform.localPosition = root.transform.localPosition;
		
		UIMovableSpriteAnimation myeffect = clone.GetComponent<UIMovableSpriteAnimation>();
		myeffect.RebuildSpriteList();
		// The frame rate scales with battle speed: speed 1.5 gives 15 fps.
		myeffect.framerate = (int)(10 * speed);
		myeffect.AddEvent(7, delegate()
        {
			image.transform.localRotation = Quaternion.identity;
			root.transform.localScale = Vector3.one;
			root.SetActive(true);
			TweenAlpha.Begin(root, 0.5f, 1f);
        });
		myeffect.Play();
	
		// 去掉死亡特效
		GameObject deadEffect = UnityHelper.GetObject(this.transform, "130122(Clone)");
		// Unity names an instantiated copy with "(Clone)", so this finds the death effect that
		// CheckDie parented to this card.
		if(deadEffect != null) Destroy(deadEffect);
    }

	/// <summary>
	/// 增加Buff
	/// </summary>
	public void AddBuff(string id)
	{
		string[] bufferID = id.Split(',');
		// Splitting an empty string gives a single empty entry, so an empty id list returns here.
		if(bufferID[0] == string.Empty) return;
		
		for(int j = 0; j < bufferID.Length; j++)
		{
			XmlBuf buffer = XmlModel.Get<XmlBuf>(bufferID[j]);
			if(buffer == null || buffer.buf_icon_id == string.Empty) continue;
			string[] buff = buffer.buf_icon_id.Split(',');
			
			// Icon "1" or "2" is a tint buff: the colour is saved as the base colour, so it comes
			// back after hit flashes. Other icons need at least three fields, "effectId,x,y".
			if(buff[0] == "1")
			{
				SetColor(Color.cyan, true);
				continue;
			}
			
			if(buff[0] == "2")
			{
				SetColor(Color.green, true);
				continue;
			}

			if(buff.Length <= 2 || mBuffMap.ContainsKey(buff[0]))
			{
				continue;
			}
	
			string path = AssetURI.GetEffectPath(buff[0]);
			GameObject effect = AssetManager.Load(path);
			if(effect == null) continue;
				
			Vector3 pos = new Vector3(float.Parse(buff[1]), float.Parse(buff[2]), 0f);
			GameObject clone = (GameObject)GameObject.Instantiate(effect);
			Vector3 original = clone.transform.localScale;
			
			// For bosses the offset grows 1.5x: "E,10,20" is placed at (15,30). One listed effect
			// id is also scaled 1.5x.
			if(mIsBoss) pos *= 1.5f;
			if(mIsBoss && buff[0] == "130142") original *= 1.5f;
			
			// Parented to root, so the effect hides with the card when death deactivates root.
			clone.transform.parent = root.transform;
			clone.transform.localScale = original;
			clone.transform.localPosition = pos;
			UISprite sprite = clone.GetComponent<UISprite>();
			sprite.depth = 15;
				
			UIAnimation anim = clone.GetComponent<UIAnimation>();
			anim.loop = true;
			anim.Play();
				
			mBuffMap.Add(buff[0], anim);
		}
	}
	
	/// <summary>
	/// 移除Buff
	/// </summary>
	public void RemoveBuff(string id)
	{
		string[] bufferID = id.Split(',');
		if(bufferID[0] == string.Empty) return;

		for(int j = 0; j < bufferID.Length; j++)
		{
			XmlBuf buffer = XmlModel.Get<XmlBuf>(bufferID[j]);
			if(buffer == null || buffer.buf_icon_id == string.Empty) continue;
			string[] buff = buffer.buf_icon_id.Split(',');
			
			// Either tint buff resets the base colour to white, even when the other tint is still
			// applied.
			if(buff[0] == "1")
			{
				SetColor(Color.white, true);
				continue;
			}
			
			if(buff[0] == "2")
			{
				SetColor(Color.white, true);
				continue;
			}
			
			if(buff.Length <= 2 || !mBuffMap.ContainsKey(buff[0]))
				continue;

			UIAnimation effect = mBuffMap[buff[0]];
			Destroy(effect.gameObject);
			mBuffMap.Remove(buff[0]);
		}
	}
	
	/// <summary>
	/// 移除所有Buff
	/// </summary>
	public void RemoveAllBuff()
	{
		SetColor(Color.white, true);
		
		foreach(KeyValuePair<string, UIAnimation> buff in mBuffMap)
		{
			// Skips entries whose effect object Unity has already destroyed.
			if(buff.Value != null) Destroy(buff.Value.gameObject);
		}
		
		mBuffMap.Clear();
	}

	/// <summary>
	/// 受击一次
	/// </summary>
	public void InjureOnce(float speed, EventDelegate.Callback onFinish)
    {
		if(this.mIsShaking) return;
		this.mIsShaking = true;
		
		SetColor(Color.red, false);
		// Tilts the image 35 degrees for 0.3s divided by speed, then restores it.
		image.transform.localRotation = Quaternion.Euler(0f, 0f, 35f);
		
		UpdateManager.GetInstance().DelayCall(delegate () {
			// The card may have been destroyed before the delay ran.
			if(image == null) return;
			this.mIsShaking = false;
			// The saved colour is restored, so a cyan or green buff tint comes back after a
			// single hit.
			SetColor(mSaveColor, false);
			image.transform.localRotation = Quaternion.identity;
			if(onFinish != null) onFinish();
        }, 0.3f / speed);
    }
	
	/// <summary>
	/// 受击多次
	/// </summary>
	public void InjureMore(int times, float speed, EventDelegate.Callback onFinish)
    {
		SetColor(Color.red, false);
		
		Vector3 pos = this.root.transform.localPosition;
		// Each call starts from root's current height and moves 5 units, down for Own and up for
		// enemies. Only the call with times <= 0 goes back to mSaveYPosition, so every earlier hit
		// leaves the card 5 units further along.
		pos.y += mDirection == BattleDirection.Own ? -5f : 5f;
		
		// Jitters at 0.03, 0.06, 0.09 and 0.12 seconds divided by speed, alternating x between
		// 5..10 and -10..-5, and finishes at 0.135. After a reset or death the remaining steps and
		// onFinish are skipped.
		UpdateManager.GetInstance().DelayCall(delegate () {
			if(mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(5f, 10f);
			this.root.transform.localPosition = pos;
        }, 0.03f / speed);
		
		UpdateManager.GetInstance().DelayCall(delegate () {
            if(mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(-5f, -10f);
			this.root.transform.localPosition = pos;
        }, 0.06f / speed);
		
		UpdateManager.GetInstance().DelayCall(delegate () {
            if(mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(5f, 10f);
			this.root.transform.localPosition = pos;
        }, 0.09f / speed);
		
		UpdateManager.GetInstance().DelayCall(delegate () {
            if(mIsReset || mIsDied) return;
			pos.x = UnityEngine.Random.Range(-5f, -10f);
			this.root.transform.localPosition = pos;
        }, 0.12f / speed);
		
		UpdateManager.GetInstance().DelayCall(delegate () {
			if(mIsReset || mIsDied) return;
			if(times <= 0) pos.y = mSaveYPosition;
			pos.x = 0f;
			SetColor(Color.white, false);
			this.root.transform.localPosition = pos;
			if(onFinish != null) onFinish();
        }, 0.135f / speed);
    }
	
	/// <summary>
	/// 闪避
	/// </summary>
	public void Dodge(float speed, EventDelegate.Callback onFinish)
    {
		GameObject[] shadow = new GameObject[5];
		float offset = 10f;
		float duration = 0.03f / speed;
		// Two ghost copies at alpha 0.65 and 0.3 and depth 3 and 4. Ghost i heads to x=10*i over
		// duration*i after a delay of duration*(3-i). At speed 1 both ghosts arrive at 0.09s,
		// together with the image reaching x=30.
		for(int i = 1; i <= 2; i++)
		{
			GameObject clone = (GameObject)GameObject.Instantiate(image.gameObject);
			clone.transform.parent = image.transform.parent;
			clone.transform.localPosition = image.transform.localPosition;
			clone.transform.localScale = image.transform.localScale;
			UITexture tex = clone.GetComponent<UITexture>();
			Color color = image.color;
			color.a = 1f - 0.35f * i;
			tex.color = color;
			tex.depth = 5 + i - 3;

			Vector3 pos = clone.transform.localPosition;
			pos.x = offset * i;
			TweenPosition tweenPos = TweenPosition.Begin(clone, duration * i, pos);
			tweenPos.delay = duration * 3 - i * duration;
			
			shadow[i - 1] = clone;
		}
		
		Vector3 pos2 = image.transform.localPosition;
		pos2.x = offset * 3f;
		TweenPosition tweenPos2 = TweenPosition.Begin(image.gameObject, duration * 3f, pos2);
		EventDelegate.Add(tweenPos2.onFinished, delegate()
        {
			for(int i = 0; i < shadow.Length; i++)
            {
				Destroy(shadow[i]);
            }
			
			// With the ghosts destroyed, the image slides back to x=0 over 0.1s divided by speed.
			pos2.x = 0f;
			tweenPos2 = TweenPosition.Begin(image.gameObject, 0.1f / speed, pos2);
			if(onFinish != null) EventDelegate.Add(tweenPos2.onFinished, onFinish, true);
        }, true);
    }
	
	/// <summary>
	/// 旋转
	/// </summary>
	public void Rotation(float duration, float offset, float angle, bool invert, EventDelegate.Callback onFinish)
	{
		Transform body = image.transform.parent;
		Vector3 pos = body.localPosition;
		// Moves the body down by offset and the image up by the same amount, so the image stays in
		// place while the pivot sits offset units below it. With offset 90 the body goes to y -45
		// and the image to y 90.
		pos.y = 45f - offset;
		body.localPosition = pos;
		
		pos = image.transform.localPosition;
		pos.y = offset;
		image.transform.localPosition = pos;
		
		TweenRotation tween = UITweener.Begin<TweenRotation>(body.gameObject, duration);
		tween.from = new Vector3(0f, 0f, 0f);
		tween.to = new Vector3(0f, 0f, angle);
			
		EventDelegate.Add(tween.onFinished, delegate()
        {
			// With invert the body rotates back to zero and then restores positions. Otherwise it
			// snaps to zero rotation and restores at once. onFinish fires as soon as the first
			// turn ends, in both cases.
			if(invert)
			{
				tween = UITweener.Begin<TweenRotation>(body.gameObject, duration);
				tween.to = new Vector3(0f, 0f, 0f);
				EventDelegate.Add(tween.onFinished, delegate()
		        {
					pos = body.localPosition;
					pos.y = 45f;
					body.localPosition = pos;
					pos = image.transform.localPosition;
					pos.y = 0f;
					image.transform.localPosition = pos;
		        }, true);
			}
			else
			{
				body.transform.localRotation = Quaternion.identity;
				pos = body.localPosition;
				pos.y = 45f;
				body.localPosition = pos;
				pos = image.transform.localPosition;
				pos.y = 0f;
				image.transform.localPosition = pos;
			}
			if(onFinish != null) onFinish();
        }, true);
	}
	
	/// <summary>
	/// 远距离攻击（远程）
	/// </summary>
	public void LongAttack1(float speed, EventDelegate.Callback onFinish)
	{
		// A full turn over 0.5s divided by speed. Meanwhile the body rises to y=145 with ease-out
		// over half that time, then falls back to 45 with ease-in.
		float angle = mDirection == BattleDirection.Own ? 360f : -360f;
		float duration = 0.5f / speed;
		float offset = 0f;
		Rotation(duration, offset, angle, false, onFinish);
		
		Vector3 pos = image.transform.parent.localPosition;
		pos.y = 145f;
		TweenPosition tween = TweenPosition.Begin(image.transform.parent.gameObject, 0.25f / speed, pos);
		tween.method = UITweener.Method.EaseOut;
		
		EventDelegate.Add(tween.onFinished, delegate()
        {
			pos.y = 45f;
			tween = TweenPosition.Begin(image.transform.parent.gameObject, 0.25f / speed, pos);
			tween.method = UITweener.Method.EaseIn;
        }, true);
	}
	
	/// <summary>
	/// 远距离攻击（魔法）
	/// </summary>
	public void LongAttack2(float speed, EventDelegate.Callback onFinish)
	{
		// Tilts 50 degrees around a pivot 90 units below the image and back again. onFinish fires
		// after the outward tilt.
		float angle = mDirection == BattleDirection.Own ? 50f : -50f;
		float duration = 0.5f / speed;
		float offset = 90f;
		Rotation(duration, offset, angle, true, onFinish);
	}
	
	/// <summary>
	/// 远距离攻击（锥形）
	/// </summary>
	public void LongAttack3(float speed, EventDelegate.Callback onFinish)
	{
		float radius = 100f;
		float step = 7f;
		// Moves the whole card along a half circle of radius 100. Own starts at 0.5π around a
		// centre 100 below the card, so the first point is the card itself, then swings out at
		// x-100 and ends 200 units lower. Enemies mirror this upward and to the right.
		float start = mDirection == BattleDirection.Own ? 0.5f : 1.5f;
		float offset = mDirection == BattleDirection.Own ? -100f : 100f;
		float radian = Mathf.PI * start;
		Vector3 pos = Vector3.zero;
		Vector3 center = transform.localPosition;
		bool isFinish = false;
		
		center.y += offset;
		
		UpdateHandler update = null;
		update = delegate(float deltaTime)
		{
			// A reset or death removes the handler without calling onFinish.
			if(mIsReset || mIsDied)
			{
				UpdateManager.GetInstance().RemoveUpdateHandler(update);
				return;
			}
			
			// At 7 rad/s times speed, the half turn takes about π/7 ≈ 0.45s at speed 1. The angle
			// is clamped so the last frame lands exactly on the end point.
			radian += step * deltaTime * speed;
			if(radian >= Mathf.PI * (start + 1))
			{
				isFinish = true;
				radian = Mathf.PI * (start + 1);
			}
			
			pos.x = center.x + radius * Mathf.Cos(radian);
			pos.y = center.y + radius * Mathf.Sin(radian);
			transform.localPosition = pos;
			
			if(isFinish)
			{
				UpdateManager.GetInstance().RemoveUpdateHandler(update);
				onFinish();
			}
		};
		UpdateManager.GetInstance().AddUpdateHandler(update);
	}
}
