/*
 * Fetches the buyer signature value for one tid.
 */
namespace alnedor.Business.Dto
{
    public class BuyerSignValueDto : HttpBaseModelDto
    {
        public string tid;

        public string url
        {
            get { return HttpSvcUrl.ByrGetSignValue; }
        }
    }
}
