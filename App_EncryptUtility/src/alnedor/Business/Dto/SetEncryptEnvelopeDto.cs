/*
 * Request model for the SetEncryptEnvelope path, carrying tId, the access token, both transaction
 * codes and encryptInfoJson as strings.
 */
namespace alnedor.Business.Dto
{
    public class SetEncryptEnvelopeDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.SetEncryptEnvelope; } }
        public string tId;
        public string accessToken;
        public string unifiedTransactionCode;
        public string personalTransactionCode;
        public string encryptInfoJson;
    }
}
