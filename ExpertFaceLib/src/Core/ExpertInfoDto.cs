namespace ExpertFaceLib.Core
{
    /// <summary>An expert, as given by the caller and as the service returns it.</summary>
    public class ExpertInfoDto
    {
        public string expertName { get; set; }
        public string expertIdCard { get; set; }
        public string expertMobileNum { get; set; }
        /// <summary>The stored face feature (Base64 in JSON); null when no face is stored.</summary>
        public byte[] featureCode { get; set; }
        /// <summary>The expert's seal image, Base64.</summary>
        public string sealImageBase64 { get; set; }
        /// <summary>"00": no valid certificate yet.</summary>
        public string caEffective { get; set; }
    }
}
