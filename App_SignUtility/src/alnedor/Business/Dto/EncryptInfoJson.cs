/*
 * Matches the entry shape described for SetEncryptEnvelopeDto.encryptInfoJson: EncryptInfoJson
 * wraps a list of EncryptInfo records, each holding a certificate serial, an org type and a key
 * string.
 */
using System.Collections.Generic;

namespace alnedor.Business.Dto
{
    public class EncryptInfoJson
    {
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add entries straight away.
        /// </summary>
        public List<EncryptInfo> encryptInfoList = new List<EncryptInfo>();
    }
    public class EncryptInfo
    {
        /**
         * 签名证书的的十六进制序列号
         */
        public string key;
        /**
        * 签名证书的的十六进制序列号
        */
        public string encCertSn;
        /**
         * 印章所属单位组织机构类型（0：不动产登记机构；1：银行）
         */
        public string caOrgType;
        /**
        * 模式解密后的秘钥信息
        */
        public string encryptStr;
    }
}
