using System;
using System.Collections.Generic;

namespace alnedor.Business.Vo
{
    /// <summary>
    /// Signature reply. The helper waits until signValueResults has a non-blank first entry.
    /// </summary>
    public class SignValueListVo : HttpBaseModelVo
    {
        /// <summary>
        /// 签名算法 PKCS#1:1024:SHA256
        /// </summary>
        public string algorithm;
        /// <summary>
        /// CA机构类型 01为CFCA
        /// </summary>
        public string caOrgType;
        /// <summary>
        /// 用户公钥
        /// </summary>
        public string pubCert;
        /// <summary>
        /// 生成签名时的原文，供服务端验签
        /// </summary>
        public string signOriVal;
        /// <summary>
        /// 自定义明文对应的签名数据
        /// </summary>
        public string signatureValue;
        /// <summary>
        /// 签名数据集合
        /// </summary>
        public string signatureValueList;
        /// <summary>
        /// Starts as an empty list so Count can be read even when the reply leaves out the field.
        /// </summary>
        public List<String> signValueResults = new List<string>();
    }
}
