/*
 * Runs the dress house panel, a scrolling list of every dress defined for the user's gender, with
 * each row drawn by DressHouseRender. Clicks in a row come back through OnListEvent and open the
 * try-on or exchange panel with that row's XmlDress. Set-up and set-down notifications from
 * DressModel make the matching rows update, and the back button returns to the dress form.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DressHouseController : UIScriptBehaviour
{
    private GameObject mDressForm;

    private UIListLayout mLayout;

    private DressOutput mOutput;

    private DressTry mTry;

    private DressModel mModel;

    protected override void Start()
    {
        mDressForm = UnityHelper.GetObject(transform.parent, "DressForm");
        mOutput = UnityHelper.Get<DressOutput>(transform, "Output");
        mTry = UnityHelper.Get<DressTry>(transform, "Try");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollPanel/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("DressHouseRender", "Dress");
        mLayout.DataProvider = GetDresses();
        mLayout.EventHandler = OnListEvent;
        UIButton backButton = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(backButton.onClick, OnClickBack);
        GameObject title = UnityHelper.GetObject(transform, "Title");
        // On screens shorter than 900 units, the title and back button are placed at a fixed y of
        // -135.
        if (Config.RealHeight < 900) {
            title.transform.localPosition = new Vector3(0,-135,0);
            backButton.transform.localPosition = new Vector3(255,-135,0);
        }
        mModel = ModelManager.GetModel<DressModel>();
        mModel.AddObserver(DressEventType.SETUP_SUCCEED, OnUpdateHouse);
        mModel.AddObserver(DressEventType.SETDOWN_SUCCEED, OnUpdateHouse);
        base.Start();
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(DressEventType.SETUP_SUCCEED, OnUpdateHouse);
            mModel.RemoveObserver(DressEventType.SETDOWN_SUCCEED, OnUpdateHouse);
            mModel = null;
        }
    }

    private ListCollection GetDresses()
    {
        // Each table row's gender is compared with the user's sex field, so only exact matches are
        // listed; no match gives an empty collection.
        List<XmlDress> list = XmlModel.GetAll<XmlDress>();
        ListCollection collection = new ListCollection();
        UserValue user = GlobalModel.GetUser();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].gender == user.sex)
            {
                collection.Add(list[i]);
            }
        }
        return collection;
    }

    private void OnUpdateHouse(object data)
    {
        // The data is the List<EquipDressValue> that DressModel sends after set-up or set-down.
        // Each dress is matched to its table row by item_id == id, and that row is passed to
        // UpdateItem, stopping at the first match.
        if (mLayout.DataProvider != null)
        {
            ListCollection collection = mLayout.DataProvider;
            List<EquipDressValue> dresses = data as List<EquipDressValue>;
            for (int i = 0; i < dresses.Count; i++)
            {
                for (int j = 0; j < collection.Count; j++)
                {
                    XmlDress dress = collection[j] as XmlDress;
                    if (dresses[i].item_id == dress.id)
                    {
                        collection.UpdateItem(dress);
                        break;
                    }
                }
            }
        }
    }

    private void OnListEvent(string type, object data)
    {
        if (type == DressEventType.CLICK_TRY)
        {
            // The Try and Output panels receive the clicked XmlDress and are shown; any other
            // event type is ignored.
            mTry.Data = data;
            mTry.gameObject.SetActive(true);
            return;
        }
        if (type == DressEventType.CLICK_OUTPUT)
        {
            mOutput.Data = data;
            mOutput.gameObject.SetActive(true);
            return;
        }
    }

    private void OnClickBack()
    {
        mDressForm.SetActive(true);
        gameObject.SetActive(false);
    }
}
