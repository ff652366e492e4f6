/*
 * Fetches decrypted data for one tId. The key is sent with its capital I.
 */
namespace alnedor.Business.Dto
{
    public class DecryptDataDto : HttpBaseModelDto
    {
        /**
         * 数据流转返回的UUID数据，用于关联查询所谓的 存储数据
         */
        public string tId;
        public string url
        {
            get { return HttpSvcUrl.GetDecryptData; }
        }
    }
}
