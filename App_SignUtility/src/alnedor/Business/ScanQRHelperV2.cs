/*
 * Runs a QR-code confirmation flow against a remote service and reports the outcome to a WinForms
 * caller. Each constructor overload, chosen by its request DTO type, binds a fetch step that
 * obtains the code and a poll step that collects the result: user info, signature values, an
 * encryption certificate or decrypted data. The Buyer and Expert overloads also set appVersion,
 * which picks the service family. QRCodeLoad starts a worker thread that fetches and draws the
 * code. With a positive interval it also creates two timers: timer1 polls until the code is
 * scanned, then hands over to timer2, which polls for the result, while ErrorDesc serves as the
 * shared failure signal and overTime counts ticks down until the code is swapped for a clickable
 * refresh image. Timed runs end in Finish, which stops the timers and sets Result, raising
 * OnQRScanOver; with interval 0 no timers exist and the caller drives the public poll methods
 * itself.
 */
using System.Drawing;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Collections.Generic;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using App_SignUtility.Business;
using App_SignUtility.Properties;
using ZXing;
using ZXing.QrCode;
using ZXing.Common;
using ZXing.QrCode.Internal;

namespace alnedor.Business
{
    /// <summary>
    /// 扫码功能封装
    /// </summary>
    public class ScanQRHelperV2
    {
        /// <summary>
        /// 业务类型 0电子章业务 1原证书服务 2专家证书服务
        /// </summary>
        public int appVersion = 0;
        /// <summary>
        /// 服务URL
        /// </summary>
        private string _serviceUrl = null;
        /// <summary>
        /// 二维码图片
        /// </summary>
        private PictureBox _picQRCode = null;
        /// <summary>
        /// 扫描后覆盖图片
        /// </summary>
        private PictureBox _picScanned = null;
        /// <summary>
        /// 可覆盖二维码图片
        /// </summary>
        private System.Drawing.Image ImgLogo { get; set; } = Resources.logo;
        /// <summary>
        /// 刷新二维码图片
        /// </summary>
        private System.Drawing.Image ImgRefresh { get; set; } = Resources.qr_refresh;
        /// <summary>
        /// 扫描后覆盖图片
        /// </summary>
        private System.Drawing.Image ImgScanned { get; set; } = Resources.qr_scanned;

        //取单位相关数据
        private LoginQRCodeDto _loginQRCodeDto = null;
        /// <summary>
        /// Each constructor fills only the request field read by the fetch step it binds; the
        /// decrypt overload also fills _setEncryptEnvelopeDto, and all the other request fields
        /// stay null.
        /// </summary>
        private SignQRCodeDto _signQRCodeDto = null;
        private RemoveSignQRCodeDto _removeSignQRCodeDto = null;
        private EncryptQRCodeDto _encryptQRCodeDto = null;
        private DecryptQRCodeDto _decryptQRCodeDto = null;
        private SetEncryptEnvelopeDto _setEncryptEnvelopeDto = null;
        private BuyerLoginQRCodeDto _buyerLoginQRCodeDto = null;
        private BuyerSignQRCodeDto _buyerSignQRCodeDto = null;
        private BuyerRemoveSignQRCodeDto _buyerRemoveSignQRCodeDto = null;
        private ExpertLoginQRCodeDto _ExpertLoginQRCodeDto = null;
        private ExpertSignQRCodeDto _ExpertSignQRCodeDto = null;
        private ExpertRemoveSignQRCodeDto _ExpertRemoveSignQRCodeDto = null;

        /// <summary>
        /// Failure signal shared by every step: StartScanQRCode, both tick handlers and
        /// PbxQRCode_Click call Finish(DialogResult.Abort) whenever it is non-blank after a step.
        /// Most steps write it only on failure. ShowQRCodeImage and the manual-mode branch of
        /// GetQRCodeIsScanned also assign it on success, ShowQRCodeImage with an empty string.
        /// </summary>
        public string ErrorDesc { get; set; }
        /// <summary>
        /// Set by the fetch step; its tid, and for seal info and the cancellation check also its
        /// pid, keys every later request, so the poll steps and SetEnvelope depend on a successful
        /// fetch.
        /// </summary>
        public QRCodeVo QRCode { get; set; }

        public UserInfoVo User { get; set; }
        /// <summary>
        /// 签名值列表
        /// </summary>
        public List<string> SignValueList { get; set; }

        /// <summary>
        /// 公钥证书
        /// </summary>
        public string PubCert { get; set; }
        /// <summary>
        /// 加密证书
        /// </summary>
        public EncryptCertVo EncryptCert { get; set; }
        /// <summary>
        /// 解密后的文档数据
        /// </summary>
        public DecryptDataVo DecryptData { get; set; }
        /// <summary>
        /// 扫码结果
        /// </summary>
        public DialogResult Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
                // Finish assigns Result only after StopScanning, so OnQRScanOver handlers run with
                // both timers already stopped; the event goes through InvokeHelper targeting
                // _picQRCode, with this as sender.
                InvokeHelper.InvokeEvent(_picQRCode, OnQRScanOver, this, null);
            }
        }
        /// <summary>
        /// 开始加载二维码事件
        /// </summary>
        public event EventHandler OnQRLoading;
        /// <summary>
        /// 二维码过期事件
        /// </summary>
        public event EventHandler OnQRTimeout;
        /// <summary>
        /// 二维码加载完毕事件
        /// </summary>
        public event EventHandler OnQRLoaded;
        /// <summary>
        /// 扫描完毕
        /// </summary>
        public event EventHandler OnQRScanned;
        /// <summary>
        /// 扫码流程结束
        /// </summary>
        public event EventHandler OnQRScanOver;
        //间隔
        private int _interval = 3000;
        /// <summary>
        /// 超时倒数
        /// </summary>
        private const int overTimeLimit = 36;
        /// <summary>
        /// Countdown of remaining poll ticks, shared by both timers. Example at a 3000 ms interval:
        /// timer1 starts at 36 and polls scan status while the count runs 36 down to 1, about 108
        /// s. The next tick, at 0, shows the refresh image instead.
        /// </summary>
        private int overTime = overTimeLimit;
        /// <summary>
        /// 加载二维码代理
        /// </summary>
        private GetQRCodeInfo getQRCodeInfo = null;
        /// <summary>
        /// Fetch step bound by the constructor; StartScanQRCode invokes it once per code, and it
        /// reports failure only through ErrorDesc.
        /// </summary>
        private delegate void GetQRCodeInfo();
        /// <summary>
        /// 方法代理
        /// </summary>
        private GetUserCertInfo getUserCertInfo = null;
        /// <summary>
        /// Result poll step; timer2_Tick calls it each tick once the code is scanned. A complete
        /// answer is stored and, in timed mode, ends the flow with Finish(DialogResult.OK). An
        /// incomplete answer changes nothing, so the next tick asks again.
        /// </summary>
        private delegate void GetUserCertInfo();
        /// <summary>
        /// 倒数计时器
        /// </summary>
        private System.Timers.Timer timer1;
        /// <summary>
        /// 扫描计时器
        /// </summary>
        private System.Timers.Timer timer2;
        /// <summary>
        /// 结果
        /// </summary>
        private DialogResult result;


        #region 原证书服务/新证书服务方法重载
        //---------------------------添加原证书服务扫码功能---------------------
        //增加（原证书服务）对应的重载的构造函数。
        //01   用户登录扫码
        //02   获取用户证书    GetLoginUserInfo 
        public ScanQRHelperV2(string serviceUrl, BuyerLoginQRCodeDto qRCodeDto, PictureBox pictureQRCode,
             PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _buyerLoginQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            getQRCodeInfo = GetBuyerLoginQRCode;
            getUserCertInfo = GetBuyerLoginUserInfo;
            // appVersion 1 makes GetQRCodeIsScanned use the Buyer status request and read
            // scannedStatus, and keeps timer2_Tick from running the cancellation check that only
            // appVersion 0 performs.
            appVersion = 1;
        }

        private void GetBuyerLoginQRCode()
        {
            string errMsg;
            BuyerQRCodeVo data;
            if (HttpRequestManagerV2.GetLoginQRCode(_serviceUrl, _buyerLoginQRCodeDto, out data, out errMsg))
            {
                // The Buyer answer is converted to QRCodeVo so StartScanQRCode and the polls read
                // content, tid and pid the same way in every mode.
                this.QRCode = VoConverter.ConvertQRCodeFromBuyer(data);
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        public void GetBuyerLoginUserInfo()
        {
            string errMsg;
            BuyerUserInfoVo uservo;
            if (HttpRequestManagerV2.GetUserInfo(_serviceUrl, new BuyerUserInfoDto() { tid = this.QRCode.tid }, out uservo, out errMsg))
            {
                // Any one non-blank field among accessToken, idCardMD5 and legalCode counts as a
                // finished login; if all three are blank the method returns quietly and timer2
                // asks again on its next tick.
                if (!string.IsNullOrWhiteSpace(uservo.accessToken) || !string.IsNullOrWhiteSpace(uservo.idCardMD5) || !string.IsNullOrWhiteSpace(uservo.legalCode))
                {
                    this.User = VoConverter.ConvertUserInfoFromBuyer(uservo);
                    // In manual mode (interval 0) QRCodeLoad never creates the timers, so this
                    // return skips timer2.Stop and Finish; the caller reads User instead.
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                // A failed request marks ErrorDesc, which timer2_Tick turns into
                // Finish(DialogResult.Abort) on the same tick.
                this.ErrorDesc = errMsg;
            }
        }


        //增加（原证书服务）对应的重载的构造函数。
        //0101   电子签章服务签名
        //字段更改对应加Buyer
        public ScanQRHelperV2(string serviceUrl, BuyerSignQRCodeDto qRCodeDto, PictureBox pictureQRCode,
              PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _buyerSignQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetBuyerSignQRCode;
            getUserCertInfo = GetBuyerUserInfo;
            appVersion = 1;
        }

        private void GetBuyerSignQRCode()
        {
            string errMsg;
            BuyerQRCodeVo data;
            if (HttpRequestManagerV2.GetSignQRCode(_serviceUrl, _buyerSignQRCodeDto, out data, out errMsg))
            {
                this.QRCode = VoConverter.ConvertQRCodeFromBuyer(data);
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        public void GetBuyerUserInfo()
        {
            string errMsg;
            BuyerUserInfoVo uservo;
            // Seal user info is keyed by both tid and pid from the fetched code, while the login
            // poll sends tid alone.
            if (HttpRequestManagerV2.GetSealUserInfo(_serviceUrl, new BuyerSignUserInfoDto() { tid = this.QRCode.tid, pid = this.QRCode.pid }, out uservo, out errMsg))
            {
                if (!string.IsNullOrWhiteSpace(uservo.accessToken) || !string.IsNullOrWhiteSpace(uservo.idCardMD5) || !string.IsNullOrWhiteSpace(uservo.legalCode))
                {
                    this.User = VoConverter.ConvertUserInfoFromBuyer(uservo);
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }



        //增加（原证书服务）对应的重载的构造函数。
        //0102 印章委托验签签名
        public ScanQRHelperV2(string serviceUrl, BuyerRemoveSignQRCodeDto qRCodeDto, PictureBox pictureQRCode,
             PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _buyerRemoveSignQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetBuyerRemoveSignQRCode;
            getUserCertInfo = GetBuyerSignValue;
            appVersion = 1;
        }

        private void GetBuyerRemoveSignQRCode()
        {
            string errMsg;
            BuyerQRCodeVo data;
            if (HttpRequestManagerV2.GetRemoveSignQRCode(_serviceUrl, _buyerRemoveSignQRCodeDto, out data, out errMsg))
            {
                this.QRCode = VoConverter.ConvertQRCodeFromBuyer(data);
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }

        private void GetBuyerSignValue()
        {
            string errMsg;
            BuyerSignValueListVo signValues;
            if (HttpRequestManagerV2.GetSignValue(_serviceUrl, new BuyerSignValueDto() { tid = this.QRCode.tid }, out signValues, out errMsg))
            {
                // The answer counts as finished only when the list has at least one entry and the
                // first entry is non-blank; later entries are not checked, so a list like ["",
                // "x"] keeps polling.
                if (signValues.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValues.signValueResults[0]))
                {
                    // The whole list and the public certificate come from the same answer, so
                    // SignValueList and PubCert always belong together.
                    this.SignValueList = signValues.signValueResults;
                    this.PubCert = signValues.pubCert;
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        //---------------------------------------------------




        //---------------------------添加专家证书服务扫码功能---------------------
        //增加（专家证书服务）对应的重载的构造函数。
        //01   用户登录扫码
        //02   获取用户证书    GetLoginUserInfo 
        public ScanQRHelperV2(string serviceUrl, ExpertLoginQRCodeDto qRCodeDto, PictureBox pictureQRCode,PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _ExpertLoginQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            getQRCodeInfo = GetExpertLoginQRCode;
            getUserCertInfo = GetExpertLoginUserInfo;
            // appVersion 2 selects the Expert status request in GetQRCodeIsScanned and, in
            // StartScanQRCode, draws the service-supplied picture instead of encoding the content.
            appVersion = 2;
        }

        private void GetExpertLoginQRCode()
        {
            string errMsg;
            ExpertQRCodeVo data;
            if (HttpRequestManagerV2.GetLoginQRCode(_serviceUrl, _ExpertLoginQRCodeDto, out data, out errMsg))
            {
                this.QRCode = VoConverter.ConvertQRCodeFromExpert(data);
                // Kept apart from QRCode; StartScanQRCode falls back to it when the converted
                // QRCode carries no qrCodeImageBase64.
                this.qRCodeBase64Image = data.qrCodeImageBase64;
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        public void GetExpertLoginUserInfo()
        {
            string errMsg;
            ExpertUserInfoVo uservo;
            if (HttpRequestManagerV2.GetUserInfo(_serviceUrl, new ExpertUserInfoDto() { tid = this.QRCode.tid }, out uservo, out errMsg))
            {
                // Expert login is complete once expertId is non-blank; no other field is checked.
                if (!string.IsNullOrWhiteSpace(uservo.expertId))
                {
                    this.User = VoConverter.ConvertUserInfoFromExpert(uservo);
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }


        //增加（专家证书服务）对应的重载的构造函数。
        //0201   电子签章服务签名
        //字段更改对应加Expert
        public ScanQRHelperV2(string serviceUrl, ExpertSignQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _ExpertSignQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetExpertSignQRCode;
            getUserCertInfo = GetExpertUserInfo;
            appVersion = 2;
        }

        private void GetExpertSignQRCode()
        {
            string errMsg;
            ExpertQRCodeVo data;
            if (HttpRequestManagerV2.GetSignQRCode(_serviceUrl, _ExpertSignQRCodeDto, out data, out errMsg))
            {
                this.QRCode = VoConverter.ConvertQRCodeFromExpert(data);
                this.qRCodeBase64Image = data.qrCodeImageBase64;
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        public void GetExpertUserInfo()
        {
            string errMsg;
            ExpertUserInfoVo uservo;
            if (HttpRequestManagerV2.GetSealUserInfo(_serviceUrl, new ExpertSignUserInfoDto() { tid = this.QRCode.tid, pid = this.QRCode.pid }, out uservo, out errMsg))
            {
                if (!string.IsNullOrWhiteSpace(uservo.expertId))
                {
                    this.User = VoConverter.ConvertUserInfoFromExpert(uservo);
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }



        //增加（专家证书服务）对应的重载的构造函数。
        //0202 印章委托验签签名
        public ScanQRHelperV2(string serviceUrl, ExpertRemoveSignQRCodeDto qRCodeDto, PictureBox pictureQRCode,
             PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _ExpertRemoveSignQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetExpertRemoveSignQRCode;
            getUserCertInfo = GetExpertSignValue;
            appVersion = 2;
        }

        private void GetExpertRemoveSignQRCode()
        {
            string errMsg;
            ExpertQRCodeVo data;
            if (HttpRequestManagerV2.GetRemoveSignQRCode(_serviceUrl, _ExpertRemoveSignQRCodeDto, out data, out errMsg))
            {
                this.QRCode = VoConverter.ConvertQRCodeFromExpert(data);
                this.qRCodeBase64Image = data.qrCodeImageBase64;
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }

        /// <summary>
        /// Same completion rule and storage as the Buyer signature-value poll, but reading the
        /// Expert answer.
        /// </summary>
        private void GetExpertSignValue()
        {
            string errMsg;
            ExpertSignValueListVo signValues;
            if (HttpRequestManagerV2.GetSignValue(_serviceUrl, new ExpertSignValueDto() { tid = this.QRCode.tid }, out signValues, out errMsg))
            {
                if (signValues.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValues.signValueResults[0]))
                {
                    this.SignValueList = signValues.signValueResults;
                    this.PubCert = signValues.pubCert;
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }

        //---------------------------扫码功能增加结束--------------------




        #endregion

        #region 登录方法重载


        //登录
        public ScanQRHelperV2(string serviceUrl, LoginQRCodeDto qRCodeDto, PictureBox pictureQRCode,
             PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _loginQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetLoginQRCode;
            // No appVersion is assigned here, so it keeps its initial 0: scan status is read from
            // isScanned, and timer2_Tick checks for cancellation before each result poll.
            getUserCertInfo = GetLoginUserInfo;
        }

        private void GetLoginQRCode()
        {
            string errMsg;
            QRCodeVo data;
            if (HttpRequestManagerV2.GetLoginQRCode(_serviceUrl, _loginQRCodeDto, out data, out errMsg))
            {
                // This mode's service already returns QRCodeVo, so it is stored without
                // conversion.
                this.QRCode = data;
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        public void GetLoginUserInfo()
        {
            // Login and signing in this mode share one user-info poll, GetUserInfo.
            GetUserInfo();
        }

        #endregion

        #region 签署方法重载
        public ScanQRHelperV2(string serviceUrl, SignQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _signQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetSignQRCode;
            getUserCertInfo = GetUserInfo;
        }

        private void GetSignQRCode()
        {
            string errMsg;
            QRCodeVo data;
            if (HttpRequestManagerV2.GetSignQRCode(_serviceUrl, _signQRCodeDto, out data, out errMsg))
            {
                this.QRCode = data;
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        public void GetUserInfo()
        {
            string errMsg;
            UserInfoVo uservo;
            // There is no else branch: a failed request sets nothing, so the tick neither aborts
            // nor stops and timer2 retries on its next tick until overTime runs out.
            if (HttpRequestManagerV2.GetUserInfo(_serviceUrl, new UserInfoDto() { tId = this.QRCode.tid }, out uservo, out errMsg))
            {
                // Same completion rule as the Buyer user-info polls, but the answer is stored as
                // returned.
                if (!string.IsNullOrWhiteSpace(uservo.accessToken) || !string.IsNullOrWhiteSpace(uservo.idCardMD5) || !string.IsNullOrWhiteSpace(uservo.legalCode))
                {
                    this.User = uservo;
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
        }


        #endregion

        #region 撤销签覆盖重载方法
        public ScanQRHelperV2(string serviceUrl, RemoveSignQRCodeDto qRCodeDto, PictureBox pictureQRCode,
            PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _removeSignQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetRemoveSignQRCode;
            getUserCertInfo = GetSignValue;
        }

        private void GetRemoveSignQRCode()
        {
            string errMsg;
            QRCodeVo data;
            if (HttpRequestManagerV2.GetRemoveSignQRCode(_serviceUrl, _removeSignQRCodeDto, out data, out errMsg))
            {
                this.QRCode = data;
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }

        private void GetSignValue()
        {
            string errMsg;
            SignValueListVo list;
            if (HttpRequestManagerV2.GetSignValue(_serviceUrl, new SignValueDto() { tId = this.QRCode.tid }, out list, out errMsg))
            {
                // Completion needs a non-empty list whose first entry is non-blank, as in the
                // other signature-value polls.
                if (list.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(list.signValueResults[0]))
                {
                    this.SignValueList = list.signValueResults;
                    this.PubCert = list.pubCert;
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }

        #endregion

        #region 加密重载
        public ScanQRHelperV2(string serviceUrl, EncryptQRCodeDto qRCodeDto, PictureBox pictureQRCode,
             PictureBox pictureScanned)
        {
            _serviceUrl = serviceUrl;
            _encryptQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;

            getQRCodeInfo = GetEncryptQRCode;
            getUserCertInfo = GetEncCertInfo;
        }

        private void GetEncryptQRCode()
        {
            string errMsg;
            QRCodeVo data;
            if (HttpRequestManagerV2.GetEncryptQRCode(_serviceUrl, _encryptQRCodeDto, out data, out errMsg))
            {
                this.QRCode = data;
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }

        public void GetEncCertInfo()
        {
            string errMsg;
            EncryptCertVo encryptCertVo;
            if (HttpRequestManagerV2.GetEncCertInfo(_serviceUrl, new EncryptCertDto() { tId = this.QRCode.tid }, out encryptCertVo, out errMsg))
            {
                // Both encPubCert and caOrgType must be non-empty; unlike the user-info polls, one
                // field alone is not enough.
                if (!string.IsNullOrEmpty(encryptCertVo.encPubCert) && !string.IsNullOrEmpty(encryptCertVo.caOrgType))
                {
                    this.EncryptCert = encryptCertVo;
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }


        #endregion

        #region 解密重载

        public ScanQRHelperV2(string serviceUrl, DecryptQRCodeDto qRCodeDto, PictureBox pictureQRCode, PictureBox pictureScanned, SetEncryptEnvelopeDto setEncryptEnvelopeDto)
        {
            _serviceUrl = serviceUrl;
            _decryptQRCodeDto = qRCodeDto;
            _picQRCode = pictureQRCode;
            _picScanned = pictureScanned;
            // The envelope given here is what SetEnvelope sends when it is called without an
            // argument.
            _setEncryptEnvelopeDto = setEncryptEnvelopeDto;
            getQRCodeInfo = GetDecryptQRCode;
            getUserCertInfo = GetDecryptedData;
        }
        private void GetDecryptQRCode()
        {
            string errMsg;
            QRCodeVo data;
            if (HttpRequestManagerV2.GetDecryptQRCode(_serviceUrl, _decryptQRCodeDto, out data, out errMsg))
            {
                this.QRCode = data;
                // The envelope is submitted only in timed mode; with interval 0 submitting it is
                // left to the caller, after QRCodeLoad has fetched a code. A failed submit sets
                // ErrorDesc, and StartScanQRCode then aborts before drawing the code.
                if (_interval > 0)
                {
                    //如果是开启扫码式，提交信封
                    SetEnvelope();
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }

        }
        /// <summary>
        /// 提交信封
        /// </summary>
        /// <param name="setEncryptEnvelopeDto"></param>
        public void SetEnvelope(SetEncryptEnvelopeDto setEncryptEnvelopeDto = null)
        {
            // The envelope carries the fetched code's tid, so nothing can be sent before a code
            // exists.
            if (this.QRCode == null)
            {
                this.ErrorDesc = "二维码未赋值";
                return;
            }
            // Passing a DTO only replaces the stored envelope and returns without sending; a later
            // call with no argument submits it.
            if (setEncryptEnvelopeDto != null)
            {
                _setEncryptEnvelopeDto = setEncryptEnvelopeDto;
                return;
            }
            else
            {
                if (_setEncryptEnvelopeDto == null)
                {
                    this.ErrorDesc = "缺少信封数据";
                    return;
                }
            }

            // The stored envelope receives the current code's tid just before sending, so after a
            // refresh GetDecryptQRCode submits it again with the new tid.
            _setEncryptEnvelopeDto.tId = this.QRCode.tid;
            string tmpMsg, errMsg;
            if (!HttpRequestManagerV2.SetEncryptEnvelopeInfo(_serviceUrl, _setEncryptEnvelopeDto, out tmpMsg, out errMsg))
            {
                this.ErrorDesc = errMsg;
            }
        }

        public void GetDecryptedData()
        {
            string errMsg;
            List<DecryptDataVo> decryptDataVoList;
            if (HttpRequestManagerV2.GetDecryptedData(_serviceUrl, new DecryptDataDto() { tId = this.QRCode.tid }, out decryptDataVoList, out errMsg))
            {
                // Only the first item is kept in DecryptData; a null or empty list keeps polling.
                if (decryptDataVoList != null && decryptDataVoList.Count > 0)
                {
                    this.DecryptData = decryptDataVoList[0];
                    if (_interval == 0) return;
                    timer2.Stop();
                    Finish(DialogResult.OK);
                    return;
                }
            }
            else
            {
                this.ErrorDesc = errMsg;
            }
        }
        #endregion

        /// <summary>
        /// 加载扫窗二维码
        /// </summary>
        /// <param name="interval">间隔</param>
        /// <param name="imgRefreshQR">刷新二维码图片</param>
        public void QRCodeLoad(int interval = 0, Image imgRefreshQR = null, EventHandler qRScanOver = null)
        {
            // A null argument keeps the bundled refresh image.
            if (imgRefreshQR != null)
            {
                ImgRefresh = imgRefreshQR;
            }
            // Replaces the field's initial 3000, so a call without an interval runs in manual
            // mode: the code is drawn once, no timers are created and the qRScanOver argument is
            // not subscribed.
            _interval = interval;
            //启用超时控制
            if (interval > 0)
            {
                // Both timers share one interval. timer1 polls scan status and timer2 polls for
                // the result. One tick runs at a time, and a tick that comes after its timer
                // stopped does nothing.
                timer1 = new System.Timers.Timer();
                timer1.Interval = interval;
                timer1.Elapsed += (s, e) => { lock (timer1) if (timer1.Enabled) timer1_Tick(s, e); };
                timer2 = new System.Timers.Timer();
                timer2.Interval = interval;
                timer2.Elapsed += (s, e) => { lock (timer1) if (timer2.Enabled) timer2_Tick(s, e); };
                if (qRScanOver != null)
                {
                    OnQRScanOver += new EventHandler(qRScanOver);
                }
                else
                {
                    LogInternal.AddLog("未设置扫码结束后的处理逻辑，无法判断扫码是否完成");
                }
            }
            // The fetch and draw run off the calling thread, so QRCodeLoad returns at once and
            // progress arrives through the OnQR events.
            new Thread(StartScanQRCode).Start();
        }
        /// <summary>
        /// Raw image text stored only by the Expert fetch steps; in the other modes it stays null.
        /// </summary>
        private string qRCodeBase64Image;
        private void StartScanQRCode()
        {
            //触发开始加载事件
            InvokeHelper.InvokeEvent(_picQRCode, OnQRLoading, this, null);
            // Runs on the worker thread started by QRCodeLoad, or by PbxQRCode_Click when it
            // starts it again. All control changes go through InvokeHelper with
            // _picQRCode as the marshalling target. Any non-blank ErrorDesc left by the mode's QR
            // fetch ends the flow with Abort before anything is drawn.
            getQRCodeInfo.Invoke();
            if (!string.IsNullOrWhiteSpace(this.ErrorDesc))
            {
                Finish(DialogResult.Abort);
                return;
            }
            //触发加载完成事件
            InvokeHelper.InvokeEvent(_picQRCode, OnQRLoaded, this, null);

            bool result;
            // Image source: a qrCodeImageBase64 on the fetched QRCode is decoded and shown as is.
            // Otherwise appVersion 2 decodes qRCodeBase64Image, and every other mode encodes
            // QRCode.content into a new code.
            if (string.IsNullOrEmpty(this.QRCode.qrCodeImageBase64))
            {
                result = ShowQRCodeImage(this.QRCode.content, qRCodeBase64Image, appVersion == 2);
            }
            else
            {
                result = ShowQRCodeImage(this.QRCode.content, this.QRCode.qrCodeImageBase64,true);
            }
            if (!result)
            {
                Finish(DialogResult.Abort);
                return;
            }
            //开始扫码状态检测
            if (_interval == 0) return;
            // Reset so each new or refreshed code gets the full 36-tick window; in manual mode the
            // method has already returned before this point.
            overTime = overTimeLimit;
            timer1.Start();
        }
        /// <summary>
        /// 显示二维码图片
        /// </summary>
        /// <param name="QRCodeBase64Img">图片的base64码</param>
        /// <param name="isImageMode">是否直接使用base64码作为图片显示，否，则使用内容生成图片</param>
        private bool ShowQRCodeImage(string QRCodeContent, string QRCodeBase64Img, bool isImageMode = false)
        {
            Bitmap qrCodeBitmap;
            bool res = false;
            string errMsg = "";
            try
            {
                if (isImageMode)
                {

                    // Accepts a data URI: everything up to and including "base64," is cut, matched
                    // without regard to case, so "data:image/png;BASE64,AAAA" becomes "AAAA".
                    // Plain base64 passes unchanged.
                    if (QRCodeBase64Img.ToLower().Contains("base64,"))
                    {
                        QRCodeBase64Img = QRCodeBase64Img.Substring(QRCodeBase64Img.IndexOf("base64,", StringComparison.OrdinalIgnoreCase) + "base64,".Length);
                    }
                    // A null string, invalid base64 or unreadable image data throws inside the
                    // try, and the catch turns it into a false result plus an ErrorDesc message.
                    qrCodeBitmap = (Bitmap)Image.FromStream(new MemoryStream(Convert.FromBase64String(QRCodeBase64Img)));

                }
                else
                {
                    // ZXing renders the content as a 300 by 300 QR bitmap in UTF-8 with
                    // error-correction level M.
                    BarcodeWriter barcodeWriter = new BarcodeWriter();
                    QrCodeEncodingOptions qrCodeEncodingOptions = new QrCodeEncodingOptions
                    {
                        DisableECI = true,//设置内容编码
                        CharacterSet = "UTF-8",  //设置二维码的宽度和高度
                        Width = 300,
                        Height = 300,
                        Margin = 1,//设置二维码的边距,单位不是固定像素
                        ErrorCorrection = ErrorCorrectionLevel.M
                    };
                    qrCodeEncodingOptions.PureBarcode = false;
                    barcodeWriter.Options = qrCodeEncodingOptions;
                    barcodeWriter.Format = BarcodeFormat.QR_CODE;
                    qrCodeBitmap = barcodeWriter.Write(QRCodeContent);
                }
                //加载图片
                InvokeHelper.Invoke(_picQRCode, delegate ()
                {
                    // The bitmap is assigned through InvokeHelper targeting _picQRCode; any
                    // visible scanned overlay is hidden so a refreshed code shows through.
                    _picQRCode.Image = qrCodeBitmap;
                    if (_picScanned != null && _picScanned.Visible)
                    {
                        _picScanned.Visible = false;
                    }
                });


                res = true;
            }
            catch (Exception ex)
            {
                errMsg = "加载二维码图片:" + ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            // Assigned on every path: empty after a successful draw, the prefixed exception
            // message after a failure.
            this.ErrorDesc = errMsg;
            return res;
        }

        /// <summary>
        /// 结束处理
        /// </summary>
        private void Finish(DialogResult dialogResult)
        {
            // Timers stop before Result is set, so a queued tick finds its timer disabled and does
            // nothing, and OnQRScanOver handlers see a flow that has ended.
            this.StopScanning();
            //通知结果
            this.Result = dialogResult;
        }
        /// <summary>
        /// 停止定时扫描
        /// </summary>
        public void StopScanning()
        {
            // In manual mode the timers were never created.
            if (_interval == 0) return;
            timer2.Stop();
            timer1.Stop();
        }
        /// <summary>
        /// 点击重新生成二维码
        /// </summary>
        public void PbxQRCode_Click(object sender, EventArgs e)
        {
            // The click handler is attached by QRCodeOverTime at count 0, and that tick's
            // decrement leaves overTime negative. This branch therefore runs only when the method
            // is invoked while a code is still live, and it first stops polling and shows the
            // refresh image.
            if (overTime > 0)
            {
                QRCodeOverTime();
                if (!string.IsNullOrWhiteSpace(this.ErrorDesc))
                {
                    Finish(DialogResult.Abort);
                    return;
                }
            }
            // Detached before the restart so further clicks while the new code loads start no
            // extra threads; QRCodeOverTime attaches it again at the next timeout.
            _picQRCode.Click -= PbxQRCode_Click;
            // StartScanQRCode runs on a worker thread, as from QRCodeLoad. It fetches a fresh
            // code and resets overTime to overTimeLimit before restarting timer1.
            new Thread(StartScanQRCode).Start();
        }
        /// <summary>
        /// 扫码页面显示换新二维码
        /// </summary>
        private void QRCodeOverTime()
        {
            try
            {
                // The half-second pause comes before OnQRTimeout and the image swap.
                Thread.Sleep(500);
                InvokeHelper.InvokeEvent(_picQRCode, OnQRTimeout, this, null);
                InvokeHelper.Invoke(_picQRCode, delegate ()
                {
                    _picScanned.Visible = false;
                    _picQRCode.Image = ImgRefresh;
                    // The refresh image becomes clickable; a click fetches a fresh code through
                    // PbxQRCode_Click.
                    _picQRCode.Click += PbxQRCode_Click;
                });
                // Timers stop after the swap; the tick that called this still decrements overTime
                // afterwards.
                this.StopScanning();
            }
            catch (Exception ex)
            {
                this.ErrorDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
        }
        //获取扫码标志
        public void GetQRCodeIsScanned()
        {
            string errMsg = "";
            try
            {
                // appVersion picks the request and the status field: Buyer (1) and Expert (2) read
                // scannedStatus, other modes read isScanned, and "01" means scanned in all three
                // branches.
                if (appVersion == 1)
                {
                    //检查二维码是否被扫描的
                    BuyerScanStatusVo data;
                    if (HttpRequestManagerV2.GetQRCodeIsScanned(_serviceUrl, new BuyerScanStatusDto() { tid = this.QRCode.tid }, out data, out errMsg))
                    {
                        if (data.scannedStatus == "01")
                        {
                            //停留一下再处理界面让用户看到已扫描的反馈
                            Thread.Sleep(500);
                            //有变动，更新界面
                            InvokeHelper.Invoke(_picQRCode, delegate ()
                            {
                                // The overlay image is set only when the control has none, so one
                                // supplied by the form is kept.
                                if (_picScanned.Image == null)
                                {
                                    _picScanned.Image = ImgScanned;
                                }
                                this._picScanned.Visible = true;
                            });
                            InvokeHelper.InvokeEvent(_picQRCode, OnQRScanned, this, null);
                            // Manual mode: the caller learns of the scan from OnQRScanned and
                            // ErrorDesc, and no handover happens because no timers exist.
                            if (_interval == 0)
                            {
                                this.ErrorDesc = errMsg;
                                return;
                            }//结束并返回结果
                            // Handover: the countdown restarts for the result phase, timer2 begins
                            // polling and timer1 stops. timer1_Tick still decrements after this
                            // returns, so timer2 starts from 35, about 105 s at a 3000 ms
                            // interval.
                            overTime = overTimeLimit;
                            timer2.Start();
                            timer1.Stop();
                        }
                        // A successful request, scanned or not, returns without touching
                        // ErrorDesc, so an unscanned code simply waits for the next tick.
                        return;
                    }
                    // The request's own message is kept ahead of this suffix; the assignment after
                    // the try makes ErrorDesc non-blank, and the tick then aborts the flow.
                    errMsg += "检测扫码状态异常";
                }
                else if (appVersion == 2)
                {
                    //检查二维码是否被扫描的
                    ExpertScanStatusVo data;
                    if (HttpRequestManagerV2.GetQRCodeIsScanned(_serviceUrl, new ExpertScanStatusDto() { tid = this.QRCode.tid }, out data, out errMsg))
                    {
                        if (data.scannedStatus == "01")
                        {
                            //停留一下再处理界面让用户看到已扫描的反馈
                            Thread.Sleep(500);
                            //有变动，更新界面
                            InvokeHelper.Invoke(_picQRCode, delegate ()
                            {
                                if (_picScanned.Image == null)
                                {
                                    _picScanned.Image = ImgScanned;
                                }
                                this._picScanned.Visible = true;
                            });
                            InvokeHelper.InvokeEvent(_picQRCode, OnQRScanned, this, null);
                            if (_interval == 0)
                            {
                                this.ErrorDesc = errMsg;
                                return;
                            }//结束并返回结果
                            overTime = overTimeLimit;
                            timer2.Start();
                            timer1.Stop();
                        }
                        return;
                    }
                    errMsg += "检测扫码状态异常";
                }
                else
                {
                    //检查二维码是否被扫描的
                    ScanStatusVo data;
                    // Mode 0 sends tId and reads isScanned; the screen update and handover that
                    // follow match the other two branches.
                    if (HttpRequestManagerV2.GetQRCodeIsScanned(_serviceUrl, new ScanStatusDto() { tId = this.QRCode.tid }, out data, out errMsg))
                    {
                        if (data.isScanned == "01")
                        {
                            //停留一下再处理界面让用户看到已扫描的反馈
                            Thread.Sleep(500);
                            //有变动，更新界面
                            InvokeHelper.Invoke(_picQRCode, delegate ()
                            {
                                if (_picScanned.Image == null)
                                {
                                    _picScanned.Image = ImgScanned;
                                }
                                this._picScanned.Visible = true;
                            });
                            InvokeHelper.InvokeEvent(_picQRCode, OnQRScanned, this, null);
                            if (_interval == 0)
                            {
                                this.ErrorDesc = errMsg;
                                return;
                            }//结束并返回结果
                            overTime = overTimeLimit;
                            timer2.Start();
                            timer1.Stop();
                        }
                        return;
                    }
                    errMsg += "检测扫码状态异常";
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces the message, so the timed flow aborts just as on a failed
                // request.
                errMsg = ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            // Reached only after a failed request or an exception, since every successful request
            // returns earlier.
            this.ErrorDesc = errMsg;
        }
        /// <summary>
        /// 这段代码似乎是一个定时器的事件处理函数，每隔一段时间就会触发。
        /// 在触发时，如果一个名为"overTime"的变量大于0，就会执行GetQRCodeIsScanned函数，否则执行QRCodeOverTime函数。
        /// 在执行这两个函数之后，会检查一个名为"ErrorDesc"的变量是否有内容，
        /// 如果有内容，则执行Finish函数。
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (overTime > 0)
            {
                GetQRCodeIsScanned();
            }
            else
            {
                // At count 0 the code is retired; the timers are already stopped, and the
                // decrement below takes overTime to -1.
                QRCodeOverTime();
            }

            if (!string.IsNullOrWhiteSpace(this.ErrorDesc))
            {
                Finish(DialogResult.Abort);
                return;
            }
            // Decremented only when no error was set, so an aborted flow keeps its count; starting
            // from 36, the count reaches 0 after 36 polling ticks.
            overTime--;
        }
        /// <summary>
        /// 这段代码似乎是一个定时器的事件处理函数，每隔一段时间就会触发。
        /// 在触发时，如果一个名为"overTime"的变量大于0，就会执行getUserCertInfo函数，否则执行QRCodeOverTime函数。
        /// 在执行这两个函数之后，会检查一个名为"ErrorDesc"的变量是否有内容，
        /// 如果有内容，则执行Finish函数。
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            if (overTime > 0)
            {
                // Only appVersion 0 asks the service whether signing was cancelled, before each
                // result poll; the Buyer and Expert modes go straight to getUserCertInfo.
                if (appVersion == 0)
                {
                    //检测是否取消
                    string errMsg;
                    ExitSignStatusVo data;
                    if (HttpRequestManagerV2.GetIsExitSignCntn(_serviceUrl, new ExitSignStatusDto() { PId = this.QRCode.pid, tId = this.QRCode.tid }, out data, out errMsg))
                    {
                        if (data != null)
                        {
                            // exit "01" cancels with the service's msg, or with a default text
                            // when msg is empty.
                            if (data.exit == "01")
                            {
                                if (!string.IsNullOrEmpty(data.msg))
                                {
                                    this.ErrorDesc = data.msg;
                                }
                                else
                                {
                                    this.ErrorDesc = "取消扫码";
                                }
                            }
                            else if (!string.IsNullOrEmpty(data.pid) || !string.IsNullOrEmpty(data.tid))
                            {
                                // A returned pid or tid without exit "01" is also treated as a
                                // cancellation, using exitType as the message when present.
                                data.exit = "01";
                                if (string.IsNullOrEmpty(data.exitType))
                                {
                                    this.ErrorDesc = "取消扫码";
                                }
                                else
                                {
                                    this.ErrorDesc = data.exitType;
                                }
                            }

                        }
                    }
                    else
                    {
                        // A failed cancellation check aborts the flow just as a cancellation does.
                        ErrorDesc = errMsg;
                    }
                    if (!string.IsNullOrWhiteSpace(this.ErrorDesc))
                    {
                        // Returns before the result poll, so a cancelled flow never stores a
                        // result.
                        Finish(DialogResult.Abort);
                        return;
                    }
                }
                // On success the poll step calls Finish(DialogResult.OK) itself; the check below
                // then finds ErrorDesc blank and only decrements overTime.
                getUserCertInfo();
            }
            else
            {
                QRCodeOverTime();
            }

            if (!string.IsNullOrWhiteSpace(this.ErrorDesc))
            {
                Finish(DialogResult.Abort);
                return;
            }
            // When the result phase reaches 0, the next tick shows the refresh image, and a click
            // starts over from timer1 with a new code.
            overTime--;
        }


    }
}
