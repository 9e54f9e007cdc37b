/*
 * Battle counters for spoils, soul and silver, plus a round label. Before Data is set, the Add
 * methods add to the public totals and show them. Once Data is set, CommitData shows the data's
 * values and the Add methods return without changes. The Get*Pos methods return the labels' world
 * positions.
 */
using UnityEngine;

public class BattleRewardController : UIAutoCommitBehaviour {
    private UILabel mSpoils;
    private UILabel mSoul;
    private UILabel mSilver;
    public UILabel round;
    private BattleRewardValue mData;
    public int mSpoilsNum;
    public int mSoulNum;
    public int mSilverNum;
    protected override void Start() {
        mSpoils = UnityHelper.GetLabel(transform, "Spoils/Label");
        mSoul = UnityHelper.GetLabel(transform, "Soul/Label");
        mSilver = UnityHelper.GetLabel(transform, "Silver/Label");
        base.Start();
    }
    protected override void CommitData() {
        if (mData != null) {
            if (mData.rewards != null) {
                // Spoils shows how many reward entries there are; it stays unchanged when rewards
                // is null.
                mSpoils.text = mData.rewards.Count.ToString();
            }
            mSoul.text = mData.soul.ToString();
            mSilver.text = mData.silver.ToString();
        }
    }

    public void SetRound(int value) {
        // The round limit of 30 is fixed text. For example, SetRound(7) shows "回合:   7/30".
        round.text="回合:   " +value + "/30";
    }
    public void AddSpoils(int value) {
        if (mData != null) {
            return;
        }
        mSpoilsNum += value;
        mSpoils.text = mSpoilsNum.ToString();
    }

    public void AddSoul(int value) {
        if (mData != null) {
            return;
        }
        mSoulNum += value;
        mSoul.text = mSoulNum.ToString();
    }

    public void AddSilver(int value) {
        if (mData != null) {
            return;
        }
        mSilverNum += value;
        mSilver.text = mSilverNum.ToString();
    }

    public Vector3 GetSpoilsPos() {
        return mSpoils.transform.position;
    }
    public Vector3 GetSoulPos() {
        return mSoul.transform.position;
    }
    public Vector3 GetSilverPos() {
        return mSilver.transform.position;
    }

    public BattleRewardValue Data {
        set {
            mData = value;
            InvalidNow();
        }
    }
}
