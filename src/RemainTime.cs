/*
 * Formats a count of seconds as remaining-time text at four granularities, zero-padding minutes
 * and seconds to two digits. Any larger unit the format has no field for is dropped.
 */
using UnityEngine;

public class RemainTime {

	public static string SetDayLeftTime(int time)
	{    
		// Example: 90061 seconds gives day 1, hour 25 mod 24 = 1, minute 1501 mod 60 = 1 and
		// second 1, so the result reads 1天01時01分01秒; days are not padded.
		int day = time/86400;
		
		//- 在换算成小时
		int hour = (time / 3600)%24;
		
		//- 余下的时间再换算成分钟
		int min = ((time / 60)%60);
		
		//- 余下的秒数
		int sec = ((time % 60)%60);
		
		string leftTime = string.Empty;
		leftTime += day + "天";
		if(hour < 10)
		{
			leftTime += "0";
		}
		leftTime += hour + "時";
		
		if(min < 10)
		{
			leftTime += "0";
		}
		leftTime += min + "分";
		
		if(sec < 10)
		{
			leftTime += "0";
		}       
		leftTime += sec + "秒";
		
		return leftTime;
	}

    /// <summary>
    /// Hours are taken mod 24 with no day field and are not padded, so 90061 seconds reads
    /// 1時01分01秒.
    /// </summary>
    public static string SetHourLeftTime(int time)
    {
        //- 在换算成小时
        int hour = (time / 3600) % 24;

        //- 余下的时间再换算成分钟
        int min = ((time / 60) % 60);

        //- 余下的秒数
        int sec = ((time % 60) % 60);

        string leftTime = string.Empty;
        leftTime += hour + "時";
        if (min < 10)
        {
            leftTime += "0";
        }
        leftTime += min + "分";

        if (sec < 10)
        {
            leftTime += "0";
        }
        leftTime += sec + "秒";

        return leftTime;
    }

    /// <summary>
    /// Same fields as SetHourLeftTime joined with colons: 3725 seconds gives 1:02:05.
    /// </summary>
    public static string SetHourLeftTimeStr(int time)
    {
        //- 在换算成小时
        int hour = (time / 3600) % 24;

        //- 余下的时间再换算成分钟
        int min = ((time / 60) % 60);

        //- 余下的秒数
        int sec = ((time % 60) % 60);

        string leftTime = string.Empty;
        leftTime += hour + ":";
        if (min < 10)
        {
            leftTime += "0";
        }
        leftTime += min + ":";

        if (sec < 10)
        {
            leftTime += "0";
        }
        leftTime += sec;

        return leftTime;
    }
	
	/// <summary>
	/// Minutes are taken mod 60, so 3725 seconds reads 2分05秒 with the hour dropped.
	/// </summary>
	public static string SetMinLeftTime(int time)
	{		
		//- 余下的时间再换算成分钟
		int min = ((time / 60)%60);
		
		//- 余下的秒数
		int sec = ((time % 60)%60);
		
		string leftTime = string.Empty;
		leftTime += min + "分";
		
		if(sec < 10)
		{
			leftTime += "0";
		}
		leftTime += sec + "秒";
		
		return leftTime;
	}        
}
