/*
 * Expert identity and certificate data after a QR login. It holds algorithms, org and user types,
 * name and ID number, project id, public certificate, signed values, phone, tid, certificate
 * serial and expert id. VoConverter copies signCertSn to and from UserInfoVo.certSn by hand.
 */
namespace alnedor.Business.Vo
{
    /// <summary>
    /// This type has no token, transaction codes or legal-representative fields. It drops them when
    /// converted from UserInfoVo and leaves them null when converted back.
    /// </summary>
    public class ExpertUserInfoVo : HttpBaseModelVo
    {

        /**
    	 * 签名摘要算法标识
    	 */
        public string algorithm;
        /**
         * 摘要签名值对应的签名算法（RSA/SM2）
         */
        public string algorithmType;
        /**
         * 产权交易中心的组织机构类型（0：开发商；1：房地产经纪机构）
         */
        public string caOrgType;
        /**
         * 创建时间
         */
        public string createTime;
        /**
         * 用户身份证号
         */
        public string idCard;
        /**
        * 产权交易中心的参与方类型（0：购房者；1：产权方）
        */
        public string loginUserType;
        /**
         * 用户姓名
         */
        public string personName;
        /**
        * 产权项目编号（单笔签署时不传）
        */
        public string pid;
        /**
         * 签名公钥证书
         */
        public string pubCert;
        /**
         * 经过验证后的摘要值，Base64编码
         */
        public string signOriVal;
        /**
         * 签名后的签名值，Base64编码
         */
        public string signatureValue;
        /**
         * 法定代表人的手机号
         */
        public string telephoneNum;
        /**
         * 外部流转标识Id
         */
        public string tid;

        /**
         * 签名证书的序列号
         */
        public string signCertSn;

        /**
        * 专家标识Id
        */
        public string expertId;

    }
}
