/*
 * Shows up to four pattern sprites, one per part slot, from a comma-separated list of pattern ids
 * held in mData. CommitData clears all four slots and ids, looks each id up in XmlPattern, and
 * puts the entry's picture in the slot given by its part_id. List order therefore does not matter,
 * and a later id for the same part overwrites an earlier one. SetPatternId changes one slot,
 * rewrites mData as a four-id string and runs CommitData again to rebuild every slot. Start must
 * run first, because it finds the four sprites and assigns them the PatternIcon atlas.
 */
using System;
using UnityEngine;

public class UIPatternItemRenderer : UIItemRenderer
{
	private UISprite mFlag1;
	private UISprite mFlag2;
	private UISprite mFlag3;
	private UISprite mFlag4;
    private int mPatternId1;
    private int mPatternId2;
    private int mPatternId3;
    private int mPatternId4;
    private UIPanel mPanel;
    /// <summary>
    /// Copied to the child panel's depth on each commit; setting Depth alone changes nothing on
    /// screen until the next CommitData.
    /// </summary>
    private int mDepth = 16;
	
	protected override void Start()
	{
        this.mPanel = this.gameObject.GetComponentInChildren<UIPanel>();
        this.mFlag1 = UnityHelper.GetSprite(this.transform, "Flag1");
        this.mFlag2 = UnityHelper.GetSprite(this.transform, "Flag2");
        this.mFlag3 = UnityHelper.GetSprite(this.transform, "Flag3");
        this.mFlag4 = UnityHelper.GetSprite(this.transform, "Flag4");

        GameObject commonObj = AssetManager.LoadAtCommon("PatternIcon");
        // The atlas is a component on the PatternIcon prefab loaded from the common folder.
        UIAtlas atlas = commonObj.GetComponent<UIAtlas>();
        this.mFlag1.atlas = atlas;
        this.mFlag2.atlas = atlas;
        this.mFlag3.atlas = atlas;
        this.mFlag4.atlas = atlas;

		base.Start();
	}

    public int Depth
    {
        get
        {
            return this.mDepth;
        }
        set
        {
            this.mDepth = value;
        }
    }

	protected override void CommitData()
	{
		if (this.mData != null)
		{
            if (this.mPanel != null)
            {
                this.mPanel.depth = this.mDepth;
            }
            
            string value = this.mData as string;
            this.mPatternId1 = 0;
            this.mPatternId2 = 0;
            this.mPatternId3 = 0;
            this.mPatternId4 = 0;
			// An empty or ",,," string clears all four sprites.
			if (value == null || value == ",,," || value == string.Empty)
			{
				this.mFlag1.spriteName = string.Empty;
                this.mFlag2.spriteName = string.Empty;
                this.mFlag3.spriteName = string.Empty;
                this.mFlag4.spriteName = string.Empty;
			}
			else
			{
                this.mFlag1.spriteName = string.Empty;
                this.mFlag2.spriteName = string.Empty;
                this.mFlag3.spriteName = string.Empty;
                this.mFlag4.spriteName = string.Empty;
                // For example, "12,,35" splits into "12", "" and "35"; a piece with no XmlPattern
                // entry is skipped, and its slot stays empty.
                var id = value.Split(new char[] { ',' });
                for (int i = 0; i < id.Length; i++)
                {
                    var data = XmlModel.Get<XmlPattern>(id[i]);
                    if (data == null)
                    {
                        continue;
                    }
                    // A part_id outside 1 to 4 places nothing, and the id is not stored.
                    if (data.part_id == 1)
                    {
                        this.mPatternId1 = data.id;
                        this.mFlag1.spriteName = data.pic;
                    }
                    else if (data.part_id == 2)
                    {
                        this.mPatternId2 = data.id;
                        this.mFlag2.spriteName = data.pic;
                    }
                    else if (data.part_id == 3)
                    {
                        this.mPatternId3 = data.id;
                        this.mFlag3.spriteName = data.pic;
                    }
                    else if (data.part_id == 4)
                    {
                        this.mPatternId4 = data.id;
                        this.mFlag4.spriteName = data.pic;
                    }
                }
			}
		}
	}

    /// <summary>
    /// Returns 0 for a type outside 1 to 4, or for a slot that the current data leaves empty.
    /// </summary>
    public int GetPatternId(int type)
    {
        switch (type)
        {
            case 1:
                return this.mPatternId1;
            case 2:
                return this.mPatternId2;
            case 3:
                return this.mPatternId3;
            case 4:
                return this.mPatternId4;
        }
        return 0;
    }

    public void SetPatternId(int type, int id)
    {
        // The id must have an XmlPattern entry, because data.pic is read without a null check; a
        // type outside 1 to 4 changes no slot, but mData is still rebuilt.
        var data = XmlModel.Get<XmlPattern>(id);
        switch (type)
        {
            case 1:
                this.mPatternId1 = id;
                this.mFlag1.spriteName = data.pic;
                break;
            case 2:
                this.mPatternId2 = id;
                this.mFlag2.spriteName = data.pic;
                break;
            case 3:
                this.mPatternId3 = id;
                this.mFlag3.spriteName = data.pic;
                break;
            case 4:
                this.mPatternId4 = id;
                this.mFlag4.spriteName = data.pic;
                break;
        }
        // For example, slot ids 12, 0, 35 and 0 give "12,0,35,0"; CommitData then derives every
        // slot from this string again.
        this.mData = string.Format("{0},{1},{2},{3}", this.mPatternId1, this.mPatternId2, this.mPatternId3, this.mPatternId4); ;
        this.CommitData();
    }

}
