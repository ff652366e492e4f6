/*
 * Shows a QR code for signing, withdrawing a seal, login or encryption, and reacts to the stages
 * reported by a ScanQRHelper, which receives the service URL, the request DTO and both picture
 * boxes. The five constructors differ only in DTO type, title, whether the remark label shows, and
 * the qRCodeType they record. Load subscribes the helper's loading, timeout, loaded and scanned
 * events and starts QRCodeLoad with a completion callback. Each handler updates the three status
 * labels (prefix, link, status) and the floating FormStatus popup. Handler exceptions are caught,
 * their message is stored in the helper's ErrorDesc, and they are logged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using alnedor.Business;
using alnedor.Business.Dto;

namespace App_EncryptUtility
{
    /// <summary>
    /// 二维码登录或签章窗口
    /// </summary>
    public partial class FormScanQRCode : FormBase
    {
        #region 变量属性
        /// <summary>
        /// 扫码业务逻辑
        /// </summary>
        public ScanQRHelper scanQRCode;

        /// <summary>
        /// 提示窗口
        /// </summary>
        public FormStatus formStatus;
        /// <summary>
        /// 判断是签章还是验证就是公钥加密
        /// </summary>
        public QRCodeType qRCodeType;
        #endregion

        /// <summary>
        /// 初始化扫码签章窗口
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="qRCodeDto"></param>
        /// <param name="title"></param>
        public FormScanQRCode(string serviceUrl, SignQRCodeDto qRCodeDto, string title = "扫码签章")
        {
            InitializeComponent();
            // formStatus has to exist before any helper event fires, because every handler and the
            // Move handler use it without a null check.
            formStatus = new FormStatus(this);
            SetFormType(title, false, FormWindowState.Normal);
            Text = title;
            
            // 创建扫码帮助类
            scanQRCode = new ScanQRHelper(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            
            // 绑定事件处理方法
            InitializeComponentEvent();
            // Setting the type after the events are bound is fine, because ScanQRCode_OnQRScanned
            // only reads it when the helper raises the event after Load.
            qRCodeType = QRCodeType.NoIdentitySign;
        }
        public FormScanQRCode(string serviceUrl, RemoveSignQRCodeDto qRCodeDto, string title = "扫码撤章")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title, false, FormWindowState.Normal);
            Text = title;
            // Only the withdraw form shows the red remark under the status line; it stays hidden
            // in every other constructor.
            labelRemark.Visible = true;
            // 创建扫码帮助类
            scanQRCode = new ScanQRHelper(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            
            // 绑定事件处理方法
            InitializeComponentEvent();
            qRCodeType = QRCodeType.WithdrawSign;
        }
        public FormScanQRCode(string serviceUrl, LoginQRCodeDto qRCodeDto, string title = "扫码登录")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title, false, FormWindowState.Normal);
            Text = title;

            // 创建扫码帮助类
            scanQRCode = new ScanQRHelper(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);
            
            // 绑定事件处理方法
            InitializeComponentEvent();
            qRCodeType = QRCodeType.Login;
        }
        public FormScanQRCode(string serviceUrl, EncryptQRCodeDto qRCodeDto, string title = "扫码加密")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title, false, FormWindowState.Normal);
            Text = title;

            // 创建扫码帮助类
            scanQRCode = new ScanQRHelper(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);

            // 绑定事件处理方法
            InitializeComponentEvent();
            qRCodeType = QRCodeType.AsymmetricEncrypt;

        }
        public FormScanQRCode(string serviceUrl, AuthorEncryptQRCodeDto qRCodeDto, string title = "扫码加密")
        {
            InitializeComponent();
            formStatus = new FormStatus(this);
            SetFormType(title, false, FormWindowState.Normal);
            Text = title;

            // 创建扫码帮助类
            scanQRCode = new ScanQRHelper(serviceUrl, qRCodeDto, pbxQRCode, pbxQRCodeStatus);

            // 绑定事件处理方法
            InitializeComponentEvent();
            qRCodeType = QRCodeType.AsymmetricEncrypt;

        }
        #region 内部方法
        /// <summary>
        /// 方法内存设置 绑定事件 和初始化数据设置
        /// </summary>
        private void InitializeComponentEvent()
        {
            // The helper must already be assigned, because the refresh label is bound straight to
            // scanQRCode.PbxQRCode_Click, and creating that delegate from a null helper would
            // throw.
            Load += FormScanQRCode_Load;
            labelRefresh.Click += scanQRCode.PbxQRCode_Click;
            FormClosed += FormScanQRCode_FormClosed;

            Move += FormScanQRCode_Move;
            labelAppUrl.Click += LabelAppUrl_Click;
        }

        private void FormScanQRCode_Move(object sender, EventArgs e)
        {
            // Keeps the popup centred on the form and 60 pixels below centre. For example, a form
            // at (100,100) sized 360x390 with a 200x80 popup gives X = 100+180-100 = 180 and Y =
            // 100+195-40+60 = 315.
            formStatus.Location = new Point(Location.X + Width / 2 - formStatus.Width / 2, Location.Y + Height / 2 - formStatus.Height / 2 + 60);

        }

        /// <summary>
        /// 窗体加载时启动扫码功能
        /// </summary>
        private void FormScanQRCode_Load(object sender, EventArgs e)
        {
            // The handlers are attached here rather than in the constructor, so they exist before
            // QRCodeLoad starts the helper. The helper then reports its outcome through
            // ScanQRCode_OnQRScanOver.
            scanQRCode.OnQRLoading += ScanQRCode_OnQRLoading;//如果不设置就是不显示消息提示了
            scanQRCode.OnQRTimeout += ScanQRCode_OnQRTimeout;
            scanQRCode.OnQRLoaded += ScanQRCode_OnQRLoaded;
            scanQRCode.OnQRScanned += ScanQRCode_OnQRScanned;
            //如果设置了注册事件就需要设置多道参数记住
            scanQRCode.QRCodeLoad(3000, null, ScanQRCode_OnQRScanOver);
        }

        private void ScanQRCode_OnQRScanOver(object sender, EventArgs e)
        {
            try
            {
                // Abort is handled apart from the other results. The form waits 500 ms, which
                // blocks the calling thread. It then closes only if its window handle exists.
                if (scanQRCode.Result == DialogResult.Abort)//窗体创建时候二维码服务失败
                {
                    System.Threading.Thread.Sleep(500);
                    if (this.IsHandleCreated)
                    {
                        Close();
                    }
                }
                else
                {
                    // Any other result is passed on as the form's DialogResult. When the form is
                    // shown with ShowDialog, a value other than None closes it.
                    DialogResult = scanQRCode.Result;
                }
            }
            catch (Exception ex)
            {
                // Exceptions never leave the handler. The message is kept in ErrorDesc so the
                // caller can read it after the form closes.
                scanQRCode.ErrorDesc = ex.Message;
                LogHelper.LogException(ex);
            }
        }

        private void ScanQRCode_OnQRLoading(object sender, EventArgs e)
        {
            try
            {
                //如果支持新的APP切换显示
                if (!labelAppUrl.Visible)
                {
                    labelStatusPre.Text = "请使用";
                    labelAppUrl.Visible = true;
                    labelStatus.Text = "扫描二维码";
                }
                // Passes the form's centre point to the popup. The scanned handler uses the same
                // point 50 pixels lower.
                formStatus.ShowForm("正在加载二维码...", Location.X + Width / 2, Location.Y + this.Height / 2);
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
                // On timeout the prefix is cleared and the link is hidden, leaving only the
                // expired message. The loading popup is also hidden, since no load is in progress.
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
                // For appVersion 1 and 2, the server text replaces only the link text, with a
                // fixed app name used when the text is missing. Any other version may set all
                // three labels.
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
                    if (scanQRCode.QRCode == null || string.IsNullOrEmpty(scanQRCode.QRCode.qrCodeShowText))
                    {
                        labelStatusPre.Text = "请使用";
                        labelAppUrl.Text = "CA共享互认App";
                        labelStatus.Text = "扫描二维码";
                    }
                    else
                    {
                        string text = scanQRCode.QRCode.qrCodeShowText;
                        string[] arr = text.Split('_');
                        // Text is split on underscores. "A_B_C" sets the prefix to A, the link to
                        // B and the status to C. "A_B" has two parts, so the whole string goes
                        // into the link and the prefix and status keep their earlier values.
                        // "A__C" still has three parts, giving an empty link.
                        if (arr.Length == 3)
                        {
                            labelStatusPre.Text = arr[0];
                            labelAppUrl.Text = arr[1];
                            labelStatus.Text = arr[2];
                        }
                        else
                        {
                            labelAppUrl.Text = text;
                        }
                    }
                }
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
                // After a scan the link is hidden and the prefix becomes "please choose". A
                // qRCodeType matching none of the branches below changes only these two labels and
                // shows no popup.
                labelAppUrl.Visible = false;
                // Each QR type gets its own waiting message and prompt. Both the encryption and the
                // authorised encryption constructors map to AsymmetricEncrypt, so they share the
                // encryption text here.
                if (qRCodeType == QRCodeType.AsymmetricEncrypt)
                {
                    formStatus.ShowForm("正在获取加密公钥...", Location.X + Width / 2, Location.Y + this.Height / 2 + 50);
                    labelStatus.Text = "加密身份/证书，输入密码";
                }
                else if (qRCodeType == QRCodeType.Login)
                {
                    formStatus.ShowForm("正在获取用户信息...", Location.X + Width / 2, Location.Y + this.Height / 2 + 50);
                    labelStatus.Text = "登录身份/证书，输入密码";
                }
                else if (qRCodeType == QRCodeType.WithdrawSign)
                {
                    formStatus.ShowForm("正在获取撤章信息...", Location.X + Width / 2, Location.Y + this.Height / 2 + 50);
                    labelStatus.Text = "撤章证书，输入密码";
                }
                else if (qRCodeType == QRCodeType.NoIdentitySign)
                {
                    formStatus.ShowForm("正在获取签章用户...", Location.X + Width / 2, Location.Y + this.Height / 2 + 50);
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
                // Scanning is stopped before the popup is hidden, so the helper raises no further
                // events that would show the popup again on a closed form.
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
            // The server's jump URL is opened only when it is present and passes IsWebUrl. In
            // every other case, including a missing QRCode, a fixed fallback page opens instead.
            if (scanQRCode != null && scanQRCode.QRCode != null && !string.IsNullOrEmpty(scanQRCode.QRCode.qrCodeJumpUrl) && IsWebUrl(scanQRCode.QRCode.qrCodeJumpUrl))
            {
                System.Diagnostics.Process.Start(scanQRCode.QRCode.qrCodeJumpUrl);
             
            }
            else
            {
                System.Diagnostics.Process.Start("http://www.cebpubservice.com/cashareservice/appcontentsweb.html");

            }
        }

        /// <summary>
        /// 仅允许打开 http/https 网址
        /// </summary>
        private static bool IsWebUrl(string url)
        {
            Uri uri;
            // TryCreate with UriKind.Absolute rejects relative strings, and the scheme test then
            // rejects absolute non-web URIs such as file: paths. So only http and https addresses
            // reach Process.Start.
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        
        #endregion
    }
}
