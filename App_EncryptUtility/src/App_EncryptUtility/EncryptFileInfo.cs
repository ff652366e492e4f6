/*
 * Builds one fixed-size white row that shows a file's name and one of its paths, and attaches
 * itself to the given control collection when it is constructed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    /// <summary>
    /// 文件列表中的一行：文件名和所在路径（未加密为副本，加密和导出记录为.enc文件）
    /// </summary>
    public class EncryptFileInfo : UserControl
    {
        public GlobalParams.EncFileInfo fileInfo;

        public EncryptFileInfo(Control.ControlCollection controlCollection, GlobalParams.EncFileInfo fileInfo, int step)
        {
            this.fileInfo = fileInfo;
            BackColor = Color.White;
            Size = new Size(640, 36);
            Font = new Font("微软雅黑", 10.5F);
            Controls.Add(new Label { Text = "📄 " + fileInfo.fileName, Location = new Point(10, 8), Size = new Size(260, 22), ForeColor = Color.FromArgb(49, 79, 99) });
            // step is compared only against 1, so every other value shows fileEcodedPath, which
            // AddFiles leaves unset for files that were not encrypted.
            Controls.Add(new Label { Text = step == 1 ? fileInfo.fileCopyPath : fileInfo.fileEcodedPath, Location = new Point(280, 8), Size = new Size(350, 22), ForeColor = Color.FromArgb(128, 147, 166) });
            // The row adds itself to the caller's collection here, so callers need not keep the
            // new instance to display it.
            controlCollection.Add(this);
        }
    }
}
