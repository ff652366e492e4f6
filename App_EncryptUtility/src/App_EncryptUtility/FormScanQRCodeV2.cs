/*
 * Shows a QR code for the user to scan with a phone app, for signing, removing a signature, login
 * or encryption, and turns the scan outcome into the form's DialogResult. Each constructor builds
 * the layout, creates a FormStatus overlay and a ScanQRHelperV2 bound to the two picture boxes,
 * wires events, and records which QRCodeType it serves. On Load the helper's loading, timeout,
 * loaded and scanned events are subscribed and QRCodeLoad starts. Each handler rewrites the
 * three-part status line (prefix label, app link, status label) and shows or hides the overlay.
 * When scanning ends, the result either closes the form or becomes DialogResult, and closing the
 * form stops scanning.
 */
using System;
using System.Windows.Forms;
using alnedor.Business;
using System.Diagnostics;
using System.Drawing;
using alnedor.Business.Dto;

namespace App_EncryptUtility
{
    /// <summary>
    /// 扫码窗体（签章、撤章、登录、加密）
    /// </summary>
    public partial class FormScanQRCodeV2 : FormBase
    {
        #region 字段
        /// <summary>
        /// 扫码二维码实例
        /// </summary>
        public ScanQRHelperV2 scanQRCode;
        /// <summary>
        /// 目标窗体状态实例
        /// </summary>
        public FormStatus formStatus;
        /// <summary>
        /// 扫描类型
        /// </summary>
        public QRCodeType qRCodeType;
        #endregion

        #region 构造方法

        /// <summary>
        /// 签章扫码
        /// </summary>
        /// <param name="serviceUrl">扫码签章服务器地址</param>
        /// <param name="qRCodeDto">扫描二维码参数</param> 
        /// <param name="title">窗体标题</param>
        public FormScanQRCodeV2(string serviceUrl, SignQRCodeDto qRCodeDto, string title = "扫码签章")
        {
            // InitializeComponent has to run first because the helper and the event wiring below
            // use pbxQRCode, pbxQRCodeStatus and labelRefresh, which are created there.
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title);
            Text = title;
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            // This call must follow the helper's creation, because it subscribes
            // labelRefresh.Click to a method of scanQRCode.
            InitializeComponentEvent();
            // qRCodeType only chooses which overlay message and status prompt
            // ScanQRCode_OnQRScanned shows; this overload uses NoIdentitySign.
            qRCodeType = QRCodeType.NoIdentitySign;
        }

        /// <summary>
        /// 撤章扫码
        /// </summary>
        /// <param name="serviceUrl">扫码撤章服务器地址</param>
        /// <param name="qRCodeDto">扫描二维码参数</param>
        /// <param name="title">窗体标题</param>
        public FormScanQRCodeV2(string serviceUrl, RemoveSignQRCodeDto qRCodeDto, string title = "扫码撤章")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title);
            Text = title;

            // Only this overload shows labelRemark, the red notice near the bottom of the dialog
            // that the designer hides by default.
            labelRemark.Visible = true;

            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitializeComponentEvent();
            qRCodeType = QRCodeType.WithdrawSign;
        }

        /// <summary>
        /// 登录扫码
        /// </summary>
        /// <param name="serviceUrl">扫码登录服务器地址</param>
        /// <param name="qRCodeDto">扫描二维码参数</param> 
        /// <param name="title">窗体标题</param>
        public FormScanQRCodeV2(string serviceUrl, LoginQRCodeDto qRCodeDto, string title = "扫码登录")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title);
            Text = title;
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitializeComponentEvent();
            qRCodeType = QRCodeType.Login;
        }

        /// <summary>
        /// 加密扫码
        /// </summary>
        /// <param name="serviceUrl">扫码加密服务器地址</param>
        /// <param name="qRCodeDto">扫描二维码参数</param>
        /// <param name="title">窗体标题</param>
        public FormScanQRCodeV2(string serviceUrl, EncryptQRCodeDto qRCodeDto, string title = "扫码加密")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title);
            Text = title;
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitializeComponentEvent();
            qRCodeType = QRCodeType.AsymmetricEncrypt;
        }

        /// <summary>
        /// 授权加密扫码
        /// </summary>
        /// <param name="serviceUrl">扫码加密服务器地址</param>
        /// <param name="qRCodeDto">扫描二维码参数</param> 
        /// <param name="title">窗体标题</param>
        public FormScanQRCodeV2(string serviceUrl, AuthorEncryptQRCodeDto qRCodeDto, string title = "扫码加密")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title);
            Text = title;
            scanQRCode = new ScanQRHelperV2(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            InitializeComponentEvent();
            // This overload shares AsymmetricEncrypt with plain encryption, so both get the same
            // scanned prompt.
            qRCodeType = QRCodeType.AsymmetricEncrypt;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void InitializeComponentEvent()
        {
            Load += FormScanQRCode_Load;
            // The refresh label calls the helper's handler directly, so reloading the code is
            // handled by the helper rather than by this form.
            labelRefresh.Click += scanQRCode.PbxQRCode_Click;
            FormClosed += FormScanQRCode_FormClosed;
            Move += FormScanQRCode_Move;
            labelAppUrl.Click += LabelAppUrl_Click;
        }

        /// <summary>
        /// 窗体移动事件
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void FormScanQRCode_Move(object sender, EventArgs e)
        {
            // Keeps the overlay horizontally centred on this form and 60 pixels below its vertical
            // centre as it moves. Example: a form at (100,100) sized 360x390 with an overlay of
            // 200x80 places the overlay at (100+180-100, 100+195-40+60) = (180, 315).
            formStatus.Location = new Point(
                Location.X + Width / 2 - formStatus.Width / 2,
                Location.Y + Height / 2 - formStatus.Height / 2 + 60);
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void FormScanQRCode_Load(object sender, EventArgs e)
        {
            // The handlers are attached before QRCodeLoad runs, so the first loading event already
            // reaches this form.
            scanQRCode.OnQRLoading += ScanQRCode_OnQRLoading;
            scanQRCode.OnQRTimeout += ScanQRCode_OnQRTimeout;
            scanQRCode.OnQRLoaded += ScanQRCode_OnQRLoaded;
            scanQRCode.OnQRScanned += ScanQRCode_OnQRScanned;
            // ScanQRCode_OnQRScanOver is handed over as the completion callback; it is the only
            // place that settles the dialog's outcome.
            scanQRCode.QRCodeLoad(3000, null, ScanQRCode_OnQRScanOver);
        }

        /// <summary>
        /// 扫码完成
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void ScanQRCode_OnQRScanOver(object sender, EventArgs e)
        {
            // Any exception here is logged and its message is stored in the helper's ErrorDesc
            // instead of being rethrown; every handler below follows the same pattern.
            try
            {
                //添加窗口关闭代码
                if (scanQRCode.Result == DialogResult.Abort)
                {
                    //此处要等待500毫秒，表单关闭按钮点击事件，需要会事件队列取执行
                    System.Threading.Thread.Sleep(500);

                    // Close is skipped when the window has no handle, which is the case if it was
                    // already destroyed during the pause.
                    if (IsHandleCreated)
                    {
                        Close();
                    }
                }
                else
                {
                    // For any result other than Abort, setting DialogResult on a modal form closes
                    // it and returns that value to the ShowDialog caller.
                    DialogResult = scanQRCode.Result;
                }
            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// 正在加载中
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void ScanQRCode_OnQRLoading(object sender, EventArgs e)
        {
            try
            {
                // A hidden link means a timeout or scan state was shown earlier, so the prefix,
                // link and status are restored to the initial "请使用 … 扫描二维码" prompt before
                // reloading.
                if (!labelAppUrl.Visible)
                {
                    labelStatusPre.Text = "请使用";
                    labelAppUrl.Visible = true;
                    labelStatus.Text = "扫描二维码";
                }
                // The overlay is centred on the form's middle point while a new code loads.
                formStatus.ShowForm("正在加载二维码...", Location.X + Width / 2, Location.Y + Height / 2);
            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// 二维码已失效
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void ScanQRCode_OnQRTimeout(object sender, EventArgs e)
        {
            try
            {
                // The prefix is cleared and the link hidden so the line reads only the expiry
                // message; that hidden link is what ScanQRCode_OnQRLoading checks later to restore
                // the prompt.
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

        /// <summary>
        /// 二维码已加载
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void ScanQRCode_OnQRLoaded(object sender, EventArgs e)
        {
            try
            {
                // The loading overlay is taken down once the code is shown.
                formStatus.Hide();
                // appVersion 1, 2 and any other value each pick a different default link text; a
                // non-empty qrCodeShowText from the helper's QRCode always takes precedence over
                // the default, and QRCode is checked for null before it is read.
                if (scanQRCode.appVersion == 1)
                {
                    labelAppUrl.Text = scanQRCode.QRCode == null || string.IsNullOrEmpty(scanQRCode.QRCode.qrCodeShowText) ? "互连招标APP" : scanQRCode.QRCode.qrCodeShowText;
                }
                else if (scanQRCode.appVersion == 2)
                {
                    labelAppUrl.Text = scanQRCode.QRCode == null || string.IsNullOrEmpty(scanQRCode.QRCode.qrCodeShowText) ? "互连专家APP" : scanQRCode.QRCode.qrCodeShowText;
                }
                else
                {
                    labelAppUrl.Text = scanQRCode.QRCode == null || string.IsNullOrEmpty(scanQRCode.QRCode.qrCodeShowText) ? "CA共享互认App" : scanQRCode.QRCode.qrCodeShowText;
                }

            }
            catch (Exception ex)
            {
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// 二维码已扫描
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void ScanQRCode_OnQRScanned(object sender, EventArgs e)
        {
            try
            {
                // The prefix becomes "请选择" and the link is hidden, so the status line turns into
                // an instruction to pick an identity or certificate and enter a password in the
                // app.
                labelStatusPre.Text = "请选择";
                labelAppUrl.Visible = false;
                // The overlay is drawn 50 pixels lower than during loading. A QRCodeType not
                // listed here leaves the overlay hidden and the status text unchanged.
                if (qRCodeType == QRCodeType.AsymmetricEncrypt)
                {
                    formStatus.ShowForm("正在获取加密公钥...", Location.X + Width / 2, Location.Y + Height / 2 + 50);
                    labelStatus.Text = "加密身份/证书，输入密码";
                }
                else if (qRCodeType == QRCodeType.Login)
                {
                    formStatus.ShowForm("正在获取用户信息...", Location.X + Width / 2, Location.Y + Height / 2 + 50);
                    labelStatus.Text = "登录身份/证书，输入密码";
                }
                else if (qRCodeType == QRCodeType.WithdrawSign)
                {
                    formStatus.ShowForm("正在获取撤章信息...", Location.X + Width / 2, Location.Y + Height / 2 + 50);
                    labelStatus.Text = "撤章证书，输入密码";
                }
                else if (qRCodeType == QRCodeType.NoIdentitySign)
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

        /// <summary>
        /// 窗体关闭
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void FormScanQRCode_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Scanning is stopped whichever way the form is closed, and the overlay is hidden
                // so that it does not stay on screen after this form is gone.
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
            // The helper's jump URL is opened only if it parses as an absolute http or https URI;
            // a missing helper, a missing QRCode, an empty URL or any other scheme falls through
            // to the fixed page below.
            if (scanQRCode != null && scanQRCode.QRCode != null && !string.IsNullOrEmpty(scanQRCode.QRCode.qrCodeJumpUrl)
                && Uri.TryCreate(scanQRCode.QRCode.qrCodeJumpUrl, UriKind.Absolute, out jumpUri)
                && (jumpUri.Scheme == Uri.UriSchemeHttp || jumpUri.Scheme == Uri.UriSchemeHttps))
            {
                // The validated absolute URI is handed to Process.Start, so the shell opens it
                // with the default handler for that scheme.
                Process.Start(jumpUri.AbsoluteUri);
            }
            else
            {
                // This fixed page is opened whenever the check above fails.
                Process.Start("http://www.cebpubservice.com/cashareservice/appcontentsweb.html");
            }
        }
        #endregion
    }
}
