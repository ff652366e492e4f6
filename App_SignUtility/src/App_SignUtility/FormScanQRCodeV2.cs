/*
 * A WinForms dialog that shows a QR code for signing or withdrawing a seal, for the general, buyer
 * and expert flows, and reflects the scan helper's progress in its labels. Each constructor builds
 * a ScanQRHelperV2 around the two picture boxes and then calls InitForm to wire the form events.
 * The helper's own events are attached only in Load, just before QRCodeLoad starts. A FormStatus
 * overlay shows progress text and follows the form when it moves. When scanning ends, the helper's
 * Result either closes the form (Abort) or becomes DialogResult, and closing stops scanning and
 * hides the overlay.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using alnedor.Business;
using alnedor.Business.Dto;

namespace App_SignUtility
{
    /// <summary>
    /// 扫码窗体（签章、撤章；通用、采购人、专家）
    /// </summary>
    public partial class FormScanQRCodeV2 : FormBase
    {
        /// <summary>
        /// 扫码二维码实例
        /// </summary>
        public ScanQRHelperV2 scanQRCode;
        /// <summary>
        /// 目标窗体状态实例
        /// </summary>
        public FormStatus formStatus;
        /// <summary>
        /// 撤章扫码
        /// </summary>
        private bool isWithdraw;

        #region 构造方法
        /// <summary>
        /// The six constructors differ only in DTO type and default title: signing overloads pass
        /// withdraw false and withdrawal overloads pass true. scanQRCode must be assigned before
        /// InitForm runs, because InitForm subscribes to one of its handlers.
        /// </summary>
        public FormScanQRCodeV2(string serviceUrl, SignQRCodeDto qRCodeDto, string title = "扫码签章")
        {
            InitializeComponent();
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitForm(title, false);
        }

        public FormScanQRCodeV2(string serviceUrl, RemoveSignQRCodeDto qRCodeDto, string title = "扫码撤章")
        {
            InitializeComponent();
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitForm(title, true);
        }

        public FormScanQRCodeV2(string serviceUrl, BuyerSignQRCodeDto qRCodeDto, string title = "扫码签章")
        {
            InitializeComponent();
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitForm(title, false);
        }

        public FormScanQRCodeV2(string serviceUrl, BuyerRemoveSignQRCodeDto qRCodeDto, string title = "扫码撤章")
        {
            InitializeComponent();
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitForm(title, true);
        }

        public FormScanQRCodeV2(string serviceUrl, ExpertSignQRCodeDto qRCodeDto, string title = "扫码签章")
        {
            InitializeComponent();
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitForm(title, false);
        }

        public FormScanQRCodeV2(string serviceUrl, ExpertRemoveSignQRCodeDto qRCodeDto, string title = "扫码撤章")
        {
            InitializeComponent();
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitForm(title, true);
        }
        #endregion

        #region 私有方法
        private void InitForm(string title, bool withdraw)
        {
            formStatus = new FormStatus(this);
            SetFormType(title);
            Text = title;
            isWithdraw = withdraw;
            // 撤章时显示提示
            labelRemark.Visible = withdraw;

            Load += FormScanQRCode_Load;
            // The refresh label is wired straight to the helper's handler, so a null scanQRCode
            // here throws NullReferenceException.
            labelRefresh.Click += scanQRCode.PbxQRCode_Click;
            FormClosed += FormScanQRCode_FormClosed;
            Move += FormScanQRCode_Move;
            labelAppUrl.Click += LabelAppUrl_Click;
        }

        private void FormScanQRCode_Move(object sender, EventArgs e)
        {
            // Centres the overlay horizontally and places it 60 pixels below the form's vertical
            // centre. Example: a form at (100,100) sized 400x500 with a 200x80 overlay gives X =
            // 100+200-100 = 200 and Y = 100+250-40+60 = 370.
            formStatus.Location = new Point(
                Location.X + Width / 2 - formStatus.Width / 2,
                Location.Y + Height / 2 - formStatus.Height / 2 + 60);
        }

        private void FormScanQRCode_Load(object sender, EventArgs e)
        {
            // Handlers are attached before QRCodeLoad is called, so events raised by the first
            // load reach them.
            scanQRCode.OnQRLoading += ScanQRCode_OnQRLoading;
            scanQRCode.OnQRTimeout += ScanQRCode_OnQRTimeout;
            scanQRCode.OnQRLoaded += ScanQRCode_OnQRLoaded;
            scanQRCode.OnQRScanned += ScanQRCode_OnQRScanned;
            // ScanQRCode_OnQRScanOver is passed as the third argument and is the handler that
            // reads Result and ends the dialog.
            scanQRCode.QRCodeLoad(3000, null, ScanQRCode_OnQRScanOver);
        }

        /// <summary>
        /// 扫码完成
        /// </summary>
        private void ScanQRCode_OnQRScanOver(object sender, EventArgs e)
        {
            try
            {
                // Abort closes the form without assigning DialogResult; any other result is handed
                // to the caller through DialogResult.
                if (scanQRCode.Result == DialogResult.Abort)
                {
                    //此处要等待500毫秒，表单关闭按钮点击事件，需要会事件队列取执行
                    System.Threading.Thread.Sleep(500);
                    // The form may already be closed after the wait, and Close is skipped when it
                    // has no window handle.
                    if (IsHandleCreated)
                    {
                        Close();
                    }
                }
                else
                {
                    // For a form shown with ShowDialog, assigning any value other than None closes
                    // it.
                    DialogResult = scanQRCode.Result;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown; the message is kept in the helper's ErrorDesc and
                // logged.
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        private void ScanQRCode_OnQRLoading(object sender, EventArgs e)
        {
            try
            {
                // The prompt text is restored only after a timeout has hidden the app link, so
                // repeated loads do not reset labels that are already showing.
                if (!labelAppUrl.Visible)
                {
                    labelStatusPre.Text = "请使用";
                    labelAppUrl.Visible = true;
                    labelStatus.Text = "扫描二维码";
                }
                formStatus.ShowForm("正在加载二维码...", Location.X + Width / 2, Location.Y + Height / 2);
            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        private void ScanQRCode_OnQRTimeout(object sender, EventArgs e)
        {
            try
            {
                labelStatusPre.Text = "";
                labelStatus.Text = "二维码已失效";
                labelAppUrl.Visible = false;
                formStatus.Hide();
            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        private void ScanQRCode_OnQRLoaded(object sender, EventArgs e)
        {
            try
            {
                formStatus.Hide();
                // QRCode can be null before the service answers, and a null or empty show text
                // falls back to a name chosen by appVersion: 1, 2, or any other value.
                string showText = scanQRCode.QRCode == null ? null : scanQRCode.QRCode.qrCodeShowText;
                if (string.IsNullOrEmpty(showText))
                {
                    showText = scanQRCode.appVersion == 1 ? "互连招标APP" : scanQRCode.appVersion == 2 ? "互连专家APP" : "CA共享互认App";
                }
                labelAppUrl.Text = showText;
            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        private void ScanQRCode_OnQRScanned(object sender, EventArgs e)
        {
            try
            {
                labelStatusPre.Text = "请选择";
                labelAppUrl.Visible = false;
                if (isWithdraw)
                {
                    // Both scanned messages sit 50 pixels lower than the loading message, and the
                    // status text depends on whether this dialog was built for withdrawal.
                    formStatus.ShowForm("正在获取撤章信息...", Location.X + Width / 2, Location.Y + Height / 2 + 50);
                    labelStatus.Text = "撤章证书，输入密码";
                }
                else
                {
                    formStatus.ShowForm("正在获取签章用户...", Location.X + Width / 2, Location.Y + Height / 2 + 50);
                    labelStatus.Text = "签章身份/证书，输入密码";
                }
            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        private void FormScanQRCode_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Scanning is stopped when the form closes, whatever the close reason, and the
                // overlay is hidden with it.
                scanQRCode.StopScanning();
                formStatus.Hide();
            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        private void LabelAppUrl_Click(object sender, EventArgs e)
        {
            Uri jumpUri;
            // Only an absolute http or https jump URL is opened; a missing QR code, an empty URL,
            // a relative URL or any other scheme leaves the click without effect.
            if (scanQRCode != null && scanQRCode.QRCode != null && !string.IsNullOrEmpty(scanQRCode.QRCode.qrCodeJumpUrl)
                && Uri.TryCreate(scanQRCode.QRCode.qrCodeJumpUrl, UriKind.Absolute, out jumpUri)
                && (jumpUri.Scheme == Uri.UriSchemeHttp || jumpUri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(jumpUri.AbsoluteUri);
            }
        }
        #endregion
    }
}
