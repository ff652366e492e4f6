/*
 * Request model for the GetSignQRCode path, with platformCode as its single query parameter.
 */
namespace alnedor.Business.Dto
{
    public class SignQRCodeDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.GetSignQRCode; } }
        /// <summary>
        /// 端
        /// </summary>
        public string platformCode;
    }
}
