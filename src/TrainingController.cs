/*
 * Builds the training menu as a vertical list of module entries. Start sizes the scroll panel's
 * clip to the screen height, fills a UIListContent with TrainningValue items from GetDataProvider
 * and routes item clicks to OnClickTraining. That method opens the module named by the clicked
 * item. Each TrainningValue carries a module name, a side (dir -1 or 1), a badge flag and an
 * isLast marker, which UITrainingItemRenderer uses to place and decorate the row.
 */
using UnityEngine;

public class TrainingController: MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		UIPanel scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		Vector4 clipRegion = scrollView.baseClipRegion;
		// The clip height is the real screen height less 214. Setting y to minus half of it puts
		// the clip's top edge at the panel origin, so it grows downward. For example, a height of
		// 960 gives w 746 and y -373.
		clipRegion.w = Config.RealHeight - 214f;
		clipRegion.y = -clipRegion.w / 2;
		scrollView.baseClipRegion = clipRegion;
		
		UIListScrollView listScrollView = scrollView.GetComponent<UIListScrollView>();
		listScrollView.BoundsMax = new Vector3(0, 461f, 0);
		
		ListCollection collection = GetDataProvider();
		
		UIListContent viewList = UnityHelper.Get<UIListContent>(scrollView, "ListContent");
		viewList.ItemRenderer = AssetManager.LoadAtModule("TrainingItemRenderer", "Training");
		viewList.eventHandler = OnClickTraining;
		viewList.DataProvider = collection;
		viewList.childrenCount = collection.Count;
		
		viewList.InvalidAnimateNow(2);
		
		SubUserInfoController.Show(gameObject.transform, 12, -68);
		NavigationHelper.RemoveFlag("Training");
	}
	
	/// <summary>
	/// Entries alternate dir between -1 and 1 so rows zigzag left and right, and the order of Add
	/// calls is the display order. Badge flags come from fixed indices of user.ext_icon, except
	/// CollectActivity, which uses collectFlag &gt; 0.
	/// </summary>
	private ListCollection GetDataProvider()
	{
		UserValue user = GlobalModel.GetUser();
		ListCollection collection = new ListCollection();
		
		TrainningValue value = new TrainningValue();
		value.dir = -1;
		value.module = "DaoHeng";
		collection.Add(value);
		
		value = new TrainningValue();
		value.dir = 1;
		value.module = "Fate";
		value.flag = user.ext_icon[7] == 1;
		
		collection.Add(value);
		
		value = new TrainningValue();
		value.dir = -1;
		value.module = "Fighting";
		value.flag = user.ext_icon[16] == 1;
		
		collection.Add(value);
		
		value = new TrainningValue();
		value.dir = 1;
		value.module = "Ghost";
		value.flag = user.ext_icon[8] == 1;
		
		collection.Add(value);
		
		value = new TrainningValue();
		value.dir = -1;
		value.module = "CollectActivity";
		value.flag = user.collectFlag > 0;
		
		collection.Add(value);
		
		value = new TrainningValue();
		value.dir = 1;
		value.module = "HellBattle";
		value.flag = user.ext_icon[15] == 1;
		
		collection.Add(value);
		
		value = new TrainningValue();
		value.dir = -1;
		value.module = "Expedition";
		collection.Add(value);
		
		value = new TrainningValue();
		value.dir = 1;
		value.module = "AttributeGame";
		value.flag = user.ext_icon[24] == 1;
		
		collection.Add(value);
		
		// The Awake entry exists only when Config.Awaken is set. TreasureStone then takes dir 1 to
		// keep the alternation, otherwise -1, and is marked isLast only in the Awaken case.
		if (Config.Awaken)
		{
			value = new TrainningValue();
			value.dir = -1;
			value.module = "Awake";
			collection.Add(value);
		}
		
		value = new TrainningValue();
		value.dir = Config.Awaken ? 1 : -1;
		value.module = "TreasureStone";
		value.isLast = Config.Awaken;
		collection.Add(value);
		
		// Indices 7 and 16 are cleared after their flags have been copied into the Fate and
		// Fighting values. Those two badges therefore show for this build of the list, and a later
		// build reads 0 unless the user data is set again.
		user.ext_icon[7] = 0;
		user.ext_icon[16] = 0;
		
		return collection;
	}
	
	private void OnClickTraining(string type, object data)
	{
		TrainningValue value = data as TrainningValue;
		
		ModuleManager.Show(value.module);
	}
}

public class TrainningValue
{
	public string module;
	
	public int dir;
	
	public bool isLast;
	
	public bool flag;
}
