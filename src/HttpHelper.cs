using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// HTTP requests to the account and announcement pages.
/// </summary>
public class HttpHelper
{
    private static readonly HttpClient mClient = new HttpClient();

    /// <summary>
    /// Posts the parameters as form fields to url. The request runs off the main thread; the
    /// callback then runs on the main thread at the next frame with the response text, or with
    /// "error" when the request fails, answers an error status or takes longer than timeout
    /// milliseconds.
    /// </summary>
    public static void CreatePostHttpResponse(string url, IDictionary<string, string> parameters, EventHandler callback, int timeout)
    {
        UpdateManager manager = UpdateManager.GetInstance();
        FormUrlEncodedContent content = new FormUrlEncodedContent(parameters);
        Task.Run(async delegate()
        {
            string result;
            try
            {
                using (CancellationTokenSource cancel = new CancellationTokenSource(timeout))
                using (HttpResponseMessage response = await mClient.PostAsync(url, content, cancel.Token))
                {
                    response.EnsureSuccessStatusCode();
                    result = await response.Content.ReadAsStringAsync(cancel.Token);
                }
            }
            catch (Exception e)
            {
                Logger.Log("Http post " + url + " failed: " + e.Message);
                result = "error";
            }
            content.Dispose();
            manager.DelayCallNextFrame(callback, result);
        });
    }
}
