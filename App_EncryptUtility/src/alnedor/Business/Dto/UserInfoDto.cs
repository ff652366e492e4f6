/*
 * Request model for the GetUserInfo path, with tId as its single parameter.
 */
namespace alnedor.Business.Dto
{
    public class UserInfoDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.GetUserInfo; } }
        public string tId;
    }
}
