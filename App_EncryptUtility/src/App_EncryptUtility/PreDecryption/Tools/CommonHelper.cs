/*
 * Sends the pre-decryption result to a callback address as a JSON POST, logging the payload, the
 * response and any error.
 */
using App_EncryptUtility.PreDecryption.Entity;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Text;

namespace App_EncryptUtility.PreDecryption.Tools
{
    public static class CommonHelper
    {
        /// <summary>
        /// 预解密结束回调：以JSON将结果POST到callBackUrl
        /// </summary>
        public static void PreDecryptionFinishCallBack(string url, PreDecryptionResultEntity result)
        {
            string json = JsonConvert.SerializeObject(result);
            // The JSON is logged before sending, so the payload is on record even when the request
            // fails.
            LogAsyncWriter.Default.Info($"回调地址：{url}，回调内容：{json}", nameof(PreDecryptionFinishCallBack));
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    string response = client.UploadString(url, "POST", json);
                    LogAsyncWriter.Default.Info($"回调返回：{response}", nameof(PreDecryptionFinishCallBack));
                }
            }
            catch (Exception ex)
            {
                // Any exception from the request is logged and swallowed, so the method returns
                // normally whether or not the POST succeeded.
                LogAsyncWriter.Default.Error(ex, nameof(PreDecryptionFinishCallBack));
            }
        }
    }
}
