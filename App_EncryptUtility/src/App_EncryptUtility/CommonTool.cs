/*
 * Reads name=value settings from Setting.ini next to the program and derives the service-version
 * switch from them.
 */
using System.IO;

namespace App_EncryptUtility
{
    /// <summary>
    /// 读取程序旁的设置文件Setting.ini（每行 名称=值）
    /// </summary>
    public class CommonTool
    {
        public static string GetSetting(string name, string defaultValue = "")
        {
            // The path is built by plain concatenation, so GlobalParams.assemblyDir has to end
            // with a path separator.
            string file = GlobalParams.assemblyDir + "Setting.ini";
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int i = line.IndexOf('=');
                    // i > 0 skips lines with no '=' or with an empty name, and the first matching
                    // line wins; for example, ' ServiceVersion = 2 ' yields "2".
                    if (i > 0 && line.Substring(0, i).Trim() == name)
                    {
                        return line.Substring(i + 1).Trim();
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 服务版本为2时使用V2窗口和接口
        /// </summary>
        public static bool CheckServiceVersion()
        {
            // A missing file or key falls back to "1", so only an explicit value of 2 turns this
            // on.
            return GetSetting("ServiceVersion", "1") == "2";
        }
    }
}
