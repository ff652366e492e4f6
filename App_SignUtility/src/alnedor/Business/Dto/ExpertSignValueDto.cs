/*
 * Fetches the expert signature value for one tid.
 */
namespace alnedor.Business.Dto
{
    public class ExpertSignValueDto : HttpBaseModelDto
    {
        public string tid;

        public string url
        {
            get { return HttpSvcUrl.ExpGetSignValue; }

        }
    }
}
