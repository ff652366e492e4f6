/*
 * Request for the expert exit-signing status endpoint. PId is its only parameter.
 */
namespace alnedor.Business.Dto
{
    public class ExpertExitSignStatusDto : HttpBaseModelDto
    {
        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string PId;

        public string url
        {
            get { return HttpSvcUrl.ExpGetIsExitSignCntn; }

        }
    }
}
