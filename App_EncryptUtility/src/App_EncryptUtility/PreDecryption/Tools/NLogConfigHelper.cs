/*
 * Points the shared LogAsyncWriter at a PreDecryption subfolder of the program's Log folder; only
 * lines written after this call go there.
 */
using System;
using System.IO;

namespace App_EncryptUtility.PreDecryption.Tools
{
    /// <summary>
    /// 日志配置：预解密日志写在程序目录Log\PreDecryption下
    /// </summary>
    public static class NLogConfigHelper
    {
        public static void NLogConfig()
        {
            LogAsyncWriter.Default.LogDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "PreDecryption");
        }
    }
}
