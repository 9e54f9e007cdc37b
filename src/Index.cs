/*
 * Awake sets frame rate and screen sleep, stores aspect-based scale values in Config and loads
 * audio toggles from PlayerPrefs, all skipped once Config.IsLogined is set; Start opens Login when
 * isObb is false; Update ticks the socket and update managers.
 */
using System;
using UnityEngine;
using WP;

public class Index : MonoBehaviour
{
    public bool isObb = true;

	void Awake()
	{
        if (Config.IsLogined)
        {
            return;
        }

		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		float actualAspect = Screen.width / (float)Screen.height;
		float desiredAspect = 0.5633803f;
		Config.Aspect = actualAspect;
		Config.GameScale = actualAspect / desiredAspect;
		// Example: a 720 by 1280 screen gives 640 * 1280 / 720 = 1137.8, rounded to 1138.
		Config.RealHeight = (float)Math.Round(640 * (float)Screen.height / (float)Screen.width);
		AudioManager.GetInstance().IsMusic = PlayerPrefs.GetInt("Music", 1) == 1;
		AudioManager.GetInstance().IsSound = PlayerPrefs.GetInt("Sound", 1) == 1;
        Logger.Log("Real Height: " + Config.RealHeight + " Scale: " + Config.GameScale);
	}

	void Start()
	{
        if (!isObb)
        {
            ModuleManager.Show("Login");
        }
	}

	void Update()
	{
		SocketManager.GetInstance().Update(Time.deltaTime);
		UpdateManager.GetInstance().Update(Time.deltaTime);
	}
}
