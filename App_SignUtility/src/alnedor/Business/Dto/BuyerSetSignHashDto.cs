/*
 * Carries the digest list and the seal, platform, user and project identifiers the buyer service
 * needs before signing. Every field is a string, so GetFormDataContent sends each non-null one as
 * a UTF-8 part and GetUrlWithQuery as a key=value pair. Fields left null are omitted entirely.
 */
namespace alnedor.Business.Dto
{
    public class BuyerSetSignHashDto : HttpBaseModelDto
    {


        /**
         * 第三方平台访问令牌（前置校验获取类型02）
         */
        public string accessToken;

        /**
         * 数据流转返回的摘要Base64数据列表(单次签名的列表长度大于1)
         */
        public string hashCodeList;

        /**
         * 个人业务标识（签署转账申请书对应的操作流水号）
         */
        public string personalTransactionCode;
        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;
        /**
         * 印章标识Id（印章所属单位的统一社会信用代码）
         */
        public string sealId;
        /**
         * 是否连续签章（当前支持"10"）
         */
        public string signContinued;
        /**
         * 统一业务标识（存量交易统一备案编号）
         */
        public string unifiedTransactionCode;
        /**
        * 产权交易中心的参与方类型（01：购房者；02：产权方；03：房地产经纪机构执业人员；）
        */
        public string userType;
        /**
        * 产权项目编号（单笔签署时不传）
        */
        public string pId;
        /**
        * 工具标识（数据链码：SJLMDMA；数字合同：SZHTA001）
        */
        public string toolCode;

        public string url
        {
            get { return HttpSvcUrl.ByrSetSignHashListToAppService; }

        }
    }
}
