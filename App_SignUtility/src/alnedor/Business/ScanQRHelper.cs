/*
 * Runs a QR-code exchange with a remote service and shows its progress in two picture boxes. Each
 * constructor uses two delegates to pick the call that fetches the code and the call that polls
 * for the final result, and it sets appVersion to choose among three families of service calls.
 * QRCodeLoad starts a worker thread that fetches and shows the code. With a positive interval,
 * timer1 then polls until the code is scanned and hands over to timer2, which polls for the result
 * until it succeeds, is cancelled or runs out of ticks. Every timed outcome goes through Finish,
 * which stops both timers and sets Result, and setting Result raises OnQRScanOver.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using ZXing;
using ZXing.QrCode.Internal;
using System.Drawing.Imaging;
using App_SignUtility.Properties;
using System.Net.Http;

namespace alnedor.Business
{
    /// <summary>
    /// One instance serves one exchange, and the constructor fixes its mode. The fetched QRCode,
    /// the tick counter, the timers and ErrorDesc are shared by the worker thread, the timer
    /// threads and the click handler. Results land in User, SignValueList with PubCert, EncryptCert
    /// or DecryptData, depending on the constructor used.
    /// </summary>
    public class ScanQRHelper
    {
        #region 构造函数
        /// <summary>
        /// 扫描验证员账号登录二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">获取验证员账号登录二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, LoginQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._loginQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            // StartScanQRCode and timer2_Tick call this pair of delegates, so here the login code
            // fetch and the user lookup become the two steps. appVersion keeps its default of 0,
            // which selects the ScanStatusDto scan check and the exit-status check in timer2_Tick.
            this.getQRCodeInfo = GetLoginQRCode;
            this.getUserCertInfo = GetLoginUserInfo;
        }
        /// <summary>
        /// Fills QRCode on success or ErrorDesc on failure. StartScanQRCode reads ErrorDesc right
        /// after this call to decide whether to abort.
        /// </summary>
        private void GetLoginQRCode()
        {
            if (HttpRequestManager.GetLoginQRCode(_serviceUrl, _loginQRCodeDto, out QRCodeVo qrCode, out string message))
                QRCode = qrCode;
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Public so that a caller using interval 0, where no timer drives the polling, can ask for
        /// the user itself; it only runs GetUserInfo.
        /// </summary>
        public void GetLoginUserInfo()
        {
            GetUserInfo();
        }

        /// <summary>
        /// 扫描验证员电子签名二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">验证员电子签名二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, SignQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._signQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            // Uses GetUserInfo as the poller, the same as the login mode, so both modes finish on
            // the same user-data test.
            this.getQRCodeInfo = GetSignQRCode;
            this.getUserCertInfo = GetUserInfo;
        }
        private void GetSignQRCode()
        {
            if (HttpRequestManager.GetSignQRCode(_serviceUrl, _signQRCodeDto, out QRCodeVo qrCode, out string message))
                QRCode = qrCode;
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Called once per timer2 tick after the scan. A reply with accessToken, idCardMD5 and
        /// legalCode all blank counts as not ready yet: nothing is set, and the next tick asks
        /// again. A failed request sets ErrorDesc, which makes timer2_Tick abort.
        /// </summary>
        public void GetUserInfo()
        {
            // QRCode must already be set, so this only works after StartScanQRCode has fetched the
            // code; the tid ties the lookup to that code.
            if (HttpRequestManager.GetUserInfo(_serviceUrl, new UserInfoDto { tId = QRCode.tid }, out UserInfoVo userInfo, out string message))
            {
                if (!string.IsNullOrWhiteSpace(userInfo.accessToken) || !string.IsNullOrWhiteSpace(userInfo.idCardMD5) || !string.IsNullOrWhiteSpace(userInfo.legalCode))
                {
                    User = userInfo;
                    // With interval 0 no timers exist, so the result is left in User for the
                    // caller and nothing is finished here.
                    if (_interval == 0) return;

                    // Stopping timer2 here means a tick queued behind this one finds the timer
                    // disabled and does nothing.
                    timer2.Stop();
                    // Finish stops both timers and then sets Result to OK, which raises
                    // OnQRScanOver.
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// 撤销用户签名电子签章二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">撤销用户签名电子签章二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, RemoveSignQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._removeSignQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetRemoveSignQRCode;
            // This mode has no user lookup; its poller waits for signature values instead.
            this.getUserCertInfo = GetSignValue;
        }
        private void GetRemoveSignQRCode()
        {
            if (HttpRequestManager.GetRemoveSignQRCode(_serviceUrl, _removeSignQRCodeDto, out QRCodeVo qrCode, out string message))
                QRCode = qrCode;
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Accepts the reply only when the list has at least one entry and the first entry is
        /// non-blank. An empty list or a blank first entry leaves everything unset for the next
        /// tick. Only the first entry is tested, but the whole list and the public certificate are
        /// kept.
        /// </summary>
        private void GetSignValue()
        {
            if (HttpRequestManager.GetSignValue(_serviceUrl, new SignValueDto { tId = QRCode.tid }, out SignValueListVo signValueList, out string message))
            {
                if (signValueList.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValueList.signValueResults[0]))
                {
                    SignValueList = signValueList.signValueResults;
                    PubCert = signValueList.pubCert;

                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// 获取加密证书二维码
        /// </summary>
        /// <param name="serviceUrl">服务地址</param>
        /// <param name="qRCodeDto">加密证书二维码</param>
        /// <param name="pictureQRCode">二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, EncryptQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._encryptQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetEncryptQRCode;
            // The encryption-certificate mode polls with GetEncCertInfo.
            this.getUserCertInfo = GetEncCertInfo;
        }
        private void GetEncryptQRCode()
        {
            if (HttpRequestManager.GetEncryptQRCode(_serviceUrl, _encryptQRCodeDto, out QRCodeVo qrCode, out string message))
                QRCode = qrCode;
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Unlike the user check, which needs any one of three fields, this needs both encPubCert
        /// and caOrgType to be non-empty. Because it uses IsNullOrEmpty, a whitespace-only value
        /// still passes.
        /// </summary>
        public void GetEncCertInfo()
        {
            if (HttpRequestManager.GetEncCertInfo(_serviceUrl, new EncryptCertDto { tId = QRCode.tid }, out EncryptCertVo cert, out string message))
            {
                if (!string.IsNullOrEmpty(cert.encPubCert) && !string.IsNullOrEmpty(cert.caOrgType))

                {
                    EncryptCert = cert;

                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }


        /// <summary>
        /// 解密数据二维码
        /// </summary>
        /// <param name="serviceUrl">服务地址</param>
        /// <param name="qRCodeDto">解密二维码</param>
        /// <param name="pictureQRCode">二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        /// <param name="setEncryptEnvelopeDto">数字信封数据</param>
        public ScanQRHelper(string serviceUrl, DecryptQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned,SetEncryptEnvelopeDto setEncryptEnvelopeDto)
        {
            this._serviceUrl = serviceUrl;
            this._decryptQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            // Kept so that GetDecryptQRCode can post the envelope as soon as the code's tid is
            // known.
            this._setEncryptEnvelopeDto = setEncryptEnvelopeDto;
            this.getQRCodeInfo = GetDecryptQRCode;
            this.getUserCertInfo =GetDecryptedData;
        }
        /// <summary>
        /// After fetching the code, this posts the envelope only when timers are in use. With
        /// interval 0 the caller must call SetEnvelope itself once QRCode is set.
        /// </summary>
        private void GetDecryptQRCode()
        {
            if (HttpRequestManager.GetDecryptQRCode(_serviceUrl, _decryptQRCodeDto, out QRCodeVo qrCode, out string message))
            {
                QRCode = qrCode;
                // QRCodeLoad set _interval before the worker thread started, so this sees the
                // interval of the current load.
                if (_interval > 0)
                {
                    SetEnvelope();
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// Works in three cases. With an argument it only stores the envelope and returns without
        /// sending, so SetEnvelope(dto) followed by SetEnvelope() first stores and then sends it.
        /// With no argument it stamps the current QRCode tid onto the stored envelope and posts it.
        /// A missing code or envelope is reported through ErrorDesc, and StartScanQRCode turns that
        /// into an abort when this runs from GetDecryptQRCode.
        /// </summary>
        public void SetEnvelope(SetEncryptEnvelopeDto setEncryptEnvelopeDto=null)
        {
            // The envelope must carry the code's tid, so nothing can be stored or sent before a
            // code has been fetched.
            if (QRCode == null)
            {
                ErrorDesc = "二维码未赋值";
                return;
            }
            if (setEncryptEnvelopeDto != null)
            {
                // Replaces any envelope stored earlier, including the one passed to the
                // constructor.
                _setEncryptEnvelopeDto = setEncryptEnvelopeDto;
                return;
            }
            if (_setEncryptEnvelopeDto == null)
            {
                ErrorDesc = "缺少信封数据";
                return;
            }
            // Changes the stored envelope in place, so a send for a new code overwrites the tid
            // left by the previous send.
            _setEncryptEnvelopeDto.tId = QRCode.tid;
            // halInfo from the reply is not kept; only the success flag and the message are used.
            bool IsSuccess = HttpRequestManager.SetEncryptEnvelopeInfo(_serviceUrl, _setEncryptEnvelopeDto, out string halInfo, out string message);
            if (!IsSuccess)
            {
                ErrorDesc = message;
            }
        }
        /// <summary>
        /// Takes only the first decrypted item. A null or empty list counts as not ready, and the
        /// next tick asks again.
        /// </summary>
        public void GetDecryptedData()
        {
            if (HttpRequestManager.GetDecryptedData(_serviceUrl, new DecryptDataDto { tId = QRCode.tid }, out List<DecryptDataVo> listData, out string message))
            {
                if (listData != null && listData.Count > 0)
                {
                    DecryptData = listData[0];

                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }


        #endregion


        #region 过程控制
        /// <summary>
        /// 错误描述
        /// </summary>
        public string ErrorDesc { get; set; }

        /// <summary>
        /// 二维码信息
        /// </summary>
        public QRCodeVo QRCode { get; set; } = null;

        /// <summary>
        /// 二维码返回值
        /// </summary>
        public DialogResult Result
        {
            get { return this.result; }
            // Every assignment raises OnQRScanOver through InvokeHelper, with the QR picture box
            // as the control and this instance as the sender, even if the value has not changed.
            // Handlers can therefore read Result, ErrorDesc and the result properties from the
            // sender.
            set
            {
                this.result = value;
                InvokeHelper.InvokeEvent(_picQRCode, OnQRScanOver, this, null);
            }
        }

        /// <summary>
        /// 用户章数据
        /// </summary>
        public UserInfoVo User { get; set; }

        /// <summary>
        /// 签名值
        /// </summary>
        public List<string> SignValueList { get; set; }

        /// <summary>
        /// 公钥证书（Base64编码）
        /// </summary>
        public string PubCert { get; set; }

        /// <summary>
        /// 加密证书信息
        /// </summary>
        public EncryptCertVo EncryptCert { get; set; }

        #region 加解密
        /// <summary>
        /// 解密后数据
        /// </summary>
        public DecryptDataVo DecryptData { get; set; }

        #endregion

        #endregion


        #region 二维码载入过程

        /// <summary>
        /// 登录二维码显示
        /// </summary>
        public event EventHandler OnQRLoading;

        /// <summary>
        ///  登录二维码超时
        /// </summary>
        public event EventHandler OnQRTimeout;

        /// <summary>
        /// 登录二维码显示完毕
        /// </summary>
        public event EventHandler OnQRLoaded;

        /// <summary>
        /// 二维码被本地APP扫描了
        /// </summary>
        public event EventHandler OnQRScanned;

        /// <summary>
        /// 上下文结束
        /// </summary>
        public event EventHandler OnQRScanOver;

        /// <summary>
        /// 二维码Logo图片
        /// </summary>
        private Image ImgLogo { get; set; } = global::App_SignUtility.Properties.Resources.logo;

        /// <summary>
        ///  二维码刷新图片
        /// </summary>
        private Image ImgRefresh { get; set; } = global::App_SignUtility.Properties.Resources.qr_refresh;


        /// <summary>
        /// 二维码已扫描图片
        /// </summary>
        private Image ImgScanned { get; set; } = global::App_SignUtility.Properties.Resources.qr_scanned;




        /// <summary>
        /// 状态持续时间3000毫秒
        /// </summary>
        int _interval = 3000;

        /// <summary>
        /// 剩余检测次数，为0时二维码超时
        /// </summary>
        int overTime = overTimeLimit;
        #endregion

        #region 二维码过程


        /// <summary>
        /// 启动计数器，开始获取二维码内容
        /// </summary>
        /// <param name="interval">检测间隔（毫秒），为0时不检测扫码状态</param>
        /// <param name="imgRefreshQR">二维码刷新图片</param>
        /// <param name="qRScanOver">扫码结束后的处理逻辑</param>
        public void QRCodeLoad(int interval = 0, Image imgRefreshQR = null, EventHandler qRScanOver = null)
        {
            // A null argument keeps the resource image that is shown after a timeout.
            if (imgRefreshQR != null)
                ImgRefresh = imgRefreshQR;

            // Zero means manual mode: no timers are created and StopScanning does nothing. After
            // the code is shown, the caller polls through GetQRCodeIsScanned and the public result
            // methods.
            _interval = interval;//设置时间间隔
            if (interval > 0)
            {
                // Both timers share the interval. timer1 checks the scan state and timer2 waits
                // for the result, and only one of them runs at a time. They are
                // System.Timers.Timer instances, so Elapsed fires on thread-pool threads; one tick
                // runs at a time, and a tick that comes after its timer stopped does nothing.
                timer1 = new System.Timers.Timer();
                timer1.Interval = interval;
                // Both handlers lock timer1 as the shared object. Changing the lock in only one
                // handler would let the scan check and the result poll run at the same time.
                timer1.Elapsed += (s, e) => { lock (timer1) if (timer1.Enabled) timer1_Tick(s, e); };

                timer2 = new System.Timers.Timer();
                timer2.Interval = interval;
                timer2.Elapsed += (s, e) => { lock (timer1) if (timer2.Enabled) timer2_Tick(s, e); };
                // The handler is added only here, so in manual mode OnQRScanOver has only the
                // subscribers the caller added itself. The log line records that no handler was
                // given.
                if (qRScanOver != null)
                    OnQRScanOver += qRScanOver;
                else
                    LogInternal.AddLog("未设置扫码结束后的处理逻辑，无法判断扫码是否完成");
            }
            // The fetch and image setup run off the calling thread; every change to the picture
            // boxes is routed through InvokeHelper.
            new Thread(StartScanQRCode).Start();
        }

        /// <summary>
        /// Worker for one load or reload. It raises OnQRLoading, fetches the code through the mode
        /// delegate, raises OnQRLoaded and renders the image. With timers, it then resets the tick
        /// budget and starts timer1. A failure in the fetch or the image ends in Finish with Abort.
        /// </summary>
        private void StartScanQRCode()
        {
            InvokeHelper.InvokeEvent(_picQRCode, OnQRLoading, this, null);
            getQRCodeInfo();

            // Fetch methods report failure only through ErrorDesc, so a non-blank value here means
            // QRCode may be null and must not be read.
            if (!string.IsNullOrWhiteSpace(ErrorDesc))
            {
                Finish(DialogResult.Abort);
                return;
            }

            InvokeHelper.InvokeEvent(_picQRCode, OnQRLoaded, this, null);

            bool success;
            // An image supplied in QRCode takes priority. Otherwise, when appVersion is 2, the raw
            // image string that the expert fetch saved in qRCodeBase64Image is used as an image.
            // Any other appVersion draws the code locally from QRCode.content.
            if (string.IsNullOrEmpty(QRCode.qrCodeImageBase64))
                success = ShowQRCodeImage(QRCode.content, qRCodeBase64Image, appVersion == 2);
            else
                success = ShowQRCodeImage(QRCode.content, QRCode.qrCodeImageBase64, true);

            if(!success)
            {
                Finish(DialogResult.Abort);
                return;
            }

            // Manual mode stops here with the code on screen; nothing polls the scan state.
            if (_interval == 0) return;

            // Reset on each load, so a reload after a timeout gets the full budget again.
            overTime = overTimeLimit;
            timer1.Start();//重启循环，检测扫码状态
        }

        /// <summary>
        /// 显示二维码图片
        /// </summary>
        /// <param name="QRCodeContent">实际的二维码内容</param>
        /// <param name="QRCodeBase64Img">后台生成的二维码图片（Base64编码）</param>
        /// <param name="isImageMode">是否加在图片模式，图片模式即为后台已经生成的图片，如果否的话，则由sdk生成</param>
        /// <returns></returns>
        private bool ShowQRCodeImage(string QRCodeContent, string QRCodeBase64Img, bool isImageMode=false)
        {
            // Decodes or draws the image, puts it in the QR picture box and hides the scanned
            // overlay. ErrorDesc is overwritten on every call, with an empty string on success, so
            // any earlier error text is cleared once an image is shown.
            bool success = false;
            string errorMsg = "";
            Bitmap bmp;

            try
            {
                if (isImageMode)
                {
                    // This strips a data-URI prefix such as "data:image/png;base64,", in any case.
                    if (QRCodeBase64Img.ToLower().Contains("base64,")) {
                        QRCodeBase64Img = QRCodeBase64Img.Substring(QRCodeBase64Img.IndexOf("base64,", StringComparison.OrdinalIgnoreCase)+ "base64,".Length);
                    }
                    // The MemoryStream is left open because an image made by Image.FromStream
                    // needs its stream for its whole lifetime. The cast throws for an image that
                    // is not a Bitmap; that case, like bad Base64, ends in the catch below.
                    bmp = (Bitmap)Image.FromStream(new MemoryStream(Convert.FromBase64String(QRCodeBase64Img)));
                }
                else
                {
                    var writer = new BarcodeWriter();

                    //生成二维码图片
                    writer.Format = BarcodeFormat.QR_CODE;//定义要生成的二维码格式为QR_CODE 
                    // Settings for local rendering: a 300 by 300 image, UTF-8 content with ECI
                    // disabled, a margin of 1 and medium error correction.
                    var options = new ZXing.QrCode.QrCodeEncodingOptions()
                    {
                        DisableECI = true,//禁用ECI
                        CharacterSet = "UTF-8",  //设置内容编码
                        Width = 300,//设置二维码的宽度
                        Height = 300,//设置二维码的高度
                        Margin = 1,//设置二维码的边距,单位不是固定像素

                        ErrorCorrection = ErrorCorrectionLevel.M,//容错级别：M级别
                        PureBarcode = false
                    };
                    writer.Options = options;
                    bmp = writer.Write(QRCodeContent);
                }

                // The picture boxes are touched only inside this delegate, which is handed to
                // InvokeHelper.Invoke. Hiding the scanned overlay resets the view when a fresh
                // code replaces an old one.
                InvokeHelper.Invoke(_picQRCode, new MethodInvoker(() =>
                {
                    _picQRCode.Image = bmp;
                    if (_picScanned != null && _picScanned.Visible)
                        _picScanned.Visible = false;
                }));

                success = true;
            }
            catch (Exception fa)
            {
                errorMsg = "加载二维码图片:" + fa.Message;
                LogInternal.AddLog(fa.ToString());
            }
            ErrorDesc = errorMsg;
            return success;
        }

        /// <summary>
        /// Timers are stopped before Result is set, so once the OnQRScanOver handlers run, any tick
        /// still waiting on the lock finds its timer disabled.
        /// </summary>
        private void Finish(DialogResult dialogResult)
        {
            StopScanning();
            this.Result = dialogResult;
        }

        /// <summary>
        /// 停止计数器，结束获取二维码内容
        /// </summary>
        public void StopScanning()
        {
            // Timers exist only when QRCodeLoad got a positive interval; this guard keeps manual
            // mode from touching null timers.
            if (_interval == 0)
                return;

            timer2.Stop();
            timer1.Stop();
        }

        /// <summary>
        /// 点击二维码图片事件-刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PbxQRCode_Click(object sender, EventArgs e)
        {
            // Only QRCodeOverTime attaches this to the QR picture box's Click, so clicking the
            // refresh image reloads the code. If the tick budget is not spent, it first runs the
            // timeout path, which stops the timers and shows the refresh image, and it aborts if
            // that path sets an error. The handler is then detached and StartScanQRCode runs on a
            // new thread.
            if (overTime > 0)
            {
                QRCodeOverTime();
                if(!string.IsNullOrWhiteSpace(ErrorDesc))
                {
                    Finish(DialogResult.Abort);
                    return;
                }
            }

            // Detaching before the reload means further clicks do nothing while the new code
            // loads; QRCodeOverTime attaches the handler again after the next timeout.
            _picQRCode.Click -= PbxQRCode_Click;
            new Thread(StartScanQRCode).Start();
        }

        /// <summary>
        /// Ends a phase whose tick budget ran out. After a 500 ms pause on the calling thread, it
        /// raises OnQRTimeout, hides the scanned overlay, puts ImgRefresh in the QR box, attaches
        /// the click-to-reload handler and stops both timers. An exception is stored in ErrorDesc,
        /// and the calling tick turns that into an abort.
        /// </summary>
        private void QRCodeOverTime()
        {
            try
            {
                Thread.Sleep(500);
                InvokeHelper.InvokeEvent(_picQRCode, OnQRTimeout, this, null);

                InvokeHelper.Invoke(_picQRCode, (MethodInvoker)(() =>
                    {
                        _picScanned.Visible = false;
                        _picQRCode.Image = ImgRefresh;
                        _picQRCode.Click += PbxQRCode_Click;
                    }));
                // When this runs inside a timer tick, the tick still finishes afterwards and
                // decrements overTime below zero. A later click therefore skips the timeout branch
                // in PbxQRCode_Click.
                StopScanning();

            }
            catch(Exception ex)
            {
                ErrorDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
        }

        /// <summary>
        /// 心跳获取已扫描账号
        /// </summary>
        public void GetQRCodeIsScanned()
        {
            // Runs once per timer1 tick, or when the caller polls in manual mode. appVersion picks
            // the request: 1 and 2 each use their own DTO and read scannedStatus, and any other
            // value uses ScanStatusDto and reads isScaned. In every branch, "01" means the code
            // has been scanned.
            var message = "";
            try
            {
                if (appVersion == 1)
                {
                    if (HttpRequestManager.GetQRCodeIsScanned(_serviceUrl, new BuyerScanStatusDto { tid = QRCode.tid }, out BuyerScanStatusVo scanStatus, out message))
                    {
                        if (scanStatus.scannedStatus == "01")
                        {
                            // On a scan it pauses 500 ms, shows the scanned overlay and raises
                            // OnQRScanned; ImgScanned is set only when the overlay box has no
                            // image of its own.
                            Thread.Sleep(500);
                            InvokeHelper.Invoke(_picQRCode, (MethodInvoker)(() =>
                            {
                                if (_picScanned.Image == null)
                                    _picScanned.Image = ImgScanned;

                                _picScanned.Visible = true;
                            }));

                            InvokeHelper.InvokeEvent(_picQRCode, OnQRScanned, this, null);

                            // Manual mode has no timers to switch, so it stores the reply message
                            // in ErrorDesc and returns.
                            if (_interval == 0)
                            {
                                ErrorDesc = message;
                                return;
                            }

                            // Switches phase: the budget resets and timer2 starts before timer1
                            // stops. This runs inside timer1's tick, which still decrements
                            // overTime afterwards. With a limit of 36, timer2 therefore starts at
                            // 35 and gets 35 polls before it times out.
                            overTime = overTimeLimit;
                            timer2.Start();//重启循环，检测扫码状态
                            timer1.Stop();//关闭循环，停止检测登录二维码状态
                        }
                        // A successful reply that is not "01" returns without touching ErrorDesc,
                        // so the tick counts down and checks again.
                        return;
                    }
                    else
                    {
                        // A failed request leaves with a non-blank message. The final assignment
                        // puts it in ErrorDesc, and timer1_Tick turns that into an abort.
                        message += "检测扫码状态异常";
                    }
                }
                else if (appVersion == 2)
                {
                    if (HttpRequestManager.GetQRCodeIsScanned(_serviceUrl, new ExpertScanStatusDto { tid = QRCode.tid }, out ExpertScanStatusVo scanStatus, out message))
                    {
                        if (scanStatus.scannedStatus == "01")
                        {
                            Thread.Sleep(500);
                            InvokeHelper.Invoke(_picQRCode, (MethodInvoker)(() =>
                            {
                                if (_picScanned.Image == null)
                                    _picScanned.Image = ImgScanned;

                                _picScanned.Visible = true;
                            }));

                            InvokeHelper.InvokeEvent(_picQRCode, OnQRScanned, this, null);

                            if (_interval == 0)
                            {
                                ErrorDesc = message;
                                return;
                            }

                            overTime = overTimeLimit;
                            timer2.Start();//重启循环，检测扫码状态
                            timer1.Stop();//关闭循环，停止检测登录二维码状态
                        }
                        return;
                    }
                    else
                    {
                        message += "检测扫码状态异常";
                    }
                }
                else
                {
                    if (HttpRequestManager.GetQRCodeIsScanned(_serviceUrl, new ScanStatusDto { tId = QRCode.tid }, out ScanStatusVo scanStatus, out message))
                    {
                        if (scanStatus.isScaned == "01")
                        {
                            Thread.Sleep(500);
                            InvokeHelper.Invoke(_picQRCode, (MethodInvoker)(() =>
                            {
                                if (_picScanned.Image == null)
                                    _picScanned.Image = ImgScanned;

                                _picScanned.Visible = true;
                            }));

                            InvokeHelper.InvokeEvent(_picQRCode, OnQRScanned, this, null);

                            if (_interval == 0)
                            {
                                ErrorDesc = message;
                                return;
                            }

                            overTime = overTimeLimit;
                            timer2.Start();//重启循环，检测扫码状态
                            timer1.Stop();//关闭循环，停止检测登录二维码状态
                        }
                        return;
                    }
                    else
                    {
                        message += "检测扫码状态异常";
                    }
                }
            }
            catch (Exception fa)
            {
                // The message of any exception becomes the error text and aborts the same way.
                message = fa.Message;
                LogInternal.AddLog(fa.ToString());
            }
            ErrorDesc = message;
        }

        /// <summary>
        /// Scan-phase tick. While overTime is positive it checks the scan state, and at zero it
        /// runs the timeout path. A non-blank ErrorDesc then aborts; otherwise the budget drops by
        /// one. With a limit of 36, checks run at 36 down to 1, and the 37th tick times out.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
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

            overTime--;
        }

        /// <summary>
        /// Result-phase tick that follows the same budget rule as timer1_Tick. Only appVersion 0
        /// first asks whether the exchange was cancelled; other versions go straight to the mode's
        /// result poll.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            if (overTime > 0)
            {
                if(appVersion==0)
                {
                    if (HttpRequestManager.GetIsExitSignCntn(_serviceUrl, new ExitSignStatusDto { tId = QRCode.tid }, 
                        out ExitSignStatusVo exitSignStatus, out string message))
                    {
                        if (exitSignStatus != null)
                        {
                            // An exit flag of "01" means cancelled. The service text, or a fixed
                            // fallback text, becomes ErrorDesc, and the check below aborts.
                            if (exitSignStatus.exit == "01")
                            {
                                if (!string.IsNullOrEmpty(exitSignStatus.msg))
                                {
                                    ErrorDesc = exitSignStatus.msg;
                                }
                                else
                                {
                                    ErrorDesc = "取消扫码";
                                }
                                
                            }
                            else
                            {
                                // Without that flag, a reply that still carries a pid or tid is
                                // treated as an exit too, with exitType or the fallback text as
                                // the error.
                                if (!string.IsNullOrEmpty(exitSignStatus.pid) || !string.IsNullOrEmpty(exitSignStatus.tid))
                                {
                                    exitSignStatus.exit = "01";//让他退出扫码
                                    if (string.IsNullOrEmpty(exitSignStatus.exitType))
                                    {
                                        ErrorDesc = "取消扫码";
                                    }
                                    else
                                    {
                                        ErrorDesc = exitSignStatus.exitType;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ErrorDesc = message;
                    }

                    // Aborts before the result poll so that a cancelled exchange is not read as
                    // finished.
                    if (!string.IsNullOrWhiteSpace(ErrorDesc))
                    {
                        Finish(DialogResult.Abort);
                        return;
                    }
                }
              
                // On success the poller stops the timers and calls Finish with OK. The checks
                // below then see an empty ErrorDesc and only decrement overTime.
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
        /// Tick budget for each phase. With an interval of 3000 ms, 36 ticks give about 108 seconds
        /// for the scan phase.
        /// </summary>
        private const int overTimeLimit = 36;


        /// <summary>
        /// getQRCodeInfo fills QRCode or ErrorDesc. getUserCertInfo polls for the final result and,
        /// on success with timers in use, finishes with OK. Each constructor sets both.
        /// </summary>
        private delegate void GetQRCodeInfo();
        private delegate void GetUserCertInfo();
        private ScanQRHelper.GetQRCodeInfo getQRCodeInfo;
        private ScanQRHelper.GetUserCertInfo getUserCertInfo;

        private string _serviceUrl;
        private PictureBox _picQRCode;
        private PictureBox _picScanned;
        /// <summary>
        /// Only the DTO that matches the constructor is set. The fetch methods read only their own
        /// DTO, so the others stay null and are never read in that mode.
        /// </summary>
        private LoginQRCodeDto _loginQRCodeDto;
        private SignQRCodeDto _signQRCodeDto;
        private RemoveSignQRCodeDto _removeSignQRCodeDto;
        private EncryptQRCodeDto _encryptQRCodeDto;
        private DecryptQRCodeDto _decryptQRCodeDto;
        private SetEncryptEnvelopeDto _setEncryptEnvelopeDto;
        private BuyerLoginQRCodeDto _buyerLoginQRCodeDto;
        private BuyerSignQRCodeDto _buyerSignQRCodeDto;
        private BuyerRemoveSignQRCodeDto _buyerRemoveSignQRCodeDto;
        /// <summary>
        /// Set only by the expert fetch methods. StartScanQRCode uses it when QRCode carries no
        /// image of its own.
        /// </summary>
        private string qRCodeBase64Image;
        private ExpertLoginQRCodeDto _ExpertLoginQRCodeDto;
        private ExpertSignQRCodeDto _ExpertSignQRCodeDto;
        private ExpertRemoveSignQRCodeDto _ExpertRemoveSignQRCodeDto;

        /// <summary>
        /// Created by QRCodeLoad only for a positive interval; null in manual mode.
        /// </summary>
        System.Timers.Timer timer1;
        System.Timers.Timer timer2;

        private DialogResult result;
        #endregion



        /// <summary>
        /// 扫描验证员账号登录二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">验证员账号登录二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, BuyerLoginQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._buyerLoginQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetBuyerLoginQRCode;
            this.getUserCertInfo = GetBuyerLoginUserInfo;
            // appVersion 1 selects the BuyerScanStatusDto scan check and skips the exit check in
            // timer2_Tick. Replies are mapped into the shared QRCodeVo and UserInfoVo through
            // VoConverter.
            appVersion = 1;
        }
        /// <summary>
        /// Converts the buyer reply into QRCode so that the rest of the flow reads QRCode the same
        /// way in every mode.
        /// </summary>
        private void GetBuyerLoginQRCode()
        {
            if (HttpRequestManager.GetLoginQRCode(_serviceUrl, _buyerLoginQRCodeDto, out BuyerQRCodeVo qrCode, out string message))
                QRCode = VoConverter.ConvertQRCodeFromBuyer(qrCode);
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Uses the same readiness test as GetUserInfo, any of the three fields non-blank, but
        /// applies it to the buyer reply, which is converted before it is stored.
        /// </summary>
        public void GetBuyerLoginUserInfo()
        {
            if (HttpRequestManager.GetUserInfo(_serviceUrl, new BuyerUserInfoDto { tid = QRCode.tid }, out BuyerUserInfoVo userInfo, out string message))
            {
                if (!string.IsNullOrWhiteSpace(userInfo.accessToken) || !string.IsNullOrWhiteSpace(userInfo.idCardMD5) || !string.IsNullOrWhiteSpace(userInfo.legalCode))
                {
                    User = VoConverter.ConvertUserInfoFromBuyer(userInfo);
                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// 扫描验证员电子签名二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">验证员电子签名二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, BuyerSignQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._buyerSignQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetBuyerSignQRCode;
            this.getUserCertInfo = GetBuyerUserInfo;
            appVersion = 1;
        }
        private void GetBuyerSignQRCode()
        {
            if (HttpRequestManager.GetSignQRCode(_serviceUrl, _buyerSignQRCodeDto, out BuyerQRCodeVo qrCode, out string message))
                QRCode = VoConverter.ConvertQRCodeFromBuyer(qrCode);
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// The signing lookup sends pid as well as tid, so the code fetched for signing must carry
        /// both.
        /// </summary>
        public void GetBuyerUserInfo()
        {
            if (HttpRequestManager.GetSealUserInfo(_serviceUrl, new BuyerSignUserInfoDto { tid = QRCode.tid,pid=QRCode.pid }, out BuyerUserInfoVo userInfo, out string message))
            {
                if (!string.IsNullOrWhiteSpace(userInfo.accessToken) || !string.IsNullOrWhiteSpace(userInfo.idCardMD5) || !string.IsNullOrWhiteSpace(userInfo.legalCode))
                {
                    User = VoConverter.ConvertUserInfoFromBuyer(userInfo);
                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// 撤销用户签名电子签章二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">撤销用户签名电子签章二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, BuyerRemoveSignQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._buyerRemoveSignQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetBuyerRemoveSignQRCode;
            this.getUserCertInfo = GetBuyerSignValue;
            appVersion = 1;
        }
        private void GetBuyerRemoveSignQRCode()
        {
            if (HttpRequestManager.GetRemoveSignQRCode(_serviceUrl, _buyerRemoveSignQRCodeDto, out BuyerQRCodeVo qrCode, out string message))
                QRCode = VoConverter.ConvertQRCodeFromBuyer(qrCode);
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Same acceptance rule as GetSignValue: a non-empty list whose first entry is non-blank.
        /// </summary>
        private void GetBuyerSignValue()
        {
            if (HttpRequestManager.GetSignValue(_serviceUrl, new BuyerSignValueDto { tid = QRCode.tid }, out BuyerSignValueListVo signValueList, out string message))
            {
                if (signValueList.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValueList.signValueResults[0]))
                {
                    SignValueList = signValueList.signValueResults;
                    PubCert = signValueList.pubCert;

                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }


        /// <summary>
        /// 扫描验证员账号登录二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">验证员账号登录二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, ExpertLoginQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._ExpertLoginQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetExpertLoginQRCode;
            this.getUserCertInfo = GetExpertLoginUserInfo;
            // appVersion 2 selects the expert scan check and lets StartScanQRCode show the image
            // string that the expert fetch stored.
            appVersion = 2;
        }
        /// <summary>
        /// Keeps the raw image string from the reply as well as the converted QRCode;
        /// StartScanQRCode falls back to that string when QRCode has no image.
        /// </summary>
        private void GetExpertLoginQRCode()
        {
            if (HttpRequestManager.GetLoginQRCode(_serviceUrl, _ExpertLoginQRCodeDto, out ExpertQRCodeVo qrCode, out string message))
            {
                QRCode = VoConverter.ConvertQRCodeFromExpert(qrCode);
                qRCodeBase64Image = qrCode.qrCodeImageBase64;
            }
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// For experts the reply counts as ready only when expertId is non-blank; the token and ID
        /// fields checked in the other modes are not used.
        /// </summary>
        public void GetExpertLoginUserInfo()
        {
            if (HttpRequestManager.GetUserInfo(_serviceUrl, new ExpertUserInfoDto { tid = QRCode.tid }, out ExpertUserInfoVo userInfo, out string message))
            {
                if (!string.IsNullOrWhiteSpace(userInfo.expertId))
                {
                    User = VoConverter.ConvertUserInfoFromExpert(userInfo);
                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// 扫描验证员电子签名二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">验证员电子签名二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, ExpertSignQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._ExpertSignQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetExpertSignQRCode;
            this.getUserCertInfo = GetExpertUserInfo;
            appVersion = 2;
        }
        private void GetExpertSignQRCode()
        {
            if (HttpRequestManager.GetSignQRCode(_serviceUrl, _ExpertSignQRCodeDto, out ExpertQRCodeVo qrCode, out string message))
            {
                QRCode = VoConverter.ConvertQRCodeFromExpert(qrCode);
                qRCodeBase64Image = qrCode.qrCodeImageBase64;
            }
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Like GetBuyerUserInfo it sends both tid and pid, and like GetExpertLoginUserInfo it
        /// waits for a non-blank expertId.
        /// </summary>
        public void GetExpertUserInfo()
        {
            if (HttpRequestManager.GetSealUserInfo(_serviceUrl, new ExpertSignUserInfoDto { tid = QRCode.tid, pid = QRCode.pid }, out ExpertUserInfoVo userInfo, out string message))
            {
                if (!string.IsNullOrWhiteSpace(userInfo.expertId))
                {
                    User = VoConverter.ConvertUserInfoFromExpert(userInfo);
                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// 撤销用户签名电子签章二维码
        /// </summary>
        /// <param name="serviceUrl">验证员服务地址</param>
        /// <param name="qRCodeDto">撤销用户签名电子签章二维码</param>
        /// <param name="pictureQRCode">登录二维码图片控件</param>
        /// <param name="pictureScanned">已扫描图片控件</param>
        public ScanQRHelper(string serviceUrl, ExpertRemoveSignQRCodeDto qRCodeDto,
            PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            this._serviceUrl = serviceUrl;
            this._ExpertRemoveSignQRCodeDto = qRCodeDto;
            this._picQRCode = pictureQRCode;
            this._picScanned = pictureScanned;
            this.getQRCodeInfo = GetExpertRemoveSignQRCode;
            this.getUserCertInfo = GetExpertSignValue;
            appVersion = 2;
        }
        private void GetExpertRemoveSignQRCode()
        {
            if (HttpRequestManager.GetRemoveSignQRCode(_serviceUrl, _ExpertRemoveSignQRCodeDto, out ExpertQRCodeVo qrCode, out string message))
            {
                QRCode = VoConverter.ConvertQRCodeFromExpert(qrCode);
                qRCodeBase64Image = qrCode.qrCodeImageBase64;
            }
            else
                ErrorDesc = message;
        }
        /// <summary>
        /// Same acceptance rule as the other signature-value pollers: at least one entry, with a
        /// non-blank first entry.
        /// </summary>
        private void GetExpertSignValue()
        {
            if (HttpRequestManager.GetSignValue(_serviceUrl, new ExpertSignValueDto { tid = QRCode.tid }, out ExpertSignValueListVo signValueList, out string message))
            {
                if (signValueList.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValueList.signValueResults[0]))
                {
                    SignValueList = signValueList.signValueResults;
                    PubCert = signValueList.pubCert;

                    if (_interval == 0) return;

                    timer2.Stop();
                    Finish(DialogResult.OK);
                }
            }
            else
                ErrorDesc = message;
        }

        /// <summary>
        /// app版本
        /// </summary>
        public int appVersion;
    }
}
