/*
 * Final export page of the guarantee path. It shows the on-chain time and decrypted file path that
 * earlier pages stored, and both buttons publish PreDecryptSuccessEvent. Subscribers tell finish
 * from back only by Success (true for export done, false for back).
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
    /// 投标文件导出：完成则结束预解密，返回则回到担保服务页
    /// </summary>
    public class BidDocumentExportControl : UserControl
    {
        public BidDocumentExportControl(PreDecryptionVo preDecryptionVo)
        {
            PageHelper.InitPage(this, "投标文件导出");
            // opTime is set by TransactionAssuranceServiceControl on confirmation, so it is empty
            // if this page is reached without that step.
            PageHelper.AddLabel(this, "lblChain", $"已上链存证（{preDecryptionVo.opTime}）", 130, 10.5F, Color.FromArgb(40, 160, 90));
            PageHelper.AddLabel(this, "lblFile", $"投标文件：{preDecryptionVo.DecryptedFileUrl}", 170, 9F);
            PageHelper.AddButton(this, "btnExport", "导出完成", 240, 260, (s, e) =>
                EventBus.Default.GetEvent<PreDecryptSuccessEvent>().Publish(new PreDecryptQRCodeEntity { Success = true }));
            // The buttons at x 240 and 440, each 160 wide, span 240–600, which is centred on 420
            // in the 840-wide page.
            PageHelper.AddButton(this, "btnBack", "返回", 440, 260, (s, e) =>
                EventBus.Default.GetEvent<PreDecryptSuccessEvent>().Publish(new PreDecryptQRCodeEntity { Success = false }), false);
        }
    }
}
