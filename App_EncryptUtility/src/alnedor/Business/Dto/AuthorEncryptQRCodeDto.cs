/*
 * Request for an author-encryption QR code, identified only by platform code.
 */
namespace alnedor.Business.Dto
{
    public class AuthorEncryptQRCodeDto : HttpBaseModelDto
    {
        public string platformCode;
        public string url => HttpSvcUrl.GetAuthorEncryptQRCode;
    }
}
