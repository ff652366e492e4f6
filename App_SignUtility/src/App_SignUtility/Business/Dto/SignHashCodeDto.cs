/*
 * Pairs a key with the Base64 digest that is to be signed.
 */
namespace App_SignUtility.Business.Dto
{
    /// <summary>
    /// 待签名摘要
    /// </summary>
    public class SignHashCodeDto
    {
        public string signKey;
        /// <summary>摘要值，Base64编码</summary>
        public string signOriVal;
    }
}
