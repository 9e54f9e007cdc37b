/*
 * Handbook list screen that switches between a grid of handbook items and an embedded detail
 * canvas. A click on an item stores the selection and forwards it through onTrigger.
 * OnShowHandbookDetial reads that stored selection, so a click must come first. The item renderers
 * get their data from the model's open-item list for SelectedHandbookType.
 */
using UnityEngine;


public class CollectHandbookCanvas : UIScriptBehaviour
{
    /// <summary>
    /// No code in this class assigns this field, so the title comes from the branch for 3.
    /// </summary>
    int mOpenType = 3;
    GameObject mTop;
    GameObject mCenter;
    GameObject mItemCanvas;

    UILabel mTitle;

    UICollectHandbookItemRenderer[] mUICollectHandbookItemRenderers;

    ICollectActivityModel mModel;

    CollectHandbookDetailCanvas mCollectHandbookDetailCanvas;
    CollectHandbookOpenItemValue mSelectedCollectHandbookOpenItemValue;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    } 

    void InitView()
    {
        mTop = UnityHelper.GetObject(this.transform, "Top");
        mCenter = UnityHelper.GetObject(this.transform, "Center");
        mItemCanvas = UnityHelper.GetObject(mCenter, "ItemCanvas");

        mTitle = UnityHelper.GetLabel(mTop, "Title/Label");

        mUICollectHandbookItemRenderers = mItemCanvas.GetComponentsInChildren<UICollectHandbookItemRenderer>();
        for (int i = 0; i < mUICollectHandbookItemRenderers.Length; i++)
        {
            mUICollectHandbookItemRenderers[i].eventHandler = OnClickHandler;
        }        

        if (mOpenType == 1)
        {
            mTitle.text = "夥伴狂人，收集協會";
        }
        else if (mOpenType == 2)
        {
            mTitle.text = "裝備狂人，收集協會";
        }
        else if (mOpenType == 3)
        {
            mTitle.text = "寶物狂人，收集協會";
        }
    }

    void InitEvent()
    {
        mModel = ModelManager.GetModel("CollectActivityModel") as ICollectActivityModel;

        UIButton btn = UnityHelper.GetButton(this.transform, "Top/Back");
        EventDelegate.Add(btn.onClick, OnClickBack);
    }

    void OnClickBack()
    {
        // When the detail canvas is showing, Back hides it, reports ON_BACK_TO_COLLECT and
        // restores the list title. The item grid is not shown again here; ShowItemCanvas does
        // that. In every other case, Back hides the whole screen.
        if (mCollectHandbookDetailCanvas != null && mCollectHandbookDetailCanvas.gameObject.activeSelf)
        {
            mCollectHandbookDetailCanvas.gameObject.SetActive(false);
            if (onTrigger != null) { onTrigger(CollectActivityEventType.ON_BACK_TO_COLLECT, mOpenType); }
            if (mOpenType == 1)
            {
                mTitle.text = "夥伴狂人，收集協會";
            }
            else if (mOpenType == 2)
            {
                mTitle.text = "裝備狂人，收集協會";
            }
            else if (mOpenType == 3)
            {
                mTitle.text = "寶物狂人，收集協會";
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnClickHandler(string type, object data)
    {
        mSelectedCollectHandbookOpenItemValue = data as CollectHandbookOpenItemValue;
        if (onTrigger != null) { onTrigger(CollectActivityEventType.ON_CLICK_ASSOCIATION_DETAIL, data); }
    }


    public void OnShowHandbookDetial()
    {
             
        mTitle.text = mSelectedCollectHandbookOpenItemValue.xmlHandbook.info;

        // The detail canvas is created once under mCenter, 400 units up, and after that it is only
        // reactivated.
        if (mCollectHandbookDetailCanvas == null)
        {
            GameObject collectHandbookDetailCanvas = AssetManager.LoadAtModule("CollectHandbookDetailCanvas", "CollectActivity");
            GameObject collectHandbookDetailCanvasClone = GameObject.Instantiate(collectHandbookDetailCanvas) as GameObject;
            collectHandbookDetailCanvasClone.transform.parent = mCenter.transform;
            collectHandbookDetailCanvasClone.transform.localScale = Vector3.one;
            collectHandbookDetailCanvasClone.transform.localPosition = new Vector3(0, 400, 0);

            mCollectHandbookDetailCanvas = collectHandbookDetailCanvasClone.GetComponent<CollectHandbookDetailCanvas>();
            mCollectHandbookDetailCanvas.onTrigger = OnTrigger;
        }
        else
        {
            mCollectHandbookDetailCanvas.gameObject.SetActive(true);
        }
        // The detail canvas's CommitData does not read this value; it uses the model's selected id
        // and type.
        mCollectHandbookDetailCanvas.Data = string.Empty;
        mItemCanvas.SetActive(false);
    }

    protected override void CommitData()
    {
        for (int i = 0; i < mUICollectHandbookItemRenderers.Length; i++)
        {
            // Renderer i shows the i-th open item of the selected type. The shared list is
            // refilled on every iteration, so the model must supply at least as many items as
            // there are renderers.
            mUICollectHandbookItemRenderers[i].Data = mModel.GetCollectHandbookOpenItemValueByType( mModel.SelectedHandbookType )[i];
        } 
    }

    void OnTrigger(string type, object data)
    {
        
    }

    public void UpdateActivateNumber()
    {
        // Valid only after OnShowHandbookDetial has created the detail canvas.
        mCollectHandbookDetailCanvas.UpdateActivateNumber();
    }

    public void ShowItemCanvas()
    {
        mItemCanvas.SetActive(true);
    }
}
