/*
 * Fetches announcement data by HTTP POST and turns the '*'-separated reply into an ASObject for
 * observers. OnPreAnnouncement and OnFront post the same Config values to different endpoints.
 * RequestCallback and FrontRequestCallback parse with one field order and notify
 * "Open_pre_announcement" or "Open_frontt". The login-message path also starts a platform update
 * through AppUpdate when the reply flags an update and carries the SDK fields. type is shared
 * state the controller reads to choose its first request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PreAnnouncementModel : Model
{
    /// <summary>
    /// Read by the controller's Start, and set to 1 by its OnFront when the front notice has
    /// nothing to show.
    /// </summary>
    public int type = 0;//0前置公告 1登陆after 前置

    private void RequestCallback(object arg)
    {
        string response = arg.ToString();
        // A literal "error" reply is dropped without notifying, so no observer runs and the popup
        // stays hidden.
        if (response == "error")
        {
            return;
        }
        Logger.Log("檢查更新返回:" + response);
        // Fields are positional, for example "1*0*u" gives stop_server "1", is_update_flag "0" and
        // is_update_url "u".
        string[] responseArray = response.Split('*');
        string[] heads = { "stop_server", "is_update_flag", "is_update_url", "is_force_update_flag", "cur_version_id",
                             "abstract", "area", "time_str", "content" , "reward_str" , "channel_id" , "is_update_sdk" , "real_download_url","is_show_close"};
        // Only as many keys as the reply has fields are stored. A 10-field reply leaves channel_id
        // onward absent, which is why readers check ContainsKey for the SDK and close fields.
        int head_len = Mathf.Min(heads.Length, responseArray.Length);
        ASObject obj = new ASObject();
        for (int i = 0; i < head_len; i++)
        {
            if (i < responseArray.Length)
            {
                obj[heads[i]] = responseArray[i];
            }
            else
            {
                obj[heads[i]] = string.Empty;
            }
        }
        // Observers run first, so the popup is laid out before the platform update starts.
        NotifyAnObserver("Open_pre_announcement", obj);
        if (int.Parse((string)obj["is_update_flag"]) == 1
            && obj.ContainsKey("is_update_sdk")
            && obj.ContainsKey("real_download_url"))
        {
            AppUpdate(obj);
        }
    }
    public void AppUpdate(ASObject data)
    {
        // The force and SDK flags must parse as integers; the version and both URLs pass through
        // as strings.
        PlatformManager.GetInstance().AppUpdate(
            int.Parse((string)data["is_force_update_flag"]),
            (string)data["cur_version_id"],
            (string)data["is_update_url"],
            int.Parse((string)data["is_update_sdk"]),
            (string)data["real_download_url"]);
    }

    public void OnPreAnnouncement()
    {
        string url = AssetURI.ServerUrl + "/api/loginmsg/getLoginMessage.php";
        IDictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("appid", Config.AppID);
        dic.Add("versionid", Config.Version);
        dic.Add("platform_id", Config.Platform);
        dic.Add("channel_id", Config.Channel);
        Logger.Log("檢查更新: " + url + "\n" + Config.AppID + "," + Config.Version + "," + Config.Platform + "," + Config.Channel);

        // The reply arrives at RequestCallback.
        HttpHelper.CreatePostHttpResponse(url, dic, RequestCallback, 10000);
    }

    private void FrontRequestCallback(object arg)
    {
        string response = arg.ToString();
        if (response == "error")
        {
            return;
        }
        Logger.Log("檢查前置公告返回:" + response);
        string[] responseArray = response.Split('*');
        string[] heads = { "stop_server", "is_update_flag", "is_update_url", "is_force_update_flag", "cur_version_id",
                             "abstract", "area", "time_str", "content" , "reward_str" , "channel_id" , "is_update_sdk" , "real_download_url","is_show_close"};
        ASObject frontData = new ASObject();
        // Unlike RequestCallback, every key is stored, with empty strings for fields the reply
        // lacks, so OnFront can index any key.
        for (int i = 0; i < heads.Length; i++)
        {
            if (responseArray.Length > i)
            {
                frontData[heads[i]] = responseArray[i];
            }
            else{ frontData[heads[i]] = string.Empty; }
        }
        // The notification name must match the controller's registration exactly.
        NotifyAnObserver("Open_frontt", frontData);
    }

    public void OnFront()
    {
        string url = AssetURI.ServerUrl + "/api/loginmsg/getFrontMessage.php";
        IDictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("appid", Config.AppID);
        dic.Add("versionid", Config.Version);
        dic.Add("platform_id", Config.Platform);
        dic.Add("channel_id", Config.Channel);
        Logger.Log("檢查更新: " + url + "\n" + Config.AppID + "," + Config.Version + "," + Config.Platform + "," + Config.Channel);

        // The reply arrives at FrontRequestCallback.
        HttpHelper.CreatePostHttpResponse(url, dic, FrontRequestCallback, 10000);
    }
}
