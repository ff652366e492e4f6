/*
 * Fetches encryption certificate details for one tId.
 */
namespace alnedor.Business.Dto
{
    public class EncryptCertDto : HttpBaseModelDto
    {
        public string tId;
        public string url
        {
            get { return HttpSvcUrl.GetEncryptCert; }
        }
    }
}
