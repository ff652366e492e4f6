/*
 * Request model for the GetSignValue path, with tId as its single parameter.
 */
namespace alnedor.Business.Dto
{
    public class SignValueDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.GetSignValue; } }
        public string tId;
    }
}
