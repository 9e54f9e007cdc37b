/*
 * Shows the user's portrait, name, level, currencies, experience, stamina values, ability, VIP
 * digits and family war logo. Start finds each child widget, creates the logo under the nickname's
 * parent, and subscribes to three GlobalModel events. A full user update redraws everything
 * through CommitData, while the image and huid events change only the portrait or the logo.
 * OnDestroy unsubscribes from the same three events.
 */
using UnityEngine;

public class UserController : UIAutoCommitBehaviour
{
    private UISprite mHeadIcon;
    private UILabel mNickName;
    private NumberSprite mLevel;
    private UILabel mSilverCoin;
    private UILabel mGoldCoin;
    private UILabel mExperience;
    private UILabel mVit;
    private UILabel mEndurace;
    private UISprite mVipNumber1;
    private UISprite mVipNumber2;
    private NumberSprite mAbility;

    private UIProgressBar mExpProgress;

    private FamilyWarLogo mFamilyWarLogo;

    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        mHeadIcon = UnityHelper.Get<UISprite>(transform, "HeadInfo/HeadIcon");
        mNickName = UnityHelper.Get<UILabel>(transform, "NickName");
        mLevel = UnityHelper.Get<NumberSprite>(transform, "Level/Number");
        mSilverCoin = UnityHelper.Get<UILabel>(transform, "SilverCoin");
        mGoldCoin = UnityHelper.Get<UILabel>(transform, "GoldCoin");
        mExperience = UnityHelper.Get<UILabel>(transform, "ExpProgress/Label");
        mVit = UnityHelper.Get<UILabel>(transform, "VitValue");
        mEndurace = UnityHelper.Get<UILabel>(transform, "EnduValue");
        mVipNumber1 = UnityHelper.Get<UISprite>(transform, "Vip/Num1");
        mVipNumber2 = UnityHelper.Get<UISprite>(transform, "Vip/Num2");
        mExpProgress = UnityHelper.Get<UIProgressBar>(transform, "ExpProgress");
        mAbility = UnityHelper.Get<NumberSprite>(transform, "Ability/Number");

        // The logo is created at runtime under the nickname's parent, so CommitData can position
        // it relative to the nickname.
        GameObject source = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject go = Instantiate(source) as GameObject;
        go.transform.parent = mNickName.parent.transform;
        go.transform.localScale = Vector3.one;
        mFamilyWarLogo = go.GetComponent<FamilyWarLogo>();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);
        mGlobalModel.AddObserver("UpdateUserImage", OnUpdateImage);
        mGlobalModel.AddObserver("UpdateHuid", OnUpdateHuid);

        GameObject vip = UnityHelper.GetObject(transform, "Vip");
        // The VIP digits are shown only when Config.IsShowVip is set.
        vip.SetActive(Config.IsShowVip);

        GameObject ability = UnityHelper.GetObject(transform, "Ability");
        UIEventListener.Get(ability).onClick = OnClickAbility;

        base.Start();
        InvalidNow();
    }

    private void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
            mGlobalModel.RemoveObserver("UpdateUserImage", OnUpdateImage);
            mGlobalModel.RemoveObserver("UpdateHuid", OnUpdateHuid);
            mGlobalModel = null;
        }
    }

    private void OnClick()
    {
        UserPopup.Show();
    }

    protected override void CommitData()
    {
        UserValue user = mGlobalModel.User;
        XmlHero xmlVal = XmlModel.Get<XmlHero>(user.hero_id);
        string strVIP = user.vip_lv.ToString();
        mHeadIcon.spriteName = xmlVal.head_icon;
        mNickName.text = user.nickname;
        mLevel.Number = user.level.ToString();
        mSilverCoin.text = user.silver.ToString();
        mGoldCoin.text = user.gold.ToString();
        mExperience.text = user.exp + "/" + user.max_exp;
        mAbility.Number = user.battle_num.ToString();
        mVit.text = user.orders + "/" + user.orders_max;
        mEndurace.text = user.endurace + "/" + user.endu_max;
        // The bar is the experience ratio. For example, 250 of 1000 gives 0.25; the max level
        // check below replaces it with 1 and the text with "Max".
        mExpProgress.value = (float)user.exp / user.max_exp;
        mFamilyWarLogo.Depth = mNickName.depth;
        mFamilyWarLogo.Data = GlobalModel.GetUser().huid;
        // The logo sits 20 units past the end of the nickname and 2 units higher, so it follows
        // the name's current width.
        mFamilyWarLogo.transform.localPosition = new Vector3(mNickName.transform.localPosition.x + mNickName.width + 20, mNickName.transform.localPosition.y + 2, 0);
        // VIP levels are drawn as digit sprites. Level 7 uses only Num1 at x 45 and hides Num2,
        // and level 12 puts "b_vip_1" at x 33 and shows "b_vip_2". Three or more digits leave both
        // sprites unchanged.
        if (strVIP.Length == 1)
        {
            mVipNumber1.spriteName = "b_vip_" + strVIP[0];
            mVipNumber1.transform.localPosition = new Vector3(45, 0);
            mVipNumber2.gameObject.SetActive(false);
        }
        else if (strVIP.Length == 2)
        {
            mVipNumber1.spriteName = "b_vip_" + strVIP[0];
            mVipNumber1.transform.localPosition = new Vector3(33, 0);
            mVipNumber2.spriteName = "b_vip_" + strVIP[1];
            mVipNumber2.gameObject.SetActive(true);
        }

        if (user.level == user.max_level)
        {
            mExperience.text = "Max";
            mExpProgress.value = 1;
        }
    }

    private void OnUpdateUser(object data)
    {
        InvalidNow();
    }

    private void OnUpdateImage(object data)
    {
        // Only the portrait is refreshed here; the other fields wait for the next CommitData.
        XmlHero xmlHero = XmlModel.Get<XmlHero>(mGlobalModel.User.hero_id);
        mHeadIcon.spriteName = xmlHero.head_icon;
    }

    private void OnUpdateHuid(object data)
    {
        UserValue user = mGlobalModel.User;
        mFamilyWarLogo.Data = user.huid;
    }

    private void OnClickAbility(GameObject go)
    {
        ModuleManager.Show("AbilityRank");
    }
}
