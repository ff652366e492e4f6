namespace alnedor.Business.Vo
{
    /// <summary>
    /// One signature request item together with its original text and digest.
    /// </summary>
    public class SignValueVo : HttpBaseModelVo
    {
        /// <summary>
        /// 签名key
        /// </summary>
        public string signKey;
        /// <summary>
        /// 生成签名时的原文，供服务端验签
        /// </summary>
        public string signOriVal;
        /// <summary>
        /// 内容摘要，自定义明文的32位大写MD5作为签名数据
        /// </summary>
        public string signatureValue;
        /// <summary>
        /// 签名类型
        /// </summary>
        public string signType;
    }
}
