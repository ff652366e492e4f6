/*
 * Asks the expert service for seal images by expertId, login user type, signature algorithm and
 * timestamp flag. isSealTimestamp starts null and is left out unless a caller sets it.
 */
namespace alnedor.Business.Dto
{
    public class ExpertSignImageListDto : HttpBaseModelDto
    {

        /**
         * 专家标识Id
         */
        public string expertId;
        /**
        * 专家客户端的参与方类型（01：购房者；02：产权方；03：房地产经纪机构执业人员；）
        */
        public string loginUserType;
        /**
         * 摘要信息的签名算法（RSA/SM2）
         */
        public string algorithmType;

        /**
         * 时间戳印章类型1不带时间戳2带时间戳默认为2
         */
        public string isSealTimestamp;

        public string url
        {
            get { return HttpSvcUrl.ExpGetSealImageListInfo; }

        }

    }
}
