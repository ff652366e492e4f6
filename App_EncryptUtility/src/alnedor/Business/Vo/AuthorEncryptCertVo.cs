/*
 * Author-encryption certificate result: EncryptCertVo plus holder identity fields. ScanQRHelper
 * accepts it once encPubCert and caOrgType are both non-empty.
 */
namespace alnedor.Business.Vo
{
    public class AuthorEncryptCertVo : EncryptCertVo
    {
        public string certSn;
        public string idCardMd5;
        public string idCard;
        public string legalCode;
        /// <summary>
        /// 姓名
        /// </summary>
        public string legalName;
        public string loginUserType;
        public string userType;
        public string personName;
    }
}
