/*
 * Sets process-wide HTTP defaults for later requests: TLS 1.2 is added to the enabled protocols,
 * Expect: 100-continue is turned off and up to 100 connections per host are allowed.
 */
using System.Net;

namespace App_EncryptUtility.PreDecryption.Tools
{
    /// <summary>
    /// 注册Web接口调用环境（回调与业务服务请求共用）
    /// </summary>
    public static class RegisterWebApiClient
    {
        public static void Register()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.DefaultConnectionLimit = 100;
        }
    }
}
