/*
 * User details returned after a login, signing or decryption scan. ScanQRHelper treats the scan as
 * complete once accessToken, idCardMD5 or legalCode is non-blank, and for a type 14 scan it copies
 * accessToken into the decryption envelope.
 */
namespace alnedor.Business.Vo
{
    public class UserInfoVo : HttpBaseModelVo
    {
        /// <summary>
        /// 交易码
        /// </summary>
        public string accessToken;

        /// <summary>
        /// 签名算法 PKCS#1:1024:SHA256
        /// </summary>
        public string algorithm;

        public string algorithmType;

        /// <summary>
        /// CA机构类型 01为CFCA
        /// </summary>
        public string caOrgType;

        public string createTime;

        /// <summary>
        /// 身份证号
        /// </summary>
        public string idCard;

        /// <summary>
        /// 身份证号md5加密值
        /// </summary>
        public string idCardMd5;

        /// <summary>
        /// ScanQRHelper's completion checks read this field, not idCardMd5 above.
        /// </summary>
        public string idCardMD5;

        /// <summary>
        /// 法人身份证号md5加密值
        /// </summary>
        public string legalCode;

        /// <summary>
        /// 企业法人姓名
        /// </summary>
        public string legalName;
        public string legalRepresent;
        public string loginUserType;
        public string userType;
        public string personName;
        public string personalTransactionCode;
        /// <summary>
        /// 用户公钥
        /// </summary>
        public string pubCert;
        /// <summary>
        /// 生成签名时的原文，供服务端验签
        /// </summary>
        public string signOriVal;
        /// <summary>
        /// 自定义明文的32位大写MD5作为签名数据
        /// </summary>
        public string signatureValue;
        /// <summary>
        /// 手机号
        /// </summary>
        public string telephoneNum;
        public string tid;
        public string unifiedTransactionCode;

        public string certSn;

        public string legalIDCard;

        public string caType;

        public string certBelongType;

        public string flowType;

        public string managerTelephoneNum;

        public string pid;

        /// <summary>
        /// Kept separate from accessToken; ScanQRHelper copies only accessToken into the envelope.
        /// </summary>
        public string tradingPlatformAccessToken;

        public string id;

        public string sharedCodeStatus;

        public string type;

        public string useStatus;

        public string expertId;
    }
}
