/*
 * Downloads the installer named by GlobalParams.updateUrl into a Cache folder under the program
 * directory once the form is first shown, and moves the progress bar as bytes arrive. When the
 * download ends, the form closes itself through DialogResult: OK after the installer process is
 * started, or Cancel after the error is logged and shown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace App_SignUtility
{
    /// <summary>
    /// 软件更新：下载 GlobalParams.updateUrl 的安装程序并启动，成功返回 OK（主窗体随后关闭）
    /// </summary>
    public partial class FormSoftUpdate : Form
    {
        private readonly WebClient client = new WebClient();
        private string setupPath;

        public FormSoftUpdate()
        {
            InitializeComponent();
            Shown += FormSoftUpdate_Shown;
            client.DownloadProgressChanged += (s, e) => progressBar1.Value = e.ProgressPercentage;
            client.DownloadFileCompleted += Client_DownloadFileCompleted;
        }

        private void FormSoftUpdate_Shown(object sender, EventArgs e)
        {
            Uri uri = new Uri(GlobalParams.updateUrl);
            // For a URI whose path is /dl/Setup.exe this gives assemblyDir + Cache + separator +
            // Setup.exe, so assemblyDir must already end in a separator.
            setupPath = GlobalParams.assemblyDir + "Cache" + Path.DirectorySeparatorChar + Path.GetFileName(uri.LocalPath);
            Directory.CreateDirectory(Path.GetDirectoryName(setupPath));
            client.DownloadFileAsync(uri, setupPath);
        }

        private void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.LogException(e.Error);
                MessageBox.Show("下载更新失败：" + e.Error.Message);
                DialogResult = DialogResult.Cancel;
                return;
            }
            Process.Start(setupPath);
            DialogResult = DialogResult.OK;
        }
    }
}
