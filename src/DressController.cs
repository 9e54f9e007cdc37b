/*
 * Drives the main dress screen: it shows the hero's body image, the equipped dress slot and six
 * stat values, and switches to the list and house panels that are its children. Start caches the
 * widgets, subscribes to DressModel success events and the GlobalModel image event, then renders
 * the dress returned by DressModel.GetSetupDress. Clicking the slot opens DressPopup on the worn
 * dress, and the replace, strengthen and set-down choices made there come back through
 * OnOperateDress; with nothing worn, the click opens the list instead. Server replies arrive as
 * DressModel notifications and re-render through ChangeDress, while mDress holds the dress last
 * rendered.
 */
using System;

using UnityEngine;

public class DressController : Controller
{
    private GameObject mDressForm;

    private GameObject mDressList;

    private GameObject mDressHouse;

    private UITexture mHeroBody;

    private UISprite mDressColor;

    private UISprite mDressFrame;

    private UISprite mDressIcon;

    private UILabel mAttribute1;

    private UILabel mAttribute2;

    private UILabel mAttribute3;

    private DressStrengthenPopup mStrengthenPopup;

    private GlobalModel mGlobalModel;

    private DressModel mDressModel;

    /// <summary>
    /// The dress currently drawn in the slot, or null when none is worn; OnClickDress and
    /// OnStrengthenSucceed branch on it.
    /// </summary>
    private EquipDressValue mDress;

    protected override void Start()
    {
        mDressForm = UnityHelper.GetObject(transform, "DressForm");
        mDressList = UnityHelper.GetObject(transform, "DressList");
        mDressHouse = UnityHelper.GetObject(transform, "DressHouse");
        mHeroBody = UnityHelper.Get<UITexture>(mDressForm, "Center/HeroBody");
        mDressColor = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Color");
        mDressFrame = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Frame");
        mDressIcon = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Icon");
        mAttribute1 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute1");
        mAttribute2 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute2");
        mAttribute3 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute3");
        mDressModel = ModelManager.GetModel<DressModel>();
        // Observers are added before the first ChangeDress call, and OnDestroy removes these three
        // together with the GlobalModel one.
        mDressModel.AddObserver(DressEventType.SETUP_SUCCEED, OnSetupSucceed);
        mDressModel.AddObserver(DressEventType.SETDOWN_SUCCEED, OnSetdownSucceed);
        mDressModel.AddObserver(DressEventType.STRENGTHEN_SUCCEED, OnStrengthenSucceed);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserImage", OnUpdateImage);
        CreateUserinfo();
        // The first render uses the model's cached setup dress; a null result draws the empty slot
        // with zero stats.
        ChangeDress(mDressModel.GetSetupDress());
        UIButton houseButton = UnityHelper.GetButton(mDressForm, "House");
        UIButton backButton = UnityHelper.Get<UIButton>(mDressForm, "Back");
        // The dress slot is a plain GameObject, so its click is wired through UIEventListener
        // rather than a UIButton.
        GameObject dressObj = UnityHelper.GetObject(mDressForm, "Center/DressItem");
        UIEventListener.Get(dressObj).onClick = OnClickDress;
        EventDelegate.Add(houseButton.onClick, OnClickHouse);
        EventDelegate.Add(backButton.onClick, OnClickBack);
        base.Start();
    }

    /// <summary>
    /// The GlobalModel "UpdateUserImage" observer is removed here too, so OnUpdateImage is not
    /// reached after this object is gone.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserImage", OnUpdateImage);
            mGlobalModel = null;
        }
        if (mDressModel != null)
        {
            mDressModel.RemoveObserver(DressEventType.SETUP_SUCCEED, OnSetupSucceed);
            mDressModel.RemoveObserver(DressEventType.SETDOWN_SUCCEED, OnSetdownSucceed);
            mDressModel.RemoveObserver(DressEventType.STRENGTHEN_SUCCEED, OnStrengthenSucceed);
            mDressModel = null;
        }
    }
    
    private void CreateUserinfo()
    {
        GameObject prefab = LoadAtModule("SubUserinfoBattle", "Controls");
        GameObject userInfo = NGUITools.AddChild(gameObject, prefab);
        userInfo.transform.localPosition = new Vector3(0,-67,0);
    }
    
    private void ChangeDress(EquipDressValue value)
    {
        // Both branches reload the hero body texture from the user's hero table row. Only a
        // non-null dress fills the slot sprites and computes stats, and the value is stored in
        // mDress at the end either way.
        XmlHero heroExcel = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
        if (value != null)
        {
            GameObject EquipPrefab = AssetManager.LoadAtCommon("EquipIcon");
            UIAtlas iconAtlas = EquipPrefab.GetComponent<UIAtlas>();
            XmlDress dressExcel = XmlModel.Get<XmlDress>(value.item_id);
            // Colour and frame sprite names are built from the dress quality, so quality 3 selects
            // "frame_color_3" and "item_frame_3".
            mDressColor.spriteName = "frame_color_" + dressExcel.quality;
            mDressColor.gameObject.SetActive(true);
            mDressFrame.spriteName = "item_frame_" + dressExcel.quality;
            mDressFrame.gameObject.SetActive(true);
            mDressIcon.atlas = iconAtlas;
            mDressIcon.spriteName = dressExcel.head_icon;
            mDressIcon.gameObject.SetActive(true);

            string bodyPath = AssetURI.GetHeroPath(heroExcel.body_img);
            mHeroBody.mainTexture = AssetManager.Load<Texture>(bodyPath);

            int level = value.level;
            // Each stat is the base value plus the parsed growth text times the dress level,
            // truncated toward zero by the int cast. For example, base_hp 100, grow_hp "2.5" and
            // level 3 give 100 + 7.5 = 107.5, which is shown as 107. float.Parse throws if the
            // growth text is not a number.
            int hp = (int)(dressExcel.base_hp + float.Parse(dressExcel.grow_hp) * level);
            int attack = (int)(dressExcel.base_attack + float.Parse(dressExcel.grow_attack) * level);
            int defend = (int)(dressExcel.base_physical_defend + float.Parse(dressExcel.grow_physical_defend) * level);
            int magic = (int)(dressExcel.base_magic_defend + float.Parse(dressExcel.grow_magic_defend) * level);
            int damage = (int)(dressExcel.base_final_damage + float.Parse(dressExcel.grow_final_damage) * level);
            int immune = (int)(dressExcel.base_final_immune + float.Parse(dressExcel.grow_final_immune) * level);
            // Labels use NGUI colour markup: [00ff00] starts green text and [-] restores the
            // previous colour. Each label holds two stats on two lines.
            mAttribute1.text = "攻擊 [00ff00]+" + attack + "[-]\n物防 [00ff00]+" + defend + "[-]";
            mAttribute2.text = "生命 [00ff00]+" + hp + "[-]\n法防 [00ff00]+" + magic + "[-]";
            mAttribute3.text = "最終傷害 [00ff00]+" + damage + "[-]\n最終免傷 [00ff00]+" + immune + "[-]";
        }
        else
        {
            mDressColor.gameObject.SetActive(false);
            mDressFrame.gameObject.SetActive(false);
            mDressIcon.gameObject.SetActive(false);

            string bodyPath = AssetURI.GetHeroPath(heroExcel.body_img);
            mHeroBody.mainTexture = AssetManager.Load<Texture>(bodyPath);

            // With no dress worn, the same label layout is kept, with every value set to 0.
            mAttribute1.text = "攻擊 [00ff00]+0[-]\n物防 [00ff00]+0[-]";
            mAttribute2.text = "生命 [00ff00]+0[-]\n法防 [00ff00]+0[-]";
            mAttribute3.text = "最終傷害 [00ff00]+0[-]\n最終免傷 [00ff00]+0[-]";
        }
        mDress = value;
    }

    private void ShowDressList()
    {
        mDressList.SetActive(true);
        mDressForm.SetActive(false);
    }

    private void ShowStrengthenPopup(object data)
    {
        // The popup is created once and reused. OnStrengthenTrigger destroys it on close and
        // clears this field, so the next call builds a new one.
        if (mStrengthenPopup == null)
        {
            GameObject prefab = Load("DressStrengthenPopup");
            GameObject popup = NGUITools.AddChild(gameObject, prefab);
            mStrengthenPopup = popup.GetComponent<DressStrengthenPopup>();
            mStrengthenPopup.onTrigger = OnStrengthenTrigger;
        }
        mStrengthenPopup.gameObject.SetActive(true);
        // Data is assigned on every call after activation, so a reused popup shows the newly
        // chosen dress.
        mStrengthenPopup.Data = data;
    }

    private void OnUpdateImage(object data)
    {
        // Only the body texture is refreshed; the slot and stats are left untouched.
        XmlHero heroExcel = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
        string bodyPath = AssetURI.GetHeroPath(heroExcel.body_img);
        mHeroBody.mainTexture = AssetManager.Load<Texture>(bodyPath);
    }

    private void OnSetupSucceed(object data)
    {
        LabelPopup.Show("裝備成功", null);
        ChangeDress(mDressModel.GetSetupDress());
    }

    private void OnSetdownSucceed(object data)
    {
        // DressModel clears its cache before notifying, so GetSetupDress reads the current state
        // from GlobalModel, and a null result empties the slot.
        ChangeDress(mDressModel.GetSetupDress());
    }

    private void OnStrengthenSucceed(object data)
    {
        EquipDressValue value = data as EquipDressValue;
        // The stats are redrawn only when the strengthened dress, matched by etid, is the one
        // shown. The popup effect plays whenever the popup is open.
        if (mDress != null && mDress.etid == value.etid)
        {
            ChangeDress(value);
        }
        if (mStrengthenPopup != null)
        {
            mStrengthenPopup.PlayEffect();
        }
    }

    private void OnClickDress(GameObject go)
    {
        if (mDress != null)
        {
            // The worn dress opens DressPopup, with OnOperateDress receiving the option chosen
            // there.
            DressPopup.Show(mDress, 7, OnOperateDress);
        }
        else
        {
            ShowDressList();
        }
    }

    private void OnStrengthenTrigger(string type, object data)
    {
        if (type == DressEventType.CLOSE_STRENGTHEN)
        {
            // Destroying and then nulling the field keeps ShowStrengthenPopup from reusing a
            // destroyed instance.
            Destroy(mStrengthenPopup.gameObject);
            mStrengthenPopup = null;
        }
        else if (type == DressEventType.STRENGTHEN_DRESS)
        {
            EquipDressValue value = data as EquipDressValue;
            // Only the request is sent here; the result comes back through OnStrengthenSucceed.
            mDressModel.DoStrengthen(value.etid);
        }
    }

    private void OnOperateDress(string type, object data)
    {
        // Choices from DressPopup are identified by plain strings rather than DressEventType
        // constants, and unknown types are ignored.
        if (type == "DressReplace")
        {
            ShowDressList();
            return;
        }
        if (type == "DressStrengthen")
        {
            ShowStrengthenPopup(data);
            return;
        }
        if (type == "DressSetdown")
        {
            EquipDressValue equipDress = data as EquipDressValue;
            // Only the request is sent; the slot is cleared later by OnSetdownSucceed when the
            // server answers.
            mDressModel.DoSetdown(equipDress.etid);
            return;
        }
    }

    private void OnClickHouse()
    {
        // DressHouseController.OnClickBack reverses this by reactivating the form and hiding the
        // house.
        mDressForm.SetActive(false);
        mDressHouse.SetActive(true);
    }

    private void OnClickBack()
    {
        // Leaves the dress screen by asking ModuleManager to show the "Formation" module.
        ModuleManager.Show("Formation");
    }

}
