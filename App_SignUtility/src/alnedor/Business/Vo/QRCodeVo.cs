namespace alnedor.Business.Vo
{
    /**
    * 云间数据流转系统服务接口返回的登录二维码响应对象封装
    */
    public class QRCodeVo : HttpBaseModelVo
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
        public string content;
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
