/*
 * Request for the buyer exit-signing status endpoint. Its only parameter, PId, is sent under that
 * exact key.
 */
namespace alnedor.Business.Dto
{
    public class BuyerExitSignStatusDto : HttpBaseModelDto
    {
        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string PId;

        public string url
        {
            get { return HttpSvcUrl.ByrGetIsExitSignCntn; }

        }
    }
}
