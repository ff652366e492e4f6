/*
 * Encryption and signing certificate data for a transaction. It carries both certificate serials
 * and public certificates, the algorithm, org type, signed values, transaction identifiers and the
 * type and useStatus codes.
 */
namespace alnedor.Business.Vo
{
    /// <summary>
    /// encCertSn and encPubCert sit beside signCertSn and pubCert, so one response carries both the
    /// encryption and the signing certificate. The base class declares no members, so every value
    /// lives in the fields listed here.
    /// </summary>
    public class EncryptCertVo : HttpBaseModelVo
    {
        /**
        * 签名摘要算法标识
        */
        public string algorithm;
        /**
        * 印章所属单位组织机构类型（0：购房者；1：卖方银行；2：买方银行）
        */
        public string caOrgType;
        /**
         * 创建时间
         */
        public string createTime;
        /**
         * 签名证书的的十六进制序列号
         */
        public string encCertSn;
        /**
         * 签名公钥证书
         */
        public string encPubCert;
        /**
         * 个人业务标识（签署转账申请书对应的操作流水号）
         */
        public string personalTransactionCode;
        /**
        * 签名公钥证书
        */
        public string pubCert;
        /**
         * 签名证书的的十六进制序列号
         */
        public string signCertSn;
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
        * 业务主键
        */
        public string id;

        /**
        * 单证类型（14：交易单证；可用于云间数据流转预留参数）
        */
        public string type;

        /**
        * 印章用途人机交互标识（02：委托书；07：交易单证）
        */
        public string useStatus;

    }
}
