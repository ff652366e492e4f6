using ArcFaceSDK;
using ArcFaceSDK.Entity;
using System;
using System.Drawing;

namespace ExpertFaceLib.Core
{
    /// <summary>Face detection, feature extraction and liveness through a FaceEngine; never throws.</summary>
    public static class FaceUtil
    {
        /// <summary>The faces in the image; faceNum 0 when none is found or the engine fails.</summary>
        public static MultiFaceInfo DetectFace(FaceEngine engine, Image image)
        {
            try
            {
                if (engine.ASFDetectFaces(image, out MultiFaceInfo info) == 0) return info;
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "DetectFace");
            }
            return new MultiFaceInfo { faceRects = new ArcFaceSDK.ArcSoftFace.Entity.MRECT[0], faceOrients = new int[0], faceID = new int[0] };
        }

        /// <summary>The feature of the given face; featureSize 0 on failure.</summary>
        public static FaceFeature ExtractFeature(FaceEngine engine, Image image, SingleFaceInfo faceInfo)
        {
            try
            {
                if (engine.ASFFaceFeatureExtract(image, faceInfo, out FaceFeature feature) == 0) return feature;
            }
            catch (Exception ex)
            {
                LogAsyncWriter.Default.Error(ex, "ExtractFeature");
            }
            return new FaceFeature { feature = new byte[0], featureSize = 0 };
        }

        /// <summary>
        /// Detects the faces and extracts the feature of the first one. ret is 0 on success; faceInfo
        /// is the face used.
        /// </summary>
        public static FaceFeature ExtractFeature(FaceEngine engine, Image image, out SingleFaceInfo faceInfo, ref int ret, out MultiFaceInfo multiFaceInfo)
        {
            faceInfo = new SingleFaceInfo();
            multiFaceInfo = DetectFace(engine, image);
            FaceFeature feature = new FaceFeature { feature = new byte[0], featureSize = 0 };
            if (multiFaceInfo.faceNum <= 0)
            {
                ret = -1;
                return feature;
            }
            faceInfo.faceRect = multiFaceInfo.faceRects[0];
            faceInfo.faceOrient = multiFaceInfo.faceOrients[0];
            faceInfo.faceID = multiFaceInfo.faceID[0];
            try
            {
                ret = engine.ASFFaceFeatureExtract(image, faceInfo, out FaceFeature extracted);
                if (ret == 0) feature = extracted;
            }
            catch (Exception ex)
            {
                ret = -1;
                LogAsyncWriter.Default.Error(ex, "ExtractFeature");
            }
            return feature;
        }

        /// <summary>RGB liveness of the given face; ret is 0 on success.</summary>
        public static LivenessInfo LivenessInfo_RGB(FaceEngine engine, Image image, SingleFaceInfo faceInfo, out int ret)
        {
            try
            {
                ret = engine.ASFLivenessDetect(image, faceInfo, out LivenessInfo info);
                return info;
            }
            catch (Exception ex)
            {
                ret = -1;
                LogAsyncWriter.Default.Error(ex, "LivenessInfo_RGB");
                return new LivenessInfo { num = 0, isLive = new int[0] };
            }
        }
    }
}
