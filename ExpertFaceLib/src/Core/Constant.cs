namespace ExpertFaceLib.Core
{
    /// <summary>Engine keys (set from AutographDto before the face cores start) and camera settings.</summary>
    public class Constant
    {
        public static string APPID;
        public static string SDKKEY32;
        public static string SDKKEY64;
        /// <summary>Index of the camera to open.</summary>
        public const int RGB_CAMERA_INDEX = 0;
        /// <summary>Tries of feature matching for one tracked face.</summary>
        public const int FR_MATCH_TIME = 100;
        /// <summary>Tries of liveness detection for one tracked face.</summary>
        public const int LIVENESS_MATCH_TIME = 100;
    }
}
