/*
 * Generic response envelope: a header with return code, message and size, plus a typed data
 * payload.
 */
namespace alnedor.Business.Vo
{
    public class HeaderDataVo<T>
    {
        public HeaderVo header;
        public T data;
    }

    public class HeaderVo
    {
        public string returnCode;
        public string msg;
        public string size;
    }
}
