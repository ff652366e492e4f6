using ArcFaceSDK.ArcSoftFace.Entity;

namespace ExpertFaceLib.Core
{
    /// <summary>A face followed across video frames: its box, liveness and match result.</summary>
    public class FaceTrackUnit
    {
        public int ID { get; }
        public MRECT Rect { get; set; }
        public int FaceOrient { get; set; }
        /// <summary>1 live, 0 not live, below 0 not known yet.</summary>
        public int RgbLiveness { get; set; } = -1;
        /// <summary>Index of the matched stored face, -1 when none matched.</summary>
        public int FaceIndex { get; private set; } = -1;
        public string Similarity { get; private set; }

        public FaceTrackUnit(int id, MRECT rect, int orient)
        {
            ID = id;
            Rect = rect;
            FaceOrient = orient;
        }

        public void SetFaceIndexAndSimilarity(int faceIndex, string similarity)
        {
            FaceIndex = faceIndex;
            Similarity = similarity;
        }

        /// <summary>True once the face matched a stored one.</summary>
        public bool CertifySuccess()
        {
            return FaceIndex >= 0;
        }

        /// <summary>The label drawn over the face box: liveness and similarity as far as known.</summary>
        public string GetCombineMessageV2()
        {
            string live = RgbLiveness == 1 ? "活体" : RgbLiveness == 0 ? "非活体" : "";
            string match = Similarity == null ? "" : (CertifySuccess() ? "比对成功 " : "比对失败 ") + Similarity;
            return (live + " " + match).Trim();
        }
    }
}
