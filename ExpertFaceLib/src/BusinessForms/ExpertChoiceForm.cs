/*
 * Takes the signing parameters passed to the constructor, checks them when the form loads, copies
 * the SDK keys into Constant and the trimmed API address into RequestUrl, and fills the name combo
 * box with the expert list. Picking a name shows that expert's masked phone and ID number.
 * Confirming fetches the expert from the server by ID card. If a face feature and seal image come
 * back, it opens FaceForm, whose success callback prepares a CA when needed, submits the face sign
 * request and then calls SignComplete; otherwise it opens InfoCollectionForm. All steps share
 * state through GlobalVariable.AutographDto and Glob.
 */
using ExpertFaceLib.Base;
using ExpertFaceLib.Core;
using FaceScanAPP.Core;
using FaceScanAPP.Core.Comm;
using FaceScanAPP.Core.Models.Dtos;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ExpertFaceLib.BusinessForms
{
    public partial class ExpertChoiceForm : BaseForm
    {
        private HttpHelper _httpHelper;
        /// <summary>
        /// The dto is stored in GlobalVariable rather than a field, so Load and every handler below
        /// read the same shared instance.
        /// </summary>
        public ExpertChoiceForm(Core.AutographDto autographDto)
        {
            InitializeComponent();
            _httpHelper = new HttpHelper();
            GlobalVariable.AutographDto = autographDto;
        }
        private void ExpertChoiceForm_Load(object sender, EventArgs e)
        {
            //获取SDK版本号
            var engine = new ArcFaceSDK.FaceEngine();
            ArcFaceSDK.Entity.SDKVersion version = new ArcFaceSDK.Entity.SDKVersion();
            var retCode = engine.ASFGetVersion(out version);
            //判断参数是否合格
            var parametersValid = CheckParameters();
            if (!parametersValid)
            {
                // Abort is the result the form reports on bad input; the closed-by-user path at
                // btnClose uses the same value.
                this.DialogResult = DialogResult.Abort;
                return;
            }
            //处理参数
            Constant.APPID = GlobalVariable.AutographDto.APPID;
            Constant.SDKKEY32 = GlobalVariable.AutographDto.SDKKEY32;
            Constant.SDKKEY64 = GlobalVariable.AutographDto.SDKKEY64;
            // Only one trailing slash is removed, so a value ending in "//" keeps one.
            if (GlobalVariable.AutographDto.ApiAddress.EndsWith("/"))
            {
                GlobalVariable.AutographDto.ApiAddress = GlobalVariable.AutographDto.ApiAddress.Substring(0, GlobalVariable.AutographDto.ApiAddress.Length - 1);
            }
            RequestUrl.SubstationUrl = GlobalVariable.AutographDto.ApiAddress;

            //生成
            cboName.DataSource = GlobalVariable.AutographDto.expertsInfo;
            // The designer sets DisplayMember to expertName and ValueMember to expertIdCard, so
            // SelectedValue is the ID card string used by the lookups below.
            cboName.DataBind();
            // Selecting index 0 raises SelectedIndexChanged, which fills the ID and phone labels.
            // CheckParameters has already ensured the list is not empty.
            cboName.SelectedIndex = 0;
        }

        private void cboName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no experts there is nothing to look up, so both value labels are blanked.
            if (GlobalVariable.AutographDto.expertsInfo == null || GlobalVariable.AutographDto.expertsInfo.Count == 0)
            {
                lblValuePhoneNumber.Text = string.Empty;
                lblValueIdCard.Text = string.Empty;
            }
            else
            {
                // A match is found by ID card; if none matches, expertInfo is null and the
                // null-conditional reads pass null to the masking helper.
                var expertInfo = GlobalVariable.AutographDto.expertsInfo.Find(x => x.expertIdCard.Equals(this.cboName.SelectedValue));
                var phoneNumber = expertInfo?.expertMobileNum;
                lblValuePhoneNumber.Text = Helper.GetStringWithMosaic(phoneNumber, 3, 4);
                var idCard = expertInfo?.expertIdCard;
                lblValueIdCard.Text = Helper.GetStringWithMosaic(idCard, 4, 4);
            }

        }
        /// <summary>
        /// Releasing mouse capture and sending a system move command lets the user drag this
        /// title-less form by its background or the title label, which the designer wires to this
        /// handler.
        /// </summary>
        protected void control_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE_HTCAPTION, 0);
        }


        private async void btnOk_Click(object sender, EventArgs e)
        {
            if (GlobalVariable.AutographDto.expertsInfo == null || GlobalVariable.AutographDto.expertsInfo.Count == 0)
                return;
            // SelectedIndex -1 means no name is chosen, which gets the prompt message in the else
            // branch.
            if(this.cboName.SelectedIndex != -1)
            {
                var expertInfoDto = GlobalVariable.AutographDto.expertsInfo.Find(x => x.expertIdCard.Equals(this.cboName.SelectedValue));
                // The request uses the ID card of the locally listed expert, not data from the
                // combo box text.
                ResultDto<ExpertInfoDto> rt = await _httpHelper.GetExpertInfoByIdCard(expertInfoDto.expertIdCard);
                if (rt.success)

                {
                    // Glob.SelectedExpert refers to rt.data itself, so the three assignments that
                    // follow also change the stored expert, replacing the server's name, ID card
                    // and phone with the local list's values.
                    Glob.SelectedExpert = rt.data;
                    rt.data.expertName = expertInfoDto.expertName;
                    rt.data.expertIdCard = expertInfoDto.expertIdCard;
                    rt.data.expertMobileNum = expertInfoDto.expertMobileNum;
                    Glob.ApiAddress = GlobalVariable.AutographDto.SignApiAddress;
                    // Face verification needs both a stored feature and a seal image; if either is
                    // missing the expert is sent to collection first.
                    if (rt.data.featureCode != null && !string.IsNullOrEmpty(rt.data.sealImageBase64))
                    {
                        //有印章文件时，跳转到身份验证
                        byte[] featureCode = rt.data.featureCode;
                        // featureSize is taken from the byte array length, e.g. a 1032-byte code
                        // gives featureSize 1032.
                        ArcFaceSDK.Entity.FaceFeature faceFeature = new ArcFaceSDK.Entity.FaceFeature()
                        {
                            feature = featureCode,
                            featureSize = featureCode.Length
                        };

                        FaceForm frm = new FaceForm(true, faceFeature, "身份验证");
                        // The success callback drives the rest of the signing flow; Show is
                        // non-modal, so this handler returns right after opening FaceForm.
                        frm.BaseVerifySuccessAction += SetVerifySuccessAction;
                        frm.Show();
                    }
                    else
                    {
                        //暂无有效身份，需先采集身份
                        this.Hide();
                        // ShowDialog blocks this handler until InfoCollectionForm closes, with
                        // this form hidden meanwhile.
                        InfoCollectionForm infoCollectionForm = new InfoCollectionForm();
                        infoCollectionForm.ShowDialog();
                    }

                }
                else
                {
                    // The server's message is shown and the form stays open so another attempt can
                    // be made.
                    TipFrmHelper.ShowDialogInfo(this, rt.msg);
                }
            }
            else
            {
                TipFrmHelper.ShowDialogInfo(this, "请选择专家。");
            }

        }



        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
        }

        /// <summary>
        /// 参数值校验
        /// </summary>
        /// <returns></returns>
        private bool CheckParameters()
        {
            // Checks run in order and stop at the first failure, so at most one message is shown
            // per load.
            if (GlobalVariable.AutographDto == null)
            {
                TipFrmHelper.ShowDialogInfo(this, "参数不能为空！");
                return false;
            }
            if (string.IsNullOrWhiteSpace(GlobalVariable.AutographDto.ApiAddress))
            {
                TipFrmHelper.ShowDialogInfo(this, "ApiAdress不能为空！");
                return false;
            }
            if (string.IsNullOrWhiteSpace(GlobalVariable.AutographDto.APPID))
            {
                TipFrmHelper.ShowDialogInfo(this, "APPID不能为空！");
                return false;
            }
            if (string.IsNullOrWhiteSpace(GlobalVariable.AutographDto.SDKKEY32))
            {
                TipFrmHelper.ShowDialogInfo(this, "SDKKEY32不能为空！");
                return false;
            }
            if (string.IsNullOrWhiteSpace(GlobalVariable.AutographDto.SDKKEY64))
            {
                TipFrmHelper.ShowDialogInfo(this, "SDKKEY64不能为空！");
                return false;
            }
            if (string.IsNullOrWhiteSpace(GlobalVariable.AutographDto.SignApiAddress))
            {
                TipFrmHelper.ShowDialogInfo(this, "signApiAddress不能为空！");
                return false;
            }
            if (string.IsNullOrWhiteSpace(GlobalVariable.AutographDto.Tid))
            {
                TipFrmHelper.ShowDialogInfo(this, "Tid不能为空！");
                return false;
            }
            if (GlobalVariable.AutographDto.expertInfoDtos == null || GlobalVariable.AutographDto.expertInfoDtos.Count == 0)
            {
                TipFrmHelper.ShowDialogInfo(this, "专家集合不能为空！");
                return false;
            }
            // Serializing expertInfoDtos and reading it back as List<ExpertInfoDto> builds a new
            // list whose properties are matched by JSON name; later edits to it do not touch the
            // input list.
            GlobalVariable.AutographDto.expertsInfo = JsonConvert.DeserializeObject<List<ExpertInfoDto>>(JsonConvert.SerializeObject(GlobalVariable.AutographDto.expertInfoDtos));
            return true;
        }
        /// <summary>
        /// 签署完成关闭画面
        /// </summary>
        public void SignComplete()
        {
            // Helper forms are found by their Name in Application.OpenForms and closed only if
            // open, so a form that was never opened is skipped.
            if (Application.OpenForms["FaceForm"] != null)
            {
                Application.OpenForms["FaceForm"].Close();
            }
            if (Application.OpenForms["PhotoForm"] != null)
            {
                Application.OpenForms["PhotoForm"].Close();
            }
            if (Application.OpenForms["InfoCollectionForm"] != null)
            {
                Application.OpenForms["InfoCollectionForm"].Close();
            }

            // Clearing Glob before setting the result leaves no selected expert or sign address
            // behind for the next run.
            Glob.SelectedExpert = null;
            Glob.ApiAddress = null;
            Glob.ThisTimeExpertsInfo = null;
            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// The posted delegate runs on this form's UI thread, so the dialogs and _httpHelper calls
        /// inside happen there whatever thread raises the FaceForm callback.
        /// </summary>
        private void SetVerifySuccessAction()
        {
            try
            {
                this.BeginInvoke(new Action(async () =>
                {
                    try
                    {
                        // caEffective "00" triggers certificate preparation before signing; any
                        // other value goes straight to the sign request.
                        if ("00".Equals(Glob.SelectedExpert.caEffective))
                        {
                            TipFrmHelper.ShowDialogInfo(this, "暂无有效证书，将会自动为您办理。");
                            ResultDto<object> result = await _httpHelper.FaceSignPrepareForCa(new ExpertInfoDto()
                            {
                                expertIdCard = Glob.SelectedExpert.expertIdCard,
                                expertName = Glob.SelectedExpert.expertName,
                                expertMobileNum = Glob.SelectedExpert.expertMobileNum
                            });
                            // A failed preparation stops the flow, so no sign request is sent.
                            if (!result.success)
                            {
                                TipFrmHelper.ShowDialogInfo(this, result.msg);
                                return;
                            }
                        }
                        //人脸签署申请
                        PlatResultDto<object> signResult = await _httpHelper.ExpertFaceRecognitionAppSign(GlobalVariable.AutographDto.SignApiAddress, GlobalVariable.AutographDto.Tid, Glob.SelectedExpert);
                        // Only returnCode "0" counts as success; any other code shows the header
                        // message and skips SignComplete.
                        if (!"0".Equals(signResult.header.returnCode))
                        {
                            TipFrmHelper.ShowDialogInfo(this, signResult.header.msg);
                            return;
                        }
                        SignComplete();
                    }
                    catch (Exception ex)
                    {
                        // The posted callback is async void, so the outer catch does not see what
                        // it throws.
                        LogAsyncWriter.Default.Error(ex, "采集身份识别成功后同步数据");
                    }
                }));
            }
            catch (Exception ex)
            {
                // This catch covers only the BeginInvoke call itself.
                LogAsyncWriter.Default.Error(ex, "采集身份识别成功后同步数据");
            }
        }
    }
}
