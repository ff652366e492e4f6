/*
 * Asks the transaction-subject service for seal images. The request is identified by token,
 * transaction codes, hashed ID number, legal and org codes, certificate owner type, project and
 * flow ids, and platform.
 */
namespace alnedor.Business.Dto
{
    public class SignImageListDto : HttpBaseModelDto
    {
        /**
         * 第三方平台访问令牌
         */
        public string accessToken;

        /**
         * 个人业务标识（签署转账申请书对应的操作流水号）
         */
        public string personalTransactionCode;

        /**
         * 统一业务标识（房屋交易统一备案编号）
         */
        public string unifiedTransactionCode;

        /**
         * 身份证号做SM3摘要
         */
        public string idCardMD5;

        /**
         * 统一社会信用代码，如果还是法人，值与购房者身份证号一致
         */
        public string legalCode;

        /**
         * 组织机构代码，与统一社会信用代码对应
         */
        public string orgCode;

        /**
         * 印章对应证书所属类型
         */
        public string certBelongType;

        /**
         * 产权交易中心发布产权交易项目编号
         */
        public string PId;
        /**
         * 域名传输中是否连续签署的数据通过该字段传输
         */
        public string TId;

        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;

        /// <summary>
        /// PId and TId are sent with capital letters, matching the field names exactly.
        /// GetUrlWithQueryProperty would send none of these, since they are fields rather than
        /// properties.
        /// </summary>
        public string url
        {
            get { return HttpSvcUrl.GetSealImageListInfo; }

        }

    }
}
