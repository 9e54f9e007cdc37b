/*
 * Builds one reward row by cloning the level gift row prefab, removing its LevelGiftItemRenderer,
 * restyling the background and title, then running the inherited InitView and Validate on the
 * clone.
 */
using UnityEngine;

public class ServiceGiftItemRenderer : LevelGiftItemRenderer
{
	protected override void Start()
	{
		GameObject prefab = AssetManager.LoadAtModule("LevleGiftItemRenderer", "LevelGift");
        GameObject res = Instantiate(prefab) as GameObject;
        res.transform.parent = gameObject.transform;
        res.transform.localPosition = Vector3.zero;
        res.transform.localScale = Vector3.one;
        Destroy(res.GetComponent<LevelGiftItemRenderer>());

        UISprite mSprite = UnityHelper.GetSprite(res, "Background");
        mSprite.spriteName = "cell_bg1";

        UISprite mSprite1 = UnityHelper.GetSprite(res, "Tittle");
        mSprite1.width = 200;

        InitView(res.transform);
        mIsStart = true;
        // The component is disabled once set up, and mIsStart is raised before Validate.
        enabled = false;
        Validate();
	}
		
}
