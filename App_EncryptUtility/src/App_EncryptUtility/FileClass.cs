/*
 * One category entry inside a FileClassList. It places itself in a table cell, picks an unused
 * default name, and sends clicks on itself and its labels to the owning list's selection handler.
 * Renaming shows an inline text box whose completion the list handles. Deleting zeroes the count
 * and asks the list to remove its selected category. The owning list is found two parents up, so
 * List can only be read after the control is in the table.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    /// <summary>
    /// 文件分类列表中的一个分类，位于FileClassList.tableLayoutPanel1中
    /// </summary>
    public partial class FileClass : UserControl
    {
        /// <summary>
        /// 所属的分类列表
        /// </summary>
        private FileClassList List => Parent?.Parent as FileClassList;

        public FileClass(TableLayoutPanel tableLayoutPanel, int col, int row)
        {
            InitializeComponent();
            // This has to run before the name loop and the handler wiring, because List resolves
            // through Parent, and Parent is null until the control is added.
            tableLayoutPanel.Controls.Add(this, col, row);
            // 新分类取未被占用的默认名
            string name = "新建分类";
            // Counts up from 1 until no folder of that name exists under pathbase; for example, if
            // 新建分类 and 新建分类1 exist, the result is 新建分类2.
            for (int i = 1; Directory.Exists(List.pathbase + name + "\\"); i++)
            {
                name = "新建分类" + i;
            }
            labelNodeX_Class.Text = name;
            this.Click += List.SelectFileClass;
            labelNodeX_Space.Click += List.SelectFileClass;
            labelNodeX_Class.Click += List.SelectFileClass;
            labelNodeX_Num.Click += List.SelectFileClass;
            labelDelete.Click += DeleteClass;
        }

        /// <summary>
        /// 进入重命名：Enter、离开输入框或点击确认按钮时由FileClassList.RenameFinish结束
        /// </summary>
        public void RenameStart(object sender, EventArgs e)
        {
            // Prevents re-entry while editing, so the three finish handlers are not subscribed
            // again during the same edit.
            if (textBoxNodeX_Class.Visible)
            {
                return;
            }
            textBoxNodeX_Class.Text = labelNodeX_Class.Text;
            textBoxNodeX_Class.Visible = true;
            buttonNodeX_Class.Visible = true;
            textBoxNodeX_Class.KeyDown += List.RenameFinish;
            textBoxNodeX_Class.Leave += List.RenameFinish;
            buttonNodeX_Class.Click += List.RenameFinish;
            textBoxNodeX_Class.Focus();
            textBoxNodeX_Class.SelectAll();
        }

        /// <summary>
        /// 删除分类及其目录
        /// </summary>
        public void DeleteClass(object sender, EventArgs e)
        {
            try
            {
                FileClassList list = List;
                // Sets the displayed count to zero before the list removes the selected category.
                list.AlterClassFileCount(0);
                // 未命名过的新分类还没有目录
                Directory.CreateDirectory(list.itemSelectedDir);
                list.DeleteFileClass();
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }
    }
}
