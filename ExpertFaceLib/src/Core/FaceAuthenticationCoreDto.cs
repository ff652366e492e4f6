/*
 * These are plain public fields with no logic; IsVerify defaults to false, and every reference
 * stays null until the caller fills it.
 */
using AForge.Controls;
using ArcFaceSDK.Entity;
using Sunny.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExpertFaceLib.Core
{
    /// <summary>The controls and callbacks FaceAuthenticationCore.Init binds to.</summary>
    public class FaceAuthenticationCoreDto
    {
        public FaceFeature feature;
        public PictureBox pictureBox;
        public bool IsVerify = false;
        public UIForm form;
        public VideoSourcePlayer rgbVideoSource;
        public UIButton btnStartVideo;
        public UIButton btnPhoto;
        public UILabel lab_msg;
        public UILabel lab_timerInfo;
        public Action VerifySuccessAction;
        /// <summary>
        /// VerifySuccessAction takes nothing, while this one receives the photo and its face
        /// feature.
        /// </summary>
        public Action<Image, FaceFeature> PhotoSuccessAction;
    }
}
