/*
 * Shows a hero's body texture, name and god marker when the bound data is an XmlHero; any other
 * data, or null, leaves the widgets as they were.
 */
using UnityEngine;

public class UIHeroHalfBodyRender : UIItemRenderer
{
    private UITexture mBody;

    private UILabel mName;

    private GameObject mGod;

    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mName = UnityHelper.GetLabel(transform, "Name");

        mGod = UnityHelper.GetObject(transform, "God");

        base.Start();
    }

    protected override void CommitData()
    {
        XmlHero xmlHero = mData as XmlHero;
        if (xmlHero != null)
        {
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));

            mName.text = xmlHero.name;

            mGod.SetActive(xmlHero.if_god == 1);
        }
    }
}
