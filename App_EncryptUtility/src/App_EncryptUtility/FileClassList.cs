/*
 * Shows category folders under one base folder as rows of a table, and the step passed to the
 * constructor picks that base folder and the title. Selecting a row highlights it, gives it the
 * shared context menu and its handlers, and loads the folder's f.json into rows of the main form's
 * file panel. f.json holds a JSON list of file entries, a "|", then a destination path. Renaming
 * goes through RenameFinish, which filters keys while the name box is open, then moves the folder
 * and rewrites f.json. Which main form is used, FormMainV2 or FormMain, is decided by
 * CommonTool.CheckServiceVersion at every call.
 */
using App_EncryptUtility.Business;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    public partial class FileClassList : UserControl
    {
        /// <summary>
        /// Plain, non-balloon tooltip for rename warnings; the designer's toolTipCreateClass only
        /// carries the create-button hint.
        /// </summary>
        ToolTip tip;
        /// <summary>
        /// Only the field matching CheckServiceVersion is assigned by the constructor, and every
        /// later use checks that same flag before touching it.
        /// </summary>
        internal FormMain formMain;
        internal FormMainV2 formMainV2;
        /// <summary>
        /// Mode of the list: 2 and 3 are kept as given, and any other constructor value becomes 1.
        /// It picks the base folder, the emoji on new rows, which path field a rename rewrites and
        /// what OpenDir opens.
        /// </summary>
        int _step = 1;
        /// <summary>
        /// Full path ending in a backslash, so a category folder is always pathbase + name + "\\".
        /// </summary>
        internal string pathbase;
        /// <summary>
        /// Row currently highlighted, or null; only this row holds the context menu and its click
        /// handlers.
        /// </summary>
        public FileClass itemSelected;
        public string itemSelectedDir = "";//当前文件分类目录
        /// <summary>
        /// Entries read from the selected folder's f.json; replaced by LoadJson and written back by
        /// AlterClassDirName.
        /// </summary>
        public List<GlobalParams.EncFileInfo> itemSelectedFileList = new List<GlobalParams.EncFileInfo>();
        /// <summary>
        /// Text after the last "|" in f.json, kept so a rename writes it back unchanged.
        /// </summary>
        public string fileDestPath = "";

        /// <summary>
        /// The control is added to controlCollection before Parent is read, because the owning form
        /// is found as Parent.Parent; the collection's owner must therefore sit directly inside the
        /// main form.
        /// </summary>
        public FileClassList(Control.ControlCollection controlCollection, int step)
        {
            InitializeComponent();
            controlCollection.Add(this);
            this.Dock = DockStyle.Fill;
            if (CommonTool.CheckServiceVersion())
            {
                this.formMainV2 = this.Parent.Parent as FormMainV2;
            }
            else
            {
                this.formMain = this.Parent.Parent as FormMain;
            }
            tip = new ToolTip();
            tip.IsBalloon = false;
            buttonCreateClass.Click += buttonCreateClass_Click;
            // Clicks on these form areas end any rename in progress; RenameFinish also hides
            // panelUser on every call.
            if (CommonTool.CheckServiceVersion())
            {
                formMainV2.labelTitle.Click += RenameFinish;
                formMainV2.panelModule.Click += RenameFinish;
                formMainV2.panelHandling.Click += RenameFinish;
                formMainV2.flowLayoutPanel1.Click += RenameFinish;
            }
            else
            {
                formMain.labelTitle.Click += RenameFinish;
                formMain.panelModule.Click += RenameFinish;
                formMain.panelHandling.Click += RenameFinish;
                formMain.flowLayoutPanel1.Click += RenameFinish;
            }
            labelFileTitle.Click += RenameFinish;
            panelRoot0.Click += RenameFinish;
            this.Click += RenameFinish;
            // Modes 2 and 3 change the title and hide the create button, so new categories can
            // only be made in mode 1.
            if (step == 2)
            {
                labelFileTitle.Text = "加密记录";
                buttonCreateClass.Visible = false;
                this.pathbase = new DirectoryInfo(GlobalParams.assemblyDir + "已加密\\").FullName;
                this._step = 2;
            }
            else if (step == 3)
            {
                labelFileTitle.Text = "导出记录";
                buttonCreateClass.Visible = false;
                this.pathbase = new DirectoryInfo(GlobalParams.assemblyDir + "已导出\\").FullName;
                this._step = 3;
            }
            else
            {
                this.pathbase = new DirectoryInfo(GlobalParams.assemblyDir + "未加密\\").FullName;
                toolTipCreateClass.SetToolTip(this.buttonCreateClass, "新建分类");
                this._step = 1;
            }
            // Later Directory.Exists, Move and CreateDirectory calls build paths on this folder,
            // so it is made up front.
            if (!Directory.Exists(this.pathbase))
            {
                Directory.CreateDirectory(this.pathbase);
            }
        }

        /// <summary>
        /// AddFileClass leaves the new row selected, so itemSelected is that row and it opens
        /// straight into rename mode; failures are only logged.
        /// </summary>
        private void buttonCreateClass_Click(object sender, EventArgs e)
        {
            try
            {
                AddFileClass();
                itemSelected.RenameStart(null, null);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// Opens a gap at row 1 and places a new FileClass there. Example: RowCount 3 (root plus
        /// two categories) gives newRowCount 4, the loop moves row 2 to 3 and row 1 to 2, and the
        /// table height becomes 30*4+9 = 129.
        /// </summary>
        public void AddFileClass()
        {
            int newRowCount = this.tableLayoutPanel1.RowCount + 1;
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.RowCount = newRowCount;
            // Row 0 holds the root row, so new categories always go in at the top of the category
            // list.
            this.tableLayoutPanel1.RowStyles.Insert(1, new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new Size(209, 30 * newRowCount + 9);
            // Moves run from the bottom row upward so no row is placed onto a cell still in use;
            // with only the root row, the loop does nothing.
            for (int i = newRowCount - 2; i > 0; i--)
            {
                Control c = this.tableLayoutPanel1.GetControlFromPosition(0, i);
                this.tableLayoutPanel1.Controls.Add(c, 0, i + 1);
            }
            FileClass fileClass = new FileClass(this.tableLayoutPanel1, 0, 1);
            if (this._step == 3)
            {
                fileClass.labelNodeX_Space.Text = "📚";
            }
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            SelectFileClass(fileClass, null);
        }

        /// <summary>
        /// Hides the node button on every category row.
        /// </summary>
        public void HideAllFileClassNodeBtn()
        {
            foreach (object c in this.tableLayoutPanel1.Controls)
            {
                // Exact type match, so only FileClass rows are touched and the root panel is
                // skipped.
                if (c.GetType() == typeof(FileClass))
                {
                    (c as FileClass).buttonNodeX_Class.Visible = false;
                }
            }
        }

        /// <summary>
        /// Accepts a click from the row itself or from a control directly inside it, found through
        /// Parent.
        /// </summary>
        public void SelectFileClass(object sender, EventArgs e)
        {
            try
            {
                FileClass fileClass = sender as FileClass;
                if (fileClass == null)
                {
                    fileClass = (sender as Control).Parent as FileClass;
                    if (fileClass == null)
                    {
                        return;
                    }
                }
                // Reselecting the same row returns early, so its menu handlers are not subscribed
                // twice.
                if (fileClass == this.itemSelected)
                {
                    return;
                }
                // The old row is cancelled first so its menu handlers are detached; otherwise one
                // menu click would act on both rows.
                if (this.itemSelected != null)
                {
                    this.SelectedCancel();
                }
                this.itemSelected = fileClass;
                this.itemSelected.BackColor = Color.FromArgb(234, 241, 249);
                this.itemSelected.labelDelete.Visible = true;
                this.itemSelected.labelNodeX_Num.Visible = false;
                // Must be set before LoadJson below, which reads f.json from this folder.
                this.itemSelectedDir = pathbase + this.itemSelected.labelNodeX_Class.Text + "\\";
                this.itemSelected.labelNodeX_Space.ContextMenuStrip = this.contextMenuStrip1;
                this.itemSelected.labelNodeX_Class.ContextMenuStrip = this.contextMenuStrip1;
                this.itemSelected.labelNodeX_Num.ContextMenuStrip = this.contextMenuStrip1;
                // Each subscription here has a matching unsubscribe in SelectedCancel.
                this.MenuItemOpen.Click += OpenDir;
                this.MenuItemRename.Click += this.itemSelected.RenameStart;
                this.MenuItemDelete.Click += this.itemSelected.DeleteClass;
                if (GlobalParams.IsThirdParty)
                {//三方隐藏
                    fileClass.buttonNodeX_Class.Visible = false;
                    fileClass.labelDelete.Visible = false;
                }
                LoadJson();
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// Undoes SelectFileClass for the current row; itemSelected must not be null, as it is used
        /// without a check.
        /// </summary>
        public void SelectedCancel()
        {
            this.itemSelected.BackColor = Color.Transparent;
            this.itemSelected.labelDelete.Visible = false;
            this.itemSelected.labelNodeX_Num.Visible = true;
            this.MenuItemOpen.Click -= OpenDir;
            this.MenuItemRename.Click -= this.itemSelected.RenameStart;
            this.MenuItemDelete.Click -= this.itemSelected.DeleteClass;
            this.itemSelected.labelNodeX_Space.ContextMenuStrip = null;
            this.itemSelected.labelNodeX_Class.ContextMenuStrip = null;
            this.itemSelected.labelNodeX_Num.ContextMenuStrip = null;
            // Called while itemSelected and its file list are still set, so a pending rename is
            // committed to this category, with its f.json, before the selection is cleared.
            this.RenameFinish(null, null);
            this.itemSelectedFileList.Clear();
            this.fileDestPath = "";
            this.itemSelectedDir = "";
            this.itemSelected = null;
            // The main form is told no file is open only while this list is showing.
            if (this.Visible)
            {
                if (CommonTool.CheckServiceVersion())
                {
                    formMainV2.FileOpened(false);
                }
                else
                {
                    formMain.FileOpened(false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the file panel from the selected folder's f.json and tells the main form
        /// whether any entry was found.
        /// </summary>
        public void LoadJson()
        {
            this.itemSelectedFileList.Clear();
            if (CommonTool.CheckServiceVersion())
            {
                // The file panel is cleared even when f.json is missing, so an empty category
                // shows no files. The old rows are disposed, not only removed.
                foreach (Control c in new System.Collections.ArrayList(this.formMainV2.flowLayoutPanel1.Controls)) c.Dispose();
                this.formMainV2.flowLayoutPanel1.Controls.Clear();
            }
            else
            {
                foreach (Control c in new System.Collections.ArrayList(this.formMain.flowLayoutPanel1.Controls)) c.Dispose();
                this.formMain.flowLayoutPanel1.Controls.Clear();
            }
            this.fileDestPath = "";
            // A missing f.json leaves the list empty and fileDestPath blank.
            if (File.Exists(this.itemSelectedDir + "f.json"))
            {
                string s = File.ReadAllText(this.itemSelectedDir + "f.json");
                // Splitting at the last "|" lets the JSON part contain "|" in its values while the
                // path after it cannot.
                this.itemSelectedFileList = JsonConvert.DeserializeObject<List<GlobalParams.EncFileInfo>>(s.Substring(0, s.LastIndexOf("|")));
                foreach (GlobalParams.EncFileInfo fileEntity in this.itemSelectedFileList)
                {
                    if (CommonTool.CheckServiceVersion())
                    {
                        // Each entry becomes a row, built into the panel's control collection with
                        // the current mode.
                        new EncryptFileInfo(this.formMainV2.flowLayoutPanel1.Controls, fileEntity, this._step);
                    }
                    else
                    {
                        new EncryptFileInfo(this.formMain.flowLayoutPanel1.Controls, fileEntity, this._step);
                    }
                }
                this.fileDestPath = s.Substring(s.LastIndexOf("|") + 1);
            }
            if (CommonTool.CheckServiceVersion())
            {
                formMainV2.FileOpened(this.itemSelectedFileList.Count > 0);
            }
            else
            {
                formMain.FileOpened(this.itemSelectedFileList.Count > 0);
            }
        }

        /// <summary>
        /// Used both as a key handler on the name box and as a click or leave handler; only key
        /// events are filtered, any other call commits the rename.
        /// </summary>
        public void RenameFinish(object sender, EventArgs e)
        {
            try
            {
                if (CommonTool.CheckServiceVersion())
                {
                    this.formMainV2.panelUser.Visible = false;
                }
                else
                {
                    this.formMain.panelUser.Visible = false;
                }
                // Acts only while the row is in rename mode, that is, while its name box is
                // visible.
                if (this.itemSelected != null && this.itemSelected.textBoxNodeX_Class.Visible)
                {
                    KeyEventArgs keyArgs = e as KeyEventArgs;
                    // Keys other than Enter are checked and the rename stays open; Enter, clicks,
                    // Leave and null arguments fall through to commit.
                    if (keyArgs != null && keyArgs.KeyCode != Keys.Enter)
                    {
                        // OemQuestion and OemPipe are the keys that type / ? and \ |.
                        if (keyArgs.KeyCode == Keys.OemQuestion || keyArgs.KeyCode == Keys.OemPipe)
                        {//包含文件命名非法字符
                            // KeyDown fires before the character is inserted, so CancelKey waits
                            // for KeyUp to remove it.
                            this.itemSelected.textBoxNodeX_Class.KeyUp += CancelKey;
                            this.tip.Show("文件名不能包含下列\n任何字符:/\\:*?\"<>|", this.itemSelected, 100, -70, 1000);
                        }
                        else if (keyArgs.Shift && (keyArgs.KeyCode == Keys.OemSemicolon || keyArgs.KeyCode == Keys.D8
                                || keyArgs.KeyCode == Keys.OemQuotes || keyArgs.KeyCode == Keys.Oemcomma
                                || keyArgs.KeyCode == Keys.OemPeriod))
                        {//包含文件命名非法字符
                            // With Shift these keys type : * " < >.
                            this.itemSelected.textBoxNodeX_Class.KeyUp += CancelKey;
                            this.tip.Show("文件名不能包含下列\n任何字符:/\\:*?\"<>|", this.itemSelected, 100, -70, 1000);
                        }
                        // Only keys that type a character, with no selection to replace, are checked against the length.
                        else if (this.itemSelected.textBoxNodeX_Class.Text.Length >= 20 && this.itemSelected.textBoxNodeX_Class.SelectionLength == 0 && (keyArgs.KeyCode == Keys.Space
                            || keyArgs.KeyCode >= Keys.D0 && keyArgs.KeyCode <= Keys.Z || keyArgs.KeyCode >= Keys.NumPad0 && keyArgs.KeyCode <= Keys.Divide || keyArgs.KeyCode >= Keys.OemSemicolon))
                        {
                            // Example: with 20 characters and nothing selected, typing "a" arms
                            // CancelKey, so the name never passes 20.
                            this.itemSelected.textBoxNodeX_Class.KeyUp += CancelKey;
                            this.tip.Show("分类名长度不超过20！", this.itemSelected, 100, -50, 1000);
                        }
                        return;
                    }
                    // Commit path: the box closes and the handlers attached for this rename are
                    // detached.
                    this.itemSelected.textBoxNodeX_Class.Visible = false;
                    this.itemSelected.buttonNodeX_Class.Visible = false;
                    this.itemSelected.textBoxNodeX_Class.KeyDown -= RenameFinish;
                    this.itemSelected.buttonNodeX_Class.Click -= RenameFinish;
                    this.itemSelected.textBoxNodeX_Class.Leave -= RenameFinish;
                    // A blank name leaves the folder and label unchanged.
                    if (this.itemSelected.textBoxNodeX_Class.Text.Trim() != "")
                    {
                        AlterClassDirName(this.itemSelected.textBoxNodeX_Class.Text.Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }
        /// <summary>
        /// One-shot KeyUp handler that deletes the character just typed before the caret.
        /// </summary>
        public void CancelKey(object sender, KeyEventArgs e)
        {
            // Detaches itself first so it runs once per rejected key.
            this.itemSelected.textBoxNodeX_Class.KeyUp -= CancelKey;
            int cursor = this.itemSelected.textBoxNodeX_Class.SelectionStart - 1;
            string str = this.itemSelected.textBoxNodeX_Class.Text;
            if (cursor < 0)
            {
                return;
            }
            // Example: text "ab?c" with the caret at 3 gives cursor 2, leaving "abc" with the
            // caret at 2.
            this.itemSelected.textBoxNodeX_Class.Text = str.Remove(cursor, 1);
            this.itemSelected.textBoxNodeX_Class.SelectionStart = cursor;
        }
        /// <summary>
        /// Renames the selected category's folder and points the stored file paths at it.
        /// </summary>
        public void AlterClassDirName(string fileClassName)
        {
            if (this.itemSelected == null)
            {
                return;
            }
            if (this.itemSelected.labelNodeX_Class.Text == fileClassName)
            {
                return;
            }
            // A name such as "." resolves back to the base folder itself and is ignored.
            if (this.pathbase == new DirectoryInfo(this.pathbase + fileClassName + "\\").FullName)
            {
                return;
            }
            string oldClassPath = this.itemSelected.labelNodeX_Class.Text;
            string newClassPath = fileClassName;
            // An existing folder of that name is never merged into; the user gets a tip instead.
            if (Directory.Exists(this.pathbase + newClassPath + "\\"))
            {
                this.tip.Show("目录名已存在！", this.itemSelected, 100, -50, 1000);
                return;
            }
            // A category whose folder does not exist yet gets a new one under the new name.
            if (Directory.Exists(this.pathbase + oldClassPath + "\\"))
            {
                Directory.Move(this.pathbase + oldClassPath + "\\", this.pathbase + newClassPath + "\\");
            }
            else
            {
                Directory.CreateDirectory(this.pathbase + newClassPath + "\\");
            }
            // Label and directory are updated only after the move succeeds; a throw leaves the old
            // name.
            this.itemSelected.labelNodeX_Class.Text = newClassPath;
            this.itemSelectedDir = this.pathbase + newClassPath + "\\";
            // Mode 1 rewrites fileCopyPath, mode 2 rewrites fileEcodedPath with ".enc", and mode 3
            // writes no f.json.
            if (this._step == 1)
            {
                foreach (var file in this.itemSelectedFileList)
                {
                    file.fileCopyPath = this.itemSelectedDir + file.fileName;
                }
                // Written in the same "JSON|path" form that LoadJson splits.
                File.WriteAllText(this.itemSelectedDir + "f.json", JsonConvert.SerializeObject(this.itemSelectedFileList) + "|" + this.fileDestPath);
            }
            else if (this._step == 2)
            {
                foreach (var file in this.itemSelectedFileList)
                {
                    file.fileEcodedPath = this.itemSelectedDir + file.fileName + ".enc";
                }
                File.WriteAllText(this.itemSelectedDir + "f.json", JsonConvert.SerializeObject(this.itemSelectedFileList) + "|" + this.fileDestPath);
            }
        }

        /// <summary>
        /// Sets the selected row's count label and adjusts the root total by the difference.
        /// </summary>
        public void AlterClassFileCount(int fileCount)
        {
            if (fileCount < 0)
            {
                return;
            }
            if (this.itemSelected == null)
            {
                return;
            }
            if (this.itemSelected.labelNodeX_Num.Text == "(" + fileCount.ToString() + ")")
            {
                return;
            }
            // Both counts are parsed back from their "(n)" label text.
            int oldCount = Convert.ToInt32(this.itemSelected.labelNodeX_Num.Text.Replace("(", "").Replace(")", ""));
            int allCount = Convert.ToInt32(this.labelRoot0_Num.Text.Replace("(", "").Replace(")", ""));
            if (fileCount == 0)
            {
                this.itemSelected.labelNodeX_Num.Text = "(0)";
                this.itemSelected.labelNodeX_Num.ForeColor = Color.FromArgb(170, 170, 170);
            }
            else
            {
                this.itemSelected.labelNodeX_Num.Text = "(" + fileCount.ToString() + ")";
                this.itemSelected.labelNodeX_Num.ForeColor = Color.FromArgb(249, 106, 88);
            }
            // Keeps the label's right edge at x = 203 whatever its new width.
            this.itemSelected.labelNodeX_Num.Location = new Point(203 - itemSelected.labelNodeX_Num.Width, 2);
            // Example: root "(7)", row "(3)" and fileCount 5 give 7 + (5-3) = 9.
            allCount += (fileCount - oldCount);
            if (allCount == 0)
            {
                this.labelRoot0_Num.Text = "(0)";
                this.labelRoot0_Num.ForeColor = Color.FromArgb(170, 170, 170);
            }
            else
            {
                this.labelRoot0_Num.Text = "(" + allCount.ToString() + ")";
                this.labelRoot0_Num.ForeColor = Color.FromArgb(249, 106, 88);
            }
        }

        //删除文件分类
        public void DeleteFileClass()
        {
            if (this.itemSelected == null)
            {
                return;
            }
            //删除文件夹到目录
            Directory.Delete(this.itemSelectedDir, true);
            // Reached only when the folder deletion succeeded; a throw leaves the row and the
            // selection as they were.
            int rowLoc = this.tableLayoutPanel1.GetRow(this.itemSelected);
            int rowCount = this.tableLayoutPanel1.RowCount;
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.Controls.Remove(this.itemSelected);
            // Moves each lower row up by one. Example: rowLoc 1 and rowCount 4 move row 2 to 1 and
            // row 3 to 2.
            for (int i = rowLoc; i < rowCount - 1; i++)
            {
                Control c = this.tableLayoutPanel1.GetControlFromPosition(0, i + 1);
                this.tableLayoutPanel1.Controls.Add(c, 0, i);
            }
            this.tableLayoutPanel1.RowStyles.RemoveAt(rowLoc);
            this.tableLayoutPanel1.RowCount = rowCount - 1;
            // Example: rowCount 4 gives 30*4-21 = 99, which equals AddFileClass's 30*3+9 for the
            // new count.
            this.tableLayoutPanel1.Size = new Size(209, 30 * rowCount - 9 - 12);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            //选中取消
            this.SelectedCancel();
        }

        /// <summary>
        /// In mode 3, the first zip in the folder is opened if there is one; otherwise the folder
        /// path is passed to Process.Start.
        /// </summary>
        public void OpenDir(object sender, EventArgs e)
        {
            if (this._step == 3)
            {
                string[] files = Directory.GetFiles(this.itemSelectedDir, "*.zip");
                if (files.Length != 0)
                {
                    System.Diagnostics.Process.Start(files[0]);
                    return;
                }
            }
            System.Diagnostics.Process.Start(this.itemSelectedDir);
        }

        /// <summary>
        /// Commits a pending rename when the pointer has left the list area.
        /// </summary>
        private void FileClassList_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                Point p = this.PointToClient(MousePosition);
                // MouseLeave also fires when the pointer moves onto a child control, so the
                // position is checked against the list's width, less 5 pixels, and the control's
                // height.
                if (p.X > (tableLayoutPanel1.Width - 5) || p.X < 0 || p.Y > this.Height || p.Y < 0)
                {
                    this.RenameFinish(null, null);
                }

            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }
    }
}
