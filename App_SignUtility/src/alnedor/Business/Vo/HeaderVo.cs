/*
 * Response header with return code, message and size, all stored as strings. size must be parsed
 * before numeric use.
 */
namespace alnedor.Business.Vo
{
    public class HeaderVo
    {
        /**
         * 接口返回业务码
         */
        public string returnCode;
        /**
         * 业务码对应的返回信息
         */
        public string msg;
        /**
         * 返回data数据条数，默认是1
         */
        public string size;
    }
}
