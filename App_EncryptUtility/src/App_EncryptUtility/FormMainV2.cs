/*
 * Overrides the scan step so that it runs the V2 scan window. The dialog is built from whichever
 * of the three QR DTO types arrives, and the user, certificate and error are read back from it.
 */
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    /// <summary>
    /// 服务版本2的主窗口：使用V2扫码窗口和接口
    /// </summary>
    public class FormMainV2 : FormMain
    {
        public FormMainV2(string[] args = null) : base(args)
        {
        }

        protected override DialogResult Scan(HttpBaseModelDto dto, out UserInfoVo scanUser, out EncryptCertVo cert, out string error)
        {
            // Picks the constructor by the DTO's runtime type. Anything that is neither a login
            // nor an encrypt DTO is cast to AuthorEncryptQRCodeDto, so any other non-null type
            // throws InvalidCastException here.
            FormScanQRCodeV2 form = dto is LoginQRCodeDto login ? new FormScanQRCodeV2(serviceUrl, login)
                : dto is EncryptQRCodeDto encrypt ? new FormScanQRCodeV2(serviceUrl, encrypt)
                : new FormScanQRCodeV2(serviceUrl, (AuthorEncryptQRCodeDto)dto);
            using (form)
            {
                DialogResult result = form.ShowDialog(this);
                // The outputs are read after the modal dialog returns but before the using block
                // disposes the form.
                scanUser = form.scanQRCode.User;
                // The authorised-encryption certificate takes priority, and the plain encryption
                // certificate is used only when it is null.
                cert = form.scanQRCode.AuthorEncryptCert ?? form.scanQRCode.EncryptCert;
                error = form.scanQRCode.ErrorDesc;
                return result;
            }
        }
    }
}
