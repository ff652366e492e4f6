/*
 * Request for ScanQRHelper's author-decrypt QR code; url is a literal path, not an HttpSvcUrl
 * value.
 */
namespace alnedor.Business.Dto
{
    public class AuthorDecryptQRCodeDto : HttpBaseModelDto
    {
        public string platformCode;
        public string loginUserType;
        public string orgCode;
        public string idCard;
        public string url => "/decryptController/noIdentityDecryptQRCodeContent";
    }
}
