/*
 * Picks the window from the arguments. Exactly one argument is read as Base64 of UTF-8 JSON
 * describing a pre-decryption job and opens PreDecryptionForm. Any other count opens FormMainV2 or
 * FormMain, depending on CommonTool.CheckServiceVersion, and passes the arguments on.
 */
using alnedor.Business;
using App_EncryptUtility.PreDecryption.Entity;
using App_EncryptUtility.PreDecryption.Forms.BusinessForm;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    static class Program
    {
        /// <summary>
        /// 无参数启动主窗口（服务版本2为FormMainV2）；一个参数时为预解密实体JSON的Base64，启动预解密窗口
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // LogHelper.LogMessage is handed to LogInternal before any window is created.
            LogInternal.Init(LogHelper.LogMessage);
            if (args.Length == 1)
            {
                PreDecryptionEntity entity = JsonConvert.DeserializeObject<PreDecryptionEntity>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
                Application.Run(new PreDecryptionForm(entity));
                return;
            }
            Application.Run(CommonTool.CheckServiceVersion() ? new FormMainV2(args) : new FormMain(args));
        }
    }
}
