/*
 * This scan-to-decrypt page wraps the single digital envelope of the current run as JSON and hands
 * it to ScanQRHelperV2 together with the QR picture boxes. Scanning starts when the control loads.
 * When the scan ends, the outcome is classified as a service error (02), an unusable key or failed
 * decryption (01), or an unexpected exception (00), and PreDecryptQRCodeEvent is published in
 * every case. On success, the decrypted file is written next to the .enc file, and its path, name,
 * length and the key are stored on the shared PreDecryptionVo for later pages.
 */
using alnedor.Business;
using alnedor.Business.Dto;
using App_EncryptUtility.PreDecryption.Entity;
using App_EncryptUtility.PreDecryption.Entity.Vo;
using App_EncryptUtility.PreDecryption.EventHandle;
using App_EncryptUtility.PreDecryption.Tools;
using EventAggregator.Core;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BusinessPage
{
    /// <summary>
    /// 扫码解密：二维码与数字信封一起提交业务服务，扫码后取回对称密钥，解密.enc文件
    /// </summary>
    public class ScanQRCodesControl : UserControl
    {
        private readonly PreDecryptionVo preDecryptionVo;
        private readonly ScanQRHelperV2 scanQRCode;
        private readonly PictureBox pbxQRCode;
        private readonly PictureBox pbxQRCodeStatus;
        private readonly Label lblStatus;
        /// <summary>
        /// Set when the Load event fires. Dispose uses it to call StopScanning only when scanning
        /// was actually started.
        /// </summary>
        private bool loaded;

        public ScanQRCodesControl(PreDecryptionVo preDecryptionVo)
        {
            this.preDecryptionVo = preDecryptionVo;
            PageHelper.InitPage(this, "扫码解密");
            PageHelper.AddLabel(this, "lblFile", $"加密文件：{preDecryptionVo.SOURCE_FILE ?? preDecryptionVo.EncryptedFileName}", 90);
            pbxQRCode = new PictureBox { Name = "pbxQRCode", Bounds = new Rectangle(310, 130, 220, 220), Anchor = AnchorStyles.Top, SizeMode = PictureBoxSizeMode.Zoom, Cursor = Cursors.Hand };
            pbxQRCodeStatus = new PictureBox { Name = "pbxQRCodeStatus", Bounds = new Rectangle(390, 210, 60, 60), Anchor = AnchorStyles.Top, SizeMode = PictureBoxSizeMode.Zoom, Visible = false };
            // Adding the status box before the QR box puts it higher in the z-order, so the
            // overlay icon draws on top of the 220x220 code it sits centred over.
            Controls.Add(pbxQRCodeStatus);
            Controls.Add(pbxQRCode);
            lblStatus = PageHelper.AddLabel(this, "lblStatus", "正在加载二维码...", 370);
            PageHelper.AddLabel(this, "lblHint", "请使用手机APP扫描二维码，用加密时的证书解密投标文件", 405, 9F, Color.FromArgb(153, 153, 153));
            var lblRefresh = PageHelper.AddLabel(this, "lblRefresh", "刷新二维码", 440, 9F, Color.FromArgb(40, 120, 255));
            lblRefresh.Cursor = Cursors.Hand;

            // The service is given a one-item envelope list built from the envelope fields on the
            // shared object, serialised with Json.NET.
            var envelope = new EncryptInfoJson();
            envelope.encryptInfoList.Add(new EncryptInfo { key = preDecryptionVo.KEY, encCertSn = preDecryptionVo.ENC_CERT_SN, caOrgType = preDecryptionVo.CA_ORG_TYPE, encryptStr = preDecryptionVo.ENCRYPT_STR });
            scanQRCode = new ScanQRHelperV2(preDecryptionVo.ServiceUrl, new DecryptQRCodeDto { userType = preDecryptionVo.USER_TYPE }, pbxQRCode, pbxQRCodeStatus,
                new SetEncryptEnvelopeDto { encryptInfoJson = JsonConvert.SerializeObject(envelope) });
            // These handlers only change the status text. The helper itself handles the QR images
            // in the two picture boxes.
            scanQRCode.OnQRLoaded += (s, e) => lblStatus.Text = "请扫描二维码";
            scanQRCode.OnQRScanned += (s, e) => lblStatus.Text = "已扫码，请在手机上确认解密";
            scanQRCode.OnQRTimeout += (s, e) => lblStatus.Text = "二维码已失效，请点击刷新";
            // The refresh label reuses the helper's own picture-box click handler, so clicking the
            // text behaves the same as clicking the QR code.
            lblRefresh.Click += scanQRCode.PbxQRCode_Click;
            // Scanning is deferred to Load so that the page is on screen before the QR code is
            // requested.
            Load += ScanQRCodesControl_Load;
        }

        private void ScanQRCodesControl_Load(object sender, EventArgs e)
        {
            loaded = true;
            // ScanQRCode_OnQRScanOver is passed as the completion callback, and all result
            // handling happens there.
            scanQRCode.QRCodeLoad(3000, null, ScanQRCode_OnQRScanOver);
        }

        /// <summary>
        /// 扫码结束：服务未返回结果为业服端错误（02），密钥不可用为解密失败（01），其他异常结束流程（00）
        /// </summary>
        private void ScanQRCode_OnQRScanOver(object sender, EventArgs e)
        {
            PreDecryptQRCodeEntity result;
            try
            {
                // A non-OK result means no usable decrypt data came back. The helper's error text
                // is shown on the page and reported as type 02.
                if (scanQRCode.Result != DialogResult.OK)
                {
                    lblStatus.Text = scanQRCode.ErrorDesc;
                    result = new PreDecryptQRCodeEntity { Success = false, ErrorType = "02", Msg = scanQRCode.ErrorDesc };
                }
                else if (scanQRCode.DecryptData.decryptStatus != "0")
                {
                    // The service answered, but its decryptStatus is not "0". This is reported as
                    // 01, which lets the failure page offer another scan.
                    LogAsyncWriter.Default.Info($"解密失败：{scanQRCode.DecryptData.decryptStatusInfo}", nameof(ScanQRCodesControl));
                    result = new PreDecryptQRCodeEntity { Success = false, ErrorType = "01", Msg = scanQRCode.DecryptData.decryptStatusInfo };
                }
                else
                {
                    // DecryptFile returns its own 01 result for key or cipher errors. Other
                    // exceptions, such as a missing or unreadable .enc file, reach the catch below
                    // and become 00.
                    result = DecryptFile(scanQRCode.DecryptData.decryptStr);
                }
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, nameof(ScanQRCode_OnQRScanOver));
                result = new PreDecryptQRCodeEntity { Success = false, ErrorType = "00", Msg = "预解密操作异常：" + ex.Message };
            }
            // Exactly one event is published per scan completion, whichever branch produced the
            // result, so subscribers always receive an outcome.
            EventBus.Default.GetEvent<PreDecryptQRCodeEvent>().Publish(result);
        }

        /// <summary>
        /// AES-256-CBC解密：.enc文件前16字节为IV，原文件写在.enc文件旁
        /// </summary>
        private PreDecryptQRCodeEntity DecryptFile(string decryptStr)
        {
            // The output goes in the .enc file's directory under the last segment of SOURCE_FILE.
            // For example, D:\work\a.enc with source "docs\bid.zip" gives D:\work\bid.zip, and any
            // existing file there is overwritten.
            string destFile = Path.Combine(Path.GetDirectoryName(preDecryptionVo.EncryptedFileUrl), Path.GetFileName(preDecryptionVo.SOURCE_FILE));
            try
            {
                byte[] enc = File.ReadAllBytes(preDecryptionVo.EncryptedFileUrl);
                using (var aes = Aes.Create())
                {
                    // The key size comes from the decoded bytes. Text that is not valid Base64
                    // throws FormatException, and a length AES does not accept throws
                    // CryptographicException, so both end up as result 01.
                    aes.Key = Convert.FromBase64String(decryptStr);
                    byte[] iv = new byte[16];
                    // A file shorter than 16 bytes makes this copy throw ArgumentException, which
                    // is also reported as 01.
                    Array.Copy(enc, iv, 16);
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        // The ciphertext starts after the 16-byte IV. Wrong keys usually surface
                        // as padding errors in TransactionFinalBlock, which throws
                        // CryptographicException.
                        File.WriteAllBytes(destFile, decryptor.TransformFinalBlock(enc, 16, enc.Length - 16));
                    }
                }
            }
            catch (Exception ex) when (ex is CryptographicException || ex is FormatException || ex is ArgumentException)
            {
                LogAsyncWriter.Default.Error(ex, nameof(DecryptFile));
                return new PreDecryptQRCodeEntity { Success = false, ErrorType = "01", Msg = "文件解密失败：" + ex.Message };
            }
            // The shared object is updated only after the write succeeds, so a failed attempt
            // leaves the previous decryption fields unchanged for a retry.
            preDecryptionVo.decryptStr = decryptStr;
            preDecryptionVo.EnvelopeFileId = scanQRCode.DecryptData.key;
            preDecryptionVo.DecryptedFileUrl = destFile;
            preDecryptionVo.DecryptedFileName = Path.GetFileName(destFile);
            // The length is read back from disk, so it is the decrypted byte count that
            // DecryptionSuccessControl displays.
            preDecryptionVo.DecryptedFileLength = new FileInfo(destFile).Length;
            LogAsyncWriter.Default.Info($"文件解密成功：{destFile}", nameof(DecryptFile));
            return new PreDecryptQRCodeEntity { Success = true };
        }

        protected override void Dispose(bool disposing)
        {
            // Stopping is skipped when the control is disposed before it ever loaded, because no
            // scan is running then.
            if (disposing && loaded)
            {
                scanQRCode.StopScanning();
            }
            base.Dispose(disposing);
        }
    }
}
