/*
 * Runs the collection screen. Start subscribes to events from CollectActivityModel, DaoHengModel,
 * EquipBuffModel and TreasureBuffModel, attaches CollectActivityCanvas, routes its triggers and
 * requests handbook details. Activation, upgrade and red-dot results are passed to the canvas by
 * method name through Call. Handbook events drive a CollectHandbookCanvas child that is created on
 * first use. OnDestroy removes each observer added in Start and resets two model flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectActivityController : Controller
{
    private DaoHengModel mDaoHengModel;
    private EquipBuffModel mEquipBuffModel;
    private TreasureBuffModel mTreasureBuffModel;
    private ICollectActivityModel mCollectActivityModel;

    /// <summary>
    /// Typed as the base behaviour, so canvas methods are reached through Call with their name as a
    /// string. Renaming those public canvas methods breaks the forwarding without a compile error.
    /// </summary>
    private UIScriptBehaviour mCollectCanvas;

    /// <summary>
    /// Stays null until the first open-info success creates it. OnGetCollectHandbookDetailSucceed
    /// and OnUpdateActivateNumber use it without a null check, so their events must arrive after it
    /// exists.
    /// </summary>
    private CollectHandbookCanvas mCollectHandbookCanvas;

    protected override void Start()
    {
        // The model is fetched by name and used through its interface. The same instance receives
        // the RemoveObserver calls in OnDestroy.
        mCollectActivityModel = ModelManager.GetModel("CollectActivityModel") as ICollectActivityModel;
        mCollectActivityModel.AddObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_SUCCESS, OnGetCollectHandbookDetailSucceed);
        mCollectActivityModel.AddObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_OPEN_INFO_SUCCESS, OnGetCollectHandbookOpenInfoSucceed);
        mCollectActivityModel.AddObserver(CollectActivityEventType.GET_HANDBOOK_ATTRIBUTES_SUCCESS, OnGetHandbookAttributeSucceed);
        mCollectActivityModel.AddObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_RED_DOT, OnChangeRedDop);
        mCollectActivityModel.AddObserver(CollectActivityEventType.UPDATE_ACTIVATE_NUMBER, OnUpdateActivateNumber);

        mDaoHengModel = ModelManager.GetModel<DaoHengModel>();
        // Hero, equipment and treasure activation results all share OnActivateItemResult; the
        // canvas decides what to update from its current list.
        mDaoHengModel.AddObserver("ActivateHeroResult", OnActivateItemResult);
        mEquipBuffModel = ModelManager.GetModel<EquipBuffModel>();
        mEquipBuffModel.AddObserver("GetActivationItemResule", OnActivateItemResult);
        mEquipBuffModel.AddObserver("GetUpItem", OnGetUpItemResule);
        mTreasureBuffModel = ModelManager.GetModel<TreasureBuffModel>();
        mTreasureBuffModel.AddObserver("GetActivationTreasureResule", OnActivateItemResult);

        mCollectCanvas = ScriptManager.AddScript(gameObject, "CollectActivityCanvas");
        // Triggers from the main canvas and from the handbook canvas both go to
        // OnCollectCanvasTrigger.
        mCollectCanvas.onTrigger = OnCollectCanvasTrigger;
        mCollectActivityModel.DoOpenCollectHandbookDetail();

        base.Start();
    }

    /// <summary>
    /// Each removal mirrors an AddObserver in Start with the same event and handler. Resetting
    /// IsOpenHandbookDetail and AfterHandbookActivating stops a later opening of the screen from
    /// seeing them still set.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mDaoHengModel != null)
        {
            mDaoHengModel.RemoveObserver("ActivateHeroResult", OnActivateItemResult);

        }
        if (mEquipBuffModel != null)
        {
            mEquipBuffModel.RemoveObserver("GetActivationItemResule", OnActivateItemResult);
            mEquipBuffModel.RemoveObserver("GetUpItem", OnGetUpItemResule);
        }
        if (mTreasureBuffModel != null)
        {
            mTreasureBuffModel.RemoveObserver("GetActivationTreasureResule", OnActivateItemResult);
        }
        if (mCollectActivityModel != null)
        {
            mCollectActivityModel.RemoveObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_SUCCESS, OnGetCollectHandbookDetailSucceed);
            mCollectActivityModel.RemoveObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_OPEN_INFO_SUCCESS, OnGetCollectHandbookOpenInfoSucceed);
            mCollectActivityModel.RemoveObserver(CollectActivityEventType.GET_HANDBOOK_ATTRIBUTES_SUCCESS, OnGetHandbookAttributeSucceed);
            mCollectActivityModel.RemoveObserver(CollectActivityEventType.GET_COLLECT_HANDBOOK_DETAIL_RED_DOT, OnChangeRedDop);
            mCollectActivityModel.RemoveObserver(CollectActivityEventType.UPDATE_ACTIVATE_NUMBER, OnUpdateActivateNumber);
            mCollectActivityModel.IsOpenHandbookDetail = false;
            mCollectActivityModel.AfterHandbookActivating = false;
        }

        mDaoHengModel = null;
        mEquipBuffModel = null;
        mTreasureBuffModel = null;
        mCollectActivityModel = null;

        base.OnDestroy();
    }

    private void OnActivateItemResult(object data)
    {
        // The canvas marks the remembered entry activated in GlobalModel and rebuilds its list.
        mCollectCanvas.Call("OnGetActivationItemResule");
    }

    private void OnGetUpItemResule(object data)
    {
        // An upgrade changes no activation state, so only the list rebuild is requested.
        mCollectCanvas.Call("OnCreateItemData");
    }

    private void OnGetCollectHandbookDetailSucceed(object data)
    {
        mCollectHandbookCanvas.OnShowHandbookDetial();

    }

    private void OnChangeRedDop(object data)
    {
        mCollectCanvas.Call("OnChangeRedDop");
        // The handbook canvas may not exist yet when red dots change, hence the check.
        if(mCollectHandbookCanvas != null)
        {
            mCollectHandbookCanvas.Data = null;
        }
    }
    private void OnUpdateActivateNumber(object data)
    {
        // The model flag is cleared before the handbook canvas refreshes its count.
        mCollectActivityModel.IsUpdateActivateNumber = false;
        mCollectHandbookCanvas.UpdateActivateNumber();
    }

    private void OnGetCollectHandbookOpenInfoSucceed(object data)
    {
        OnShowCollectHandbookCanvas();
    }

    /// <summary>
    /// Creates the handbook canvas from its prefab as a child of this object on first use and hooks
    /// up its triggers. Later calls reactivate it and show its item view. Data is reset to null
    /// either way.
    /// </summary>
    private void OnShowCollectHandbookCanvas()
    {
        if (mCollectHandbookCanvas == null)
        {
            GameObject obj = Load("CollectHandbookCanvas");
            GameObject go = NGUITools.AddChild(this.gameObject, obj);
            mCollectHandbookCanvas = go.GetComponent<CollectHandbookCanvas>();
            mCollectHandbookCanvas.onTrigger = OnCollectCanvasTrigger;
        }
        else
        {
            mCollectHandbookCanvas.gameObject.SetActive(true);
            mCollectHandbookCanvas.ShowItemCanvas();
        }
        mCollectHandbookCanvas.Data = null;
    }

    private void OnCollectCanvasTrigger(string type,object data)
    {
        if (type == CollectActivityEventType.ON_CLICK_Collect)
        {
            // The data is the canvas's mShowType boxed as an int. It is stored as the selected
            // type even when the handbook stays closed.
            mCollectActivityModel.SelectedHandbookType = (int)data;
            if (mCollectActivityModel.SelectedHandbookType == 3) 
            {
                mCollectActivityModel.DoOpenCollectHandbook();
            }
            else
            {
                LabelAlert.Show("暫未開放，敬請期待");
            }
        }
        else if (type == CollectActivityEventType.ON_BACK_TO_COLLECT)
        {
            mCollectActivityModel.DoOpenCollectHandbookDetail();
            OnShowCollectHandbookCanvas();
        }
        else if (type == CollectActivityEventType.ON_CLICK_ASSOCIATION_DETAIL)
        {
            // The data must be a CollectHandbookOpenItemValue; otherwise the as-cast yields null
            // and the next line throws. An openF of 1 sets the detail flag before requesting
            // detail. Any other value only shows the configured info text in an alert.
            CollectHandbookOpenItemValue tempData = data as CollectHandbookOpenItemValue;
            mCollectActivityModel.SelectedHandbookId = tempData.handbookOpenInfoValue.id;
            if (tempData.handbookOpenInfoValue.openF == 1)
            {
                mCollectActivityModel.IsOpenHandbookDetail = true;
                mCollectActivityModel.DoOpenCollectHandbookDetail();
            }
            else
            {
                LabelAlert.Show(tempData.xmlHandbook.info+"未開放");
            }
        }
        if (type == CollectActivityEventType.ON_CLICK_Explain)
        {
            ExplainPopup.Show(@"1.收集狂人中的圖鑑需要通過消耗對應的道具進行啟用或者升級，啟用以及升級圖鑑均為上陣所有夥伴增加相應的屬性。
2.收藏協會設定多個圖鑑組合，如其中所需的道具圖鑑均達到所需的等級，則成功啟用組合屬性。
3.收藏協會在每個分級收藏中設定多個成就。如達到成就則成功啟用成就屬性。");
        }

        if (type == CollectActivityEventType.ON_CLICK_SUM)
        {
            // AfterHandbookActivating is cleared before the request. The reply arrives as
            // GET_HANDBOOK_ATTRIBUTES_SUCCESS and is handled by OnGetHandbookAttributeSucceed.
            mCollectActivityModel.AfterHandbookActivating = false;
            mCollectActivityModel.DoGetAttributeAdd();
        }


    }

    /// <summary>
    /// Builds three lists in a fixed order: heroes at index 0, equipment at 1 and treasures at 2.
    /// Each entry copies the id and activation state, plus is_have for heroes or level for the
    /// others, and is tagged with the same type strings the canvas uses. The lists are then passed
    /// to CollectActivitySumPopup.
    /// </summary>
    private void OnGetHandbookAttributeSucceed(object data)
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<List<CollectActivitySumValue>> sums = new List<List<CollectActivitySumValue>>();

        for (int a = 0; a < 3; a++)
        {
            List<CollectActivitySumValue> sums2 = new List<CollectActivitySumValue>();
            if(a == 0)
            {
                for (int i = 0; i < globalModel.DaohengHeroes.Count; i++)
                {
                    CollectActivitySumValue vo = new CollectActivitySumValue();
                    vo.id = globalModel.DaohengHeroes[i].hero_id;
                    vo.is_have = globalModel.DaohengHeroes[i].is_have;
                    vo.activate = globalModel.DaohengHeroes[i].activate;
                    vo.type = "hero";
                    sums2.Add(vo);
                }
            }
            if(a == 1)
            {
                for (int i = 0; i < globalModel.EquipCollect.Count; i++)
                {
                    CollectActivitySumValue vo = new CollectActivitySumValue();
                    vo.id = globalModel.EquipCollect[i].id;
                    vo.level = globalModel.EquipCollect[i].level;
                    vo.activate = globalModel.EquipCollect[i].activate;
                    vo.type = "item";
                    sums2.Add(vo);
                }

            }
            if(a == 2)
            {
                for (int i = 0; i < globalModel.TreasuresCollect.Count; i++)
                {
                    CollectActivitySumValue vo = new CollectActivitySumValue();
                    vo.id = globalModel.TreasuresCollect[i].id;
                    vo.level = globalModel.TreasuresCollect[i].level;
                    vo.activate = globalModel.TreasuresCollect[i].activate;
                    vo.type = "treasure";
                    sums2.Add(vo);
                }
            }
            sums.Add(sums2);
        }

        CollectActivitySumPopup.Show(sums);
    }

}
