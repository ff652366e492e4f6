/*
 * Request model for the GetRemoveSignQRCode path; non-null platformCode and certSn become its
 * query parameters.
 */
namespace alnedor.Business.Dto
{
    public class RemoveSignQRCodeDto : HttpBaseModelDto
    {
        public string url { get { return HttpSvcUrl.GetRemoveSignQRCode; } }
        /// <summary>
        /// 端   
        /// </summary>
        public string platformCode;

        public string certSn;
    }
}
