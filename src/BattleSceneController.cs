/*
 * Scrolls the two-part battle background vertically and maps board slots to positions. Setting
 * Data places the background according to its action, and CommitData loads the atlas and music.
 * Move picks a target for the current mMoveIndex, and Update then steps toward it at MoveSpeed
 * times mTimeScale, snapping to the target and running the callback when the time runs out. Data
 * must be set before Move or GetTopCardPosition, since both read mData.action.
 */
using UnityEngine;

public class BattleSceneController : UIAutoCommitBehaviour {
    private const float HorizontalGap = 180f;
    private const float VerticalGap = 180f;
    private const float BackgroundHeight = 2400f;
    private const float MoveSpeed = 300f;
    /// <summary>
    /// Bottom-side position of slot 1; the other slots follow in a three-column grid.
    /// </summary>
    private static Vector3 mBottomCardPosition = new Vector3(-180f, 180f, 0f);
    private static Vector3 mTopCardPosition = new Vector3(-180f, 263f, 0f);
    private UISprite mPart1;
    private UISprite mPart2;
    private EventDelegate.Callback onMoveFinished;
    private float mMoveTime;
    private Vector3 mMoveSpeed;
    private Vector3 mMoveTarget;
    private float mTimeScale = 1f;
    /// <summary>
    /// Layer counter used by Move; every Move call except MOVE_NONE advances it, including the
    /// skipped GUIDE steps.
    /// </summary>
    private int mMoveIndex = 1;
    private BattleSceneValue mData;

    protected override void Start() {
        mPart1 = UnityHelper.GetSprite(transform, "Background/Part1");
        mPart2 = UnityHelper.GetSprite(transform, "Background/Part2");
        base.Start();
        // After base.Start, Update is turned back on while a move is still pending.
        if (mMoveTime > 0f) {
            enabled = true;
        }
    }

    protected override void CommitData() {
        if (mData != null) {
            Change(mData.name);
            // OnDestroy calls PlayMusicBack after this battle music.
            AudioManager.GetInstance().PlayMusic(mData.music, false);
        }
    }

    private void OnDestroy() {
        AudioManager.GetInstance().PlayMusicBack();
    }

    private void InitPosition() {
        Vector3 pos = new Vector3();
        if (mData.action == BattleSceneValue.Action.MOVE_NONE) {
            // For example, RealHeight 960 gives -1440 for MOVE_NONE and -960 for MOVE_THREE or
            // MOVE_GUIDE; any other action leaves y at 0.
            pos.y = (Config.RealHeight - BackgroundHeight);
        } else if (mData.action == BattleSceneValue.Action.MOVE_THREE) {
            pos.y = (Config.RealHeight - BackgroundHeight) / 3 * 2;
        } else if (mData.action == BattleSceneValue.Action.MOVE_GUIDE) {
            pos.y = (Config.RealHeight - BackgroundHeight) / 3 * 2;
        }
        transform.localPosition = pos;
    }

    private void Update() {
        float dt = Time.deltaTime * mTimeScale;
        mMoveTime -= dt;
        if (mMoveTime > 0f) {
            Vector3 distance = mMoveSpeed * dt;
            transform.localPosition += distance;
        } else {
            enabled = false;
            // Snaps to the exact target, removing any overshoot from the last step. The callback
            // is cleared before it runs, so a new Move started inside it is kept.
            transform.localPosition = mMoveTarget;
            if (onMoveFinished != null) {
                EventDelegate.Callback callback = onMoveFinished;
                onMoveFinished = null;
                callback();
            }
        }
    }

    /// <summary>
    /// 取出移动的坐标
    /// </summary>
    /// <param name="index">移动到那一层</param>
    private Vector3 GetMovePosition(int index) {
        // The full travel is RealHeight - 2400. MOVE_THREE splits it into thirds for index 1 to 3,
        // MOVE_FOUR into quarters for 1 to 4, and GUIDE gives two thirds for index 1. Every other
        // case returns the full travel. For example, RealHeight 960 with MOVE_THREE gives -480 at
        // index 1 and -1440 at index 3 or above.
        Vector3 target = new Vector3(0, Config.RealHeight - BackgroundHeight, 0);
        if (mData.action == BattleSceneValue.Action.MOVE_THREE && index < 4) {
            target.y = target.y / 3 * index;
        } else if (mData.action == BattleSceneValue.Action.MOVE_FOUR && index < 5) {
            target.y = target.y / 4 * index;
        } else if (mData.action == BattleSceneValue.Action.MOVE_GUIDE && index == 1) {
            target.y = target.y / 3 * 2;
        }
        return target;
    }

    public float TimeScale {
        set {
            mTimeScale = value;
        }
    }

    public void Change(string name) {
        string url = AssetURI.GetBattleScenePath(name);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(url);
        mPart1.atlas = atlas;
        mPart1.spriteName = name + "_1";
        mPart2.atlas = atlas;
        mPart2.spriteName = name + "_2";
    }

    /// <summary>
    /// 背景移动
    /// </summary>
    /// <param name="timeScale">时间缩放</param>
    /// <param name="onFinished">移动结束后回调</param>
    public void Move(float timeScale, EventDelegate.Callback onFinished) {
        if (mData.action == BattleSceneValue.Action.MOVE_NONE) {
            onFinished();
            return;
        }
        if (mData.action == BattleSceneValue.Action.MOVE_GUIDE) {
            // GUIDE does not move at indices 1 and 3; it only advances the index and calls back at
            // once. Its real moves at 2 and 4 go to the full travel.
            if (mMoveIndex == 1 || mMoveIndex == 3) {
                mMoveIndex++;
                onFinished();
                return;
            }
        }
        Vector3 target = GetMovePosition(mMoveIndex);
        Vector3 distance = target - transform.localPosition;
        mTimeScale = timeScale;
        mMoveTarget = target;
        // Duration is distance over 300 units per second. For example, 480 units take 1.6 s at
        // time scale 1.
        mMoveTime = distance.magnitude / MoveSpeed;
        mMoveSpeed = distance.normalized * MoveSpeed;
        onMoveFinished = onFinished;
        mMoveIndex++;
        enabled = true;
    }

    public Vector3 GetBottomCardPosition(int pos) {
        // Slots are 1-based, three per row. For example, slot 5 gives row 1 and column 1, which is
        // x 0 and y 0.
        int v = (pos - 1) / 3;
        int h = (pos - 1) % 3;
        Vector3 target = new Vector3();
        target.x = mBottomCardPosition.x + h * HorizontalGap;
        target.y = mBottomCardPosition.y - v * VerticalGap;
        return target;
    }

    public Vector3 GetTopCardPosition(int pos, int index) {
        int v = (pos - 1) / 3;
        int h = (pos - 1) % 3;
        Vector3 target = new Vector3();
        Vector3 movePosition = GetMovePosition(index);
        target.x = mTopCardPosition.x + h * HorizontalGap;
        // Top rows stack upward from RealHeight/2 - 263, and the move offset of the given layer is
        // subtracted. For example, RealHeight 960, slot 1 and MOVE_THREE index 1 give 217 + 480 =
        // 697.
        target.y = Config.RealHeight / 2f - mTopCardPosition.y + v * VerticalGap;
        return target - movePosition;
    }

    public Vector3 GetBottomCenerPosition() {
        Vector3 target = new Vector3();
        target.y = (-Config.RealHeight / 2f) + 203;
        return target;
    }

    public Vector3 GetTopCenterPosition() {
        Vector3 target = new Vector3();
        target.y = (Config.RealHeight / 2f) - 233;
        return target;
    }

    public BattleSceneValue Data {
        set {
            mData = value;
            InitPosition();
            InvalidNow();
        }
    }
}
