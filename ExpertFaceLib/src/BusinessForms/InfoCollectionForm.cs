/*
 * Binds the camera and photo controls to PhotographCore on load, and its photo callback runs the
 * service calls in a fixed order: store the face, request a certificate if the expert has none,
 * then post the sign record. A failed step shows the service message and stops there. _collected
 * then stays false, so closing the form shows ExpertChoiceForm again.
 */
using ArcFaceSDK.Entity;
using ExpertFaceLib.Base;
using ExpertFaceLib.Core;
using FaceScanAPP.Core;
using FaceScanAPP.Core.Comm;
using FaceScanAPP.Core.Models.Dtos;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ExpertFaceLib.BusinessForms
{
    /// <summary>
    /// Collects the face of the chosen expert (Glob.SelectedExpert), who has none stored: a photo through
    /// PhotographCore, stored with the service; then the face-sign record is posted to Glob.ApiAddress
    /// and the chooser's SignComplete closes the forms. Closed before that, it brings the hidden chooser back.
    /// </summary>
    public partial class InfoCollectionForm : BaseForm
    {
        private readonly HttpHelper _httpHelper = new HttpHelper();
        /// <summary>
        /// This is set only after the sign record is accepted; OnFormClosed reads it to decide
        /// whether to show the chooser again.
        /// </summary>
        private bool _collected;

        public InfoCollectionForm()
        {
            InitializeComponent();
        }

        private void InfoCollectionForm_Load(object sender, EventArgs e)
        {
            // Only the first four and last four characters of the ID card stay visible, so an
            // 18-character number shows 10 stars between them.
            labExpert.Text = Glob.SelectedExpert?.expertName + "  " + Helper.GetStringWithMosaic(Glob.SelectedExpert?.expertIdCard, 4, 4);
            PhotographCore.Init(new PhotographCoreDto
            {
                IsVerify = false,
                form = this,
                pictureBox = picFace,
                rgbVideoSource = videoPlayer,
                btnStartVideo = btnStartVideo,
                btnPhoto = btnPhoto,
                lab_msg = labMsg,
                lab_timerInfo = labTimerInfo,
                PhotoSuccessAction = PhotoSuccess
            });
        }

        private async void PhotoSuccess(Image img, FaceFeature feature)
        {
            picFace.Image = img;
            // This keeps the camera from being restarted while the calls are pending; finally
            // turns it back on after success, an early return or an exception.
            btnStartVideo.Enabled = false;
            try
            {
                string faceImageBase64;
                using (var ms = new MemoryStream())
                {
                    img.Save(ms, ImageFormat.Jpeg);
                    faceImageBase64 = Convert.ToBase64String(ms.ToArray());
                }
                ResultDto<object> saved = await _httpHelper.SaveExpertFaceInfo(Glob.SelectedExpert, feature.feature, faceImageBase64);
                if (!saved.success)
                {
                    TipFrmHelper.ShowDialogInfo(this, saved.msg);
                    return;
                }
                Glob.SelectedExpert.featureCode = feature.feature;
                // "00" means no valid certificate, so one is requested before signing; any other
                // value, null included, goes straight to signing.
                if ("00".Equals(Glob.SelectedExpert.caEffective))
                {
                    TipFrmHelper.ShowDialogInfo(this, "暂无有效证书，将会自动为您办理。");
                    ResultDto<object> result = await _httpHelper.FaceSignPrepareForCa(Glob.SelectedExpert);
                    if (!result.success)
                    {
                        TipFrmHelper.ShowDialogInfo(this, result.msg);
                        return;
                    }
                }
                // Glob.ApiAddress holds the sign address, not the service base used by the calls
                // above.
                PlatResultDto<object> signResult = await _httpHelper.ExpertFaceRecognitionAppSign(Glob.ApiAddress, GlobalVariable.AutographDto.Tid, Glob.SelectedExpert);
                if (!"0".Equals(signResult.header.returnCode))
                {
                    TipFrmHelper.ShowDialogInfo(this, signResult.header.msg);
                    return;
                }
                _collected = true;
                // Only the first open ExpertChoiceForm is told. If none is open, nothing happens,
                // but _collected still stops the chooser from being shown again.
                Application.OpenForms.OfType<ExpertChoiceForm>().FirstOrDefault()?.SignComplete();
            }
            catch (Exception ex)
            {
                // Exceptions from encoding or from the calls are only logged, and the user gets no
                // message.
                LogAsyncWriter.Default.Error(ex, "采集身份");
            }
            finally
            {
                btnStartVideo.Enabled = true;
            }
        }

        private void control_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            // This starts a window move as if the caption were dragged, so the form can be moved
            // by this control.
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE_HTCAPTION, 0);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Any close before a successful sign, by the button or otherwise, shows the hidden
            // chooser again.
            if (!_collected)
            {
                Application.OpenForms.OfType<ExpertChoiceForm>().FirstOrDefault()?.Show();
            }
        }
    }
}
