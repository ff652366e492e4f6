/*
 * Groups an ArcFace feature, a Sunny.UI form with its buttons and labels, an AForge video player,
 * a verify flag and two callbacks into one mutable object of public fields.
 */
using AForge.Controls;
using ArcFaceSDK.Entity;
using Sunny.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExpertFaceLib.Core
{
    public class PhotographCoreDto
    {
        public FaceFeature feature;

        public PictureBox pictureBox;

        public bool IsVerify = false;

        public UIForm form;

        public VideoSourcePlayer rgbVideoSource;

        public UIButton btnStartVideo;

        public UIButton btnPhoto;

        public UILabel lab_msg;

        /// <summary>
        /// 计时器信息提示
        /// </summary>
        public UILabel lab_timerInfo;

        public Action VerifySuccessAction;

        /// <summary>
        /// Takes an image together with its FaceFeature, and stays null until assigned.
        /// </summary>
        public Action<Image, FaceFeature> PhotoSuccessAction;
    }
}
