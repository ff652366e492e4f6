/*
 * Generic response envelope that pairs a HeaderVo with a data payload of type T.
 */
namespace alnedor.Business.Vo
{
    public class HeaderDataVo<T>
    {
        public HeaderVo header;
        public T data;
    }
}
