/*
 * Requests signer certificate details from the expert service by tid and pid. Both keys are sent
 * in lowercase.
 */
namespace alnedor.Business.Dto
{
    public class ExpertSignUserInfoDto : HttpBaseModelDto
    {

        /**
         * 域名传输中是否连续签署的数据通过该字段传输 ,通过扫码返回的二维码中获取
         */
        public string tid;
        /**
         * 内部流转标识Id
         */
        public string pid;


        public string url
        {
            get { return HttpSvcUrl.ExpGetSignUserInfo; }

        }
    }
}
