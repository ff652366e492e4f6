/*
 * Request for the transaction-subject withdraw-signature QR code. It sends platformCode and the
 * signing certificate serial certSn.
 */
namespace alnedor.Business.Dto
{
    public class RemoveSignQRCodeDto : HttpBaseModelDto
    {
        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;


        /**
         * 签名证书序列号
         */
        public string certSn;


        public string url
        {
            get { return HttpSvcUrl.GetRemoveSignQRCode; }

        }
    }
}
