/*
 * Full user identity and certificate record from the transaction-subject service, and the common
 * form that buyer and expert records convert through. It carries tokens, algorithms, org, user and
 * certificate types, personal and legal-representative details, certificate and signed values,
 * transaction and project identifiers, flow and code status flags and the expert id. VoConverter
 * reads certSn and legalIDCard here and writes them to the differently named buyer and expert
 * fields.
 */
namespace alnedor.Business.Vo
{
    /// <summary>
    /// Every member is a public string field with no default, so any key missing from the incoming
    /// data stays null. loginUserType and userType both describe the participant but use different
    /// code sets. id is a separate value from tid and pid, and none of these is derived from
    /// another here.
    /// </summary>
    public class UserInfoVo : HttpBaseModelVo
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
         * 交易单位组织机构类型（0：开发商；1：房地产经纪机构）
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
         * 用户身份证号摘要(身份证号做SM3摘要)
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
        * 产权交易中心的参与方类型（0：购房者；1：产权方）
        */
        public string loginUserType;

        /**
         * 产权交易中心的参与方类型（01：购房者；02：产权方；03：房地产经纪机构执业人员；）
         */
        public string userType;

        /**
         * 用户姓名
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
        public string certSn;

        /**
         * 法定代表人身份证号
         */
        public string legalIDCard;

        /**
         * 单证类型（00：合同订立单证；01：交易单证）
         */
        public string caType;

        /**
         * 证书归属类型（0：个人；1：单位）
         */
        public string certBelongType;
        /**
         * 流转方式标识（01新模式，02老模式）
         */
        public string flowType;
        /**
         * 法定代表人或主要负责人的手机号
         */
        public string managerTelephoneNum;
        /**
         * 产权项目编号（网签服务平台颁发的产权项目编号）
         */
        public string pid;

        /**
         * 第三方交易平台访问Token
         */
        public string tradingPlatformAccessToken;

        /**
         * 云平台外部流转标识Id
         */
        public string id;
        /**
         * 代码状态（0/开启，1/关闭）
         */
        public string sharedCodeStatus;
        /**
        * 单证类型（14：交易单证；可用于云间数据流转预留参数）
        */
        public string type;
        /**
        * 印章用途人机交互标识（02：委托书；07：交易单证）
        */
        public string useStatus;
        /**
         * 专家标识Id
         */
        public string expertId;
    }
}
