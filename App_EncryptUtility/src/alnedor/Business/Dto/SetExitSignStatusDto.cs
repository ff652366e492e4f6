/*
 * Request model for the SetExitSignCntn path, with PId, accessToken and platformCode as its
 * fields.
 */
namespace alnedor.Business.Dto
{
    public class SetExitSignStatusDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.SetExitSignCntn; } }
        public string PId;
        public string accessToken;
        public string platformCode;
    }
}
