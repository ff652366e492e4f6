/*
 * Completion page for a run without the guarantee service. It shows the decrypted file path and
 * publishes ShowDecryptionSuccessEvent with Success true when Finish is clicked.
 */
using App_EncryptUtility.PreDecryption.Entity;
using App_EncryptUtility.PreDecryption.Entity.Vo;
using App_EncryptUtility.PreDecryption.EventHandle;
using EventAggregator.Core;
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BusinessPage
{
    /// <summary>
    /// 未使用担保服务：解密完成
    /// </summary>
    public class ShowDecryptionSuccessControl : UserControl
    {
        public ShowDecryptionSuccessControl(PreDecryptionVo preDecryptionVo)
        {
            PageHelper.InitPage(this, "预解密完成");
            PageHelper.AddLabel(this, "lblOk", "投标文件已解密", 150, 12F, Color.FromArgb(40, 160, 90));
            // DecryptedFileUrl holds the full local output path that ScanQRCodesControl wrote.
            PageHelper.AddLabel(this, "lblFile", $"投标文件：{preDecryptionVo.DecryptedFileUrl}", 190, 9F);
            PageHelper.AddButton(this, "btnFinish", "完成", 340, 260, (s, e) =>
                EventBus.Default.GetEvent<ShowDecryptionSuccessEvent>().Publish(new PreDecryptQRCodeEntity { Success = true }));
        }
    }
}
