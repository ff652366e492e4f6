/*
 * Requests exit from continuous signing on the transaction-subject controller. TId and PId are
 * sent with their capital letters, unlike the lowercase tid used by the buyer and expert variants.
 */
namespace alnedor.Business.Dto
{
    public class SetExitSignStatusDto : HttpBaseModelDto
    {
        /**
         * 二维码唯一标识，在APP端生成
         */
        public string TId;
        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string PId;
        /**
         * 第三方平台访问令牌
         */
        public string accessToken;
        /**
         * 平台编码，指平台应用提供商所属平台标识编码（详见附表撤销）
         */
        public string platformCode;

        public string url
        {
            get { return HttpSvcUrl.SetExitSignCntn; }

        }
    }
}
