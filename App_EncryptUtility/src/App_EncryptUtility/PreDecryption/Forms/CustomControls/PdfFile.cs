/*
 * A clickable 200×40 entry for the preview list that shows a PDF's file name. filePath keeps the
 * full path while the label shows only the name, cut off with an ellipsis when too long. Check and
 * UnCheck switch between highlighted and plain colours.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.CustomControls
{
    /// <summary>
    /// 预览窗体左侧的pdf文件条目
    /// </summary>
    public class PdfFile : Control
    {
        public string filePath;
        public Label lblFileName;
        public Panel lineB;

        public PdfFile(string path)
        {
            filePath = path;
            Size = new Size(200, 40);
            Margin = new Padding(0);
            Cursor = Cursors.Hand;
            lblFileName = new Label { Dock = DockStyle.Fill, Text = Path.GetFileName(path), TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 0, 0), AutoEllipsis = true, Font = new Font("微软雅黑", 9F) };
            // lineB starts hidden and is public, so callers decide when to show a bottom
            // separator; the top line is always shown.
            lineB = new Panel { Dock = DockStyle.Bottom, Height = 1, BackColor = Color.FromArgb(229, 229, 229), Visible = false };
            var lineT = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = Color.FromArgb(229, 229, 229) };
            Controls.Add(lblFileName);
            Controls.Add(lineB);
            Controls.Add(lineT);
            // Every new entry starts in the plain, unselected colours.
            UnCheck();
        }

        public void Check()
        {
            BackColor = Color.FromArgb(232, 241, 255);
            lblFileName.ForeColor = Color.FromArgb(40, 120, 255);
        }

        public void UnCheck()
        {
            BackColor = Color.White;
            lblFileName.ForeColor = Color.FromArgb(51, 51, 51);
        }
    }
}
