/*
 * Success page. It shows the decrypted file's name and size, opens a modal preview, and only after
 * the preview reports confirmation does it publish UseGuaranteeEvent to move to the guarantee
 * choice.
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
    /// 解密成功：预览解密文件，确认无误后进入担保服务选择
    /// </summary>
    public class DecryptionSuccessControl : UserControl
    {
        public DecryptionSuccessControl(PreDecryptionVo preDecryptionVo)
        {
            PageHelper.InitPage(this, "解密成功");
            // The size is formatted by PageHelper.SizeText from the byte count ScanQRCodesControl
            // stored after decrypting.
            PageHelper.AddLabel(this, "lblFile", $"解密文件：{preDecryptionVo.DecryptedFileName}（{PageHelper.SizeText(preDecryptionVo.DecryptedFileLength)}）", 150);
            PageHelper.AddLabel(this, "lblHint", "请预览解密后的文件，确认无误后继续", 190, 9F, Color.FromArgb(153, 153, 153));
            PageHelper.AddButton(this, "btnPreview", "预览文件", 340, 260, (s, e) =>
            {
                // Stays false unless the preview raises SendResultEvent with true, so closing the
                // preview any other way publishes nothing.
                bool confirmed = false;
                using (var preview = new PreviewDecFileForm(preDecryptionVo))
                {
                    preview.SendResultEvent += c => confirmed = c;
                    // ShowDialog blocks until the preview closes, so confirmed is final by the
                    // time it is checked below.
                    preview.ShowDialog(FindForm());
                }
                if (confirmed)
                {
                    // Publishing happens after the preview is disposed, so subscribers that swap
                    // pages do not run while the dialog is still open.
                    EventBus.Default.GetEvent<UseGuaranteeEvent>().Publish(new PreDecryptQRCodeEntity { Success = true });
                }
            });
        }
    }
}
