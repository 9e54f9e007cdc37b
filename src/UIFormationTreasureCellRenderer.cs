/*
 * Shows one treasure item in a formation cell: icon, quality frame and background, a name colored
 * by quality, level and refine level, plus up to four inlaid stones. Start creates four hidden
 * stone slots in a grid. CommitData hides every slot, then fills and shows the slot for each stone
 * on the treasure. It hides the whole cell when there is no treasure.
 */
using UnityEngine;

public class UIFormationTreasureCellRenderer : UIFormationBaseCellRenderer
{
	private UIGrid mStoneGrid;

    private UITreasureStoneSmallRenderer[] mStones;

    protected override void Start()
    {
        mStoneGrid = transform.Get<UIGrid>("StoneGrid");

        // Four slots, one per stone position; each instance is reset to the grid's local space
        // after reparenting.
        for (int i = 0; i < 4; i++)
        {
            GameObject treasureStoneSmallRendererTem = AssetManager.LoadAtControls("TreasureStoneSmallRenderer");
            GameObject treasureStoneSmallRenderer = Instantiate(treasureStoneSmallRendererTem) as GameObject;
            treasureStoneSmallRenderer.transform.parent = mStoneGrid.transform;
            treasureStoneSmallRenderer.transform.localScale = Vector3.one;
            treasureStoneSmallRenderer.transform.localPosition = Vector3.zero;
        }

        mStoneGrid.repositionNow = true;
        // CommitData treats index k of this array as stone position k + 1.
        mStones = mStoneGrid.GetComponentsInChildren<UITreasureStoneSmallRenderer>();

        for (int i = 0; i < mStones.Length; i++)
        {
            mStones[i].gameObject.SetActive(false);
        }

        base.Start();
    }

    protected override void CommitData()
    {
        TreasureValue data = mData as TreasureValue;

        // Hide every slot first so that stones from the previously shown treasure do not linger.
        for (int i = 0; i < mStones.Length; i++)
        {
            mStones[i].gameObject.SetActive(false);
        }

        if (data != null)
        {
            XmlItemTreasure heroXml = XmlModel.Get<XmlItemTreasure>(data.item_id);

            GameObject head = AssetManager.LoadAtCommon("TreasureIcon");
            GameObject controls = AssetManager.LoadAtCommon("Controls");

            UIAtlas atlas = head.GetComponent<UIAtlas>();
            icon.atlas = atlas;

            icon.spriteName = heroXml.head_icon;

            border.atlas = controls.GetComponent<UIAtlas>();
            border.spriteName = "item_frame_" + heroXml.quality;

            iconBg.atlas = controls.GetComponent<UIAtlas>();
            iconBg.spriteName = "frame_color_" + heroXml.quality;

            label.text = heroXml.name;
            label.color = ColorConfig.GetColor(heroXml.quality);

            // Level widgets are optional, and cells without them skip this step.
            if (spriteLevel != null && labelLevel != null)
            {
                spriteLevel.spriteName = "level_" + heroXml.quality;
                labelLevel.text = data.level.ToString();
            }

            if (refineLevel != null)
            {
                refineLevel.text = "+" + data.refine.ToString();
            }

            SetActive(true);

            if (data.listStone.Count > 0)
            {
                for (int i = 0; i < data.listStone.Count; i++)
                {
                    // position is 1-based: a stone at position 1 fills mStones[0] and one at
                    // position 4 fills mStones[3]; a position outside 1 to 4 throws
                    // IndexOutOfRangeException.
                    mStones[data.listStone[i].position - 1].Data = data.listStone[i];
                    mStones[data.listStone[i].position - 1].gameObject.SetActive(true);
                }
            }
        }
        else
        {
            SetActive(false);

            for (int i = 0; i < mStones.Length; i++)
            {
                mStones[i].gameObject.SetActive(false);
            }
        }
    }
}
