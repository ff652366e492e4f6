/*
 * Binds the app-side identity to a platform user. It sends token, transaction codes, login user
 * type, org code, platform code, userId and platformUserName to the login controller's binding
 * path. Null fields are omitted.
 */
namespace alnedor.Business.Dto
{
    public class SetBindingInfoDto : HttpBaseModelDto
    {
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
         * 产权交易中心的组织机构类型（0：房管局；1：证券公司；2：银行；3：买方银行；4：卖方银行；5：监管银行）
         */
        public string loginUserType;

        /**
         * （交易单位对应的）组织机构代码
         */
        public string orgCode;

        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;

        public string userId;

        public string platformUserName;

        public string url
        {
            get { return HttpSvcUrl.SetBindingInfo; }

        }
    }
}
