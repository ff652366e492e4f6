/*
 * Common base of the response Vo classes; it declares no fields of its own.
 */
namespace alnedor.Business.Vo
{
    /// <summary>
    /// response基础最里层标准实体（可用于反序列化，字段都为非必需的字段）
    /// </summary>
    public class HttpBaseModelVo
    {
        public HttpBaseModelVo() { }
    }
}
