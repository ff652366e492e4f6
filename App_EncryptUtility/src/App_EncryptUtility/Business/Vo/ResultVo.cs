/*
 * Generic reply shape: a success flag, a numeric code, a message and a typed payload.
 */
namespace App_EncryptUtility.Business.Vo
{
    /// <summary>
    /// code/success/msg/data 返回格式
    /// </summary>
    public class ResultVo<T>
    {
        public bool success;
        public int code;
        public string msg;
        public T data;
    }
}
