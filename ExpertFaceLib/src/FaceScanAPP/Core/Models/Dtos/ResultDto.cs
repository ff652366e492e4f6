/*
 * A failed request comes back with success false, data left at its default, and a network-error
 * msg.
 */
namespace FaceScanAPP.Core.Models.Dtos
{
    /// <summary>The service's answer: {"success":bool,"msg":"","data":T}.</summary>
    public class ResultDto<T>
    {
        public bool success { get; set; }
        public string msg { get; set; }
        public T data { get; set; }
    }
}
