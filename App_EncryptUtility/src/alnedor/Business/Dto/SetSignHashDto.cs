/*
 * Request model for the SetSignHashListToAppService path. All eleven parameters, hashCodeList
 * included, are strings, so any list or flag must be turned into text before it is set.
 */
namespace alnedor.Business.Dto
{
    public class SetSignHashDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.SetSignHashListToAppService; } }

        public string accessToken;
        public string hashCodeList;
        public string personalTransactionCode;
        public string platformCode;
        public string sealId;
        public string signContinued;
        public string unifiedTransactionCode;
        public string userType;
        public string PId;
        public string sealBelong;
        public string sealImageType;
    }
}
