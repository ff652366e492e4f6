/*
 * Requests a decryption QR code, sending platform, transaction codes and userType. Any field left
 * null is dropped from the request.
 */
namespace alnedor.Business.Dto
{
    public class DecryptQRCodeDto : HttpBaseModelDto
    {
        /**
         * 第三方平台访问标识（每个应用平台对应一个唯一的标识）
         */
        public string platformCode;

        /**
         * 统一业务标识（存量交易统一备案编号）
         */
        public string unifiedTransactionCode;

        /**
         * 个人业务标识（网签编码）
         */
        public string personalTransactionCode;

        public string userType;

        public string url
        {
            get { return HttpSvcUrl.GetDecryptQRCode; }
        }
    }
}
