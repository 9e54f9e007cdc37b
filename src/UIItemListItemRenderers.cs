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
			// The array is sized from the first data only and is never resized; later, longer data
			// would index past its end.
			if(go == null)
			{
				go = new GameObject[itemValueArr.Length];

			}
			GameObject item = AssetManager.LoadAtModule("ItemDetailRenderer", "Dungeon");
			UIGrid content = GetComponent<UIGrid>();
			int i = 0;
			int ArrayLen = itemValueArr.Length;
			// Existing children get new data; missing slots are created under the grid, which is
			// then asked to lay them out again.
			for(i = 0; i < ArrayLen; i++)
			{
				if(go[i] != null)
				{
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
			content.repositionNow = true;
		}
	}
}
