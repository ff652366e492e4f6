using ExpertFaceLib.Core;
using System.Collections.Generic;

namespace FaceScanAPP.Core
{
    /// <summary>State of the current face-sign session, shared by the forms.</summary>
    public static class Glob
    {
        /// <summary>The expert chosen, as the service returned him.</summary>
        public static ExpertInfoDto SelectedExpert;
        /// <summary>Address the face-sign record is posted to (AutographDto.SignApiAddress).</summary>
        public static string ApiAddress;
        public static List<ExpertInfoDto> ThisTimeExpertsInfo;
    }
}
