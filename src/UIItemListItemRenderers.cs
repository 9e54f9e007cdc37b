/*
 * Fills a grid with one ItemDetailRenderer per slot of an ItemValue[] row. CommitData reuses
 * objects already in go, instantiates missing ones under the UIGrid, hides any beyond the array
 * length and then asks the grid to reposition. Null slots still get a renderer, which hides its
 * own content.
 */
using UnityEngine;

public class UIItemListItemRenderers : UIItemRenderer
{
	private ItemValue[] itemValueArr;
	private GameObject[] go;

	protected override void Start ()
	{
		base.Start();
		UIEventListener.Get(gameObject).onClick = OnClickItem;
	}

	private void OnClickItem (GameObject gameObject)
	{
		
	}

	protected override void CommitData ()
	{
		itemValueArr = (ItemValue[])mData;
		if(itemValueArr != null)
		{
			// The array grows when later data is longer; rows already created are kept.
			if(go == null || go.Length < itemValueArr.Length)
			{
				System.Array.Resize(ref go, itemValueArr.Length);

			}
			GameObject item = AssetManager.LoadAtModule("ItemDetailRenderer", "Dungeon");
			UIGrid content = GetComponent<UIGrid>();
			int i = 0;
			int ArrayLen = itemValueArr.Length;
			for(i = 0; i < ArrayLen; i++)
			{
				if(go[i] != null)
				{
					go[i].SetActive(true);
					UIItemDetailRenderer detail = go[i].GetComponent<UIItemDetailRenderer>();
					detail.Data = itemValueArr[i];
				}
				else
				{
					go[i] = Object.Instantiate(item) as GameObject;
					go[i].transform.parent = content.transform;
					go[i].transform.localScale = Vector3.one;
					UIItemDetailRenderer industry = go[i].GetComponent<UIItemDetailRenderer>();
					industry.transform.localPosition = new Vector3(0f, 0f, 0f);
					industry.Data = itemValueArr[i];
				}
			}
			// Leftovers from a longer earlier row are hidden, not destroyed: 4 slots followed by 2
			// hides go[2] and go[3].
			for(; i < go.Length; i++)
			{
				if(go[i] != null)
				{
					go[i].SetActive(false);
				}
			}
			content.repositionNow = true;
		}
	}
}
