/*
 * Runs a QR-code scan session against a remote service and shows it in two picture boxes. Each
 * constructor picks a mode from its DTO type and binds two delegates: one fetches the code, the
 * other polls for the mode's result. QRCodeLoad fetches and shows the code on a new thread. With a
 * positive interval, timer1 then polls until the code is scanned, and timer2 then polls for the
 * result. A non-blank ErrorDesc after any step ends the session through Finish with Abort, and a
 * found result ends it with OK. Both timers share the overTime countdown; when it runs out,
 * clicking the refresh image restarts the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing.QrCode;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using alnedor.Business;
using System.Threading;
using ZXing;
using alnedor.Http;

namespace alnedor.Business
{
    public class ScanQRHelper
    {
        #region 字段属性
        private string _serviceUrl;
        private PictureBox _picQRCode;
        private PictureBox _picScanned;
        /// <summary>
        /// Set by the caller before QRCodeLoad. A value of 2 makes StartScanQRCode use image mode
        /// even without a supplied image. A value of 0 makes timer2_Tick check the exit status
        /// before each result poll.
        /// </summary>
        public int appVersion;
        /// <summary>
        /// Only the DTO that matches the chosen constructor is set; the others stay null.
        /// </summary>
        private LoginQRCodeDto _loginQRCodeDto;
        private SignQRCodeDto _signQRCodeDto;
        private RemoveSignQRCodeDto _removeSignQRCodeDto;
        private EncryptQRCodeDto _encryptQRCodeDto;
        private DecryptQRCodeDto _decryptQRCodeDto;
        private AuthorEncryptQRCodeDto _authorEncryptQRCodeDto;
        private AuthorDecryptQRCodeDto _authorDecryptQRCodeDto;
        /// <summary>
        /// Envelope sent by SetEnvelope. It is supplied only by the two decrypt constructors, and
        /// its tId is overwritten with the current tid before each send.
        /// </summary>
        private SetEncryptEnvelopeDto _setEncryptEnvelopeDto;
        /// <summary>
        /// Number of timer ticks each phase gets before the code times out. At an interval of 3000
        /// ms, that is 36 polls followed by a timeout on the 37th tick, at about 111 seconds.
        /// </summary>
        private const int overTimeLimit = 36;
        /// <summary>
        /// Shared failure signal: a non-blank value makes the calling step finish with Abort. Most
        /// steps write it only on failure, so it is not cleared between steps. ShowQRCodeImage is
        /// the exception and overwrites it even on success.
        /// </summary>
        public string ErrorDesc { get; set; }
        public QRCodeVo QRCode { get; set; }
        /// <summary>
        /// Inside this class only Finish assigns Result. Setting it raises OnQRScanOver through the
        /// QR picture box's InvokeEvent helper, so this assignment is how the end of a session is
        /// reported.
        /// </summary>
        public DialogResult Result
        {
            get => result;
            set
            {
                result = value;
                _picQRCode.InvokeEvent(OnQRScanOver, this, null);
            }
        }
        /// <summary>
        /// Result slots. Each mode's poll fills its own slot (User, SignValueList with PubCert,
        /// EncryptCert, AuthorEncryptCert or DecryptData) before finishing with OK. The type 14
        /// path in GetQRCodeIsScanned also fills User.
        /// </summary>
        public UserInfoVo User { get; set; }
        public List<String> SignValueList { get; set; }
        public string PubCert { get; set; }
        public EncryptCertVo EncryptCert { get; set; }
        public AuthorEncryptCertVo AuthorEncryptCert { get; set; }
        public DecryptDataVo DecryptData { get; set; }
        /// <summary>
        /// Raised in this order: OnQRLoading and OnQRLoaded around the fetch, then OnQRScanned once
        /// scanned. OnQRTimeout is raised when a countdown runs out.
        /// </summary>
        public event EventHandler OnQRLoading;
        public event EventHandler OnQRTimeout;
        public event EventHandler OnQRLoaded;
        public event EventHandler OnQRScanned;
        public event EventHandler OnQRScanOver;

        /// <summary>
        /// Starts at 3000, but QRCodeLoad overwrites it with its own argument, whose default of 0
        /// turns polling off. A value of 0 also tells the result methods and StopScanning that no
        /// timers exist.
        /// </summary>
        private int _interval = 3000;
        /// <summary>
        /// Ticks left in the current phase. It is reset to overTimeLimit when a code is shown and
        /// again when it is scanned, and both timers decrement it.
        /// </summary>
        private int overTime = overTimeLimit;
        private Image ImgLogo { get; set; } = App_EncryptUtility.Properties.Resources.qr_logo;
        private Image ImgRefresh { get; set; } = App_EncryptUtility.Properties.Resources.qr_refresh;
        private Image ImgScanned { get; set; } = App_EncryptUtility.Properties.Resources.qr_scanned;
        /// <summary>
        /// Bound by each constructor to the mode's fetch method; StartScanQRCode calls it.
        /// </summary>
        private GetQRCodeInfo getQRCodeInfo;
        /// <summary>
        /// Bound to the mode's result poll; timer2_Tick calls it once the code has been scanned.
        /// </summary>
        private GetUserCertInfo getUserCertInfo;
        /// <summary>
        /// timer1 polls the scan status before the scan, and timer2 polls for the result after it.
        /// Both exist only after QRCodeLoad is called with a positive interval.
        /// </summary>
        private System.Timers.Timer timer1;
        private System.Timers.Timer timer2;
        private DialogResult result;

        #endregion

        #region 登录扫码
        /// <summary>
        /// 登录扫码构造方法
        /// </summary>
        public ScanQRHelper(string serviceUrl, LoginQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _loginQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            // Login mode polls the same user-info request as signing mode, through
            // GetLoginUserInfo.
            getQRCodeInfo = new GetQRCodeInfo(GetLoginQRCode);
            getUserCertInfo = new GetUserCertInfo(GetLoginUserInfo);
        }

        /// <summary>
        /// 获取登录的二维码信息
        /// </summary>
        private void GetLoginQRCode()
        {
            string errorMsg;
            QRCodeVo resultVo;
            // The fetch methods of all modes follow one pattern: on success the code is stored for
            // display and later tid lookups, and on failure the message goes to ErrorDesc so that
            // StartScanQRCode aborts.
            var succeeded = HttpRequestManager.GetLoginQRCode(_serviceUrl, _loginQRCodeDto, out resultVo, out errorMsg);
            if (succeeded)
            {
                QRCode = resultVo;
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }

        public void GetLoginUserInfo()
        {
            GetUserInfo();
        }
        #endregion

        #region 签名扫码

        /// <summary>
        /// 签名扫码构造方法
        /// </summary>
        public ScanQRHelper(string serviceUrl, SignQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _signQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            getQRCodeInfo = new GetQRCodeInfo(GetSignQRCode);
            getUserCertInfo = new GetUserCertInfo(GetUserInfo);
        }

        /// <summary>
        /// 获取签名的二维码信息
        /// </summary>
        private void GetSignQRCode()
        {
            string errorMsg;
            QRCodeVo resultVo;
            var succeeded = HttpRequestManager.GetSignQRCode(_serviceUrl, _signQRCodeDto, out resultVo, out errorMsg);
            if (succeeded)
            {
                QRCode = resultVo;
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }

        public void GetUserInfo()
        {
            string errorMsg;
            UserInfoVo resultVo;
            // QRCode must already be set, because its tid links this request to the shown code.
            var dto = new UserInfoDto { tId = QRCode.tid };
            var succeeded = HttpRequestManager.GetUserInfo(_serviceUrl, dto, out resultVo, out errorMsg);
            if (succeeded)
            {
                // If accessToken, idCardMD5 and legalCode are all blank, the user has not finished
                // yet. Nothing is stored and the next timer2 tick asks again.
                if (!string.IsNullOrWhiteSpace(resultVo.accessToken) || !string.IsNullOrWhiteSpace(resultVo.idCardMD5) || !string.IsNullOrWhiteSpace(resultVo.legalCode))
                {
                    User = resultVo;
                    //定时轮询未启动，直接退出
                    if (_interval == 0) return;
                    // Reached only while polling runs, so timer2 exists here; Finish then stops
                    // both timers and reports OK.
                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }
        #endregion

        #region 取消签名扫码

        /// <summary>
        /// 取消签名扫码构造方法
        /// </summary>
        public ScanQRHelper(string serviceUrl, RemoveSignQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _removeSignQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            getQRCodeInfo = new GetQRCodeInfo(GetRemoveSignQRCode);
            // Cancel-signature mode polls for signature values rather than user info.
            getUserCertInfo = new GetUserCertInfo(GetSignValue);
        }

        /// <summary>
        /// 获取取消签名的二维码信息
        /// </summary>
        private void GetRemoveSignQRCode()
        {
            string errorMsg;
            QRCodeVo resultVo;
            var succeeded = HttpRequestManager.GetRemoveSignQRCode(_serviceUrl, _removeSignQRCodeDto, out resultVo, out errorMsg);
            if (succeeded)
            {
                QRCode = resultVo;
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }

        private void GetSignValue()
        {
            string errorMsg;
            SignValueListVo resultVo;
            var dto = new SignValueDto { tId = QRCode.tid };
            var succeeded = HttpRequestManager.GetSignValue(_serviceUrl, dto, out resultVo, out errorMsg);
            if (succeeded)
            {
                // Only a non-empty list whose first signature is non-blank counts as done. An
                // empty list or a blank first entry leaves polling running.
                if (resultVo.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(resultVo.signValueResults[0]))
                {
                    SignValueList = resultVo.signValueResults;
                    // The public certificate arrives in the same reply as the signatures.
                    PubCert = resultVo.pubCert;
                    //定时轮询未启动，直接退出
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }
        #endregion

        #region 加密扫码

        /// <summary>
        /// 加密扫码构造方法
        /// </summary>
        public ScanQRHelper(string serviceUrl, EncryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _encryptQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            getQRCodeInfo = new GetQRCodeInfo(GetEncryptQRCode);
            // Encryption mode polls for the scanning user's encryption certificate.
            getUserCertInfo = new GetUserCertInfo(GetEncCertInfo);
        }

        /// <summary>
        /// 获取加密的二维码信息
        /// </summary>
        private void GetEncryptQRCode()
        {
            string errorMsg;
            QRCodeVo resultVo;
            var succeeded = HttpRequestManager.GetEncryptQRCode(_serviceUrl, _encryptQRCodeDto, out resultVo, out errorMsg);
            if (succeeded)
            {
                QRCode = resultVo;
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }

        public void GetEncCertInfo()
        {
            string errorMsg;
            EncryptCertVo resultVo;
            var dto = new EncryptCertDto { tId = QRCode.tid };
            var succeeded = HttpRequestManager.GetEncCertInfo(_serviceUrl, dto, out resultVo, out errorMsg);
            if (succeeded)
            {
                // If either field is empty, the reply is ignored and the next tick polls again.
                if (!string.IsNullOrEmpty(resultVo.encPubCert) && !string.IsNullOrEmpty(resultVo.caOrgType))//表示拿到了验证结果
                {
                    EncryptCert = resultVo;
                    //定时轮询未启动，直接退出
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }
        #endregion

        #region 解密扫码

        /// <summary>
        /// 解密扫码构造方法
        /// </summary>
        public ScanQRHelper(string serviceUrl, DecryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned, SetEncryptEnvelopeDto setEncryptEnvelopeDto)
        {
            _serviceUrl = serviceUrl;
            _decryptQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            _setEncryptEnvelopeDto = setEncryptEnvelopeDto;
            getQRCodeInfo = new GetQRCodeInfo(GetDecryptQRCode);
            // Decrypt mode sends the stored envelope right after fetching the code, then polls the
            // result with GetDecryptedData.
            getUserCertInfo = new GetUserCertInfo(GetDecryptedData);
        }

        /// <summary>
        /// 获取解密的二维码信息
        /// </summary>
        private void GetDecryptQRCode()
        {
            string errorMsg;
            QRCodeVo resultVo;
            var succeeded = HttpRequestManager.GetDecryptQRCode(_serviceUrl, _decryptQRCodeDto, out resultVo, out errorMsg);
            if (succeeded)
            {
                QRCode = resultVo;
                // The envelope is sent here only when polling runs; with interval 0, sending is
                // left to a direct SetEnvelope call once QRCode is set.
                if (_interval <= 0) return;
                SetEnvelope();
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }

        /// <summary>
        /// Passing a DTO stores it in place of the stored one; either way the stored envelope is
        /// then sent, tagged with the current tid.
        /// </summary>
        public void SetEnvelope(SetEncryptEnvelopeDto setEncryptEnvelopeDto = null)
        {
            // Without a fetched code there is no tid to tag the envelope with, so an error is
            // recorded instead of sending.
            if (QRCode == null)
            {
                ErrorDesc = "二维码未赋值";
                return;
            }

            if (setEncryptEnvelopeDto != null)
            {
                _setEncryptEnvelopeDto = setEncryptEnvelopeDto;
            }
            if (_setEncryptEnvelopeDto == null)
            {
                ErrorDesc = "缺少信封数据";
                return;
            }
            // tId is written into the stored DTO itself, so each send carries the tid of the
            // latest fetched code.
            _setEncryptEnvelopeDto.tId = QRCode.tid;
            string errorMsg, resultVo;
            var succeeded = HttpRequestManager.SetEncryptEnvelopeInfo(_serviceUrl, _setEncryptEnvelopeDto, out resultVo, out errorMsg);
            // The reply string is not used; only a failure is recorded.
            if (!succeeded)
            {
                ErrorDesc = errorMsg;
            }
        }

        public void GetDecryptedData()
        {
            string errorMsg;
            List<DecryptDataVo> resultVo;
            var dto = new DecryptDataDto { tId = QRCode.tid };
            var succeeded = HttpRequestManager.GetDecryptedData(_serviceUrl, dto, out resultVo, out errorMsg);
            if (succeeded)
            {
                // The first entry is taken as the result whatever its decryptStatus; a null or
                // empty list keeps polling going.
                if (resultVo != null && resultVo.Count > 0)
                {
                    DecryptData = resultVo[0];
                    //定时轮询未启动，直接退出
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }
        #endregion

        #region 授权加密扫码

        /// <summary>
        /// 授权加密扫码构造方法
        /// </summary>
        public ScanQRHelper(string serviceUrl, AuthorEncryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _authorEncryptQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            getQRCodeInfo = new GetQRCodeInfo(GetAuthorEncryptQRCode);
            // Author-encrypt mode polls for a certificate result that also carries holder identity
            // fields.
            getUserCertInfo = new GetUserCertInfo(GetAuthorEncCertInfo);
        }

        /// <summary>
        /// 获取授权加密的二维码信息
        /// </summary>
        private void GetAuthorEncryptQRCode()
        {
            string errorMsg;
            QRCodeVo resultVo;
            var succeeded = HttpRequestManager.GetAuthorEncryptQRCode(_serviceUrl, _authorEncryptQRCodeDto, out resultVo, out errorMsg);
            if (succeeded)
            {
                QRCode = resultVo;
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }

        public void GetAuthorEncCertInfo()
        {
            string errorMsg;
            AuthorEncryptCertVo resultVo;
            var dto = new AuthorEncryptCertDto { tId = QRCode.tid };
            var succeeded = HttpRequestManager.GetAuthorEncCertInfo(_serviceUrl, dto, out resultVo, out errorMsg);
            if (succeeded)
            {
                if (!string.IsNullOrEmpty(resultVo.encPubCert) && !string.IsNullOrEmpty(resultVo.caOrgType))//表示拿到了验证结果
                {
                    AuthorEncryptCert = resultVo;
                    //定时轮询未启动，直接退出
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else if (!errorMsg.StartsWith("-1"))
            {
                // Failures whose message starts with "-1" skip this branch, so they do not end the
                // session and the next tick polls again.
                ErrorDesc = errorMsg;
            }
        }
        #endregion

        #region 授权解密扫码

        /// <summary>
        /// 授权解密扫码构造方法
        /// </summary>
        public ScanQRHelper(string serviceUrl, AuthorDecryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned, SetEncryptEnvelopeDto setEncryptEnvelopeDto)
        {
            _serviceUrl = serviceUrl;
            _authorDecryptQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            // Kept so that, once the code is scanned, the access token can be added to this
            // envelope in GetQRCodeIsScanned.
            _setEncryptEnvelopeDto = setEncryptEnvelopeDto;
            getQRCodeInfo = new GetQRCodeInfo(GetAuthorDecryptQRCode);
            // Uses the same result poll as decrypt mode, but no envelope is sent after the fetch;
            // GetQRCodeIsScanned sends it instead.
            getUserCertInfo = new GetUserCertInfo(GetDecryptedData);
        }

        /// <summary>
        /// 获取授权解密的二维码信息
        /// </summary>
        private void GetAuthorDecryptQRCode()
        {
            string errorMsg;
            QRCodeVo resultVo;
            var succeeded = HttpRequestManager.GetAuthorDecryptQRCode(_serviceUrl, _authorDecryptQRCodeDto, out resultVo, out errorMsg);
            if (succeeded)
            {
                QRCode = resultVo;
            }
            else
            {
                ErrorDesc = errorMsg;
            }
        }
        #endregion

        /// <summary>
        /// 签名二维码开始加载
        /// </summary>
        public void QRCodeLoad(int interval = 0, Image imgRefreshQR = null, EventHandler qRScanOver = null)
        {
            // A caller-supplied refresh image replaces the default one shown on timeout.
            if (imgRefreshQR != null)
            {
                ImgRefresh = imgRefreshQR;
            }

            // Stored before anything else, because every later step branches on it. A value of 0
            // shows the code once with no timers and leaves polling to the public methods.
            _interval = interval;
            if (interval > 0)
            {
                //未扫码轮询
                timer1 = new System.Timers.Timer();
                // The same interval drives both phases, and each tick uses up one unit of
                // overTime.
                timer1.Interval = interval;
                timer1.Elapsed += timer1_Tick;

                //已扫码轮询
                timer2 = new System.Timers.Timer();
                timer2.Interval = interval;
                timer2.Elapsed += timer2_Tick;

                // A handler passed here is added to OnQRScanOver; if none is passed, only a log
                // line is written.
                if (qRScanOver != null)
                {
                    OnQRScanOver += qRScanOver;
                }
                else
                {
                    "未设置扫码结束后的处理逻辑，无法判断扫码是否完成".AddLog();
                }
            }
            // The fetch and network calls run off the calling thread; UI updates go through
            // InvokeHelper.Invoke and InvokeEvent on the picture box.
            var thread = new Thread(StartScanQRCode);
            thread.Start();
        }

        private void StartScanQRCode()
        {
            _picQRCode.InvokeEvent(OnQRLoading, this, null);
            getQRCodeInfo();
            // A fetch failure ends the session before OnQRLoaded is raised.
            if (!string.IsNullOrWhiteSpace(ErrorDesc))
            {
                Finish(DialogResult.Abort);
                return;
            }
            // Raised before the image is drawn, so handlers see the fetched QRCode but not yet the
            // picture.
            _picQRCode.InvokeEvent(OnQRLoaded, this, null);

            bool shown;
            // A server-supplied image is decoded when present; otherwise the content is drawn
            // locally unless appVersion is 2.
            if (string.IsNullOrEmpty(QRCode.qrCodeImageBase64))
            {
                shown = ShowQRCodeImage(QRCode.content, "", appVersion == 2);
            }
            else
            {
                shown = ShowQRCodeImage(QRCode.content, QRCode.qrCodeImageBase64, true);
            }
            if (!shown)
            {
                Finish(DialogResult.Abort);
                return;
            }
            //轮询未启动，直接退出
            if (_interval == 0) return;
            // Each newly shown code gets a full countdown, including after a restart from the
            // refresh click.
            overTime = overTimeLimit;
            timer1.Start();
        }

        private bool ShowQRCodeImage(string QRCodeContent, string QRCodeBase64Img, bool isImageMode = false)
        {
            Bitmap qrCodeBitmap;
            bool shown = false;
            string errorDesc = "";
            try
            {
                if (isImageMode)
                {
                    // Strips a data-URI prefix, so "data:image/png;base64,AAAA" becomes "AAAA"
                    // before decoding.
                    if (QRCodeBase64Img.ToLower().Contains("base64,"))
                    {
                        QRCodeBase64Img = QRCodeBase64Img.Substring(QRCodeBase64Img.IndexOf("base64,") + ("base64,".Length));
                    }
                    // A decoding or image error lands in the catch below, which leaves shown false
                    // and sets ErrorDesc so the caller aborts.
                    qrCodeBitmap = (Bitmap)Bitmap.FromStream(new System.IO.MemoryStream(Convert.FromBase64String(QRCodeBase64Img)));
                }
                else
                {
                    // Local rendering draws a 300 by 300 QR code with margin 1, UTF-8 text and
                    // medium error correction.
                    var qrCodeWriter = new BarcodeWriter()
                    {
                        Options = new QrCodeEncodingOptions
                        {
                            DisableECI = true,
                            CharacterSet = "UTF-8",
                            Width = 300,
                            Height = 300,
                            Margin = 1,
                            ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.M,//容错率
                            PureBarcode = false,
                        },
                        Format= BarcodeFormat.QR_CODE
                    };

                    qrCodeBitmap = qrCodeWriter.Write(QRCodeContent);
                }
                // The bitmap is assigned on the UI thread, and a visible scanned overlay is hidden
                // so it does not cover the new code.
                InvokeHelper.Invoke(_picQRCode, new MethodInvoker(() =>  //跨线程使非UI线程可修改UI控件  
                {
                    _picQRCode.Image = qrCodeBitmap;
                    if (_picScanned != null && _picScanned.Visible)
                        _picScanned.Visible = false;
                }));
                shown = true;
            }
            catch (Exception ex)
            {
                errorDesc = "加载二维码图片:" + ex.Message;
                ex.ToString().AddLog();
            }
            // Written on success too, as an empty string, which clears any earlier error.
            ErrorDesc = errorDesc;
            return shown;
        }

        private void Finish(DialogResult dialogResult)
        {
            // Stopping first means the OnQRScanOver handler runs with both timers already stopped.
            StopScanning();

            Result = dialogResult;
        }

        /// <summary>
        /// 停止扫码
        /// </summary>
        public void StopScanning()
        {
            // Both timers are null when QRCodeLoad received interval 0, so this returns before
            // touching them.
            if (_interval == 0) return;

            //停止定时轮询
            timer2.Stop();
            timer1.Stop();
        }

        public void PbxQRCode_Click(object sender, EventArgs e)
        {
            // If the countdown has not run out, the timeout steps run first so the timers stop and
            // the refresh image is shown.
            if (overTime > 0)
            {
                QRCodeOverTime();
                if (!string.IsNullOrWhiteSpace(ErrorDesc))
                {
                    Finish(DialogResult.Abort);
                    return;
                }
            }
            // Detached so further clicks do nothing until the next timeout attaches the handler
            // again.
            _picQRCode.Click -= PbxQRCode_Click;

            // Runs on the thread that raised the click, not on a new thread as in QRCodeLoad.
            StartScanQRCode();
        }

        private void QRCodeOverTime()
        {
            try
            {
                Thread.Sleep(500);
                _picQRCode.InvokeEvent(OnQRTimeout, this, null);
                InvokeHelper.Invoke(_picQRCode, new MethodInvoker(() =>  //跨线程使非UI线程可修改UI控件  
                {
                    // Shows the refresh image and makes the picture clickable; PbxQRCode_Click
                    // undoes this.
                    _picScanned.Visible = false;
                    _picQRCode.Image = ImgRefresh;
                    _picQRCode.Click += PbxQRCode_Click;
                }));

                // The timers stop after the UI change, so the countdown does not resume until a
                // click restarts the session.
                StopScanning();
            }
            catch (Exception ex)
            {
                ErrorDesc = ex.Message;
                ex.ToString().AddLog();
            }
        }

        /// <summary>
        /// 请求扫码状态
        /// </summary>
        public void GetQRCodeIsScanned()
        {
            // errorMsg stays empty on success and ends up in ErrorDesc when a request fails or
            // throws.
            string errorMsg = "";
            try
            {
                ScanStatusVo resultVo;
                var dto = new ScanStatusDto { tId = QRCode.tid };
                if (HttpRequestManager.GetQRCodeIsScanned(_serviceUrl, dto, out resultVo, out errorMsg))
                {
                    // "01" marks the code as scanned. Any other value returns below without
                    // touching ErrorDesc, so timer1 keeps polling.
                    if (resultVo.isScaned == "01")
                    {
                        // Type "14" is a decryption code: user info is fetched at once so that its
                        // accessToken can go into the envelope before result polling starts.
                        if (resultVo.qrcodeType == "14")
                        {
                            // A failed user-info request leaves its message in errorMsg, which
                            // also stops the session further down.
                            if (HttpRequestManager.GetUserInfo(_serviceUrl, new UserInfoDto() { tId = QRCode.tid }, out UserInfoVo resultUserVo, out errorMsg))
                            {
                                if (!string.IsNullOrWhiteSpace(resultUserVo.accessToken) || !string.IsNullOrWhiteSpace(resultUserVo.idCardMD5) || !string.IsNullOrWhiteSpace(resultUserVo.legalCode))
                                {
                                    User = resultUserVo;
                                    // SetEnvelope sets tId again; accessToken is what this step
                                    // adds to the envelope.
                                    _setEncryptEnvelopeDto.tId = QRCode.tid;
                                    _setEncryptEnvelopeDto.accessToken = User.accessToken;
                                    SetEnvelope(_setEncryptEnvelopeDto);
                                }
                                else
                                {
                                    errorMsg = "扫码授权解密未成功获取accessToken";
                                }
                            }
                        }
                        Thread.Sleep(500);
                        InvokeHelper.Invoke(_picQRCode, new MethodInvoker(() =>  //跨线程使非UI线程可修改UI控件  
                        {
                            // The default scanned image is used only when the box has none, so a
                            // caller-set image is kept.
                            if (_picScanned.Image == null)
                            {
                                _picScanned.Image = ImgScanned;
                            }
                            _picScanned.Visible = true;
                        }));
                        // Raised after the overlay update is sent and before the timers switch, on
                        // the interval-0 path as well.
                        _picQRCode.InvokeEvent(OnQRScanned, this, null);
                        //未启动扫描轮询; a type 14 scan whose token was not got also stops here, with its error
                        if (_interval == 0 || !string.IsNullOrEmpty(errorMsg))
                        {
                            ErrorDesc = errorMsg;
                            return;
                        }

                        // Switching phases gives the result poll a fresh countdown of its own.
                        overTime = overTimeLimit;
                        //启动已扫码状态轮询，停止未扫码状态轮询
                        timer2.Start();
                        timer1.Stop();
                    }
                    // Reached for every successful status reply, scanned or not; only request
                    // failures and exceptions fall through to set ErrorDesc.
                    return;
                }
                else
                {
                    // Appended, so a message from the failed request stays at the front.
                    errorMsg += "检测扫码状态异常";
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                ex.ToString().AddLog();
            }
            ErrorDesc = errorMsg;
        }

        /// <summary>
        /// Each tick either polls the scan status or, once overTime is used up, times out; a
        /// non-blank ErrorDesc then aborts. For example, overTime 1 polls and drops to 0, and the
        /// next tick times out.
        /// </summary>
        private void timer1_Tick(Object sender, EventArgs e)
        {
            if (overTime > 0)
            {
                GetQRCodeIsScanned();
            }
            else
            {
                QRCodeOverTime();
            }
            if (!string.IsNullOrWhiteSpace(ErrorDesc))
            {
                Finish(DialogResult.Abort);
                return;
            }
            // Also decremented after a timeout, so overTime goes negative; this makes
            // PbxQRCode_Click skip the timeout steps.
            overTime--;
        }

        /// <summary>
        /// While time remains, each tick may check whether the transaction was exited and then
        /// polls the mode's result. A successful poll ends the session from inside the result
        /// method.
        /// </summary>
        private void timer2_Tick(Object sender, EventArgs e)
        {
            if (overTime > 0)
            {
                // Only appVersion 0 checks the exit status; other versions go straight to the
                // result poll.
                if (appVersion == 0)
                {
                    string errorMsg;
                    ExitSignStatusVo exitSignResult;
                    var exitSignSucceeded = HttpRequestManager.GetIsExitSignCntn(_serviceUrl, new ExitSignStatusDto() { tId = QRCode.tid }, out exitSignResult, out errorMsg);
                    if (exitSignSucceeded)
                    {
                        if (exitSignResult != null)
                        {
                            // "01" means the transaction was exited; its msg, or a fallback text,
                            // becomes the abort reason.
                            if (exitSignResult.exit == "01")
                            {
                                if (!string.IsNullOrEmpty(exitSignResult.msg))
                                {
                                    ErrorDesc = exitSignResult.msg;
                                }
                                else
                                {
                                    ErrorDesc = "取消扫码";
                                }
                            }
                            else if (!string.IsNullOrEmpty(exitSignResult.pid) || !string.IsNullOrEmpty(exitSignResult.tid))
                            {
                                // A reply that names a pid or tid is also treated as exited;
                                // exitType, or the fallback text, becomes the reason.
                                exitSignResult.exit = "01";
                                if (string.IsNullOrEmpty(exitSignResult.exitType))
                                {
                                    ErrorDesc = "取消扫码";
                                }
                                else
                                {
                                    ErrorDesc = exitSignResult.exitType;
                                }
                            }
                        }
                    }
                    else
                    {
                        ErrorDesc = errorMsg;
                    }

                    // Checked here so that an exit ends the session before the result poll is
                    // sent.
                    if (!string.IsNullOrWhiteSpace(ErrorDesc))
                    {
                        Finish(DialogResult.Abort);
                        return;
                    }
                }
                // The delegate bound by the constructor; on success it calls Finish with OK
                // itself.
                getUserCertInfo();
            }
            else
            {
                QRCodeOverTime();
            }
            if (!string.IsNullOrWhiteSpace(ErrorDesc))
            {
                Finish(DialogResult.Abort);
                return;
            }
            overTime--;
        }
        /// <summary>
        /// Both per-mode delegates take and return nothing; they report through QRCode, ErrorDesc
        /// and the result properties.
        /// </summary>
        private delegate void GetQRCodeInfo();
        private delegate void GetUserCertInfo();

    }
}
