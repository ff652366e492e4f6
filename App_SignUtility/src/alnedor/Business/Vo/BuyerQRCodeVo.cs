/*
 * Buyer QR code data. VoConverter fills qrcodeContent from QRCodeVo.content. qrCodeJumpUrl starts
 * with a fixed link that deserialization replaces only when the JSON carries that key.
 */
namespace alnedor.Business.Vo
{
    public class BuyerQRCodeVo : HttpBaseModelVo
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
        * 二维码显示文本
        */
        public string qrCodeShowText { get; set; }

        /**
         * 二维码跳转链接
         */
        public string qrCodeJumpUrl { get; set; } = "http://www.cebpubservice.com/cashareservice/appcontentsweb.html";
    }
}
