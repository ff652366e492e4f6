/*
 * Shared mutable settings kept as static fields, written at startup and read by the forms without
 * any locking.
 */
using System.Collections.Generic;

namespace App_SignUtility
{
    /// <summary>
    /// 全局参数
    /// </summary>
    public static class GlobalParams
    {
        /// <summary>程序所在目录（以目录分隔符结尾）</summary>
        public static string assemblyDir = "";
        /// <summary>客户端版本号，显示在标题后</summary>
        public static string ClientVersion = "";
        /// <summary>启动参数</summary>
        public static string[] args = new string[0];

        /// <summary>版本类型（0：通用；1：采购人；2：专家）</summary>
        public static int appType = 0;
        /// <summary>
        /// Plain strings that default to empty; nothing here checks their contents.
        /// </summary>
        public static string serviceUrl = "";
        public static string platformCode = "";
        public static string toolCode = "";
        /// <summary>验证方式（01：刷脸）</summary>
        public static string verifyType = "";
        public static string controlCode = "";
        /// <summary>签章完成后回调地址</summary>
        public static string callbackrequest = "";
        public static string sendErrorUrl = "";
        /// <summary>
        /// FormSoftUpdate parses this as an absolute URI and takes the installer file name from its
        /// path.
        /// </summary>
        public static string updateUrl = "";

        /// <summary>原文件地址（本地路径或网络地址）</summary>
        public static string fileOriPath = "";
        /// <summary>输出地址（本地路径或上传地址）</summary>
        public static string fileDestPath = "";
        /// <summary>
        /// Has no initializer, so this field and fileDestPathList stay null until they are
        /// assigned.
        /// </summary>
        public static string[] fileOriPathList;
        public static List<string> fileDestPathList;
        /// <summary>缓存目录中的签章副本</summary>
        public static List<string> fileCachePathList;
        /// <summary>导入的是压缩包</summary>
        public static bool IsZip = false;
    }
}
