/*
 * Sets the battle backdrop from a BattleSceneValue. Both halves take sprites from one atlas loaded
 * by the scene name, with suffixes _1 and _2; for example, the name hebian gives hebian_1 and
 * hebian_2. The scene's music is then started, and PlayMusicBack is called when the object is
 * destroyed.
 */
using UnityEngine;

/// <summary>
/// 戦闘シーン
/// </summary>
public class BattleTeamSceneController : UIScriptBehaviour
{
    private UISprite mPart1;

    private UISprite mPart2;

    protected override void Start()
    {
        mPart1 = UnityHelper.GetSprite(transform, "Part1");
        mPart2 = UnityHelper.GetSprite(transform, "Part2");

        base.Start();
    }

    protected override void CommitData()
    {
        BattleSceneValue val = mData as BattleSceneValue;

        if (val != null)
        {
            string path = AssetURI.GetBattleScenePath(val.name);
            UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

            mPart1.atlas = atlas;
            mPart1.spriteName = val.name + "_1";

            mPart2.atlas = atlas;
            mPart2.spriteName = val.name + "_2";

            AudioManager.GetInstance().PlayMusic(val.music);
        }
    }

    void OnDestroy()
    {
        AudioManager.GetInstance().PlayMusicBack();
    }
}
