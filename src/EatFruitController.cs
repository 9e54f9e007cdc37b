/*
 * Runs the sushi shop screen that hands out stamina. On start it lays out the view, subscribes to
 * the two EatFruitModel events and asks the server for the current status. The eat button asks the
 * model to eat. Replies come back through the model's observer events, which change the talk text
 * and show or hide the fruit and the button.
 */
using UnityEngine;

/// <summary>
/// 拿取體力果
/// </summary>
public class EatFruitController : Controller
{
    private GameObject mFruit;

    private UIButton mEatBtn;

    private UILabel mInfoLabel;

    private UILabel mTalkLabel;

    private GameObject mMoveCanvas;

    private GameObject mHuman;

    private EatFruitModel mModel;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // Runs first because the button and labels found here are used by the registrations below.
        InitializeView();

        mModel = ModelManager.GetModel<EatFruitModel>();
        EventDelegate.Add(mEatBtn.onClick, OnEat);
        // Observers are added before DoOpenFruit so that the status reply has a listener when it
        // arrives.
        mModel.AddObserver(EatFruitModel.Open_fruit, OnOpenFruit);
        mModel.AddObserver(EatFruitModel.Eat_fruit, OnEatFruit);

        mModel.DoOpenFruit();
    }

    /// <summary>
    /// 解构
    /// </summary>
    protected override void OnDestroy()
    {
        // mModel is only set once Start has run, so removal is skipped if the object is destroyed
        // before that.
        if (mModel != null)
        {
            mModel.RemoveObserver(EatFruitModel.Open_fruit, OnOpenFruit);
            mModel.RemoveObserver(EatFruitModel.Eat_fruit, OnEatFruit);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void InitializeView()
    {
        var bg = UnityHelper.Get<UITexture>(transform, "Background");
        // Moves the background down by half the screen height; for example, RealHeight 1136 puts
        // it at y -568.
        bg.transform.localPosition = new Vector3(0.0f, -Config.RealHeight / 2.0f, 0.0f);

        mMoveCanvas = UnityHelper.GetObject(transform,"MoveCanvas");
        mFruit = UnityHelper.GetObject(transform, "MoveCanvas/Fruit");
        mEatBtn = UnityHelper.GetButton(transform, "MoveCanvas/EatBtn");
        mInfoLabel = UnityHelper.GetLabel(transform, "InfoCanvas/InfoLabel");
        mInfoLabel.text = "每日[ff0066]11-14點[-]、[ff0066]17-20點[-]、[ff0066]21-24點[-]都可以來小操的店裡吃壽司，體力補得飛起哦！";
        mTalkLabel = UnityHelper.GetLabel(transform, "MoveCanvas/Human/TalkCanvas/Label");
        mHuman = UnityHelper.GetObject(mMoveCanvas, "Human");

        // Shifts the moving content by the difference from a 1136-tall layout: RealHeight 960
        // gives y 176, and 1136 gives 0.
        mMoveCanvas.transform.localPosition = new Vector3(0.0f, 1136 - Config.RealHeight, 0.0f);
        if (Config.Aspect > 0.7f)
            mHuman.transform.localPosition = new Vector3(246.0f, -918.0f, 0.0f);
    }

    /// <summary>
    /// 吃東西
    /// </summary>
    private void OnEat()
    {
        mModel.DoEatFruit();
    }

    /// <summary>
    /// 吃到東西
    /// </summary>
    private void OnEatFruit(object data)
    {
        mTalkLabel.text = "[5E1F00]記得按時\n再來哦！[-]";
        // Both are hidden after eating, so the button cannot be pressed a second time on this
        // screen.
        mEatBtn.gameObject.SetActive(false);
        mFruit.gameObject.SetActive(false);
    }

    /// <summary>
    /// 可以吃的提示
    /// </summary>
    private void OnOpenFruit(object data)
    {
        mTalkLabel.fontSize = 26;
        // data is the status forwarded by the model. Status 1 shows the fruit and the button, 0
        // and 2 hide them, and any other value leaves visibility as it was.
        switch ((int)data)
        {
            case 0:
                mTalkLabel.text = "[5E1F00]再等一會，\n壽司馬上就\n捏好了！[-]";
                mEatBtn.gameObject.SetActive(false);
                mFruit.gameObject.SetActive(false);
                break;
            case 1:
                mTalkLabel.text = "[5E1F00]壽司已經\n準備好了，\n快嚐嚐吧！[-]";
                mEatBtn.gameObject.SetActive(true);
                mFruit.gameObject.SetActive(true);
                break;
            case 2:
                mTalkLabel.text = "[5E1F00]再等一會，\n壽司馬上就\n捏好了！[-]";
                mEatBtn.gameObject.SetActive(false);
                mFruit.gameObject.SetActive(false);
                break; 
        }
    }
}
