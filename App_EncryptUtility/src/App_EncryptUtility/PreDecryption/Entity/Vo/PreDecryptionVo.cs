/*
 * Shared mutable state for one pre-decryption run. The same instance goes to each page's
 * constructor, and earlier pages fill fields that later pages read. For example,
 * ScanQRCodesControl sets the decrypted-file fields, TransactionAssuranceServiceControl sets
 * personName, BiddingEncryptFileHash and opTime, and BidDocumentExportControl displays opTime and
 * DecryptedFileUrl.
 */
namespace App_EncryptUtility.PreDecryption.Entity.Vo
{
    /// <summary>
    /// 预解密流程数据（各页面读写）
    /// </summary>
    public class PreDecryptionVo
    {
        public string BusinessId { get; set; }
        public string TenderProjectCodeHash { get; set; }
        public string BidSectionCodeHash { get; set; }
        public string EncryptedFilePath { get; set; }
        public string ServiceUrl { get; set; }
        public string EnvelopeFileUrl { get; set; }
        //信封内容
        public string ENCRYPT_STR { get; set; }
        /// <summary>
        /// ScanQRCodesControl uses SOURCE_FILE for both the displayed name and the output file
        /// name, keeping only its final path segment.
        /// </summary>
        public string SOURCE_FILE { get; set; }
        public string ENCRYPTED_FILE { get; set; }
        public string CA_ORG_TYPE { get; set; }
        public string ENC_CERT_SN { get; set; }
        public string ALGORITHM_TYPE { get; set; }
        public string USER_TYPE { get; set; }
        public string ID_CARD_MD5 { get; set; }
        public string LEGAL_CODE { get; set; }
        public string KEY { get; set; }
        public string PERSON_NAME { get; set; }
        public string TELEPHONE_NUM { get; set; }
        //加密文件
        public string EncryptedFileUrl { get; set; }
        public string EncryptedFileName { get; set; }
        public long EncryptedFileLength { get; set; }
        //页面设置
        public string NeedAssure { get; set; }
        public string legalName { get; set; }
        /// <summary>
        /// This is copied from PERSON_NAME only when on-chain confirmation is clicked, so it stays
        /// null on runs that skip the guarantee page.
        /// </summary>
        public string personName { get; set; }
        public string opTime { get; set; }
        public string BiddingEncryptFileHash { get; set; }
        public string evUrl { get; set; }
        public string decryptStr { get; set; }
        public string DecryptedFileUrl { get; set; }
        public string DecryptedFileName { get; set; }
        public long DecryptedFileLength { get; set; }
        /// <summary>
        /// Filled from the key returned with the scan decryption result.
        /// </summary>
        public string EnvelopeFileId { get; set; }
    }
}
