/*
 * Shows a boss battle's last killer, its opening times and a countdown to the next opening, then
 * asks BossBattleModel for fresh data once the countdown runs out. CommitData fills the labels and
 * registers TimeHandler with UpdateManager. Each second, TimeHandler decrements the shared
 * mData.left_time until it drops below zero.
 */
using UnityEngine;
public class BossBattleTimeKiller : UIAutoCommitBehaviour 
{
	public UILabel lblKiller;
	public UILabel lblTime;
	public UILabel lblNextTime;
	private BossBattleVO mData;
	
	void OnDestroy()
	{
		// Stops UpdateManager from calling TimeHandler after this object is destroyed.
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}
	
	public object Data
    {
        set { mData = value as BossBattleVO; }
    }
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			lblKiller.text = "上輪擊殺：" + mData.last_win_name.kname;
			lblKiller.MakePixelPerfect();

			lblTime.text = "開啟時間：" + mData.time_list;
			lblTime.MakePixelPerfect();

			lblNextTime.text = "下次開啟時間：" + SetLeftTime(mData.left_time);
			lblNextTime.MakePixelPerfect();
			
			// Removing the handler first keeps a repeated commit from registering TimeHandler
			// twice.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(mData.left_time > 0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f, -1);
			}			
		}
	}
	
	void TimeHandler()
	{
		mData.left_time--;
		lblNextTime.text = "下次開啟時間：" + SetLeftTime(mData.left_time);
		lblNextTime.MakePixelPerfect();
		
		if(mData.left_time < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			UIDelayCall.Begin(gameObject, 1.0f, delegate()
			{
				BossBattleModel model = ModelManager.GetModel<BossBattleModel>();
				model.DoGetBossBattleRequest();
			});
		}
	}
	
	/// <summary>
	/// Pads each part to two digits; e.g. 3725 gives 1, 2 and 5, so "01:02:05".
	/// </summary>
	private string SetLeftTime(int time)
    {
        int hour = time/3600;
        int min = (time/60) % 60;
        int service = time % 60;

        string timer = string.Empty;
        if(hour < 10) timer += "0";
        timer += hour + ":";
        if(min < 10) timer += "0";
        timer += min + ":";
        if(service < 10) timer += "0";
        timer += service;
        
        return timer;
    }
}
