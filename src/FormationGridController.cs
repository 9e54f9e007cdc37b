/*
 * Places one card per lineup hero on the grid cells and refreshes them on every OnEnable; cards
 * are pooled in mRenderers, and each card's event data is passed to the formation model's
 * DoChangePosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationGridController : MonoBehaviour
{
    private UIFormationDragDropSurface[] mCells;
	private List<UIFormationDesignCardRenderer> mRenderers;
    private GlobalModel mGlobalModel;
    private FormationModel mFormationModel;

	void Awake()
	{
		mRenderers = new List<UIFormationDesignCardRenderer>();
        mCells = GetComponentsInChildren<UIFormationDragDropSurface>();
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mFormationModel = ModelManager.GetModel<FormationModel>();
	}

    void OnEnable()
    {
        UpdateCell(mGlobalModel.GetLineupHeroes());
    }

    void OnDestroy()
    {
        // The static LastDragItem is cleared so it does not keep a destroyed card.
        UIFormationDesignCardRenderer.LastDragItem = null;
    }

    private void OnChangePosition(object data)
    {
        mFormationModel.DoChangePosition(data as ASObject);
    }

	/// <summary>
	/// Resizes the pool to the hero count: 5 cards and 3 heroes destroys indices 4 and 3; fewer
	/// cards instantiates the missing ones.
	/// </summary>
	public void UpdateCell(List<HeroValue> heros)
	{
        int heroCount = heros.Count;
		int rendererCount = mRenderers.Count;
        if (rendererCount > heroCount)
        {
            for (int i = rendererCount - 1; i >= heroCount; i--)
			{
				Destroy(mRenderers[i].gameObject);
				mRenderers.RemoveAt(i);
			}
        }
        else
        {
            GameObject prefab = AssetManager.LoadAtModule("FormationDesignCardItemRenderer", "Formation");
			for (int i = rendererCount; i < heroCount; i++)
			{
                GameObject go = Instantiate(prefab) as GameObject;
				UIFormationDesignCardRenderer script = go.GetComponent<UIFormationDesignCardRenderer>();
                script.eventHandler = OnChangePosition;
				mRenderers.Add(script);
			}
        }

        // Every cell is cleared before placement so cells without a hero end with no renderer.
        for (int i = 0; i < mCells.Length; i++)
		{
			mCells[i].itemRenderer = null;
		}

        for (int i = 0; i < heros.Count; i++)
        {
            // form_id is 1-based: form_id 1 uses mCells[0]; a form_id outside the cell range
            // throws.
            UIFormationDragDropSurface cell = mCells[heros[i].form_id - 1];
            mRenderers[i].transform.parent = cell.transform;
            mRenderers[i].transform.localPosition = new Vector3(Vector3.zero.x, Vector3.zero.y + 35f, Vector3.zero.z);
            mRenderers[i].transform.localScale = Vector3.one;
            mRenderers[i].data = heros[i];
            mRenderers[i].CommitData();
            cell.itemRenderer = mRenderers[i].gameObject;
        }
	}
}
