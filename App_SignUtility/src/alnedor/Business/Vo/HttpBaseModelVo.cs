/*
 * Empty base class shared by the response types. It adds no members.
 */
namespace alnedor.Business.Vo
{
    public class HttpBaseModelVo
    {
    }
}
