/*
 * Fetches the transaction-subject signature value for one tId.
 */
namespace alnedor.Business.Dto
{
    public class SignValueDto : HttpBaseModelDto
    {
        public string tId;

        public string url
        {
            get { return HttpSvcUrl.GetSignValue; }

        }
    }
}
