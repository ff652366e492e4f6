/*
 * Request that polls for the encryption-certificate result by a scanned code's tId.
 */
namespace alnedor.Business.Dto
{
    public class EncryptCertDto : HttpBaseModelDto
    {
        public string tId;
        public string url => HttpSvcUrl.GetEncryptCert;
    }
}
