/*
 * Startup parameters for pre-decryption. The lower-case property names are the JSON keys the
 * Base64 argument is decoded into.
 */
namespace App_EncryptUtility.PreDecryption.Entity
{
    /// <summary>
    /// 预解密启动参数（启动参数为该实体JSON的Base64）
    /// </summary>
    public class PreDecryptionEntity
    {
        public string businessId { get; set; }
        public string tenderProjectCodeHash { get; set; }
        public string bidSectionCodeHash { get; set; }
        public string encryptedFilePath { get; set; }
        public string serviceUrl { get; set; }
        public string callBackUrl { get; set; }
    }
}
