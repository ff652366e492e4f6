namespace FaceScanAPP.Core
{
    public static class RequestUrl
    {
        /// <summary>Base address of the service, without a trailing slash.</summary>
        public static string SubstationUrl;
    }
}
