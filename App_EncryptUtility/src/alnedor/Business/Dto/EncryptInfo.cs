/*
 * One encrypted entry: its key, certificate serial, CA type and encrypted text.
 */
namespace alnedor.Business.Dto
{
    public class EncryptInfo
    {
        public string key;
        public string encCertSn;
        public string caOrgType;
        public string encryptStr;
    }
}
