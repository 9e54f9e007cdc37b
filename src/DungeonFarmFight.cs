using UnityEngine;

/// <summary>
/// Panel of the coin dungeon: the dungeon's name and head, and the table of damage rates against
/// the coins they earn. Fight sends DungeonId back through eventHandler; Close only hides the
/// panel, which the dungeon screen keeps for the next opening.
/// </summary>
public class DungeonFarmFight : MonoBehaviour
{
	public UIButton close;
	public UIButton fight;
	public UISprite headIcon;
	public UILabel dungeonName;
	public UIGrid valueGrid;
	public EventHandler eventHandler;

	private int mDungeonId;
	private bool mIsCreateValues = false;

	void Start()
	{
		EventDelegate.Add(close.onClick, OnClose);
		EventDelegate.Add(fight.onClick, OnFight);
	}

	/// <summary>
	/// One row per XmlActivityCoins entry, made once.
	/// </summary>
	private void CommitData()
	{
		XmlActivityDungeon xmlData = XmlModel.Get<XmlActivityDungeon>(mDungeonId);
		headIcon.atlas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();
		headIcon.spriteName = xmlData.head_icon;
		dungeonName.text = xmlData.name;

		if (!mIsCreateValues)
		{
			GameObject item = AssetManager.LoadAtModule("DungeonFarmValueItemRenderer", "Dungeon");
			foreach (XmlActivityCoins coins in XmlModel.GetAll<XmlActivityCoins>())
			{
				GameObject go = Object.Instantiate(item);
				go.transform.parent = valueGrid.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				go.GetComponent<UIDungeonFarmValueItemRenderer>().Data = coins;
			}
			valueGrid.repositionNow = true;
			mIsCreateValues = true;
		}
	}

	private void OnFight()
	{
		AudioManager.PlayButtonSound();
		if (eventHandler != null)
		{
			eventHandler(mDungeonId);
		}
		gameObject.SetActive(false);
	}

	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		gameObject.SetActive(false);
	}

	public int DungeonId
	{
		get
		{
			return mDungeonId;
		}
		set
		{
			mDungeonId = value;
			CommitData();
		}
	}
}
