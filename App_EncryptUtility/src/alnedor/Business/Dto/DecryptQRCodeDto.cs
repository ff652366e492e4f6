/*
 * Request for a decryption QR code; after fetching it, ScanQRHelper sends the stored envelope.
 */
namespace alnedor.Business.Dto
{
    public class DecryptQRCodeDto : HttpBaseModelDto
    {
        public string platformCode;
        public string unifiedTransactionCode;
        public string personalTransactionCode;
        public string userType;
        public string url => HttpSvcUrl.GetDecryptQRCode;
    }
}
