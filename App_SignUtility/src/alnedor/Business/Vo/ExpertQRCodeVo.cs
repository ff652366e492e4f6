/*
 * Expert QR code data. Unlike BuyerQRCodeVo, it declares qrCodeImageBase64, so VoConverter's JSON
 * round trip from QRCodeVo carries the image through. qrcodeContent is set by hand from
 * QRCodeVo.content.
 */
namespace alnedor.Business.Vo
{
    public class ExpertQRCodeVo : HttpBaseModelVo
    {

        /**
         * 外部流转标识Id
         */
        public string tid;
        /**
         * 内部流转标识Id
         */
        public string pid;

        /**
         * 二维码解码内容
         */
        public string qrcodeContent;
        /**
         * 二维码图片(base64格式)
         */
        public string qrCodeImageBase64;
        /**
        * 二维码显示文本
        */
        public string qrCodeShowText { get; set; }

        /**
         * 二维码跳转链接
         */
        public string qrCodeJumpUrl { get; set; } = "http://www.cebpubservice.com/cashareservice/appcontentsweb.html";
    }
}
