/*
 * Request model for the login QR code path, with platformCode as its single parameter.
 */
namespace alnedor.Business.Dto
{
    public class LoginQRCodeDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.GetLoginQRCode; } }
        /// <summary>
        /// 端   
        /// </summary>
        public string platformCode;
    }
}
