using System.Collections.Generic;

namespace ExpertFaceLib.Core
{
    /// <summary>What the signing client hands to ExpertChoiceForm.</summary>
    public class AutographDto
    {
        public string APPID { get; set; }
        public string SDKKEY32 { get; set; }
        public string SDKKEY64 { get; set; }
        /// <summary>Base address of the service.</summary>
        public string ApiAddress { get; set; }
        /// <summary>Address the face-sign record is posted to.</summary>
        public string SignApiAddress { get; set; }
        public string Tid { get; set; }
        /// <summary>The experts as the caller gives them.</summary>
        public List<ExpertInfoDto> expertInfoDtos { get; set; }
        /// <summary>The copy of expertInfoDtos the forms work on.</summary>
        public List<ExpertInfoDto> expertsInfo { get; set; }
    }
}
