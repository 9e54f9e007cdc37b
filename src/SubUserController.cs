/*
 * Shows the user's nickname, level, silver and gold on labels and redraws whenever GlobalModel
 * raises "UpdateUserAfter". Start stores the object in a static field, so the static Show and Hide
 * can toggle whichever instance started last. OnDestroy removes the observer.
 */
using UnityEngine;

public class SubUserController : UIAutoCommitBehaviour
{
    /// <summary>
    /// Set in Start, so Show and Hide do nothing until an instance has started.
    /// </summary>
    private static GameObject mInstance = null;

    public UILabel level;
    public UILabel nickname;
    public UILabel silverCoin;
    public UILabel goldCoin;

    private GlobalModel mGlobalModel;

    protected override void Start()
    {
        mInstance = gameObject;

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

        base.Start();
        InvalidNow();
    }

    private void OnDestroy()
    {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
        }
    }

    private void OnUpdateUser(object data)
    {
        InvalidNow();
    }

    protected override void CommitData()
    {
        UserValue user = mGlobalModel.User;
        XmlHero xmlVal = XmlModel.Get<XmlHero>(user.hero_id);
        // The labels are filled only when the user's hero_id has a hero config row; otherwise they
        // keep their previous text.
        if (xmlVal != null)
        {            
            nickname.text = user.nickname;
            level.text = user.level.ToString();
            silverCoin.text = user.silver.ToString();
            goldCoin.text = user.gold.ToString();
        }
    }

    #region 显示和隐藏

    public static void Show()
    {
        if (mInstance != null)
        {
            mInstance.SetActive(true);
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.SetActive(false);
        }
    }

    #endregion
}
