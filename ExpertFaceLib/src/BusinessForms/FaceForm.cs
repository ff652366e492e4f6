using ArcFaceSDK.Entity;
using ExpertFaceLib.Base;
using ExpertFaceLib.Core;
using System;
using System.Windows.Forms;

namespace ExpertFaceLib.BusinessForms
{
    /// <summary>
    /// Checks the live face in the camera against the stored feature through FaceAuthenticationCore.
    /// A match raises BaseVerifySuccessAction (on a worker thread); the form stays open until the
    /// caller closes it.
    /// </summary>
    public partial class FaceForm : BaseForm
    {
        private readonly bool isVerify;
        private readonly FaceFeature storedFeature;

        public event Action BaseVerifySuccessAction;

        public FaceForm(bool isVerify, FaceFeature stored, string title)
        {
            InitializeComponent();
            this.isVerify = isVerify;
            storedFeature = stored;
            labTitle.Text = title;
            Text = title;
        }

        private void FaceForm_Load(object sender, EventArgs e)
        {
            FaceAuthenticationCore.Init(new FaceAuthenticationCoreDto
            {
                IsVerify = isVerify,
                feature = storedFeature,
                form = this,
                pictureBox = picFace,
                rgbVideoSource = videoPlayer,
                btnStartVideo = btnStartVideo,
                lab_msg = labMsg,
                lab_timerInfo = labTimerInfo,
                VerifySuccessAction = () => BaseVerifySuccessAction?.Invoke()
            });
        }

        private void control_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE_HTCAPTION, 0);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
