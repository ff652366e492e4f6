/*
 * When a request fails, HttpHelper supplies a header with returnCode "-1", so callers can read the
 * header directly.
 */
using FaceScanAPP.Core.DTO.Response;

namespace FaceScanAPP.Core.Models.Dtos
{
    /// <summary>The platform's answer: {"header":{"returnCode":"0","msg":""},"data":T}.</summary>
    public class PlatResultDto<T>
    {
        public HeaderDto header { get; set; }
        public T data { get; set; }
    }
}
