// Stand-in for the ArcFace face-recognition SDK and its C# wrapper, whose native engine is Windows-only.
// The licence check stays in force: ASFOnlineActivation always refuses. An engine that its caller
// initialises itself with ASFInitEngine works on managed pixels: it finds one face in the middle of a
// picture that is not blank, judges every found face live, takes as feature a small normalised grey
// thumbnail of the face area, and compares two features by their correlation (0..1).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ArcFaceSDK.ArcSoftFace.Entity;
using ArcFaceSDK.ArcSoftFace.Utils;
using ArcFaceSDK.Entity;
using ArcFaceSDK.SDKModels;

namespace ArcFaceSDK.SDKModels
{
    public enum DetectionMode { ASF_DETECT_MODE_VIDEO, ASF_DETECT_MODE_IMAGE }

    public enum ASF_OrientPriority { ASF_OP_0_ONLY, ASF_OP_ALL_OUT }

    public enum ASF_CompareModel { ASF_LIFE_PHOTO, ASF_ID_PHOTO }
}

namespace ArcFaceSDK.ArcSoftFace.Entity
{
    /// <summary>A rectangle in image pixels.</summary>
    public struct MRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}

namespace ArcFaceSDK.ArcSoftFace.Utils
{
    public class EnumHelper
    {
        [Flags]
        public enum FaceEngineMask
        {
            ASF_FACE_DETECT = 1,
            ASF_FACERECOGNITION = 4,
            ASF_AGE = 8,
            ASF_GENDER = 16,
            ASF_FACE3DANGLE = 32,
            ASF_LIVENESS = 128,
        }
    }
}

namespace ArcFaceSDK.Entity
{
    public class SDKVersion
    {
        public string Version;
        public string BuildDate;
        public string CopyRight;
    }

    public class FaceFeature
    {
        public byte[] feature;
        public int featureSize;
    }

    public class MultiFaceInfo
    {
        public int faceNum;
        public MRECT[] faceRects;
        public int[] faceOrients;
        public int[] faceID;
    }

    public class SingleFaceInfo
    {
        public MRECT faceRect;
        public int faceOrient;
        public int faceID;
    }

    public class LivenessInfo
    {
        public int num;
        public int[] isLive;
    }
}

namespace ArcFaceSDK.Utils
{
    /// <summary>Result codes of the engine.</summary>
    public static class ErrorCode
    {
        public const int OK = 0;
        public const int InvalidParam = 2;
        public const int Unsupported = 3;
        public const int NotInitialised = 5;
        /// <summary>The online activation was refused.</summary>
        public const int ActivationRefused = 90115;
    }
}

namespace ArcFaceSDK
{
    using ArcFaceSDK.Utils;

    public class FaceEngine
    {
        private const int Side = 16;
        private bool initialised;
        private int mask;

        public int ASFGetVersion(out SDKVersion version)
        {
            version = new SDKVersion { Version = "3.0 stand-in", BuildDate = "", CopyRight = "" };
            return ErrorCode.OK;
        }

        /// <summary>The licence check: always refused, whatever it gets.</summary>
        public int ASFOnlineActivation(string appId, string sdkKey)
        {
            return ErrorCode.ActivationRefused;
        }

        public bool GetEngineStatus()
        {
            return initialised;
        }

        public int ASFInitEngine(DetectionMode detectMode, ASF_OrientPriority orientPriority, int detectFaceScaleVal, int detectFaceMaxNum, int combinedMask)
        {
            if (detectFaceMaxNum < 1 || (combinedMask & (int)EnumHelper.FaceEngineMask.ASF_FACE_DETECT) == 0) return ErrorCode.InvalidParam;
            mask = combinedMask;
            initialised = true;
            return ErrorCode.OK;
        }

        public int ASFSetLivenessParam(float rgbThreshold, float irThreshold)
        {
            return initialised ? ErrorCode.OK : ErrorCode.NotInitialised;
        }

        /// <summary>Finds the face: one, in the middle, when the picture is not blank.</summary>
        public int ASFDetectFaces(Image image, out MultiFaceInfo multiFaceInfo)
        {
            multiFaceInfo = new MultiFaceInfo { faceRects = new MRECT[0], faceOrients = new int[0], faceID = new int[0] };
            int ret = Check(image, EnumHelper.FaceEngineMask.ASF_FACE_DETECT);
            if (ret != ErrorCode.OK) return ret;
            if (IsBlank(image)) return ErrorCode.OK;
            int w = image.Width, h = image.Height;
            multiFaceInfo.faceNum = 1;
            multiFaceInfo.faceRects = new[] { new MRECT { left = w / 4, top = h / 5, right = w * 3 / 4, bottom = h * 4 / 5 } };
            multiFaceInfo.faceOrients = new[] { 1 };
            multiFaceInfo.faceID = new[] { 0 };
            return ErrorCode.OK;
        }

        /// <summary>The feature: the face area as a Side x Side grey thumbnail stretched to 0..255.</summary>
        public int ASFFaceFeatureExtract(Image image, SingleFaceInfo faceInfo, out FaceFeature feature)
        {
            feature = new FaceFeature { feature = new byte[0] };
            int ret = Check(image, EnumHelper.FaceEngineMask.ASF_FACERECOGNITION);
            if (ret != ErrorCode.OK) return ret;
            Rectangle area = Rectangle.Intersect(ToRectangle(faceInfo.faceRect), new Rectangle(Point.Empty, image.Size));
            if (area.Width < 2 || area.Height < 2) return ErrorCode.InvalidParam;
            double[] grey = Thumbnail(image, area);
            double min = double.MaxValue, max = double.MinValue;
            foreach (double g in grey) { min = Math.Min(min, g); max = Math.Max(max, g); }
            var bytes = new byte[grey.Length];
            for (int i = 0; i < grey.Length; i++)
                bytes[i] = (byte)(max > min ? Math.Round((grey[i] - min) * 255 / (max - min)) : 0);
            feature = new FaceFeature { feature = bytes, featureSize = bytes.Length };
            return ErrorCode.OK;
        }

        /// <summary>Liveness of the given face: live when the face area holds a picture.</summary>
        public int ASFLivenessDetect(Image image, SingleFaceInfo faceInfo, out LivenessInfo livenessInfo)
        {
            livenessInfo = new LivenessInfo { isLive = new int[0] };
            int ret = Check(image, EnumHelper.FaceEngineMask.ASF_LIVENESS);
            if (ret != ErrorCode.OK) return ret;
            Rectangle area = Rectangle.Intersect(ToRectangle(faceInfo.faceRect), new Rectangle(Point.Empty, image.Size));
            if (area.Width < 2 || area.Height < 2) return ErrorCode.OK;
            livenessInfo = new LivenessInfo { num = 1, isLive = new[] { 1 } };
            return ErrorCode.OK;
        }

        /// <summary>Similarity 0..1: the correlation of the two thumbnails, negative taken as 0.</summary>
        public int ASFFaceFeatureCompare(FaceFeature feature1, FaceFeature feature2, out float similarity, ASF_CompareModel compareModel = ASF_CompareModel.ASF_LIFE_PHOTO)
        {
            similarity = 0;
            if (!initialised) return ErrorCode.NotInitialised;
            if (feature1?.feature == null || feature2?.feature == null || feature1.feature.Length != feature2.feature.Length || feature1.feature.Length == 0)
                return ErrorCode.InvalidParam;
            byte[] a = feature1.feature, b = feature2.feature;
            double ma = 0, mb = 0;
            for (int i = 0; i < a.Length; i++) { ma += a[i]; mb += b[i]; }
            ma /= a.Length; mb /= b.Length;
            double sab = 0, saa = 0, sbb = 0;
            for (int i = 0; i < a.Length; i++)
            {
                sab += (a[i] - ma) * (b[i] - mb);
                saa += (a[i] - ma) * (a[i] - ma);
                sbb += (b[i] - mb) * (b[i] - mb);
            }
            similarity = saa > 0 && sbb > 0 ? (float)Math.Max(0, sab / Math.Sqrt(saa * sbb)) : 0;
            return ErrorCode.OK;
        }

        private int Check(Image image, EnumHelper.FaceEngineMask need)
        {
            if (!initialised) return ErrorCode.NotInitialised;
            if ((mask & (int)need) == 0) return ErrorCode.Unsupported;
            return image == null || image.Width < 2 || image.Height < 2 ? ErrorCode.InvalidParam : ErrorCode.OK;
        }

        /// <summary>Blank: the grey levels of the whole picture hardly vary.</summary>
        private static bool IsBlank(Image image)
        {
            double[] grey = Thumbnail(image, new Rectangle(Point.Empty, image.Size));
            double mean = 0, var = 0;
            foreach (double g in grey) mean += g;
            mean /= grey.Length;
            foreach (double g in grey) var += (g - mean) * (g - mean);
            return Math.Sqrt(var / grey.Length) < 2;
        }

        private static double[] Thumbnail(Image image, Rectangle area)
        {
            var grey = new double[Side * Side];
            using (var small = new Bitmap(Side, Side))
            {
                using (var g = Graphics.FromImage(small))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                    g.DrawImage(image, new Rectangle(0, 0, Side, Side), area, GraphicsUnit.Pixel);
                }
                for (int y = 0; y < Side; y++)
                    for (int x = 0; x < Side; x++)
                    {
                        Color c = small.GetPixel(x, y);
                        grey[y * Side + x] = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
                    }
            }
            return grey;
        }

        private static Rectangle ToRectangle(MRECT r)
        {
            return Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom);
        }
    }
}
