/*
 * Shows a strip of head icons for the family's alive dragon bosses under a title with the alive
 * count. Renderers are built from the first data set only; later data refreshes the existing ones
 * by id. A head click that passes the renderer's own check is relayed to the controller as
 * CLICK_SELECT_ITEM.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewDragonBossBattleSelectCanvas : UIScriptBehaviour
{
    private UILabel mLblTiitle;
    private UIGrid mGrid;
    private List<UIScriptBehaviour> mGame;


    protected override void Start()
    {
        mLblTiitle = UnityHelper.GetLabel(transform, "LabelTittle");
        mLblTiitle.text = string.Empty;
        mLblTiitle.MakePixelPerfect();

        mGrid = UnityHelper.Get<UIGrid>(transform, "Grid");
        mGame = new List<UIScriptBehaviour>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            DragonBossBattleVO value = (DragonBossBattleVO)mData;
            int num = 0;
            // On the update path each existing renderer takes the new entry with the same draid.
            // No renderers are added or removed here, and num counts only matched entries that are
            // alive.
            if (mGame.Count > 0)
            {
                for (int i = 0; i < mGame.Count; i++)
                {
                    NewDragonBossData vo = (NewDragonBossData)mGame[i].Data;
                    for (int j = 0; j < value.listBoss.Count; j++)
                    {
                        if (vo.draid == value.listBoss[j].draid)
                        {
                            mGame[i].Data = value.listBoss[j];
                            if (value.listBoss[j].alive == 1)
                            {
                                num++;
                            }
                        }
                    }
                }
            }
            else
            {
                // On the first build one renderer is created under the grid for each alive boss,
                // each wired to OnClickItem.
                for (int i = 0; i < value.listBoss.Count; i++)
                {
                    if (value.listBoss[i].alive == 1)
                    {
                        GameObject obj = AssetManager.LoadAtModule("NewDragonHeadItemRenderer", "NewDragonBossBattle");
                        GameObject child = Instantiate(obj) as GameObject;
                        child.transform.parent = mGrid.transform;
                        child.transform.localScale = Vector3.one;
                        child.transform.localPosition = Vector3.zero;

                        UIScriptBehaviour item = ScriptManager.AddScript(child, "NewDragonHeadItemRenderer");
                        item.Data = value.listBoss[i];
                        item.onTrigger = OnClickItem;
                        num++;
                        mGame.Add(item);
                    }
                }
            }
            mGrid.repositionNow = true;
            // With three bosses of which two are alive, the title ends in "(2/3)".
            mLblTiitle.text = "家族當前已存在龍神(" + num + "/" + value.listBoss.Count + ")";
            mLblTiitle.MakePixelPerfect();
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == NewDragonBossBattlEventType.CLICK_SELECT_ITEM)
        {
            // The NewDragonBossData of the clicked head is passed up unchanged.
            onTrigger(NewDragonBossBattlEventType.CLICK_SELECT_ITEM, data);
        }
    }
}
