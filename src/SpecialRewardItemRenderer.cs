/*
 * Renders one tower floor's special rewards as a title and a grid of exactly four item slots. The
 * slots are created once from the ItemDetailRenderer prefab and reused on later commits. Slots
 * beyond the reward count get null data, and rewards past the fourth are not shown.
 */
using UnityEngine;

public class SpecialRewardItemRenderer : UIItemRenderer
{
    public UILabel floorLabel;
    public UIGrid rewardGrid;
    private GameObject[] go;
    private TowerSpecialRewardData voData;

    protected override void CommitData()
    {
        // Casting a null mData gives null, so the check that follows covers both.
        voData = (TowerSpecialRewardData)mData;

        if (mData != null)
        {
            floorLabel.text = "試練塔" + voData.floor + "層";

            if (go == null)
            {
                go = new GameObject[4];
            }

            GameObject prefab = AssetManager.LoadAtModule("ItemDetailRenderer", "Dungeon");

            for (int i = 0; i < 4; i++)
            {
                if (go[i] == null)
                {
                    go[i] = GameObject.Instantiate(prefab) as GameObject;
                    go[i].transform.parent = rewardGrid.transform;
                    go[i].transform.localScale = Vector3.one;
                }

                UIItemDetailRenderer tuDetailRenderer = go[i].GetComponent<UIItemDetailRenderer>();
                tuDetailRenderer.transform.localPosition = new Vector3(0, 0, 0);

                if (i < voData.itemValues.Length)
                {
                    tuDetailRenderer.Data = voData.itemValues[i];
                }
                else
                {
                    tuDetailRenderer.Data = null;
                }
            }

            // Asks the grid to lay the four slots out again after their data changed.
            rewardGrid.repositionNow = true;
        }
    }
}
