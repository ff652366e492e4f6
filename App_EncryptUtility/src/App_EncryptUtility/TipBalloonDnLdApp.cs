/*
 * A user control holding one label, docked to fill and centred, that asks the user to download the
 * app and scan.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    /// <summary>
    /// 下载App提示气泡，Arrowhead为箭头所在边
    /// </summary>
    public class TipBalloonDnLdApp : UserControl
    {
        public AnchorStyles Arrowhead { get; set; } = AnchorStyles.Bottom;

        public TipBalloonDnLdApp()
        {
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = "请下载CA共享互认App扫码", TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
