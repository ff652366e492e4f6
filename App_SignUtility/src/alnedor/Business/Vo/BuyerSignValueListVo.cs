/*
 * Buyer signing result with certificate, algorithm, original and signed values, and transaction
 * identifiers. signatureValueList keeps every per-digest signature in one "|"-separated string,
 * while signValueResults is a separate list.
 */
using System.Collections.Generic;

namespace alnedor.Business.Vo
{
    /// <summary>
    /// Fields missing from the JSON stay null, except signValueResults, which keeps its initial
    /// empty list when the key is absent.
    /// </summary>
    public class BuyerSignValueListVo : HttpBaseModelVo
    {
        /**
         * 签名摘要算法标识
         */
        public string algorithm;
        /**
         * 印章所属组织类型（0：个人；1：执业组织（事务所，审计机构）；）
         */
        public string caOrgType;
        /**
         * 签名公钥证书的Base64编码
         */
        public string pubCert;
        /**
         * 经过验证后的原始签名值列表
         */
        public string signOriVal;
        /**
         * 出电子印章系统给的原始签名值多签名Base64编码后的结果
         */
        public string signatureValue;
        /**
         * 包含各个摘要签名值Base64文本的列表文本，以|作为分割符
         */
        public string signatureValueList;
        /**
         * 创建时间（入库时间）
         */
        public string createTime;
        /**
         * 个人业务标识（签署转账申请书对应的操作流水号）
         */
        public string personalTransactionCode;
        /**
         * 签名证书的序列号
         */
        public string signCertSn;
        /**
         * 只有需要数据流转部分此项必填
         */
        public string tid;
        /**
         * 统一业务标识（房屋交易统一备案编号）
         */
        public string unifiedTransactionCode;
        /**
         * 签名结果列表
         */
        public List<string> signValueResults = new List<string>();

    }
}
