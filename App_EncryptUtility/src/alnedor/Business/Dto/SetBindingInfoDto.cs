/*
 * Request model for the SetBindingInfo path. Its eight string fields become query pairs, or form
 * parts through GetFormDataContent, where each one must be non-null.
 */
namespace alnedor.Business.Dto
{
    public class SetBindingInfoDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.SetBindingInfo; } }
        public string accessToken;
        public string unifiedTransactionCode;
        public string personalTransactionCode;
        public string loginUserType;
        public string orgCode;
        public string platformCode;
        public string userId;
        public string platformUserName;
    }
}
