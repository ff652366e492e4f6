/*
 * Request for the expert withdraw-signature QR code. It sends the platform and tool identifiers
 * and the signing certificate serial to the expert controller.
 */
namespace alnedor.Business.Dto
{
    public class ExpertRemoveSignQRCodeDto : HttpBaseModelDto
    {
        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;


        /**
         * 工具标识（数据链码：SJLMDMA；数字合同：SZHTA001）
         */
        public string toolCode;

        public string signCertSn;

        public string url
        {
            get { return HttpSvcUrl.ExpGetRemoveSignQRCode; }

        }
    }
}
