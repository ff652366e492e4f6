/*
 * Asks the buyer service for the seal images tied to a transaction. The request is identified by
 * token, the two transaction codes, the platform and the login user type.
 */
namespace alnedor.Business.Dto
{
    public class BuyerSignImageListDto : HttpBaseModelDto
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
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;

        /**
       * 产权交易中心的参与方类型（01：购房者；02：产权方；03：房地产经纪机构执业人员；）
       */
        public string loginUserType;

        /// <summary>
        /// The path is read from a static HttpSvcUrl field on every call, so assigning that field
        /// redirects every instance.
        /// </summary>
        public string url
        {
            get { return HttpSvcUrl.ByrGetSealImageListInfo; }

        }

    }
}
