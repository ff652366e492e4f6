/*
 * Sets the program-wide directory and version, then runs the main window on the STA thread until
 * it closes.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace App_SignUtility
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            GlobalParams.assemblyDir = AppDomain.CurrentDomain.BaseDirectory;
            // Guarantees a trailing separator so that other code can build paths by plain
            // concatenation.
            if (!GlobalParams.assemblyDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                GlobalParams.assemblyDir += Path.DirectorySeparatorChar;
            }
            GlobalParams.ClientVersion = "V" + typeof(Program).Assembly.GetName().Version.ToString(3);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // 无启动参数时使用上次选择的版本
            GlobalParams.appType = new FormSettings().AppType;
            Application.Run(new FormMainV2(args));
        }
    }
}
