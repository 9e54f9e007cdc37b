/*
 * Plays a three-stage treasure compose animation and then removes itself. Show loads and positions
 * the popup only while the static instance is null, stores the piece count and close handler, and
 * calls InvalidNow; CommitData then runs ShowTreasureCompose with the stored count. That method
 * places the pieces from GetPosition and plays the start animations. At frame event 4 of the first
 * piece, EffectMove tweens every piece to the centre. The last tween starts the end animation, and
 * when that finishes everything is hidden and Close calls the handler and destroys the object.
 */
using UnityEngine;

public class SnatchTreasureComposeEffectController :UIAutoCommitBehaviour
{
    public TypeEventHandler eventHandler;

    public GameObject effectStart;
    public GameObject effectMove;
    public GameObject effectEnd;

    public UIAnimation[] effects1;
    public UISprite[] effects2;
    public UIAnimation effect3;

    public UISprite[] spriteEffect1;
    public UISprite[] spriteEffect2;
    private UISprite mSpriteEffect3;

    /// <summary>
    /// Tween target for the pieces in EffectMove, set to the origin in InitializeView.
    /// </summary>
    private Vector3 vector = new Vector3();
    /// <summary>
    /// Position given to the end sprite, set to (10, 20, 0) in InitializeView.
    /// </summary>
    private Vector3 vector3 = new Vector3();

    private UIAtlas atlas;
    private int mTreasureCount;

    protected EventHandler CloseHandler;

    //只需写此代码，别的脚本通过SnatchTreasureComposeEffectController.Show显示界面
    private static SnatchTreasureComposeEffectController mInstance = null;
    protected override void Start()
    {
        InitializeView();
        InitializeEvent();
        base.Start();
    }

    protected void OnDestroy()
    {
    }

    //初始化界面显示
    private void InitializeView()
    {
        vector.x = 0;
        vector.y = 0;
        vector.z = 0;

        vector3.x = 10;
        vector3.y = 20;
        vector3.z = 0;

        //效果图
        mSpriteEffect3 = UnityHelper.GetSprite(transform, "Effect/EffectEnd");
    }

    protected override void CommitData()
    {
        ShowTreasureCompose(mTreasureCount);
    }
    //初始化界面事件
    private void InitializeEvent()
    {
    

    }

    public static void Show(int treasureCount, EventHandler closeHandler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject gameobject = AssetManager.LoadAtModule("SnatchTreasureComposeEffectPopup", "SnatchTreasure");
            GameObject go = GameObject.Instantiate(gameobject) as GameObject;
            go.transform.parent = parent;
            go.transform.localScale = Vector3.one;
            go.name = "ComposeEffectPanel";
            // With RealHeight 1136, offset1 is 892 and y is -446 - 90 - 100 - 150 + 10 + 155 =
            // -621.
            int offset1 = (int)(Config.RealHeight - 174 - 70);
            go.transform.localPosition = new Vector3(0, -offset1 / 2 - 90 - 100 - 150 + 10 + 155, 0);
            mInstance = go.GetComponent<SnatchTreasureComposeEffectController>();
            mInstance.mTreasureCount = treasureCount;
            mInstance.CloseHandler = closeHandler;
        }
        // Runs on every Show call; when an instance already exists, the first count and handler
        // are kept.
        mInstance.InvalidNow();
    }

    //显示碎片合成界面方法
    public void ShowTreasureCompose(int treasureCount)
    {
        // The atlas is loaded once and reused on later calls.
        if(atlas==null)
        {
            string path = AssetURI.GetUIEffectsPath("TreasureCompose");
            atlas = AssetManager.Load<UIAtlas>(path);
        }

        //特效资源
        for (int i = 0; i < spriteEffect1.Length; i++)
        {
            spriteEffect1[i].atlas = atlas;
            spriteEffect1[i].spriteName = "effect_1_0000000";
            spriteEffect2[i].atlas = atlas;
            spriteEffect2[i].spriteName = "effect_3_0000000";
        }
        mSpriteEffect3.atlas = atlas;
        mSpriteEffect3.spriteName = "effect_2_0000000";
        mSpriteEffect3.transform.localPosition = vector3;

        // Each layout is a list of "x,y" pairs separated by "|"; with 3 pieces they go to (0,145),
        // (-140,-75) and (140,-75).
        string[] str = GetPosition(treasureCount).Split('|');
        for (int i = 0; i < treasureCount; i++)
        {
            string[] str1 = str[i].Split(',');
            Vector3 position = new Vector3();
            position.x = float.Parse(str1[0]);
            position.y = float.Parse(str1[1]);
            position.z = 0;
            effects1[i].transform.localPosition = position;
            effects1[i].framerate =16;
            effects2[i].transform.localPosition = position;
            effects1[i].gameObject.SetActive(true);
            effects2[i].gameObject.SetActive(true);
        }

        // Only the first piece carries the frame-4 event, so EffectMove runs once per play.
        effects1[0].AddEvent(4, EffectMove);
        effectStart.SetActive(true);
        for (int i = 0; i < mTreasureCount; i++)
        {
            effects1[i].ResetToBeginning();
            effects1[i].Play();
            if (i == (mTreasureCount - 1))
            {
                // Only the last piece gets a finish callback, which hides effectStart when that
                // piece ends.
                effects1[i].onFinished = OnFinishEffect1;
            }
        }
    }

    //效果图动画2
    private void EffectMove()
    {
        effectMove.SetActive(true);
        for (int i = 0; i < mTreasureCount; i++)
        {
            // Each piece slides to the centre over 0.3 seconds, and only the last tween gets the
            // finish callback.
            TweenPosition tween = TweenPosition.Begin(effects2[i].gameObject, 0.3f, vector);
            //尾部
            if (i == (mTreasureCount - 1))
            {
                tween.AddOnFinished(OnFinishEffect2);
            }
        }
    }

    //起始效果播放完之后隐藏
    private void OnFinishEffect1()
    {
        effectStart.gameObject.SetActive(false);
    }

    private void OnFinishEffect2()
    {
        effectMove.gameObject.SetActive(false);
        for (int i = 0; i < mTreasureCount; i++)
        {
            // The TweenPosition components added by EffectMove are removed from the pieces.
            Destroy(effects2[i].gameObject.GetComponent<TweenPosition>());
        }
        effectEnd.SetActive(true);
        effect3.framerate = 16;
        effect3.Play();
        effect3.onFinished = OnFinishEffect3;
    }

    //终末效果播放完之后状态复原
    private void OnFinishEffect3()
    {
        effectStart.SetActive(false);
        effectMove.SetActive(false);
        effectEnd.SetActive(false);
        // Cleanup covers the whole effects1 array, not just the pieces in use.
        for (int i = 0; i < effects1.Length; i++)
        {
            effects1[i].gameObject.SetActive(false);
            effects2[i].gameObject.SetActive(false);
        }
        effect3.gameObject.SetActive(false);
        this.Close();
    }

    /// <summary>
    /// Layouts exist only for 3, 4, 5 and 6 pieces; any other count returns null.
    /// </summary>
    private string GetPosition(int count)
    {
        if(count==3)
        {
            return "0,145|-140,-75|140,-75";
        }
        if(count==4)
        {
            return "0,145|-160,15|160,15|0,-120";
        }
        if(count==5)
        {
            return "0,145|-135,40|-100,-100|100,-100|135,40";
        }
        if (count == 6)
        {
            return "0,145|-150,83|-150,-57|0,-120|150,-57|150,83";
        }
        return null;
    }

    private void Close()
    {
        if (CloseHandler != null)
        {
            CloseHandler(null);
        }
        // The handler is cleared after its single call, before the object is destroyed.
        CloseHandler = null;
        Destroy(gameObject);
    }
}
