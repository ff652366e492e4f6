/*
 * Tells the buyer service to leave continuous signing, sending PId, accessToken and tid. PId keeps
 * its capital letters as the key.
 */
namespace alnedor.Business.Dto
{
    public class BuyerSetExitSignStatusDto : HttpBaseModelDto
    {

        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string PId;

        /**
         * 第三方平台访问令牌
         */
        public string accessToken;

        /**
         * 二维码唯一标识，在APP端生成
         */
        public string tid;

        public string url
        {
            get { return HttpSvcUrl.ByrSetExitSignCntn; }

        }
    }
}
