/*
 * Tells the expert service to leave continuous signing, sending PId and tid. Unlike the buyer
 * variant, there is no access token.
 */
namespace alnedor.Business.Dto
{
    public class ExpertSetExitSignStatusDto : HttpBaseModelDto
    {

        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string PId;

        /**
         * 二维码唯一标识，在APP端生成
         */
        public string tid;

        public string url
        {
            get { return HttpSvcUrl.ExpSetExitSignCntn; }

        }
    }
}
