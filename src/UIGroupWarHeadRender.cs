/// <summary>
/// Shows a hero head with a win or loss tab, reading id, win, by and name from a keyed ASObject. A
/// win shows winTab and hides the dark cover. A loss sets loseTab but shows it, together with the
/// cover, only when by is non-empty, so a loss with an empty by shows neither. The name label is
/// resized to its text. If the id has no hero definition, the method returns after setting the name
/// and leaves the icon and frames as they were. Otherwise the icon comes from the HeadIcon atlas
/// and the frame sprites are named after the hero's quality.
/// </summary>
public class UIGroupWarHeadRender : UIItemRenderer
{
    private UILabel mLblName;

    private UISprite mBlack;

    private UISprite mWin;

    private UISprite mBorder;

    private UISprite mColor;

    private UISprite mIcon;

    protected override void Start()
    {
        mBlack = UnityHelper.GetSprite(transform, "ImgBlack");
        mBlack.gameObject.SetActive(false);
        mWin = UnityHelper.GetSprite(transform, "Win");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mBorder = UnityHelper.GetSprite(transform, "Border");
        mColor = UnityHelper.GetSprite(transform, "Color");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        base.Start();
    }

    protected override void CommitData()
    {
        base.CommitData();
        if (mData != null)
        {
            ASObject value = (ASObject)mData;
            int id = (int)value["id"];
            bool quality = (bool)value["win"];
            string text = (string)value["by"];

            if (!quality)
            {
                mWin.gameObject.SetActive(false);
                mWin.spriteName = "loseTab";
                if (text != string.Empty)
                {
                    mWin.gameObject.SetActive(true);
                    mBlack.gameObject.SetActive(true);
                }
                else
                {
                    mBlack.gameObject.SetActive(false);
                }
            }
            else
            {
                mWin.spriteName = "winTab";
                mWin.gameObject.SetActive(true);
                mBlack.gameObject.SetActive(false);
            }
            string name = (string)value["name"];
            mLblName.text = name;
            mLblName.MakePixelPerfect();
            XmlHero head = XmlModel.Get<XmlHero>(id);
            if (head == null)
            {
                return;
            }
            UnityEngine.GameObject original = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas component = original.GetComponent<UIAtlas>();
            mIcon.atlas = component;
            mIcon.spriteName = head.head_icon;
            mColor.spriteName = "frame_color_" + head.quality;
            mBorder.spriteName = "item_frame_" + head.quality;
        }
    }
}
