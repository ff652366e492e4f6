/*
 * Request that polls for decrypted data by the scanned code's tId.
 */
namespace alnedor.Business.Dto
{
    public class DecryptDataDto : HttpBaseModelDto
    {
        public string tId;
        public string url => HttpSvcUrl.GetDecryptData;
    }
}
