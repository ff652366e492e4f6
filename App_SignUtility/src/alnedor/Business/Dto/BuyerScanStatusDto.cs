/*
 * Polls whether the buyer QR code has been scanned, sending only tid.
 */
namespace alnedor.Business.Dto
{
    public class BuyerScanStatusDto : HttpBaseModelDto
    {
        public string tid;

        public string url
        {
            get { return HttpSvcUrl.ByrGetQRCodeIsScanned; }

        }
    }
}
