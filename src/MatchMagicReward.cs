/*
 * Builds a reward-preview popup by instantiating the "LevelGift" panel prefab under this object
 * and reshaping it to fit a description label that is moved in from this object. The panel's own
 * controller and width adjustor are removed, and its sprites, clip region and scroll panel are
 * shrunk or shifted by the label's height. CreateData turns every XmlDuelRule entry into a list
 * row. Each row holds its index, its round and its parsed reward list. Start then hands the
 * collection to the list content as its data provider. Closing only plays a sound and hides this
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MatchMagicReward : UIAutoCommitBehaviour
{
    private UILabel mTittle;
    private UIButton mBtnClose;
    private UIPanel mPnlReward;
    private UIListContent mListContent;
    private ListCollection mListCollection;
    private UILabel mLblDesc;

    protected override void Start()
    {
        // Panel
        GameObject panel = AssetManager.LoadAtModule("LevelGiftModule", "LevelGift");
        GameObject root = Instantiate(panel) as GameObject;
        root.transform.parent = this.gameObject.transform;
        root.transform.localPosition = Vector3.zero;
        root.transform.localScale = Vector3.one;
        // Destroy is deferred to the end of the frame, so the removed controller and adjustor do
        // no further work on the reused panel after this frame.
        Destroy(root.GetComponent<LevelGiftController>());
        Destroy(root.GetComponent<UIFullWidthAdjustor>());
        // Get
        mTittle = root.GetLabel("Popup/Tittle/Label");
        mTittle.text = string.Empty;
        Transform pnlPopup = root.Get<Transform>("Popup");
        // Add Desc
        mLblDesc = this.transform.GetLabel("LabelDesc");
        // The label is reparented before its height is used below, and every later size and
        // position adjustment depends on that height.
        mLblDesc.transform.parent = pnlPopup;
        mLblDesc.text = "每週六晚23點，根據玩家最高戰績發放對應級別的獎勵！";
        mLblDesc.MakePixelPerfect();
        mLblDesc.transform.localPosition = new Vector3(0, 330);
        // Fix
        UISprite sprBkg = root.GetSprite("Background");
        sprBkg.height = (int)Config.RealHeight;
        UISprite sprTipBkg = root.GetSprite("Popup/RewardTipBg");
        sprTipBkg.width = 600;
        UISprite sprBg = root.GetSprite("Popup/Sprite");
        sprBg.width = 540;
        // The background loses the label's height, and its centre drops by half of (height + 5)
        // using integer division. For example, a height of 30 cuts 30 and lowers the centre by 17.
        sprBg.height = sprBg.height - mLblDesc.height;
        sprBg.transform.localPosition = new Vector3(0, sprBg.transform.localPosition.y - (mLblDesc.height + 5) / 2);
        // Get
        mBtnClose = root.Get<UIButton>("Popup/BtnPanel/CloseBtn");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        mBtnClose.transform.localPosition = new Vector3(280, mBtnClose.transform.localPosition.y);
        mPnlReward = root.Get<UIPanel>("Popup/ScrollView");
        // Reset Clip
        Vector4 clip = mPnlReward.baseClipRegion;
        // The clip height w shrinks by label height + 5, and y is set to -w/2 so the top edge
        // stays at the panel origin. For example, w 600 with height 30 becomes 565, and y becomes
        // -282.5.
        clip.w = clip.w - mLblDesc.height - 5;
        clip.y = -clip.w / 2;
        mPnlReward.baseClipRegion = clip;
        // Reset Position
        mPnlReward.transform.localPosition = new Vector3(0, mPnlReward.transform.localPosition.y - mLblDesc.height - 5);
        mListContent = mPnlReward.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("MatchRewardTipsItemRenderer", "MatchMagical");
        mListContent.itemSize = 200;
        mListContent.childrenCount = 6;
        // CreateData must run after mTittle is assigned above, because it writes the title text.
        CreateData();
        mListContent.DataProvider = mListCollection;
        base.Start();
    }

    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each rule's duel_reward is split on '|' into entries, and each entry is split on ',' into
    /// bid, id and num. For example, "1,100,5|9,2,300" yields an "item" with id 100 and count 5,
    /// then a "resource" with id 2 and count 300. A non-numeric field makes int.Parse throw, and
    /// fewer than three fields throws an index error.
    /// </summary>
    private void CreateData()
    {
        mTittle.text = "獎勵預覽";
        mTittle.MakePixelPerfect();
        mListCollection = new ListCollection();
        List<XmlDuelRule> dataList = XmlModel.GetAll<XmlDuelRule>();
        for (int i = 0; i < dataList.Count; i++)
        {
            ASObject obj = new ASObject();
            obj["index"] = i;
            obj["round"] = dataList[i].duel_round;
            ArrayList list = new ArrayList();
            string[] temp = dataList[i].duel_reward.Split('|');
            for (int j = 0; j < temp.Length; j++)
            {
                string[] data = temp[j].Split(',');
                ResourceValue res = new ResourceValue();
                res.bid = int.Parse(data[0]);
                res.id = int.Parse(data[1]);
                res.num = int.Parse(data[2]);
                // A bid outside 1–12 matches no case and leaves ctype unset.
                switch (res.bid)
                {
                    case 1: res.ctype = "item"; break;
                    case 2: res.ctype = "item_freagment"; break;
                    case 3: res.ctype = "treasure"; break;
                    case 4: res.ctype = "treasure_freagment"; break;
                    case 5: res.ctype = "dress"; break;
                    case 6: res.ctype = "item_consume"; break;
                    case 7: res.ctype = "hero"; break;
                    case 8: res.ctype = "hero_fragment"; break;
                    case 9: res.ctype = "resource"; break;
                    case 10: res.ctype = "star_gift"; break;
                    case 11: res.ctype = "box"; break;
                    case 12: res.ctype = "genuine_energy"; break;
                }
                list.Add(res.ToValue());
            }
            obj["rewardList"] = list;
            mListCollection.Add(obj);
        }
        // Reversing shows the last rule first, while each row's "index" still holds its original
        // position in dataList.
        mListCollection.Reverse();
    }

    /// <summary>
    /// Adds nothing to the base refresh, because all content is built in Start.
    /// </summary>
    protected override void CommitData()
    {
        base.CommitData();
    }
}
