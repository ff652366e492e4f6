namespace alnedor.Business.Vo
{
    /// <summary>
    /// Encryption certificate reply. The scan helper treats it as a result only when both
    /// encPubCert and caOrgType are non-empty.
    /// </summary>
    public class EncryptCertVo : HttpBaseModelVo
    {
        /// <summary>
        /// 签名算法 PKCS#1:2048:SHA256
        /// </summary>
        public string algorithm;
        public string algorithmType;
        /// <summary>
        /// CA机构类型 01为CFCA
        /// </summary>
        public string caOrgType;
        public string createTime;
        /// <summary>
        /// 加密证书序列号
        /// </summary>
        public string encCertSn;
        /// <summary>
        /// 用户加密证书
        /// </summary>
        public string encPubCert;
        public string personalTransactionCode;
        /// <summary>
        /// 用户公钥
        /// </summary>
        public string pubCert;
        /// <summary>
        /// 签名证书序列号
        /// </summary>
        public string signCertSn;
        /// <summary>
        /// 生成签名时的原文，供服务端验签
        /// </summary>
        public string signOriVal;
        /// <summary>
        /// 自定义明文的32位大写MD5作为签名数据
        /// </summary>
        public string signatureValue;
        public string telephoneNum;
        public string tid;
        public string unifiedTransactionCode;
        public string id;
        public string type;
        public string useStatus;
    }
}
