/*
 * Renders one damage-ranking entry (damage total, level, name with optional family, rank) from a
 * BossBattleTopListVO, and reports formation-button clicks to its owner as "clickItem" with that
 * entry.
 */
using UnityEngine;
public class BossDangerItemRenderer : UIItemRenderer
{
	public UILabel lblDanger;
	public UILabel lblLevel;
	public UILabel lblName;
	public UILabel lblRank;
	public UIButton btnFormation;
	
	protected override void Start()
	{
		EventDelegate.Add(btnFormation.onClick, OnClickFormation);
		base.Start();
	}
	
	private void OnClickFormation()
	{
		AudioManager.PlayButtonSound();
		if(eventHandler != null)
		{
			eventHandler("clickItem", mData);
		}		
	}
	
	protected override void CommitData ()
	{
		BossBattleTopListVO vo = mData as BossBattleTopListVO;
		
		lblDanger.text = "[7b3d08]造成傷害總量：[-][009900]" + vo.hurt_hp;
		lblDanger.MakePixelPerfect();		
		
		lblLevel.text = vo.level.ToString();
		lblLevel.MakePixelPerfect();
		
		// The family name is appended in brackets only when it is not an empty string.
		if(vo.family_name != string.Empty)
		{
			lblName.text = vo.nickname + "[ff6600] [" + vo.family_name + "]";
		}
		else
		{
			lblName.text = vo.nickname;
		}
		lblName.MakePixelPerfect();
		
		lblRank.text = vo.rank.ToString();
		lblRank.MakePixelPerfect();
		// Set after MakePixelPerfect so the rank label keeps a fixed width of 100.
		lblRank.width = 100;
	}
}
