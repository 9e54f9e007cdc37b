/*
 * Displays a popup for one genuine item: its name coloured by quality, its level, a computed base
 * attribute, type labels, quality stars, and a row of one, two or three action buttons. The static
 * Show instantiates the prefab under the first UI root, fills in the labels, flags and data, and
 * requests a commit through InvalidNow. Start builds the embedded item renderer and finds the
 * button grid before base.Start, and CommitData then fills everything in. Choosing a button
 * reports its type ("yes", "no" or "more") and the item to the close handler, then destroys the
 * popup. The static mCount goes up in Start and down on either close path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenuineAlert : UIAutoCommitBehaviour
{
    public UIButton uiClose;
    public UISprite uiBackground;
    public UILabel lblName;
    public UILabel lblType;
    public UILabel lblExp;
    public UILabel lblLevel;
    public UILabel lblExpTittle;
    public UIGrid pnlGrid;
    public UISprite[] star;
    private GenuineItemRenderer mGenuine;
    private GenuineValue mData;
    private TypeEventHandler mCloseHandler;
    /// <summary>
    /// Shared by all instances: incremented in Start, decremented when a button or the close
    /// control destroys a popup.
    /// </summary>
    private static int mCount = 0;
    private bool mIsStrengthen;
    private UIGrid mGrid;
    /// <summary>
    /// Button objects made by CreatBtn. They are destroyed and cleared on each CommitData, so
    /// repeated commits do not stack buttons.
    /// </summary>
    private List<GameObject> mGameObj;
    /// <summary>
    /// Selects the button layout. CommitData recomputes it from the item and the Show options, so a
    /// value given through the Flags setter is overwritten there.
    /// </summary>
    private string mFlags = YES;
    private string mLabelYes = "升級";
    private string mLabelNo = "關閉";
    private string mLabelMore = string.Empty;

    public const string YES = "yes";
    public const string NO = "no";
    public const string MORE = "more";

    /// <summary>
    /// i picks the button: 0 is the "no" button labelled mLabelNo, 1 the "yes" button labelled
    /// mLabelYes, 2 the "more" button labelled mLabelMore. Any other value yields a button whose
    /// ASObject has neither name nor type.
    /// </summary>
    private void CreatBtn(int i = 0)
    {
        GameObject original = AssetManager.LoadAtModule("GenuineAlertBtnItemRenderer", "Genuine");
        GameObject item = UnityEngine.Object.Instantiate(original) as GameObject;
        item.transform.parent = this.mGrid.transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = Vector3.zero;
        GenuineAlertBtnItemRenderer component = item.GetComponent<GenuineAlertBtnItemRenderer>();
        ASObject obj3 = new ASObject();
        if (i == 0)
        {
            obj3["name"] = this.mLabelNo;
            obj3["type"] = NO;
        }
        if (i == 1)
        {
            obj3["name"] = this.mLabelYes;
            obj3["type"] = YES;
        }
        if (i == 2)
        {
            obj3["name"] = this.mLabelMore;
            obj3["type"] = MORE;
        }
        component.Data = obj3;
        // The button raises its own type string, and OnClickButton forwards it together with the
        // item.
        component.eventHandler = new TypeEventHandler(this.OnClickButton);
        this.mGameObj.Add(item);
    }

    protected override void CommitData()
    {
        base.CommitData();
        // Static item definition looked up by item_id. It supplies the name, quality, attribute
        // string, display text and minor type used below.
        XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(this.mData.item_id);
        this.lblName.text = xml.name;
        this.lblName.color = ColorConfig.GetColor(xml.quality);
        this.lblName.MakePixelPerfect();
        this.lblLevel.text = "lv." + this.mData.level;
        this.lblLevel.MakePixelPerfect();
        this.lblExp.text = SetBaseAttrl(xml.base_attrl, this.mData.level);
        this.lblExp.MakePixelPerfect();
        this.lblType.text = xml.minor_display + "型";
        this.lblExpTittle.text = xml.minor_display + "：";
        // The layout starts as two buttons. Later checks can narrow or widen it, and the "more"
        // check comes last and wins: isStrengthen false with lblMore "X" still gives three
        // buttons.
        this.mFlags = "yes";
        // Minor type 6 replaces the type label, 8 replaces the attribute title, and 7 drops the
        // upgrade button.
        switch (xml.minor_type)
        {
            case 6:
                this.lblType.text = "元素型";
                break;

            case 7:
                this.mFlags = "no";
                break;

            case 8:
                this.lblExpTittle.text = "用於兌換";
                break;
        }
        this.lblType.MakePixelPerfect();
        this.lblExpTittle.MakePixelPerfect();
        if (!this.mIsStrengthen)
        {
            this.mFlags = "no";
        }
        if (this.mLabelMore != string.Empty)
        {
            this.mFlags = "more";
        }
        this.mGenuine.Data = this.mData;
        // Hides six stars, then shows the first quality of them. For quality 3, stars 0 to 2 are
        // visible.
        for (int i = 0; i < 6; i++)
        {
            this.star[i].gameObject.SetActive(false);
        }
        for (int j = 0; j < xml.quality; j++)
        {
            this.star[j].gameObject.SetActive(true);
        }
        this.pnlGrid.repositionNow = true;
        for (int k = 0; k < this.mGameObj.Count; k++)
        {
            UnityEngine.Object.Destroy(this.mGameObj[k].gameObject);
        }
        this.mGameObj.Clear();
        // The one- and two-button layouts use 220 spacing; three buttons are packed tighter at
        // 180.
        this.mGrid.cellWidth = 220f;
        if (this.mFlags == YES)
        {
            for (int m = 0; m < 2; m++)
            {
                this.CreatBtn(m);
            }
        }
        if (this.mFlags == NO)
        {
            this.CreatBtn(0);
        }
        if (this.mFlags == MORE)
        {
            for (int n = 0; n < 3; n++)
            {
                this.CreatBtn(n);
            }
            this.mGrid.cellWidth = 180f;
        }
        this.mGrid.repositionNow = true;
        this.uiBackground.gameObject.SetActive(true);
        this.uiClose.gameObject.SetActive(true);
        this.mGenuine.gameObject.SetActive(true);
    }

    private void OnClickButton(string type, object data)
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (this.mCloseHandler != null)
        {
            // Passes the item, not the button's data, so the listener gets the chosen type
            // together with the GenuineValue.
            this.mCloseHandler(type, this.mData);
        }
        UnityEngine.Object.Destroy(base.gameObject);
        mCount--;
    }

    private void OnClickClose()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        UnityEngine.Object.Destroy(base.gameObject);
        mCount--;
    }

    /// <summary>
    /// Shows the explanation of every drop description entry whose main type is 12, one alert per
    /// matching entry.
    /// </summary>
    private void Question()
    {
        List<XmlDropDec> all = XmlModel.GetAll<XmlDropDec>();
        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].main_type == 12)
            {
                Alert.Show(all[i].explain, string.Empty, 1, null, null);
            }
        }
    }

    /// <summary>
    /// str is expected as "key:base,key:growth", and the result is base + growth * (level - 1). For
    /// example, "a:10,b:3" at level 4 gives 10 + 3 * 3 = 19. An empty string yields 0.
    /// </summary>
    public static int SetBaseAttrlNum(string str, int level)
    {
        if (str == string.Empty)
        {
            return 0;
        }
        string[] strArray = str.Split(new char[] { ',' });
        string[] strArray2 = strArray[0].Split(new char[] { ':' });
        string[] strArray3 = strArray[1].Split(new char[] { ':' });
        return (int.Parse(strArray2[1]) + (int.Parse(strArray3[1]) * (level - 1)));
    }

    /// <summary>
    /// Same formula as SetBaseAttrlNum, returned with a leading plus sign: "a:10,b:3" at level 4
    /// gives "+19". An empty string yields an empty string.
    /// </summary>
    public static string SetBaseAttrl(string str, int level)
    {
        if (str == string.Empty)
        {
            return string.Empty;
        }
        string[] strArray = str.Split(new char[] { ',' });
        string[] strArray2 = strArray[0].Split(new char[] { ':' });
        string[] strArray3 = strArray[1].Split(new char[] { ':' });
        int num = int.Parse(strArray2[1]) + (int.Parse(strArray3[1]) * (level - 1));
        return ("+" + num);
    }

    public static GenuineAlert Show(GenuineValue value, TypeEventHandler closeHandler = null, string lblYes = "升級", string lblNo = "關閉", bool isStrengthen = true, string lblMore = "")
    {
        GameObject original = AssetManager.LoadAtModule("GenuineAlert", "Genuine");
        // When the prefab cannot be loaded, nothing is created and callers get null.
        if (original == null)
        {
            return null;
        }
        GameObject obj3 = UnityEngine.Object.Instantiate(original) as GameObject;
        obj3.transform.parent = UIRoot.list[0].transform;
        obj3.transform.localPosition = Vector3.zero;
        obj3.transform.localRotation = Quaternion.identity;
        obj3.transform.localScale = Vector3.one;
        GenuineAlert component = obj3.GetComponent<GenuineAlert>();
        component.CloseHandler = closeHandler;
        component.mLabelYes = lblYes;
        component.mLabelNo = lblNo;
        component.mLabelMore = lblMore;
        component.mIsStrengthen = isStrengthen;
        // Fields are assigned directly while Start has not yet run. The commit that fills the
        // popup is requested through InvalidNow.
        component.Data = value;
        component.InvalidNow();
        return component;
    }

    protected override void Start()
    {
        GameObject obj2 = UnityHelper.GetObject(base.transform, "GenuineBody");
        GameObject original = AssetManager.LoadAtModule("GenuinesItemRenderer", "Genuine");
        GameObject obj4 = UnityEngine.Object.Instantiate(original) as GameObject;
        obj4.transform.parent = obj2.transform;
        // Fixed offset of the item icon inside the body.
        obj4.transform.localPosition = new Vector3(-50f, 47f, 0f);
        obj4.transform.localScale = Vector3.one;
        this.mGenuine = obj4.GetComponent<GenuineItemRenderer>();
        this.mGenuine.lblName.gameObject.SetActive(false);
        // A zero-size collider gives the embedded renderer no hit area, so clicking the icon does
        // nothing.
        this.mGenuine.GetComponent<BoxCollider>().size = Vector2.zero;
        UISprite sprite = UnityHelper.GetSprite(base.transform, "Box");
        // The Box sprite is stretched to the real screen height.
        sprite.height = (int) Config.RealHeight;
        EventDelegate.Add(this.uiClose.onClick, new EventDelegate.Callback(this.OnClickClose));
        this.mGrid = UnityHelper.Get<UIGrid>(base.transform, "Grid");
        mCount++;
        this.mGameObj = new List<GameObject>();
        UIButton button = UnityHelper.GetButton(base.transform, "Question");
        EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.Question));
        // base.Start is called only after mGenuine, mGrid and mGameObj, which CommitData uses, are
        // set.
        base.Start();
    }

    public GenuineValue Data
    {
        set
        {
            this.mData = value;
        }
    }

    public string Flags
    {
        set
        {
            this.mFlags = value;
        }
    }

    public TypeEventHandler CloseHandler
    {
        set
        {
            this.mCloseHandler = value;
        }
    }
}
