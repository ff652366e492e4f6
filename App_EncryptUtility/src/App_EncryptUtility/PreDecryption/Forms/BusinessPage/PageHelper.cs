/*
 * Shared layout helpers for the 840x548 pre-decryption pages. Each page calls InitPage first for
 * its size, background and title, then adds centred labels and buttons through AddLabel and
 * AddButton, which attach each control to the page and return it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BusinessPage
{
    /// <summary>
    /// 预解密各页面共用的布局（页面大小840x548，内容居中）
    /// </summary>
    internal static class PageHelper
    {
        public static Label AddLabel(Control page, string name, string text, int y, float size = 10.5F, Color? color = null, int height = 30)
        {
            // The label spans x 40 to 800, a 40-pixel margin on each side of 840. Anchoring it
            // left and right makes it stretch with the page, and the text is centred within it.
            var label = new Label { Name = name, Text = text, Font = new Font("微软雅黑", size), ForeColor = color ?? Color.FromArgb(51, 51, 51), TextAlign = ContentAlignment.MiddleCenter, Bounds = new Rectangle(40, y, 760, height), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            page.Controls.Add(label);
            return label;
        }

        public static Button AddButton(Control page, string name, string text, int x, int y, EventHandler click, bool primary = true)
        {
            // Buttons are a fixed 160x40. With only a top anchor, WinForms shifts them by half of
            // any width change, so they stay centred. x 340 places a single button centred on 420.
            var button = new Button { Name = name, Text = text, Font = new Font("微软雅黑", 10.5F), Bounds = new Rectangle(x, y, 160, 40), Anchor = AnchorStyles.Top, FlatStyle = FlatStyle.Flat, Cursor = Cursors.Hand, BackColor = primary ? Color.FromArgb(40, 120, 255) : Color.White, ForeColor = primary ? Color.White : Color.FromArgb(40, 120, 255) };
            button.FlatAppearance.BorderColor = Color.FromArgb(40, 120, 255);
            button.Click += click;
            page.Controls.Add(button);
            return button;
        }

        public static void InitPage(UserControl page, string title)
        {
            page.BackColor = Color.White;
            page.Size = new Size(840, 548);
            // The title label takes y 40–80 at 16pt, and content labels on the pages start below
            // it.
            AddLabel(page, "lblTitle", title, 40, 16F, Color.FromArgb(40, 120, 255), 40);
        }

        /// <summary>文件大小显示</summary>
        public static string SizeText(long length) => length >= 1024 * 1024 ? $"{length / 1024.0 / 1024.0:0.00} MB" : $"{length / 1024.0:0.00} KB";
    }
}
