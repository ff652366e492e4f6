/*
 * Shows the seal images from the given list as large icons and lets the user pick one seal and one
 * signing mode with its options. The constructor loads images and list items in the same order, so
 * item i always uses image i and stands for signImages[i]. Each radio change calls
 * ShowModeOptions, which enables only the options the current mode number uses. ButtonOK_Click
 * checks the input, fills the public fields _selectedSignImage and signFunction, and closes with
 * DialogResult.OK, so callers should read those fields only after that result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using alnedor.Business;
using alnedor.Business.Vo;

namespace App_SignUtility
{
    /// <summary>
    /// 选择印章和签章方式（单页签、批量签、骑缝签、关键字签；单页签可连续签章）
    /// </summary>
    public partial class FormSelectedPic : Form
    {
        /// <summary>所选签章方式</summary>
        public SignFunction signFunction = new SignFunction();
        /// <summary>所选印章</summary>
        public SignImageVo _selectedSignImage;

        private readonly List<SignImageVo> signImages;

        public FormSelectedPic(List<SignImageVo> signImageList, int pageCount)
        {
            InitializeComponent();
            // A null list becomes empty, so the loop adds nothing and OK then asks for a seal.
            signImages = signImageList ?? new List<SignImageVo>();
            // Keeps the page range valid, e.g. pageCount 0 gives a range of 1 to 1.
            pageCount = Math.Max(pageCount, 1);
            foreach (var n in new[] { numericFirstPage, numericLastPage })
            {
                n.Minimum = 1;
                n.Maximum = pageCount;
            }
            // The last page defaults to the final page, so batch and cross signing cover the whole
            // document unless changed.
            numericLastPage.Value = pageCount;
            comboBoxCrossType.SelectedIndex = 0;

            for (int i = 0; i < signImages.Count; i++)
            {
                try
                {
                    // sealImage is decoded from Base64 into an image.
                    imageListSeal.Images.Add(Image.FromStream(new MemoryStream(Convert.FromBase64String(signImages[i].sealImage))));
                }
                catch (Exception ex)
                {
                    // A failed decode adds a blank 96x96 bitmap in its place, so image indexes
                    // stay aligned with signImages.
                    imageListSeal.Images.Add(new Bitmap(imageListSeal.ImageSize.Width, imageListSeal.ImageSize.Height));
                    LogHelper.LogException(ex);
                }
                // The item uses image index i, and a null name shows as an empty label.
                listViewSeal.Items.Add(new ListViewItem(signImages[i].sealName ?? "", i));
            }
            if (listViewSeal.Items.Count > 0)
            {
                listViewSeal.Items[0].Selected = true;
            }

            foreach (var r in new[] { radioSingle, radioBatch, radioCross, radioKeyword })
            {
                r.CheckedChanged += (s, e) => ShowModeOptions();
            }
            ShowModeOptions();
            buttonOK.Click += ButtonOK_Click;
        }

        /// <summary>
        /// Maps the checked radio to a number: batch 1, cross 2, keyword 3, otherwise single 0.
        /// </summary>
        private int SignFunctionNo => radioBatch.Checked ? 1 : radioCross.Checked ? 2 : radioKeyword.Checked ? 3 : 0;

        private void ShowModeOptions()
        {
            // Called once from the constructor, because CheckedChanged has not fired for the
            // default radio at that point.
            int no = SignFunctionNo;
            checkBoxContinue.Enabled = no == 0;
            panelPages.Enabled = no == 1 || no == 2;
            panelCross.Enabled = no == 2;
            textBoxKeyword.Enabled = no == 3;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            if (listViewSeal.SelectedIndices.Count == 0)
            {
                MessageBox.Show("请选择印章");
                return;
            }
            int no = SignFunctionNo;
            if (no == 3 && string.IsNullOrWhiteSpace(textBoxKeyword.Text))
            {
                MessageBox.Show("请输入关键字");
                return;
            }
            // SelectedIndices[0] indexes signImages directly, because items were added in list
            // order.
            _selectedSignImage = signImages[listViewSeal.SelectedIndices[0]];
            // Every field is filled whatever the mode. isContinueSign can be true only in mode 0,
            // and crossType is the combo index plus one, so the first entry gives 1 and the last
            // gives 4.
            signFunction = new SignFunction
            {
                signFunctionNo = no,
                isContinueSign = no == 0 && checkBoxContinue.Checked,
                firstPage = (int)numericFirstPage.Value,
                lastPage = (int)numericLastPage.Value,
                crossType = comboBoxCrossType.SelectedIndex + 1,
                firstSize = (float)numericFirstSize.Value,
                lastSize = (float)numericLastSize.Value,
                isPrintDouble = checkBoxPrintDouble.Checked,
                pdfSignKeyWord = textBoxKeyword.Text.Trim()
            };
            DialogResult = DialogResult.OK;
        }
    }
}
