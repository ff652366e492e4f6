/*
 * Holds the XML digital-envelope list: one Envelope per encrypted file, carrying the fields
 * PreDecryptionVo copies into its upper-case properties.
 */
using System.Collections.Generic;

namespace App_EncryptUtility.PreDecryption.Entity
{
    /// <summary>
    /// 数字信封xml（XmlSerializer格式，根节点EnvelopeList）
    /// </summary>
    public class EnvelopeList
    {
        /// <summary>
        /// Starts as an empty list rather than null, so callers can enumerate it straight after
        /// construction.
        /// </summary>
        public List<Envelope> Envelopes { get; set; } = new List<Envelope>();
    }

    /// <summary>
    /// 单个文件的数字信封
    /// </summary>
    public class Envelope
    {
        /// <summary>
        /// These properties correspond one to one with the upper-case envelope properties of
        /// PreDecryptionVo.
        /// </summary>
        public string EncryptStr { get; set; }
        public string SourceFile { get; set; }
        public string EncryptedFile { get; set; }
        public string CaOrgType { get; set; }
        public string EncCertSn { get; set; }
        public string AlgorithmType { get; set; }
        public string UserType { get; set; }
        public string IdCardMd5 { get; set; }
        public string LegalCode { get; set; }
        public string Key { get; set; }
        public string PersonName { get; set; }
        public string TelephoneNum { get; set; }
    }
}
