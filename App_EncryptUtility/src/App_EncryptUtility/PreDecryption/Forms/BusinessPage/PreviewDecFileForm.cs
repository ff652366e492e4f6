/*
 * Shows a decrypted file so the user can review it before confirming. Load checks the type of the
 * decrypted file: a PDF opens directly, while a ZIP is extracted into a folder beside it and each
 * PDF inside becomes a PdfFile entry in the left panel. Clicking an entry or its label checks that
 * entry, unchecks the others and opens its file in the viewer. A one-second timer counts countDown
 * down from 10, and OK enables only once the countdown has finished and the checkbox is ticked.
 * Clicking OK raises SendResultEvent with true and closes the form, and closing deletes any
 * extraction folder.
 */
using App_EncryptUtility.PreDecryption.Entity.Vo;
using App_EncryptUtility.PreDecryption.Forms.BaseForm;
using App_EncryptUtility.PreDecryption.Forms.CustomControls;
using App_EncryptUtility.PreDecryption.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BusinessPage {
    /// <summary>
    /// 预览解密文件
    /// </summary>
    public partial class PreviewDecFileForm : BaseMain {
        /// <summary>
        /// 解密文件对象
        /// </summary>
        readonly PreDecryptionVo preDecryptionVo;
        /// <summary>
        /// pdf对象集合
        /// </summary>
        readonly List<PdfFile> pdfFiles = new List<PdfFile>();
        //倒计时
        int countDown =10;
        //解压pdf文件夹
        string unzipPath;

        /// <summary>
        /// 发送确认结果事件
        /// </summary>
        /// <param name="confirmed"></param>
        public delegate void SendResultDelegate(bool confirmed);
        /// <summary>
        /// Raised only from btnOk_Click, and always with true; closing the form any other way
        /// raises nothing.
        /// </summary>
        public event SendResultDelegate SendResultEvent;


        /// <summary>
        /// 预览解密pdf文件
        /// </summary>
        public PreviewDecFileForm() {
            InitializeComponent();
            SetFormTitle("文件预览");
            axAxPDFViewer.ToggleToolbar(false);
            btnSizeChange.Image = Properties.Resources.Maximize;
        }

        /// <summary>
        /// 预览解密pdf文件
        /// </summary>
        /// <param name="preDecryptionVo">解密文件对象</param>
        public PreviewDecFileForm(PreDecryptionVo preDecryptionVo) : this() {
            // Load reads preDecryptionVo, so the form must be built through this constructor
            // before it is shown.
            this.preDecryptionVo = preDecryptionVo;
        }

        //窗体加载事件
        private void PreviewDecFileForm_Load(object sender, EventArgs e) {
            try {
                // Only "PDF" and "ZIP" are handled; any other type adds no entries but still
                // starts the countdown.
                string fileType = FileTypeHelper.GetFileType(preDecryptionVo.DecryptedFileUrl);
                if ("PDF".Equals(fileType)) {
                    axAxPDFViewer.OpenLocalFile(preDecryptionVo.DecryptedFileUrl);
                    PdfFile pdfFile = new PdfFile(preDecryptionVo.DecryptedFileUrl);
                    pdfFile.Click += new EventHandler(PdfFile_Click);
                    pdfFile.lblFileName.Click += new EventHandler(LblFileName_Click);
                    this.pnlPdfs.Add(pdfFile);
                    pdfFiles.Add(pdfFile);
                    // A lone PDF is both the first and the last entry, so it is checked and also
                    // shows its bottom line.
                    pdfFile.Check();
                    pdfFile.lineB.Visible = true;

                } else if ("ZIP".Equals(fileType)) {
                    UnzipFileLoadPdf();
                }
                // An exception in either branch skips this call, so the countdown never reaches
                // zero and OK stays disabled.
                timer.Start();//启动倒计时
            } catch (Exception ex) {
                LogAsyncWriter.Default.Error(ex, nameof(PreviewDecFileForm_Load));
                MessageBox.Show("展示PDF时出现错误。", "错误");
            }
        }

        //加载zip文件中pdf
        private void UnzipFileLoadPdf() {
            string folder = Path.GetDirectoryName(preDecryptionVo.DecryptedFileUrl);
            //获取时间戳
            var ts = DateTime.Now;
            // Converting to UTC first keeps the seconds count, and so the folder name, independent
            // of the local time zone.
            ts = ts.ToUniversalTime();
            // Converts UTC ticks to whole seconds since 1970-01-01: 621355968000000000 is the tick
            // count at the Unix epoch and a tick is 100 ns, so TimeSpan.TicksPerSecond (10000000) ticks make one second.
            // Example: 1970-01-01 00:00:10 UTC gives 10.
            long timestamp = (ts.Ticks - 621355968000000000) / TimeSpan.TicksPerSecond;
            unzipPath = folder + "\\" + timestamp.ToString();
            Directory.CreateDirectory(unzipPath);
            ZipTool.DeCompressFile(preDecryptionVo.DecryptedFileUrl, unzipPath, "");
            // Directory.GetFiles lists only the top level, so PDFs inside subfolders of the
            // archive are ignored.
            var fileList = Directory.GetFiles(unzipPath).ToList(); //获取文件列表
            var pdfList = new List<string>(); //创建列表存储pdf
            foreach (var item in fileList) {
                string fileType = FileTypeHelper.GetFileType(item);
                if ("PDF".Equals(fileType)) {
                    pdfList.Add(item);
                }
            }

            // With no PDFs the form is closed, and the loop below then has nothing to add.
            if (pdfList.Count == 0) {
                MessageBox.Show("压缩包中不存在pdf文件。", "提示", MessageBoxButtons.OK);
                this.Close();
            }
            //循环加载pdf
            foreach (var item in pdfList) {
                PdfFile pdfFile = new PdfFile(item);
                pdfFile.Click += new EventHandler(PdfFile_Click);
                pdfFile.lblFileName.Click += new EventHandler(LblFileName_Click);
                this.pnlPdfs.Add(pdfFile);
                pdfFiles.Add(pdfFile);
                //显示第一个pdf
                if (pdfFiles.Count == 1) {
                    // Only the first entry is checked and opened. For example, with 3 PDFs, entry
                    // 1 is checked while entries 2 and 3 are unchecked, and only entry 3 gets
                    // lineB.
                    pdfFile.Check();
                    axAxPDFViewer.OpenLocalFile(pdfFile.filePath);
                } else {
                    pdfFile.UnCheck();
                }
                //显示最后分割线
                if (pdfFiles.Count == pdfList.Count) {
                    pdfFile.lineB.Visible = true;
                }
            }
        }

        //单击文件事件
        private void LblFileName_Click(object sender, EventArgs e) {
            // The label's Parent is its PdfFile, so a click on the name acts the same as a click
            // on the entry.
            PdfFile pdfFile = (sender as Control).Parent as PdfFile;
            pdfFile.Check();
            foreach (PdfFile item in pdfFiles) {
                // Every entry other than the clicked one is unchecked, which keeps a single entry
                // highlighted.
                if (!item.Equals(pdfFile)) {
                    item.UnCheck();
                }
            }
            axAxPDFViewer.OpenLocalFile(pdfFile.filePath);
        }

        //单击文件事件
        private void PdfFile_Click(object sender, EventArgs e) {
            PdfFile pdfFile = sender as PdfFile;
            pdfFile.Check();
            foreach (PdfFile item in pdfFiles) {
                if (!item.Equals(pdfFile)) {
                    item.UnCheck();
                }
            }
            axAxPDFViewer.OpenLocalFile(pdfFile.filePath);
        }

        //单击全屏事件
        private void btnSizeChange_Click(object sender, EventArgs e) {
            if (WindowState.Equals(FormWindowState.Normal)) {
                this.WindowState = FormWindowState.Maximized;
                btnSizeChange.Image = Properties.Resources.Normalsize;
            } else {
                this.WindowState = FormWindowState.Normal;
                btnSizeChange.Image = Properties.Resources.Maximize;
            }
            // Keeps the button 79 px from the title panel's right edge. For example, a width of
            // 800 gives x = 721, which matches the designer position. The same line in SizeChanged
            // covers resizes made by other means.
            this.btnSizeChange.Location = new Point(this.pnlTitle.Width - 79, this.btnSizeChange.Location.Y);
        }

        //窗体大小改变事件
        private void PreviewDecFileForm_SizeChanged(object sender, EventArgs e) {
            if (WindowState.Equals(FormWindowState.Normal)) {
                // Only the Normal state resets the image here; on maximizing, the click handler
                // has already set Normalsize.
                btnSizeChange.Image = Properties.Resources.Maximize;
            }
            this.btnSizeChange.Location = new Point(this.pnlTitle.Width - 79, this.btnSizeChange.Location.Y);
        }

        //倒计时
        private void timer_Tick(object sender, EventArgs e) {
            // Trace: ticks 1 to 10 show "确定(10)" down to "确定(1)" while decrementing. Tick 11 finds
            // 0, restores the plain text, stops the timer and enables OK if the box is already
            // ticked.
            if (countDown <= 0) {
                btnOk.Text = "确定";
                this.timer.Stop();
                if (cboOk.Checked) {
                    btnOk.Enabled = true;
                }
            } else {
                btnOk.Text = "确定(" + countDown.ToString() + ")";
                countDown--;
            }
        }

        //选中改变事件
        private void cboOk_CheckedChanged(object sender, EventArgs e) {
            if (cboOk.Checked) {
                cboOk.CheckBoxColor = Color.FromArgb(40, 120, 255);
            } else {
                cboOk.CheckBoxColor = Color.FromArgb(207, 207, 207);
            }

            // Ticking the box before the countdown ends leaves OK disabled, and the timer's final
            // tick enables it later. Unticking always disables OK.
            if (cboOk.Checked && countDown == 0) {
                btnOk.Enabled = true;
            } else {
                btnOk.Enabled = false;
            }
        }

        //单击确定按钮
        private void btnOk_Click(object sender, EventArgs e) {
            // The event is raised before Close, so handlers run while the extracted files still
            // exist; FormClosing deletes them afterwards.
            SendResultEvent?.Invoke(true);
            this.Close();
        }

        //窗体关闭事件
        private void PreviewDecFileForm_FormClosing(object sender, FormClosingEventArgs e) {
            //删除解压unzip
            if (!string.IsNullOrEmpty(unzipPath) && Directory.Exists(unzipPath)) {
                // The recursive delete removes the extracted PDFs with the folder. For a plain
                // PDF, unzipPath is never set, so nothing is deleted.
                Directory.Delete(unzipPath, true);
            }
        }
    }
}
