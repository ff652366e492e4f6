/*
 * Polls whether the expert QR code has been scanned, sending only tid.
 */
namespace alnedor.Business.Dto
{
    public class ExpertScanStatusDto : HttpBaseModelDto
    {
        public string tid;

        public string url
        {
            get { return HttpSvcUrl.ExpGetQRCodeIsScanned; }

        }
    }
}
