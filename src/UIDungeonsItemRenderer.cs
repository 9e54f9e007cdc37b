/*
 * Renders one entry in a dungeon list whose data is an elite, general or activity dungeon VO. Any
 * other type is treated as an activity VO, so the cast throws for unrelated data. CommitData looks
 * up the matching Xml config by id and sets the cover texture, name background, stars, pass
 * marker, unlock text and extra labels for that kind. OnClick forwards the VO through eventHandler
 * with a kind string, blocking activity dungeons below their open level. The add button asks to
 * buy activity attempts.
 */
using UnityEngine;

public class UIDungeonsItemRenderer : UIItemRenderer
{
	public UITexture dungeonBackground;
	public UILabel dungeonName;
	public UISprite nameBackground;
	public UISprite pass;
	public GameObject star;
	public UILabel hasStars;
	public UILabel allStars;
	public UILabel enterCondition;
	public UILabel strength;
	public UILabel surplusCount;
	public UILabel dungeonDesc;
	public UILabel limitEnter;
	public UIButton addActivityCount;
	public UISprite redPoint;
	private int tweenDelayOffset;
	private DungeonModel mModel;

	protected override void Start ()
	{
		// Elite entries consult the general dungeon list in DungeonModel to build their unlock
		// text.
		EventDelegate.Add(addActivityCount.onClick, OnAddCount);
		mModel = ModelManager.GetModel<DungeonModel>();
		base.Start();
	}

	private void OnClick ()
	{
		if(eventHandler != null)
		{
			if(mData is FubenEliteListVO)
			{
				FubenEliteListVO elite = (FubenEliteListVO)mData;
				eventHandler("EliteDungeon", elite);
			}
			else if(mData is FubenDungeonListVO)
			{
				FubenDungeonListVO general = (FubenDungeonListVO)mData;
				eventHandler("GeneralDungeon", general);
			}
			else
			{
				FubenActivityListVO activity = (FubenActivityListVO)mData;
				XmlActivityDungeon xmlActivity = XmlModel.Get<XmlActivityDungeon>(activity.dungeon_id);
				// This is the same open_lv rule CommitData uses to show the locked cover, so both
				// must change together.
				if(GlobalModel.GetUser().level < xmlActivity.open_lv)
				{
					LabelAlert.Show("需" + xmlActivity.open_lv + "級開放" ,null);
					return;
				}
				eventHandler("ActivityDungeon", activity);
			}
		}
	}

	private void OnAddCount ()
	{
		if(mData is FubenActivityListVO)
		{
			FubenActivityListVO activity = (FubenActivityListVO)mData;
			// Buying is offered only once proc is 0 or below. With attempts left, an alert is
			// shown instead and no event is raised.
			if(activity.proc > 0)
			{
				Alert.Show("請使用完剩餘次數再選擇購買！", string.Empty, 1u, null, null);
			}
			else
			{
				eventHandler("ActivityPreBuyType", activity.dungeon_id);
			}
		}
	}

	protected override void CommitData ()
	{
		if(mData != null)
		{
			if(mData is FubenEliteListVO)
			{
				FubenEliteListVO elite = (FubenEliteListVO)mData;
				XmlEliteDungeon xmlDungeon = XmlModel.Get<XmlEliteDungeon>(elite.elite_id);
				nameBackground.spriteName = "purple_namebg";
				pass.gameObject.SetActive(false);
				star.gameObject.SetActive(false);
				if(elite.is_open == 1)
				{
					enterCondition.gameObject.SetActive(false);
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(xmlDungeon.cover_image));
				}
				else
				{
					enterCondition.gameObject.SetActive(true);
					// search == 1 hides the condition label again, although its text is still
					// computed below.
					if(elite.search == 1)
					{
						enterCondition.gameObject.SetActive(false);
					}
					// Elite text is right-aligned at x 268; general dungeons use the left pivot at
					// x -268 on the same row.
					enterCondition.pivot = UIWidget.Pivot.Right;
					enterCondition.transform.localPosition = new Vector3(268f, -122.5f, 0f);
					// The unlock text depends on the general dungeon whose id is open_mission_id
					// minus 1, so open_mission_id 5 looks for dungeon_id 4. If that dungeon is
					// passed, the text names the preceding elite from before_eliteid; otherwise it
					// names that general dungeon. An open_mission_id of 0 or less shows the
					// not-yet-open text.
					if(xmlDungeon.open_mission_id > 0)
					{
						for (int i = 0; i < mModel.mGeneralDungeonList.Count; i++) 
						{
							if(((FubenDungeonListVO)mModel.mGeneralDungeonList[i]).dungeon_id == xmlDungeon.open_mission_id - 1)
							{
								if(mModel.isNormalDungeonPass(((FubenDungeonListVO)mModel.mGeneralDungeonList[i]).npc_info))
								{
									XmlEliteDungeon xmlElite = XmlModel.Get<XmlEliteDungeon>(xmlDungeon.before_eliteid);
									if(xmlElite != null)
									{
										enterCondition.text = "開啟條件：通關" + xmlElite.name;
									}
								}
								else
								{
									XmlDungeon xmlDung = XmlModel.Get<XmlDungeon>(xmlDungeon.open_mission_id - 1);
									enterCondition.text = "開啟條件：通關" + xmlDung.name;
								}
								break;
							}
						}
					}
					else
					{
						enterCondition.text = "該副本暫未開放！";
					}
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
				}
				strength.gameObject.SetActive(false);
				surplusCount.gameObject.SetActive(false);
				dungeonDesc.gameObject.SetActive(false);
				limitEnter.gameObject.SetActive(false);
				redPoint.gameObject.SetActive(false);
				dungeonName.text = xmlDungeon.name;
			}
			else if(mData is FubenDungeonListVO)
			{
				FubenDungeonListVO general = (FubenDungeonListVO)mData;
				XmlDungeon xmlDungeon = XmlModel.Get<XmlDungeon>(general.dungeon_id);
				nameBackground.spriteName = "blue_namebg";
				star.gameObject.SetActive(true);
				hasStars.text = general.cur_star.ToString();
				allStars.text = "/" + general.all_stars.ToString();
				// Zero total stars hides the star counter even though its labels were filled.
				if(general.all_stars == 0)
				{
					star.gameObject.SetActive(false);
				}
				// Opening needs both is_open == 1 and a user level of at least level_limit1.
				// Otherwise the row shows mission_show_name and the placeholder cover.
				if(general.is_open == 1 && GlobalModel.GetUser().level >= xmlDungeon.level_limit1)
				{
					DungeonNpcArmyInfoVO[] armys = general.npc_info;
					if(armys != null)
					{
						// Pass state comes from isNormalDungeonPass over npc_info.
						pass.gameObject.SetActive(mModel.isNormalDungeonPass(armys));
						enterCondition.gameObject.SetActive(false);
					}
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(xmlDungeon.mission_cover_image));
				}
				else
				{
					enterCondition.pivot = UIWidget.Pivot.Left;
					enterCondition.transform.localPosition = new Vector3(-268f, -122.5f, 0f);
					enterCondition.gameObject.SetActive(true);
					enterCondition.text = xmlDungeon.mission_show_name;
					pass.gameObject.SetActive(false);
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
				}
				strength.gameObject.SetActive(false);
				surplusCount.gameObject.SetActive(false);
				dungeonDesc.gameObject.SetActive(false);
				limitEnter.gameObject.SetActive(false);
				if(general.isRedPoint == 1)
				{
					redPoint.gameObject.SetActive(true);
				}
				else
				{
					redPoint.gameObject.SetActive(false);
				}
				dungeonName.text = xmlDungeon.name;
			}
			else
			{
				FubenActivityListVO activity = (FubenActivityListVO)mData;
				XmlActivityDungeon xmlDungeon = XmlModel.Get<XmlActivityDungeon>(activity.dungeon_id);
				// Below open_lv the remaining-count label is hidden and the required level is
				// shown instead.
				if(GlobalModel.GetUser().level < xmlDungeon.open_lv)
				{
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath("cover_image0"));
					surplusCount.gameObject.SetActive(false);
					enterCondition.gameObject.SetActive(true);
					enterCondition.text = "需要" + xmlDungeon.open_lv + "級開放";
				}
				else
				{
					dungeonBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(xmlDungeon.cover_image));
					surplusCount.gameObject.SetActive(true);
					surplusCount.text = "今日剩餘次數：" + activity.proc;
					enterCondition.gameObject.SetActive(false);
				}
				nameBackground.spriteName = "blue_namebg";
				
				pass.gameObject.SetActive(false);
				star.gameObject.SetActive(false);
				// Only dungeon id 250003 shows the strength label, with the count from the entry
				// GetDirectByID(12086) returns, or 0 when it returns null.
				if(activity.dungeon_id == 250003)
				{
					strength.gameObject.SetActive(true);
					GlobalModel gb = ModelManager.GetModel<GlobalModel>();
					DirectValue dirValue = gb.GetDirectByID(12086);
					if(dirValue != null)
					{
						strength.text = "[00ff00]可使用[ff00ff]聚財令[00ff00]強行約會(擁有:" + dirValue.num + ")";
					}
					else
					{
						strength.text = "[00ff00]可使用[ff00ff]聚財令[00ff00]強行約會(擁有:0)";
					}
				}
				else
				{
					strength.gameObject.SetActive(false);
				}
				dungeonDesc.gameObject.SetActive(false);
				limitEnter.gameObject.SetActive(false);
				redPoint.gameObject.SetActive(false);
				dungeonName.text = xmlDungeon.name;
			}
		}
	}
}
