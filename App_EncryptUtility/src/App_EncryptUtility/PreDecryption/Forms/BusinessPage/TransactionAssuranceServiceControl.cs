/*
 * Guarantee page. It hashes the encrypted file and captures a timestamp when the control is
 * constructed, shows them with the bidder's name and file name, and copies them into the shared
 * object only when the user confirms, then publishes UpChainConfirmEvent.
 */
using App_EncryptUtility.PreDecryption.Entity;
using App_EncryptUtility.PreDecryption.Entity.Vo;
using App_EncryptUtility.PreDecryption.EventHandle;
using EventAggregator.Core;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BusinessPage
{
    /// <summary>
    /// 交易担保服务：展示上链信息（投标人、加密文件hash、时间），用户确认上链
    /// </summary>
    public class TransactionAssuranceServiceControl : UserControl
    {
        public TransactionAssuranceServiceControl(PreDecryptionVo preDecryptionVo)
        {
            string hash;
            using (var sha = SHA256.Create())
            using (var fs = File.OpenRead(preDecryptionVo.EncryptedFileUrl))
            {
                // Produces 64 lowercase hex characters: BitConverter's "AB-CD-…" form with the
                // dashes removed, then lowercased.
                hash = BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "").ToLower();
            }
            // The time is fixed at construction, so the stored opTime equals the displayed one,
            // not the moment of the click.
            string opTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            PageHelper.InitPage(this, "交易担保服务");
            PageHelper.AddLabel(this, "lblPerson", $"投标人：{preDecryptionVo.PERSON_NAME}", 120);
            PageHelper.AddLabel(this, "lblFile", $"加密文件：{preDecryptionVo.EncryptedFileName}", 155);
            PageHelper.AddLabel(this, "lblHash", $"文件hash：{hash}", 190, 9F);
            PageHelper.AddLabel(this, "lblTime", $"上链时间：{opTime}", 225);
            PageHelper.AddButton(this, "btnConfirm", "确认上链", 340, 290, (s, e) =>
            {
                // Nothing is written to the shared object unless Confirm is clicked, so the later
                // export page only shows these values after confirmation.
                preDecryptionVo.personName = preDecryptionVo.PERSON_NAME;
                preDecryptionVo.BiddingEncryptFileHash = hash;
                preDecryptionVo.opTime = opTime;
                EventBus.Default.GetEvent<UpChainConfirmEvent>().Publish(new PreDecryptQRCodeEntity { Success = true });
            });
        }
    }
}
