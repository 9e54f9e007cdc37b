/*
 * Navigation bar shared by the family windows. Each button click sends the button's name to
 * eventHandler, and the OnShow overloads activate a given window together with this bar. Buttons
 * are laid out by moving them under the btns grid. ChangeBtn shows or hides one button, then
 * AddInBtnList moves every active button into the grid as a single row. SetNavigationFlag adds or
 * removes a NumberFlag badge on a button found by name in either place.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *@description 公会托管组件
 */
public class ArmyNavigations : MonoBehaviour
{
	public UIButton[] navigations;
	public UIGrid btns;
	public TypeEventHandler eventHandler;
	
	void Start()
	{
		for(int i = 0; i < navigations.Length; i ++)
		{
			EventDelegate.Add(navigations[i].onClick, new EventDelegate.Callback(OnNavClick));
		}
	}
	
	void Update()
	{
		
	}
	
	private void OnNavClick()
	{
		AudioManager.PlayButtonSound();
		// UIButton.current tells which button fired. eventHandler must be set and gets null data.
		eventHandler(UIButton.current.name, null);
	}
	
	//在导航栏找对应按钮
	private GameObject GetNavigationnNav(string name)
	{
		for(int i = 0; i < navigations.Length; i ++)
		{
			if(navigations[i].name == name)
			{
				return navigations[i].gameObject;
			}
		}
		return null;
	}
	
	//在导航栏后mBtns找对应按钮
	private GameObject GetNavigationnBtns(string name)
	{
		List <Transform> btnsChildren = btns.GetChildList();
		for(int i = 0; i < btnsChildren.Count; i ++)
		{
			if(btnsChildren[i].name == name)
			{
				return btnsChildren[i].gameObject;
			}
		}
		return null;
	}
	
	//改变托管按钮状态
	private void ChangeBtn(string btnName, bool isShow)
	{
		// Looks in the navigations array first and then among the grid's children.
		GameObject btnObject = GetNavigationnNav(btnName);
		if(btnObject == null)
		{
			btnObject = GetNavigationnBtns(btnName);
		}
		if(btnObject == null)
		{
			return;
		}
		Transform trans = btnObject.transform;
		// A request to show Manage leaves its active state unchanged, while hiding it still
		// applies.
		if(btnName == "Manage" && isShow )
		{}
		else
		{
			trans.gameObject.SetActive(isShow);
		}
		AddInBtnList();
	}
	
	//设置托管按钮红点状态
	private void SetNavigationFlag(string name, bool flag, int num)
	{
		GameObject navBtn = GetNavigationnNav(name);
		if(navBtn == null)
		{
			navBtn = GetNavigationnBtns(name);
		}

		if(navBtn != null)
		{
			Transform navTransform = navBtn.transform.Find("NumberFlag");
			if(flag)
			{
				if(navTransform == null)
				{
					GameObject flagPrefab = AssetManager.LoadAtModule("NumberFlag", "City");
					GameObject flagObject = Instantiate(flagPrefab) as GameObject;
					flagObject.name = "NumberFlag";
					flagObject.transform.parent = navBtn.transform;
					flagObject.transform.localScale = Vector3.one;
					flagObject.transform.localPosition = new Vector3(30, 20, 0);
					UISprite parentSprite = navBtn.GetComponent<UISprite>();
					UISprite sprite = flagObject.GetComponent<UISprite>();
					if(parentSprite != null)
					{
						// One depth above the button's sprite so that the badge draws on top of
						// it.
						sprite.depth = parentSprite.depth + 1;
					}
					if(num > 0)
					{
						UILabel label = flagObject.GetComponentInChildren<UILabel>();
						label.text = num.ToString();
						label.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				if(navTransform != null)
				{
					Destroy(navTransform.gameObject);
				}
			}
		}
	}
	
	//把按钮添加到后mBtns的列表中
	private void AddInBtnList()
	{
		// Every button first goes back under this transform, so inactive ones leave the grid. E.g.
		// three active buttons give maxPerLine 3, one row.
		RemoveBtnList();
		int showNumber = 0;
		for(int i = 0; i < navigations.Length; i ++)
		{
			if(navigations[i].gameObject.activeSelf)
			{
				if(navigations[i].transform.parent != btns.transform)
				{
					navigations[i].transform.parent = btns.transform;
				}
				navigations[i].transform.localScale = Vector3.one;
				showNumber ++;
			}
		}
		btns.maxPerLine = showNumber;
		btns.repositionNow = true;
	}
	
	//清空所有后mBtns的列表子项
	private void RemoveBtnList()
	{
		for(int i = 0; i < navigations.Length; i ++)
		{
			navigations[i].transform.parent = transform;
		}
	}
	
	/*=================================主模块的调用============================================*/
	public void OnShow(ArmyGroupListWin win)
	{
		// The list window is the only one shown with the bar hidden.
		win.gameObject.SetActive(true);
		//托管导航栏关闭
		gameObject.SetActive(false);
	}
	
	public void OnShow(ArmyGroupMainWin win)
	{
		win.gameObject.SetActive(true);
		//托管导航栏开启
		gameObject.SetActive(true);
		
		ChangeBtn("Return", true);
		// Both go through ChangeBtn, so the grid is rebuilt after each call.
		ChangeBtn("Manage", true);
	}
	
	public void OnShow(ArmyHallWin win)
	{
		win.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyShopWin win)
	{
		win.gameObject.SetActive(true);
		// The shop's OnSend is called after the shop is activated.
		win.OnSend();
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyYasukuniWin win)
	{
		win.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyMemberWin win, int type)
	{
		win.gameObject.SetActive(true);
		// Setting Data on the member window marks it dirty, and that window selects the tab in its
		// next Update.
		win.Data = type;
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyDynamicWin win)
	{
		win.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyCopyWin win)
	{
		win.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyActivityWin win)
	{
		win.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyWarehouse win)
	{
		win.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}
	
	public void OnShow(ArmyPatternDesignWin win)
	{
		win.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}
	/*=================================(分发器)模块的调用============================================*/
	public GameObject OnShow(string moduleName, Transform trans)
	{
		gameObject.SetActive(true);
		// The module is shown under trans, and its GameObject is returned to the caller.
		return ModuleManager.Show (moduleName, trans, false);
	}
	
	public void OnUpdateFlag(ArmyNavigationUpdateFlagValue value)
	{
		// State 1 adds a badge with no number, and any other state removes it.
		if(value.state == 1)
		{
			//红点对应类型按钮
			SetNavigationFlag(value.type, true, 0);
		}
		else
		{
			//清除红点对应类型按钮
			SetNavigationFlag(value.type, false, 0);
		}
	}
}
