/*
 * Buyer identity and certificate data returned after a QR login. It covers token, algorithms, org
 * and user types, personal and legal-representative details, the public certificate, signed
 * values, tid and transaction codes. VoConverter maps it to and from UserInfoVo by JSON round
 * trip. The certificate serial and legal ID are copied by hand, because they are named signCertSn
 * and legalIdCard here but certSn and legalIDCard there.
 */
namespace alnedor.Business.Vo
{
    /// <summary>
    /// Fields with no counterpart on the other side are lost in that round trip. For example,
    /// UserInfoVo.userType and flowType do not survive conversion to this type.
    /// </summary>
    public class BuyerUserInfoVo : HttpBaseModelVo
    {

        /**
         * 云间数据流转系统返回用户信息
         */
        public string accessToken;
        /**
    	 * 签名摘要算法标识
    	 */
        public string algorithm;
        /**
         * 摘要签名值对应的签名算法（RSA/SM2）
         */
        public string algorithmType;
        /**
         * 购房者客户端的组织机构类型（0：房管局；1：证券公司；2：银行；3：买方银行；4：卖方银行；5：监管银行）
         */
        public string caOrgType;
        /**
         * 创建时间
         */
        public string createTime;
        /**
         * 购房者身份证号
         */
        public string idCard;
        /**
         * 购房者身份证号摘要(身份证号做SM3摘要)
         */
        public string idCardMD5;
        /**
         * 法定代表人或主要负责人身份证件号码（统一社会信用代码和法定代表人/主要负责人身份证件号码应当一致）
         */
        public string legalCode;
        /**
         * 法定代表人姓名（如果是法定代表人，与购房者姓名一致）
         */
        public string legalName;
        /**
         * 法定代表人标识（0：法定代表人；1：主要负责人；2：负责人）
         */
        public string legalRepresent;
        /**
        * 购房者客户端的参与方类型（0：购房者；1：卖方银行；2：买方银行）
        */
        public string loginUserType;
        /**
         * 购房者姓名
         */
        public string personName;
        /**
         * 个人业务标识（签署转账申请书对应的操作流水号）
         */
        public string personalTransactionCode;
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
         * 统一业务标识（存量交易统一备案编号）
         */
        public string unifiedTransactionCode;

        /**
         * 签名证书的序列号
         */
        public string signCertSn;

        /**
        * 法定代表人身份证号
        */
        public string legalIdCard;


    }
}
