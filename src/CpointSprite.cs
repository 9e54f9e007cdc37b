/*
 * Draws one stronghold node on a dungeon map from a DungeonNpcArmyInfoVO. Setting Data calls
 * InvalidNow, and the CommitData pass that follows fills the name, border, head icon and star row
 * from the XmlStronghold looked up by npc_id. When the VO's isPlay flag is set, the commit also
 * slides the node in with a TweenPosition, clears the flag, and raises isPlayCompleteHandler when
 * the tween ends. Clicks forward npc_id through eventHandler.
 */
using UnityEngine;

public class CpointSprite : UIAutoCommitBehaviour
{
    public UIButton headBorder;
    public UISprite headIcon;
    public UILabel nodeName;
    public UIGrid starGrid;
    public UISprite[] stars;
    public DataChangeHandler eventHandler;
    public VoidEventHandler isPlayCompleteHandler;

    private DungeonNpcArmyInfoVO mData;
    public DungeonNpcArmyInfoVO Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
        get
        {
            return mData;
        }
    }

    /// <summary>
    /// Only a positive npc_id is forwarded, so a zero or negative id ignores the click.
    /// </summary>
    void OnClick()
    {
        if(mData.npc_id > 0)
        {
            eventHandler(mData.npc_id);
        }
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            XmlStronghold stronghold = XmlModel.Get<XmlStronghold>(mData.npc_id);
            nodeName.text = stronghold.name;
            // All four button states use the same sprite, so the border does not change on hover
            // or press. For example, difficulty 2 gives "difficulty2".
            headBorder.normalSprite = "difficulty" + stronghold.difficulty;
            headBorder.hoverSprite = "difficulty" + stronghold.difficulty;
            headBorder.pressedSprite = "difficulty" + stronghold.difficulty;
            headBorder.disabledSprite = "difficulty" + stronghold.difficulty;
            headIcon.atlas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();
            headIcon.spriteName = stronghold.head_icon;

            // degree sets how many stars are lit. A value of 0 lights none, 1 and 2 light that
            // many, and any other value, including a negative one, lights all three.
            if(mData.degree == 0)
            {
                stars[0].spriteName = "star-disable";
                stars[1].spriteName = "star-disable";
                stars[2].spriteName = "star-disable";
            }
            else if(mData.degree == 1)
            {
                stars[0].spriteName = "star";
                stars[1].spriteName = "star-disable";
                stars[2].spriteName = "star-disable";
            }
            else if(mData.degree == 2)
            {
                stars[0].spriteName = "star";
                stars[1].spriteName = "star";
                stars[2].spriteName = "star-disable";
            }
            else
            {
                stars[0].spriteName = "star";
                stars[1].spriteName = "star";
                stars[2].spriteName = "star";
            }
            
            // star_num sets how many stars are shown, apart from how many are lit. A value of 1 or
            // 2 shows that many, and any other value shows three. For example, degree 3 with
            // star_num 2 leaves the lit third star hidden.
            if(stronghold.star_num == 1)
            {
                stars[0].gameObject.SetActive(true);
                stars[1].gameObject.SetActive(false);
                stars[2].gameObject.SetActive(false);
            }
            else if(stronghold.star_num == 2)
            {
                stars[0].gameObject.SetActive(true);
                stars[1].gameObject.SetActive(true);
                stars[2].gameObject.SetActive(false);
            }
            else
            {
                stars[0].gameObject.SetActive(true);
                stars[1].gameObject.SetActive(true);
                stars[2].gameObject.SetActive(true);
            }
            // Makes the grid lay out again, so the visible stars close up after some are hidden.
            starGrid.repositionNow = true;

            if(mData.isPlay)
            {
                TweenPosition tween = gameObject.GetComponent<TweenPosition>();
                // The tween starts 500 units above the node's current local position and slides
                // down to it.
                tween.from = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y + 500, 0);
                tween.to = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0);
                EventDelegate.Add(tween.onFinished, isPlayComplete);
                tween.PlayForward();
                // Clearing the flag keeps later commits of the same VO from playing the slide
                // again.
                mData.isPlay = false;
            }
        }
    }

    void isPlayComplete()
    {
        if(isPlayCompleteHandler != null)
        {
            isPlayCompleteHandler();
        }
    }
}
