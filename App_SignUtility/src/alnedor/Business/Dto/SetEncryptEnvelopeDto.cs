/*
 * Sends an encryption envelope for one tId to the decrypt controller. encryptInfoJson is a single
 * string, so the entry list arrives already serialized. EncryptInfo holds matching key, caOrgType
 * and encryptStr fields.
 */
namespace alnedor.Business.Dto
{
    public class SetEncryptEnvelopeDto : HttpBaseModelDto
    {
        /**
         * 数据流转返回的UUID数据，用于关联查询所谓的 存储数据
         */
        public string tId;

        /**
         * 第三方平台访问令牌
         */
        public string accessToken;

        /**
         * 统一业务标识（存量交易统一备案编号）
         */
        public string unifiedTransactionCode;

        /**
         * 个人业务标识（签署转账申请书对应的操作流水号）
         */
        public string personalTransactionCode;

        /**
         * JSON[{"key":"senderCertSn"，"caOrgType":"","encryptStr":""},{...}]
         */
        public string encryptInfoJson;

        public string url
        {
            get { return HttpSvcUrl.SetEncryptEnvelope; }

        }
    }
}
