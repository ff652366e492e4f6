/*
 * The result payload sent back to the callback. It carries the decryption outcome, guarantee and
 * on-chain details, and names and lengths for the encrypted and decrypted files.
 */
namespace App_EncryptUtility.PreDecryption.Entity
{
    /// <summary>
    /// 预解密结果（以JSON回调给callBackUrl）
    /// </summary>
    public class PreDecryptionResultEntity
    {
        /// <summary>1 成功，0 失败</summary>
        public int Code { get; set; }
        public string Message { get; set; }
        public string DestFilePath { get; set; }
        public string SafeguardStatus { get; set; }
        public string OrgName { get; set; }
        public string OrgID { get; set; }
        public string PersonalName { get; set; }
        public string IdNo { get; set; }
        public string UpChainTime { get; set; }
        public string BiddingEncryptFileHash { get; set; }
        public string EvUrl { get; set; }
        public string DecryptionKey { get; set; }
        public string EncryptedFileName { get; set; }
        /// <summary>
        /// File lengths are long, so files larger than 2 GB still fit.
        /// </summary>
        public long EncryptedFileLength { get; set; }
        public string DecryptedFileUrl { get; set; }
        public string DecryptedFileName { get; set; }
        public long DecryptedFileLength { get; set; }
        public string FileId { get; set; }
    }
}
