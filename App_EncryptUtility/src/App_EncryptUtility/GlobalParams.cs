/*
 * Keeps process-wide static state: the base directory read once from the current AppDomain, a flag
 * that starts false, and a nested record for one stored file.
 */
using System;

namespace App_EncryptUtility
{
    /// <summary>
    /// 全局参数
    /// </summary>
    public class GlobalParams
    {
        /// <summary>
        /// 程序所在目录，以目录分隔符结尾
        /// </summary>
        public static string assemblyDir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// 三方调用时隐藏分类的编辑按钮
        /// </summary>
        public static bool IsThirdParty = false;

        /// <summary>
        /// 分类中的一个文件，存于分类目录的f.json
        /// </summary>
        public class EncFileInfo
        {
            /// <summary>
            /// These fields have no initializers, so each stays null until assigned.
            /// </summary>
            public string fileName;
            public string fileCopyPath;
            public string fileEcodedPath;
        }
    }
}
