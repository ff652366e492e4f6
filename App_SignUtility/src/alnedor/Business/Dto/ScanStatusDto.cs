/*
 * Polls whether the transaction-subject QR code was scanned, by tId.
 */
namespace alnedor.Business.Dto
{
    public class ScanStatusDto : HttpBaseModelDto
    {
        public string tId;

        public string url
        {
            get { return HttpSvcUrl.GetQRCodeIsScanned; }

        }
    }
}
