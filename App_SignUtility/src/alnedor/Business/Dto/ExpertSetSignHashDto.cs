/*
 * Expert counterpart of BuyerSetSignHashDto, without accessToken or the transaction codes. It
 * sends the digest list, platform, seal, continuity flag, user type, project id and tool code to
 * the expert controller.
 */
namespace alnedor.Business.Dto
{
    public class ExpertSetSignHashDto : HttpBaseModelDto
    {
        /**
         * 数据流转返回的摘要Base64数据列表(单次签名的列表长度大于1)
         */
        public string hashCodeList;
        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;
        /**
         * 印章标识Id（印章所属单位的统一社会信用代码）
         */
        public string sealId;
        /**
         * 是否连续签章（当前支持"10"）
         */
        public string signContinued;
        /**
        * 专家端参与方类型（01：购房者；02：产权方；03：房地产经纪机构执业人员；）
        */
        public string userType;
        /**
        * 产权项目编号（单笔签署时不传）
        */
        public string pId;
        /**
        * 工具标识（数据链码：SJLMDMA；数字合同：SZHTA001）
        */
        public string toolCode;

        public string url
        {
            get { return HttpSvcUrl.ExpSetSignHashListToAppService; }

        }
    }
}
