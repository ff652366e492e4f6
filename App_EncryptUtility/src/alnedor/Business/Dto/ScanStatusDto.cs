/*
 * Request model for the GetQRCodeIsScanned path, with tId as its single parameter.
 */
namespace alnedor.Business.Dto
{
    public class ScanStatusDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.GetQRCodeIsScanned; } }
        public string tId;
    }
}
