/*
 * Drives the battle linkage (combo skill) widget: it caches child widgets on first use, places
 * itself by battle direction, fills up to three skill slots, shows a clipped progress bar and
 * plays a release animation per slot. Every public method calls Start first if needed, so callers
 * may use it before Unity's own Start has run. CommitData, SetCell and PlaySkill read the
 * direction from mData, so data must be assigned before slots are locked. ResetSkill clears the
 * effects that PlaySkill leaves behind, and SetProgress(0) triggers it.
 */
using UnityEngine;

/// <summary>
/// 连携界面
/// </summary>
public class BattleLinkage : UIScriptBehaviour
{
    private UIPanel mProgressPanel;
    private UISprite mProgresBG;
    private GameObject mSkill1;
    private GameObject mSkill2;
    private GameObject mSkill3;
    private GameObject mFire;
    private UISprite mIcon1;
    private UISprite mIcon2;
    private UISprite mIcon3;
    private UISprite mText;
    private GameObject mProgressBar;
    private GameObject mPanel;
    /// <summary>
    /// Click target shown only by Lock; clicking it shows the unlock condition text.
    /// </summary>
    private GameObject mLocker;

    protected override void Start()
    {
		// Skips the lookups when setup has already run, because public methods may call Start
		// before Unity does.
		if(mIsStart) return;

        // 初始化UI
        mProgressBar = UnityHelper.GetObject(transform, "ProgressBar");
        mPanel = UnityHelper.GetObject(transform, "Panel");
        mLocker = UnityHelper.GetObject(transform, "Locker");

        mProgressPanel = UnityHelper.Get<UIPanel>(mProgressBar, "Panel");
        mProgresBG = UnityHelper.GetSprite(mProgressBar, "Background");

        mSkill1 = UnityHelper.GetObject(mPanel, "Skill1");
        mSkill2 = UnityHelper.GetObject(mPanel, "Skill2");
        mSkill3 = UnityHelper.GetObject(mPanel, "Skill3");
        mFire = UnityHelper.GetObject(mPanel, "Fire");

        mIcon1 = UnityHelper.GetSprite(mSkill1, "Icon");
        mIcon2 = UnityHelper.GetSprite(mSkill2, "Icon");
        mIcon3 = UnityHelper.GetSprite(mSkill3, "Icon");

        mText = UnityHelper.GetSprite(mFire, "Sprite");

        UIEventListener.Get(mLocker).onClick = OnClickLocker;

        base.Start();
    }

    protected override void CommitData()
    {
		// mData is boxed as an int, so it is unboxed to int before the enum cast.
		BattleDirection direction = (BattleDirection)(int)mData;		
		if(direction == BattleDirection.LtoR)
		{
            mProgresBG.spriteName = "progress_bg";
            mProgresBG.transform.localPosition = Vector3.zero;
            transform.localPosition = new Vector3(295, 203, 0);

            //链接技开启等级
            UserValue user = GlobalModel.GetUser(); 
            // Levels below 20 lock no slot here; 20–29 locks slots 2 and 3, 30–39 locks only slot
            // 3, and 40 or above locks none. Example: level 35 fails the first check, so only
            // Skill3 is locked.
            if (user.level < 20){
                return;
            }
            if (user.level < 30) {
                SetCell(mSkill2, true);
            }
            if (user.level < 40) {
                SetCell(mSkill3, true);
            }
		}
		else
		{
            mProgresBG.spriteName = "progress_bg2";
            mProgresBG.transform.localPosition = new Vector3(12, 0, 0);
            transform.localPosition = new Vector3(-308, -290, 0);
		}
    }

    /// <summary>
    /// Switches a slot's frame between locked and open sprites, and shows its Label only when
    /// locked, with the label's x offset chosen by battle direction.
    /// </summary>
    private void SetCell(GameObject cell, bool locker)
    {
		UISprite sprite= cell.GetComponent<UISprite>();
        sprite.spriteName = locker ? "linkage_cell_locker" : "linkage_cell";

        GameObject go = UnityHelper.GetObject(cell, "Label");
        go.SetActive(locker);

        BattleDirection direction = (BattleDirection)(int)mData;
        Vector3 lpos = go.transform.localPosition;
        lpos.x = direction == BattleDirection.LtoR ? -10 : 15;
        go.transform.localPosition = lpos;
    }

    private void OnClickLocker(GameObject go) {
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("Linkage");
        if(xml != null) LabelAlert.Show(xml.name + xml.point_out, null);
    }

    /// <summary>
    /// id1,id2,id3
    /// </summary>
    public void SetSkill(string id1, string id2, string id3, bool locker)
    {
        // A value of "0" marks an empty slot, whose icon is hidden; only slots 2 and 3 can be
        // shown as locked when empty, never slot 1.
        if(!mIsStart) Start();

        mIcon1.gameObject.SetActive(id1 != "0");
        mIcon2.gameObject.SetActive(id2 != "0");
        mIcon3.gameObject.SetActive(id3 != "0");

        //一重
        if (id1 != "0")
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(id1);
            mIcon1.spriteName = xml.icon_1;
        }
        //二重
        if (id2 != "0")
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(id2);
            mIcon2.spriteName = xml.icon_1;
        }
        else if (locker)
        {
            SetCell(mSkill2, true);
        }
        //三重
        if (id3 != "0")
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(id3);
            mIcon3.spriteName = xml.icon_1;
        }
        else if(locker)
        {
            SetCell(mSkill3, true);
        }
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    public void SetProgress(int value)
    {
        if(!mIsStart) Start();

        // A zero value marks a fresh gauge, so leftover skill effects are cleared first.
        if (value == 0) {
            ResetSkill();
        }

        // A full gauge is 200. Example: 100 gives ratio 0.5, height 116*0.5+1 = 59 and y = 29.5,
        // so the clip's bottom edge stays fixed while it grows upward.
        float ratio = value / 200f;
        Vector4 clip = mProgressPanel.baseClipRegion;
        clip.w = 116f * ratio + 1;
        clip.y = clip.w / 2;
        mProgressPanel.baseClipRegion = clip;

        // The caption switches to the rage sprite once the gauge reaches 200 or more.
        mText.spriteName = ratio >= 1 ? "linkage_rage" : "linkage_skill";
    }

    /// <summary>
    /// 动画效果
    /// index:连携技索引
    /// </summary>
    public void PlaySkill(float speed, int index, EventDelegate.Callback onFinish)
    {
        if(!mIsStart) Start();

        GameObject skill = null;
        // Index 1 and 2 pick those slots; any other value falls through to slot 3.
        if (index == 1) { skill = mSkill1; }
        else if (index == 2) { skill = mSkill2; }
        else { skill = mSkill3; }

        UISprite sp1 = skill.GetComponent<UISprite>();
        UISprite sp2 = UnityHelper.GetSprite(skill, "Icon");

        //偏移图标到最上层
        sp1.depth += 20;
        sp2.depth += 20;

        //释放效果
        string path = AssetURI.GetUIEffectsPath("LinkageEffect");
        UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
        UISprite effect = NGUITools.AddSprite(skill, atlas, "release_0000000");
        // The effect is placed 3 above the already raised icon so it draws on top.
        effect.depth = sp2.depth + 3;
        effect.transform.localPosition = new Vector3(4, -5, 0);
        UIAnimation animation = effect.gameObject.AddComponent<UIAnimation>();
        animation.loop = false;
        // Playback scales with speed; at speed 1.5 the release plays at 24 frames per second.
        animation.framerate = (int)(16 * speed);
        animation.prefix = "release_";
        animation.pixelSnap = true;
        animation.RebuildSpriteList();
        // At frame 10 the one-shot release turns into a looping track effect, and a copy of the
        // icon flies off.
        animation.AddEvent(10, ()=> {
            //晃动
            animation.transform.localPosition = Vector3.zero;
            animation.loop = true;
            animation.prefix = "track_";
            animation.RebuildSpriteList();
            animation.ResetToBeginning();

            //图标运动
            GameObject clone = Instantiate(sp2.gameObject) as GameObject;
            clone.transform.parent = skill.transform;
            clone.transform.localPosition = sp2.transform.localPosition;
            clone.transform.localScale = sp2.transform.localScale;

            // Over 0.6/speed seconds the copy spins two full turns, moves to the world origin
            // (converted into the slot's local space), fades to half alpha and grows fivefold.
            TweenRotation rotation = UITweener.Begin<TweenRotation>(clone, 0.6f / speed);
            rotation.from = new Vector3(0, 0, 0);
            rotation.to = new Vector3(0, 0, -720);
            // The final true makes this a one-shot callback; it removes the copy, restores depths
            // and then notifies the caller.
            EventDelegate.Add(rotation.onFinished, ()=> {
                Destroy(clone);
                sp1.depth -= 20;
                sp2.depth -= 20;
                // Lowering the effect by 20 keeps it 3 above the restored icon. The effect itself
                // stays looping until ResetSkill removes it.
                effect.depth -= 20;
                if(onFinish != null) onFinish();
            }, true);

            Vector3 localPos = skill.transform.InverseTransformPoint(Vector3.zero);
            TweenPosition position = TweenPosition.Begin(clone, 0.6f / speed, localPos);
            position.method = UITweener.Method.EaseOut;
            TweenAlpha.Begin(clone, 0.6f/speed, 0.5f);
            TweenScale.Begin(clone, 0.6f/speed, new Vector3(5,5,1));
        });  
        animation.Play();
    }

    /// <summary>
    /// 重设连携技
    /// </summary>
    public void ResetSkill()
    {
        // Each slot's x goes back to 0, and the first animated child found (the effect added by
        // PlaySkill) is destroyed.
        Vector3 lpos = mSkill1.transform.localPosition;
        lpos.x = 0;
        mSkill1.transform.localPosition = lpos;
        UIAnimation animation = mSkill1.GetComponentInChildren<UIAnimation>();
        if(animation != null) Destroy(animation.gameObject);

        lpos = mSkill2.transform.localPosition;
        lpos.x = 0;
        mSkill2.transform.localPosition = lpos;
        animation = mSkill2.GetComponentInChildren<UIAnimation>();
        if (animation != null) Destroy(animation.gameObject);

        lpos = mSkill3.transform.localPosition;
        lpos.x = 0;
        mSkill3.transform.localPosition = lpos;
        animation = mSkill3.GetComponentInChildren<UIAnimation>();
        if (animation != null) Destroy(animation.gameObject);
    }

    /// <summary>
    /// 显示开启条件
    /// </summary>
    public void Lock()
    {
        if(!mIsStart) Start();

        // Hides the gauge and slots and shows only the locker.
        mLocker.SetActive(true);
        mProgressBar.SetActive(false);
        mPanel.SetActive(false);
    }
}
