/*
 * Renders one top player: a hero body image, a label with server and nickname, and a small pattern
 * icon. It pops in after the delay the drive canvas assigns.
 */
using System;
using UnityEngine;

public class DiamondBattleDriveItemRenderer : UIItemRenderer
{
    UITexture mHero;
    UILabel mLblName;
    UIPatternItemRenderer mPatternItemRenderer;
    protected override void Start()
    {
        mHero = UnityHelper.Get<UITexture>(transform, "Hero");
        mLblName = UnityHelper.GetLabel(transform, "LabelName");

        GameObject tmpObj = AssetManager.LoadAtModule("PatternItemRenderer", "Controls");
        GameObject go = UnityEngine.Object.Instantiate(tmpObj) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        // The pattern renderer sits at 40% scale at (-127, 161) with depth 67.
        go.transform.localPosition = new Vector3(-127, 161, 0);
        mPatternItemRenderer = go.GetComponent<UIPatternItemRenderer>();
        mPatternItemRenderer.Depth = 67;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            DiamondBattleRankVal mVal = (DiamondBattleRankVal)mData;
            // headid must be a numeric string; int.Parse throws on anything else.
            int heroId = int.Parse(mVal.headid);
            mHero.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(XmlModel.Get<XmlHero>(heroId).body_img));
            // Colour tags put the server id in green on the first line and the nickname in yellow
            // below it.
            mLblName.text = "[00ff00][S" + mVal.serverid + "]\n[ffff00]" + mVal.nickname;
            mLblName.MakePixelPerfect();
            mPatternItemRenderer.Data = mVal.pattern;
            // Starts at zero scale and grows to full size over 0.3 seconds once delay has passed.
            transform.localScale = Vector3.zero;
            UIDelayCall.Begin(gameObject, mVal.delay, () => {
                TweenScale.Begin(gameObject, 0.3f, Vector3.one);
            });
        }
    }
}
