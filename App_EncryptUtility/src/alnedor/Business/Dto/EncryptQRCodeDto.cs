/*
 * Request for an encryption QR code; it has the same fields as DecryptQRCodeDto but a different
 * endpoint.
 */
namespace alnedor.Business.Dto
{
    public class EncryptQRCodeDto : HttpBaseModelDto
    {
        public string platformCode;
        public string unifiedTransactionCode;
        public string personalTransactionCode;
        public string userType;
        public string url => HttpSvcUrl.GetEncryptQRCode;
    }
}
