/*
 * Shows the family list, switching between the join list with a create button and cooldown for
 * users without a family, and a list view for users in one. Data arrives through the Data setter
 * and is applied on the next Update, and list rows report apply, cancel and "more" through
 * OnTriggerEvent. When another page is requested the old row count is saved, so after the longer
 * list arrives a spring scroll moves the panel toward the new rows. A one-second timer counts down
 * the cooldown stored in the shared FamilyValue.
 */
using UnityEngine;

public class ArmyGroupListWin : MonoBehaviour
{
    public UIInput input;
    public UIButton searchBtn;
    public UIButton createFamilyBtn;
    public UIButton returnBtn;
    public UIToggle tabArmyGroup;
    public UIPanel panel;
    public CreateArmyGroupWin creatFamilyWin;

    private UILabel mTimeLabel;

    private bool mInvalidData;
    private object mData;

    private ArmyGroupModel mModel;
    private EventHandler mCloseHandler;

    protected UIListContent mListContent;
    /// <summary>
    /// Set only by "Get_more_family"; a nonzero value makes the next CommitData scroll and then
    /// reset it to 0.
    /// </summary>
    private int mOldListLength;                 //搜索请求之前的列表长度

    private void Awake()
    {
        // Integer arithmetic: a 640x1136 screen gives 1136, so the clip height is 766 and its
        // center y is -383 + 10 = -373.
        float height = 640 * Screen.height / Screen.width;
        Vector4 tempVector;
        tempVector = new Vector4();
        Vector4 baseVector = panel.baseClipRegion;
        tempVector.x = baseVector.x;
        tempVector.z = baseVector.z;
        tempVector.w = height - 370;
        tempVector.y = -tempVector.w / 2 + 10;
        panel.baseClipRegion = tempVector;

        mListContent = this.gameObject.GetComponentInChildren<UIListContent>();
    }

    private void Start()
    {
        mTimeLabel = UnityHelper.GetLabel(transform, "TimeLabel");

        mModel = ModelManager.GetModel<ArmyGroupModel>();

        mListContent.eventHandler = OnTriggerEvent;

        EventDelegate.Add(searchBtn.onClick, OnSearch);
        EventDelegate.Add(createFamilyBtn.onClick, OnCreateFamily);
        EventDelegate.Add(returnBtn.onClick, OnReturn);
    }

    /// <summary>
    /// Applies data at most once per frame, however often Data was set.
    /// </summary>
    private void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            FamilyValue value = mData as FamilyValue;
            // Place 0 or 3 with family id 0 counts as having no family: join renderer, create
            // button and cooldown.
            if (((GlobalModel.GetUser().family_place == 0) || (GlobalModel.GetUser().family_place == 3)) && (GlobalModel.GetUser().family_id == 0))
            {
                mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyGroupItemRenderer", "ArmyGroup");        //默认为族长列表
                createFamilyBtn.gameObject.SetActive(true);

                if (value.ctime > 0)
                {
                    mTimeLabel.text = "冷卻時間:\n" + TimeHelper.GetString(value.ctime);
                    // Registers Timer with a one-second interval; Timer removes itself when the
                    // cooldown reaches 0.
                    UpdateManager.GetInstance().AddTimerHandler(Timer, 1);
                }
                else
                {
                    mTimeLabel.text = string.Empty;
                }
            }
            else
            {
                mListContent.ItemRenderer = AssetManager.LoadAtModule("ArmyGroupListItemRenderer", "ArmyGroup");     //显示我的家族
                createFamilyBtn.gameObject.SetActive(false);
                mTimeLabel.text = string.Empty;
            }
            mListContent.DataProvider = value.listVO;

            if (mOldListLength != 0)
            {
                int listContent = mListContent.itemSize * mListContent.DataProvider.Count;
                // Scroll by the old rows' height if the added rows are taller than the panel, else
                // by the overflow: itemSize 100, old 8, new 18, panel 500 gives 800; new 12 gives
                // 1200-500 = 700.
                int springContent = listContent - mListContent.itemSize * mOldListLength > panel.height ? mListContent.itemSize * mOldListLength : listContent - (int)panel.height;

                SpringPanel.Begin(panel.gameObject, new Vector3(0, panel.transform.localPosition.y + springContent, 0), 20);
                mOldListLength = 0;
            }            
        }
    }

    private void OnClose()
    {
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    private void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "Apply_family":
                mModel.OnApplyFamily((int)data);
                break;
            case "Cance_apply_family":
                mModel.OnCancelApply((int)data);
                break;
            case "Get_more_family":
                // The page number is increased before the request, so the model keeps the page to
                // reload later.
                mModel.OnGetFamilyList(mModel.page += 1);
                mOldListLength = mListContent.DataProvider.Count - 2;
                break;
            default:
                break;
        }
    }

    private void OnSearch()
    {
        AudioManager.PlayButtonSound();
        FamilyValue value = mData as FamilyValue;

        // An empty search shows an alert and restores the list from the last data instead of
        // sending a request.
        if (input.value == null || input.value == string.Empty)
        {
            LabelAlert.Show("請輸入搜尋的名字");
            mListContent.DataProvider = value.listVO;
            return;
        }

        mModel.OnSearchFamily(input.value);
    }

    private void OnCreateFamily()
    {
        AudioManager.PlayButtonSound();
        FamilyValue value = mData as FamilyValue;

        creatFamilyWin.Data = value.spend_list;
        creatFamilyWin.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stops the cooldown timer; without a family the user returns to the "Main" module, otherwise
    /// the close handler takes them back to the family screens.
    /// </summary>
    private void OnReturn()
    {
        AudioManager.PlayButtonSound();
        UpdateManager.GetInstance().RemoveTimerHandler(Timer);
        if (GlobalModel.GetUser().family_id == 0)
        {
            ModuleManager.Show("Main");
        }
        else
        {
            if (mCloseHandler != null)
            {
                mCloseHandler(mData);
            }
            gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(Timer);
    }

    /// <summary>
    /// Decrements the cooldown in the shared FamilyValue each second and removes itself once it
    /// reaches 0.
    /// </summary>
    private void Timer()
    {
        FamilyValue value = mData as FamilyValue;
        if (value.ctime > 0)
        {
            value.ctime--;
            mTimeLabel.text = "冷卻時間:\n" + TimeHelper.GetString(value.ctime);
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(Timer);
        }
    }
}
