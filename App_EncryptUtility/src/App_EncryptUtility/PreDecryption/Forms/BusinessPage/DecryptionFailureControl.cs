/*
 * Failure page shown after a scan whose key could not decrypt the file. Its only action publishes
 * PreDecryptAgainQRCodeEvent with Success true so subscribers can return to scanning.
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
    /// 解密失败：可重新扫码
    /// </summary>
    public class DecryptionFailureControl : UserControl
    {
        public DecryptionFailureControl(PreDecryptionVo preDecryptionVo)
        {
            PageHelper.InitPage(this, "解密失败");
            // Falls back to the encrypted file's name when the envelope carries no source file
            // name.
            PageHelper.AddLabel(this, "lblFile", $"加密文件：{preDecryptionVo.SOURCE_FILE ?? preDecryptionVo.EncryptedFileName}", 150);
            PageHelper.AddLabel(this, "lblHint", "投标文件解密失败，请使用加密时的证书重新扫码解密", 190, 10.5F, Color.FromArgb(230, 80, 80));
            PageHelper.AddButton(this, "btnAgain", "重新扫码", 340, 260, (s, e) =>
                EventBus.Default.GetEvent<PreDecryptAgainQRCodeEvent>().Publish(new PreDecryptQRCodeEntity { Success = true }));
        }
    }
}
