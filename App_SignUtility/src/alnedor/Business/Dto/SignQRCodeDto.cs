/*
 * Request for the transaction-subject signing QR code, sending only platformCode.
 */
namespace alnedor.Business.Dto
{
    public class SignQRCodeDto : HttpBaseModelDto
    {
        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;

        public string url
        {
            get { return HttpSvcUrl.GetSignQRCode; }

        }
    }
}
