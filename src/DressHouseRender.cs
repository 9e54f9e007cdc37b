/*
 * Renders one row of the dress house list from an XmlDress. CommitData asks GlobalModel whether
 * the user owns the dress and checks whether its id is in the user's collection list. It then
 * toggles the owned, exchange, try and current markers, greys out unowned rows, and fills two
 * attribute columns from the collect_give text. The try and exchange clicks are forwarded to
 * eventHandler along with the row data.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class DressHouseRender : UIItemRenderer
{

    private UISprite mStage;

    private UITexture mImage;

    private UILabel mName;

    private GameObject mActive;

    private GameObject mOutput;

    private GameObject mCurrent;

    private GameObject mTry;

    private UISprite mPanel;

    private UILabel mAttribute1;

    private UILabel mAttribute2;

    private GlobalModel mModel;

    protected override void Start()
    {
        mStage = UnityHelper.GetSprite(transform, "Stage");
        mName = UnityHelper.GetLabel(transform, "Name/Label");
        mImage = UnityHelper.Get<UITexture>(transform, "Image");
        mActive = UnityHelper.GetObject(transform, "Active");
        mOutput = UnityHelper.GetObject(transform, "Output");
        mCurrent = UnityHelper.GetObject(transform, "Current");
        mTry = UnityHelper.GetObject(transform, "Try");
        mPanel = UnityHelper.GetSprite(transform, "Attribute");
        mAttribute1 = UnityHelper.GetLabel(mPanel, "Label1");
        mAttribute2 = UnityHelper.GetLabel(mPanel, "Label2");
        mModel = ModelManager.GetModel<GlobalModel>();
        UIButton tryButton = mTry.GetComponent<UIButton>();
        EventDelegate.Add(tryButton.onClick, OnClickTry);
        UIEventListener.Get(mOutput).onClick = OnClickOutput;
        base.Start();
    }

    protected override void CommitData()
    {
        XmlDress data = mData as XmlDress;
        if (data != null)
        {
            EquipDressValue equipDress = mModel.GetEquipDressByID(data.id);
            string path = AssetURI.GetEquipPath(data.body_img);
            mImage.mainTexture = AssetManager.Load<Texture>(path);
            mName.text = data.name;

            // output means the user owns this dress; active means its id appears in the user's
            // collection list.
            bool output = equipDress != null;
            bool active = false;
            List<int> collection = GlobalModel.GetUser().collection;
            for (int i = 0; i < collection.Count; i++)
            {
                if (collection[i] == data.id)
                {
                    active = true;
                }
            }

            mActive.SetActive(active || output);
            // mActive is read after it was set, so the exchange marker is shown exactly when the
            // active marker is hidden.
            mOutput.SetActive(!mActive.activeSelf);
            // The try marker shows for unowned dresses or for owned ones with hpos 0, and the
            // current marker shows for owned ones with hpos above 0. The short-circuit keeps
            // equipDress from being read when it is null.
            mTry.SetActive(!output || equipDress.hpos == 0);
            mCurrent.SetActive(output && equipDress.hpos > 0);

            if (output)
            {
                mStage.spriteName = "stage1";
                mPanel.spriteName = "brown_bg";
                mImage.color = Color.white;
                mAttribute1.color = Color.white;
                mAttribute2.color = Color.white;
            }
            else
            {
                mStage.spriteName = "stage2";
                mPanel.spriteName = "gray_bg";
                mImage.color = Color.gray;
                mAttribute1.color = Color.black;
                mAttribute2.color = Color.black;
            }

            string res1 = string.Empty;
            string res2 = string.Empty;
            // collect_give holds "key,value" pairs separated by '|'. Pairs go to the two columns
            // alternately by position, each line being the cell's display text plus " +value". For
            // example, "a,10|b,20|c,5" puts a and c in the first column on two lines and b in the
            // second. Entries with fewer than two parts are skipped but still count toward
            // position.
            string[] strs = data.collect_give.Split('|');
            for (int i = 0; i < strs.Length; i ++)
            {
                string[] pair = strs[i].Split(',');
                if (pair.Length < 2) continue;

                XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(pair[0]);
                if (i % 2 == 0)
                {
                    if (res1 != string.Empty)
                    {
                        res1 += "\n";
                    }
                    res1 += cell.display_st + " +" + pair[1];
                }
                else
                {
                    if (res2 != string.Empty)
                    {
                        res2 += "\n";
                    }
                    res2 += cell.display_st + " +" + pair[1];
                }
            }

            mAttribute1.text = res1;
            mAttribute2.text = res2;
        }
    }

    private void OnClickTry()
    {
        if (eventHandler != null)
        {
            eventHandler(DressEventType.CLICK_TRY, mData);
        }
    }

    private void OnClickOutput(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler(DressEventType.CLICK_OUTPUT, mData);
        }
    }
    
}
