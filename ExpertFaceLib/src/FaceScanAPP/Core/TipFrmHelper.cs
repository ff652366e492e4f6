using System.Windows.Forms;

namespace FaceScanAPP.Core
{
    public static class TipFrmHelper
    {
        /// <summary>Shows a modal information box over the owner.</summary>
        public static void ShowDialogInfo(Form owner, string msg)
        {
            MessageBox.Show(owner, msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
