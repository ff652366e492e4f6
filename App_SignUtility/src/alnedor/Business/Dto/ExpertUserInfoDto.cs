/*
 * Fetches expert login information for a scanned QR code, identified by tid alone.
 */
namespace alnedor.Business.Dto
{
    public class ExpertUserInfoDto : HttpBaseModelDto
    {
        /**
         * 域名传输中是否连续签署的数据通过该字段传输 ,
         * 通过扫码返回的二维码中获取
         */
        public string tid;

        public string url
        {
            get { return HttpSvcUrl.ExpGetUserInfo; }

        }
    }
}
