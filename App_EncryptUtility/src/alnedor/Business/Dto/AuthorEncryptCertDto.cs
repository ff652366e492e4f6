/*
 * Request that polls for an author-encryption certificate result by the code's tId.
 */
namespace alnedor.Business.Dto
{
    public class AuthorEncryptCertDto : HttpBaseModelDto
    {
        public string tId;
        public string url => HttpSvcUrl.GetAuthorEncCertInfo;
    }
}
