namespace FaceScanAPP.Core.DTO.Response
{
    /// <summary>Header of a platform answer; returnCode "0" is success.</summary>
    public class HeaderDto
    {
        public string returnCode { get; set; }
        public string msg { get; set; }
    }
}
