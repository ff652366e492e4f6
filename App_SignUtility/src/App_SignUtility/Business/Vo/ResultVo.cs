/*
 * Generic response wrapper whose data field takes payload type T, alongside the success, code and
 * msg fields.
 */
namespace App_SignUtility.Business.Vo
{
    /// <summary>
    /// success/code/msg/data 形式的响应
    /// </summary>
    public class ResultVo<T>
    {
        public bool success;
        public int code;
        public string msg;
        public T data;
    }
}
