/*
 * A fetched QR code. When qrCodeImageBase64 is present, ScanQRHelper shows that image instead of
 * drawing content, and it passes tid to every later status and result request.
 */
namespace alnedor.Business.Vo
{
    public class QRCodeVo : HttpBaseModelVo
    {
        public string tid;//交易码
        public string pid;
        /// <summary>
        /// 二维码内容，以 sns://开头
        /// </summary>
        public string content;
        public string qrCodeImageBase64;
        /// <summary>
        /// 二维码内容解释
        /// </summary>
        public string qrCodeShowText { get; set; }
        public string qrCodeJumpUrl { get; set; } = "http://www.cebpubservice.com/cashareservice/appcontentsweb.html";
    }
}
