/*
 * Renders one entry of a list of improvement tasks. CommitData looks up the XmlBestrong config by
 * the entry's id, shows its description and level gate, and optionally a row of reward item
 * renderers. It then lays out the panel at one of two heights. Reward renderers are created on
 * demand and kept in mGame for reuse, so rebinding to an entry with fewer rewards only hides the
 * extra ones. The go and info buttons send "Jump_module" with the config and "Woman_say" with its
 * info text to the owning list's eventHandler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 變強之路 任務
/// </summary>
public class UIBecomeStrongItemRenderer : UIAdaptiveItemRenderer
{
    private Transform mTextCanvas;
    private UILabel mInfoLabel;             //任務描述 
    private UISprite mCanvas;                //道具底
    private UIButton mGoBtn;                //尋找npc
    private UIButton mExclamationBtn;       //查看情報 
    private UILabel mOpenLabel;             //開啟等級
    private UIGrid mGrid;                   //道具grid
    private UIScrollView mScrollView;
    private UIDragScrollView mDrag;
    /// <summary>
    /// A pool of instantiated goods renderers that only grows; the index of each matches the reward
    /// index it shows.
    /// </summary>
    private List<GameObject> mGame;         //道具列表
    private UISprite mBackgrounp;           //背景
    private UIAutoSize mAutoSize;           //背景自適應
    private Transform mCenter;              //中心容器

    protected override void Start()
    {
        mCenter = UnityHelper.Get<Transform>(transform, "Center");
        mBackgrounp = UnityHelper.GetSprite(transform, "From/Background");
        mTextCanvas = UnityHelper.Get<Transform>(mCenter, "TextCanvas");
        mInfoLabel = UnityHelper.GetLabel(mTextCanvas, "InfoLabel");
        mCanvas = UnityHelper.GetSprite(transform, "Canvas");
        mGrid = UnityHelper.Get<UIGrid>(mCanvas, "List");
        mScrollView = mGrid.GetComponent<UIScrollView>();
        mGoBtn = UnityHelper.GetButton(mCenter, "GoBtn");
        mExclamationBtn = UnityHelper.GetButton(mCenter, "ExclamationBtn");
        mOpenLabel = UnityHelper.GetLabel(mCenter, "OpenLabel");
        mAutoSize = gameObject.GetComponent<UIAutoSize>();
        mDrag= transform.GetComponent<UIDragScrollView>();
        mGame = new List<GameObject>();
        
        base.Start();
        EventDelegate.Add(mGoBtn.onClick, OnGo);
        EventDelegate.Add(mExclamationBtn.onClick, OnClickExclamation);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            List_StrongValue valu = mData as List_StrongValue;
            // The config row is looked up by id here and again in OnGo and OnClickExclamation,
            // rather than being cached.
            XmlBestrong xml = XmlModel.Get<XmlBestrong>(valu.id);
            mInfoLabel.text = "[580e00]" + xml.item_info + "[-]";
         
                // Below level_limit the go button is replaced by the opening-level label; for
                // example, a level 20 user with a limit of 25 sees 25級開啟.
                if (GlobalModel.GetUser().level < xml.level_limit)
                {
                    mOpenLabel.gameObject.SetActive(true);
                    mGoBtn.gameObject.SetActive(false);
                    mOpenLabel.text = "[fa0202]" + xml.level_limit + "級開啟[-]";

                }
                else
                {
                    mOpenLabel.gameObject.SetActive(false);
                    mGoBtn.gameObject.SetActive(true);
                }
            
            if (xml.show_icon == 1)  //若为一所需显示道具
            {
                // Resets the scroll view so that a reused renderer starts its reward row from the
                // initial position.
                mScrollView.ResetPosition(); //重設視圖位置
                mTextCanvas.localPosition = new Vector3(-14, -31, 0);
                mCanvas.gameObject.SetActive(true);
               
                
                // The two layouts use fixed values: with rewards the background is 181 high, the
                // text sits at y -31 and the center at Vector3.one; without rewards they are 141,
                // -93 and (0,19,0).
                mBackgrounp.height=181;   
                mAutoSize.Resize();//调整背景
                mCenter.localPosition=Vector3.one;
                GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer");
                // The loop starts at the current pool size, so only the missing renderers are
                // created; a pool of 2 with 4 rewards creates two more.
                for (int i = mGame.Count; i < valu.reward.Count; i++) //补足所需的道具
                {
                    GameObject game = Instantiate(item) as GameObject;
                    game.transform.parent = mGrid.transform;
                    game.transform.localScale = Vector3.one;
                    game.transform.localPosition = Vector3.zero;
                    // Each item forwards drags to this renderer's scroll view, so dragging over an
                    // item scrolls the list as well.
                    UIDragScrollView drag = game.AddComponent<UIDragScrollView>();
                    drag.scrollView = mDrag.scrollView;
                    UIGoodsItemRenderer mGoods = game.GetComponent<UIGoodsItemRenderer>();
                    // The Vector2 converts to a Vector3 with z 0, giving the collider a 110 by 110
                    // area.
                    game.GetComponent<BoxCollider>().size = new Vector2(110, 110);
                    mGoods.Data = valu.reward[i];
                    mGoods.eventHandler = OnClickItem;
                    mGame.Add(game);
                }

                for (int i = 0; i < mGame.Count; i++)  //判断实际显示数据
                {
                    // A pooled item is active only if its index has a reward, and it is rebound to
                    // that reward; a pool of 4 with 2 rewards hides items 2 and 3.
                    mGame[i].gameObject.SetActive(i < valu.reward.Count);
                    if (i < valu.reward.Count)
                    {
                        mGame[i].GetComponent<UIGoodsItemRenderer>().Data = valu.reward[i];
                    }
                }
                // Asks the grid to lay out its active children again after the visibility changes.
                mGrid.repositionNow=true;
                
            }
                
            else   //若无需显示
            {
                mTextCanvas.localPosition = new Vector3(-14, -93, 0);
                mCanvas.gameObject.SetActive(false);
                mBackgrounp.height=141;
                mCenter.localPosition = new Vector3(0,19,0);
            }
            mAutoSize.Resize();//调整背景

            base.CommitData();
        }
    }

    private void OnGo()
    {
        AudioManager.PlayButtonSound();
        List_StrongValue valu = mData as List_StrongValue;
        XmlBestrong xml = XmlModel.Get<XmlBestrong>(valu.id);
        eventHandler("Jump_module", xml);
    }

    private void OnClickExclamation()
    {
        AudioManager.PlayButtonSound();
        List_StrongValue valu = mData as List_StrongValue;
        XmlBestrong xml = XmlModel.Get<XmlBestrong>(valu.id);
        eventHandler("Woman_say",xml.info);
    }

    private void OnClickItem(string type, object data)
    {
        // Only a goods click that carries data opens the item display.
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
