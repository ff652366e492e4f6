/*
 * Expert signing result with certificate, algorithm, original and signed values, expert and org
 * ids, certificate serial, tid and project id. signatureValueList keeps the per-digest signatures
 * in one "|"-separated string.
 */
using System.Collections.Generic;

namespace alnedor.Business.Vo
{
    /// <summary>
    /// signValueResults starts as an empty list, so it stays non-null when the incoming data has no
    /// such key. Every other field stays null when absent. Unlike the buyer result, this one has no
    /// transaction codes.
    /// </summary>
    public class ExpertSignValueListVo : HttpBaseModelVo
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
         * 专家标识Id
         */
        public string expertId;
        /**
         * 专家所属执业组织的统一社会信用代码
         */
        public string orgCode;
        /**
         * 签名证书的序列号
         */
        public string signCertSn;
        /**
         * 只有需要数据流转部分此项必填
         */
        public string tid;
        /**
         * 产权项目编号（单笔签署时不传）
         */
        public string pid;
        /**
         * 签名结果列表
         */
        public List<string> signValueResults = new List<string>();


    }
}
