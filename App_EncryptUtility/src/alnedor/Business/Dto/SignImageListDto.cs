/*
 * Request model for the GetSealImageListInfo path, sending the access token, both transaction
 * codes and certBelongType.
 */
namespace alnedor.Business.Dto
{
    public class SignImageListDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.GetSealImageListInfo; } }
        public string accessToken;
        public string personalTransactionCode;
        public string unifiedTransactionCode;
        public string certBelongType;

    }
}
