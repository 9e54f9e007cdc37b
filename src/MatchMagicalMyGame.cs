/*
 * Shows the player's own matches as a scrolling list. Start sizes the background and the panel's
 * clip region from the screen height and sets up a list whose rows use MatchMyGameItemRenderer.
 * CommitData copies the list passed through Data into that list's collection, so Data must be set
 * before a commit runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchMagicalMyGame : UIAutoCommitBehaviour {
    UIPanel mLstMyGame;
    UIListContent mMyGameContent;
    ListCollection mMyGameListCollection;

    List<MatchMagicalMyGameVO> mData;

    public MatchMagicalMyGame() {

    }

    protected override void Start()
	{
        // Height left after fixed bands are taken off the screen: with RealHeight 960 this is 960
        // - 343 = 617, giving a 667-tall background placed at y = -504.
        int background_height = (int)Config.RealHeight - 50 - 100 - 43 - 150;

        UISprite sprite = UnityHelper.GetSprite(transform, "Background");
        sprite.height = background_height + 50;
        sprite.transform.localPosition = new Vector3(0f, - Config.RealHeight / 2 - 50 + 100 + 76 - 150, 0f);

        mLstMyGame = UnityHelper.Get<UIPanel>(transform, "LstMyGame");

        Vector4 clipping = mLstMyGame.baseClipRegion;
        clipping.w = background_height + 50;
        // Puts the clip region's centre half its height below the panel origin so the visible area
        // extends downward; with w = 667, y is -333.5.
        clipping.y = -clipping.w / 2;
        mLstMyGame.baseClipRegion = clipping;

        mLstMyGame.transform.localPosition = new Vector3(0f, - 170f, 0f);

        mMyGameContent = mLstMyGame.GetComponentInChildren<UIListContent>();
        mMyGameContent.itemSize = 158;
        mMyGameContent.ItemRenderer = AssetManager.LoadAtModule("MatchMyGameItemRenderer", "MatchMagical");

        mMyGameListCollection = new ListCollection();

		base.Start();
	}

    public object Data
    {
        set
        {
            mData = value as List<MatchMagicalMyGameVO>;
        }
    }

    protected override void CommitData()
    {
        // Clearing first lets a repeated commit replace the rows instead of appending a second
        // copy.
        mMyGameListCollection.Clear();
        foreach (MatchMagicalMyGameVO item in mData)
        {
            mMyGameListCollection.Add(item);
        }
        
        mMyGameContent.DataProvider = mMyGameListCollection;
    }
}
