/*
 * Copies the current user's level, nickname, silver, gold and VIP level from GlobalModel into the
 * labels, with the VIP level selecting the sprite by name. The labels change only when
 * UpdateUserInfo is called.
 */
using UnityEngine;

public class FateUserInfoController : MonoBehaviour
{
	public UILabel level;
	public UILabel userName;
	public UILabel silver;
	public UILabel gold;
	public UISprite vip;

	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void UpdateUserInfo()
	{
		level.text = GlobalModel.GetUser().level.ToString();
		userName.text = GlobalModel.GetUser().nickname.ToString();
		silver.text = GlobalModel.GetUser().silver.ToString();
		gold.text = GlobalModel.GetUser().gold.ToString();
		vip.spriteName = GlobalModel.GetUser().vip_lv.ToString();
	}
}
