/*
 * Exit-signing status query for the transaction-subject controller. It sends PId and tId under
 * those exact keys.
 */
namespace alnedor.Business.Dto
{
    public class ExitSignStatusDto : HttpBaseModelDto
    {
        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string PId;

        public string tId;

        public string url
        {
            get { return HttpSvcUrl.GetIsExitSignCntn; }

        }
    }
}
