/*
 * Drives an embedded PDF viewer control through a signing flow in which the document hash is
 * signed by an app through an HTTP service. Once user and QR session data are set (LoadUserInfo),
 * the caller fetches seal images and picks one with LocateSelectedSignImage. The viewer then
 * either waits for a click or signs at keyword matches, and the click handler places the seal on
 * one page, a page range or across pages. The viewer's sign-hash callback pushes the hash to the
 * service, polls for the signature value and hands it back, and each signing is logged to an XML
 * file beside the PDF. A timer polls whether the app has left signing mode, SetExitSign ends the
 * session, and the fields hold the shared state: the current seal, the session ids (whose tid is
 * replaced after each hash push) and the open file path.
 */
using App_SignUtility;
using App_SignUtility.Business;
using App_SignUtility.Business.Dto;
using AxPDFViewerLib;
using PDFViewerLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using Timer = System.Timers.Timer;

namespace alnedor.Business
{
    /// <summary>
    /// Implements IOcxSignPdf over one viewer control. Members prefixed Ax call that control
    /// directly; the rest coordinate the signing session with the service.
    /// </summary>
    public class OcxTrustSignPDFV2 : IOcxSignPdf
    {
        /// <summary>
        /// Seal list from the last successful GetSealImageListInfo call; the same list object is
        /// handed back to the caller.
        /// </summary>
        public List<SignImageVo> signImageList;
        /// <summary>
        /// Seal chosen by LocateSelectedSignImage. The click, sign-hash and continuous-sign paths
        /// read its image and type fields, so it must be set before the viewer raises those events.
        /// </summary>
        public SignImageVo currentSignImage;

        /// <summary>
        /// Session ids sent to the service. pid identifies the session, and tid is replaced by the
        /// value returned from each successful hash push, so later polls and the exit call use the
        /// newest tid.
        /// </summary>
        public QRCodeVo _qRCode;
        /// <summary>
        /// Logged-in user. The public entry points treat null as not logged in and return a failure
        /// text instead of calling the service.
        /// </summary>
        public UserInfoVo _user;
        /// <summary>
        /// Path of the open PDF; empty or null means no document is open. The XML log path is
        /// derived from it.
        /// </summary>
        public string _pdfFilePath { get; set; }

        /// <summary>
        /// Optional form that the timer closes through InvokeHelper.Invoke when the service reports
        /// the app left signing mode; the reference is cleared after closing.
        /// </summary>
        public Form subform { get; set; }

        /// <summary>
        /// Viewer control assigned in AxLoadSettings; every viewer call and every event marshaled
        /// by InvokeHelper goes through it.
        /// </summary>
        private AxAxPDFViewer axAxPDFViewer1;

        /// <summary>
        /// Starts as GlobalParams.serviceUrl and is replaced by LoadUserInfo.
        /// </summary>
        private string _serviceUrl;
        /// <summary>
        /// Set only by LoadUserInfo and used for the hash push and the exit call. The seal list
        /// request and the pre-remove callback use GlobalParams.platformCode instead.
        /// </summary>
        private string _platformCode;

        /// <summary>
        /// Mode options read by the handlers: signFunctionNo 0 places on click, 1 signs a page
        /// range, 2 places a cross-page seal and 3 signs at keyword matches. Continuous signing
        /// also depends on isContinueSign.
        /// </summary>
        public SignFunction signFunction { get; set; }
        /// <summary>
        /// Polls the service for the app's exit state. Continuous signing in mode 0 goes on only
        /// while this timer is enabled.
        /// </summary>
        public Timer timerExitStatus { get; set; }

        /// <summary>
        /// Progress callbacks passed to InvokeHelper.InvokeEvent with the viewer, this object and
        /// null args. They bracket the image fetch, the hash push, the signature-value poll and the
        /// exit.
        /// </summary>
        public EventHandler OnGetImages { get; set; }
        public EventHandler OnGottenImages { get; set; }
        public EventHandler OnSetSignHash { get; set; }
        public EventHandler OnGetSignVal { get; set; }
        public EventHandler OnGottenSignVal { get; set; }
        public EventHandler OnExitSign { get; set; }

        /// <summary>
        /// Optional callback that authorizes a signature removal; when null, the pre-remove event
        /// is not subscribed.
        /// </summary>
        private ScanQRBeforeRemoveSign _scanQRBeforeRemove;
        /// <summary>
        /// Receives the service URL, the platform code and the certificate serial of the signature
        /// about to be removed. It returns true to allow the removal; on false, a non-empty strDesc
        /// is logged and shown.
        /// </summary>
        public delegate bool ScanQRBeforeRemoveSign(string serviceUrl, string platformCode
            , string strCertSN, out string signValue, out string pubCert, out string strDesc);

        /// <summary>
        /// Wires the exit timer and configures the viewer. A settings failure is logged and shown,
        /// but the instance is still returned.
        /// </summary>
        public OcxTrustSignPDFV2(AxAxPDFViewer axAxPDFViewer
            , ScanQRBeforeRemoveSign scanQRBeforeRemove = null) {
            this._serviceUrl = GlobalParams.serviceUrl;

            this._scanQRBeforeRemove = scanQRBeforeRemove;
            signFunction = new SignFunction();
            // 3000 ms interval. The timer is not started here, so polling begins only when a
            // caller enables it.
            timerExitStatus = new Timer();
            timerExitStatus.Interval = 3000;
            timerExitStatus.Elapsed += new ElapsedEventHandler(timerExitStatus_Tick);
            timerExitStatus.SynchronizingObject = axAxPDFViewer; // each tick runs on the viewer's UI thread

            string strDesc;
            if (!AxLoadSettings(axAxPDFViewer, out strDesc))
            {
                LogInternal.AddLog("OcxTrustSignPDF.Init:" + strDesc);
                MessageBox.Show(strDesc);
            }
        }

        /// <summary>
        /// Binds the viewer, subscribes the handlers and sets the signer options; returns false
        /// with the exception text if any step throws.
        /// </summary>
        private bool AxLoadSettings(AxAxPDFViewer axAxPDFViewer, out string strDesc)
        {
            bool retVal = false;
            strDesc = "";

            try
            {
                axAxPDFViewer1 = axAxPDFViewer;

                // 防范内存泄漏潜在影响
                System.Reflection.FieldInfo ctlEventField = axAxPDFViewer1.GetType().GetField("NotifyClickPoint",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (ctlEventField != null) { ctlEventField.SetValue(axAxPDFViewer1, null); }
                ctlEventField = axAxPDFViewer1.GetType().GetField("NotifySignHash",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (ctlEventField != null) { ctlEventField.SetValue(axAxPDFViewer1, null); }
                ctlEventField = axAxPDFViewer1.GetType().GetField("NotifyPreRemoveSignature",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (ctlEventField != null) { ctlEventField.SetValue(axAxPDFViewer1, null); }
                // 防范内存泄漏潜在影响

                axAxPDFViewer1.NotifyClickPoint += new _IAxPDFViewerEvents_NotifyClickPointEventHandler(AxPDFViewer1_NotifyClickPoint);
                axAxPDFViewer1.NotifySignHash += new _IAxPDFViewerEvents_NotifySignHashEventHandler(AxPDFViewer1_NotifySignHash);
                // The pre-remove event is subscribed only when an authorization callback exists.
                if (this._scanQRBeforeRemove != null) {
                    axAxPDFViewer1.NotifyPreRemoveSignature += new _IAxPDFViewerEvents_NotifyPreRemoveSignatureEventHandler(AxPDFViewer1_NotifyPreRemoveSignature);
                }
                // External RSA signing with SHA256 hashes is the default; AxClickToLocateSignImage
                // re-selects RSA or SM2 for the user before each placement.
                axAxPDFViewer1.CompatibleWith2ndGenerationKey(false);
                axAxPDFViewer1.SetUseExternalSigner("RSA");
                axAxPDFViewer1.SetSignatureHashAlg("SHA256");
                axAxPDFViewer1.EnableRemoveSignature(2);
                axAxPDFViewer1.EnableSidebar(1);
                retVal = true;
            }
            catch (Exception ee)
            {
                LogInternal.AddLog(ee.ToString());
                strDesc = "AxLoadSettings异常：" + ee.Message;
            }
            return retVal;
        }

        /// <summary>
        /// Opens a file in the viewer unless the same path is already open; in that case it returns
        /// true at once without reopening.
        /// </summary>
        public bool AxOpenLocalPdf(string pdfFilePath, out string strDesc)
        {
            strDesc = "";
            try
            {
                if (pdfFilePath == this._pdfFilePath)
                {
                    return true;
                }

                axAxPDFViewer1.OpenLocalFile(pdfFilePath);
                this._pdfFilePath = pdfFilePath;

                // In continuous mode 0 with polling active, opening a new file re-arms placement
                // with the current seal so that the next click signs it.
                if (signFunction.isContinueSign && signFunction.signFunctionNo == 0
                    && timerExitStatus.Enabled)
                {
                    LogInternal.AddLog("连续签章，开始定位下个签章...");

                    // A short-lived thread waits 100 ms after the open, then calls
                    // ClickToPlaceSignature through InvokeHelper.Invoke on the viewer. Errors
                    // there are only logged, and AxOpenLocalPdf has already returned true.
                    Thread thread = new Thread(() =>
                    {
                        Thread.Sleep(100);
                        try
                        {
                            InvokeHelper.Invoke(axAxPDFViewer1, () => axAxPDFViewer1.ClickToPlaceSignature(this.currentSignImage.sealImage));
                        }
                        catch (Exception ee)
                        {
                            LogInternal.AddLog(ee.ToString());
                        }
                    });
                    thread.Start();
                }
            }
            catch (Exception ee)
            {
                strDesc = ee.Message;
                LogInternal.AddLog(ee.ToString());
                return false;
            }
            return true;
        }

        public int AxGetPageCount()
        {
            return axAxPDFViewer1.GetPageCount();
        }

        public void AxGoToPage(int nPageNo)
        {
            axAxPDFViewer1.GoToPage(nPageNo);
        }

        /// <summary>
        /// Clearing the path makes the guards in the exit, locate and removal methods report that
        /// no document is open.
        /// </summary>
        public void AxCloseFile()
        {
            axAxPDFViewer1.CloseFile();
            _pdfFilePath = "";
        }

        /// <summary>
        /// Maintains an XML log beside the PDF (same path, .xml extension) with a FileSignatureList
        /// root. A pattern containing "removesign" in any case records a removal; any other pattern
        /// appends a SignInfo for the newest signature. lastIndex is the index of the last
        /// signature already logged, and the file's own last SignIndex overrides it when one
        /// exists. Errors are logged and shown, not thrown.
        /// </summary>
        public void GenerateFileSignatureXml(string signPattern, string signImage, int lastIndex = -1)
        {
            try
            {
                string fileSignXmlPath = Path.ChangeExtension(this._pdfFilePath, ".xml");
                if (signPattern.ToLower().Contains("removesign"))
                {
                    // A removal with an existing log drops the last SignInfo. When no SignInfo is
                    // left, the root's first attribute, written as RemoveOriginSign, counts
                    // removals of signatures that have no logged entry: absent becomes 1 and "1"
                    // becomes 2.
                    if (File.Exists(fileSignXmlPath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(fileSignXmlPath);
                        XmlElement fileSignRoot = (XmlElement)xmlDoc.FirstChild;

                        if (fileSignRoot.SelectSingleNode("SignInfo[last()]") != null)
                        {
                            fileSignRoot.RemoveChild(fileSignRoot.SelectSingleNode("SignInfo[last()]"));
                        }
                        else if (fileSignRoot.Attributes.Count == 0)
                        {
                            fileSignRoot.SetAttribute("RemoveOriginSign", "1");
                        }
                        else
                        {
                            fileSignRoot.SetAttribute("RemoveOriginSign", (Convert.ToInt32(fileSignRoot.Attributes[0].Value) + 1).ToString());
                        }
                        xmlDoc.Save(fileSignXmlPath);
                    }
                    else
                    {
                        // Without a log file, a new root is created and the removal counter starts
                        // at 1.
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement fileSignRoot = xmlDoc.CreateElement("FileSignatureList");
                        xmlDoc.AppendChild(fileSignRoot);
                        if (fileSignRoot.Attributes.Count == 0)
                        {
                            fileSignRoot.SetAttribute("RemoveOriginSign", "1");
                        }
                        else
                        {
                            fileSignRoot.SetAttribute("RemoveOriginSign", (Convert.ToInt32(fileSignRoot.Attributes[0].Value) + 1).ToString());
                        }
                        xmlDoc.Save(fileSignXmlPath);
                    }
                }
                else
                {
                    // Nothing is written when the document has no signatures.
                    int signCount = axAxPDFViewer1.GetSignatureCount();
                    if (signCount > 0)
                    {

                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement fileSignRoot;
                        int totalSignInfo = 0;
                        if (File.Exists(fileSignXmlPath))
                        {
                            xmlDoc.Load(fileSignXmlPath);
                            fileSignRoot = (XmlElement)xmlDoc.FirstChild;
                            // Existing SignIndex entries give both the next No (count plus one)
                            // and the last logged index, read after the last '-'. "3-5" yields 5,
                            // and "4" yields 4, because LastIndexOf returns -1 and Substring(0)
                            // keeps the whole text.
                            XmlNodeList signInfos = fileSignRoot.SelectNodes("SignInfo/SignIndex");
                            totalSignInfo = signInfos.Count;
                            if (signInfos.Count > 0)
                            {
                                lastIndex = Convert.ToInt32(signInfos[signInfos.Count - 1].InnerText.Substring(
                                    signInfos[signInfos.Count - 1].InnerText.LastIndexOf("-") + 1
                                    )
                                );
                            }
                        }
                        else
                        {
                            fileSignRoot = xmlDoc.CreateElement("FileSignatureList");
                            xmlDoc.AppendChild(fileSignRoot);
                        }

                        // The newest signature, at index signCount - 1, is the one verified and
                        // described.
                        PDFSignature validSignature = axAxPDFViewer1.VerifySignature(signCount - 1);

                        XmlElement signInfo = xmlDoc.CreateElement("SignInfo"); fileSignRoot.AppendChild(signInfo);

                        XmlElement signNo = xmlDoc.CreateElement("No"); signNo.InnerText = (totalSignInfo + 1).ToString(); signInfo.AppendChild(signNo);
                        XmlElement signSeal = xmlDoc.CreateElement("SignIndex");
                        // SignIndex covers the signatures added since the last logged one. With
                        // lastIndex 2 and signCount 4 it is "3". After a batch that adds three,
                        // lastIndex 2 and signCount 6 give "3-5". On a fresh file with lastIndex
                        // -1 and one signature it is "0".
                        if (lastIndex + 1 == signCount - 1)
                        {
                            signSeal.InnerText = (signCount - 1).ToString();
                        }
                        else
                        {
                            signSeal.InnerText = (lastIndex + 1).ToString() + "-" + (signCount - 1).ToString();
                        }
                        signInfo.AppendChild(signSeal);

                        // Reads currentSignImage, so logging a signing needs a seal selected; a
                        // null seal throws and is caught below.
                        XmlElement signValueType = xmlDoc.CreateElement("SignValueType"); signValueType.InnerText = this.currentSignImage.signTypeValue; signInfo.AppendChild(signValueType);
                        XmlElement signPatternElement = xmlDoc.CreateElement("SignPattern"); signPatternElement.InnerText = signPattern; signInfo.AppendChild(signPatternElement);
                        XmlElement signImageElement = xmlDoc.CreateElement("SignImage"); signImageElement.InnerText = signImage; signInfo.AppendChild(signImageElement);
                        // Status codes 0, 1, 2 and -1 map to fixed texts, and any other code is
                        // written as its number. The certificate status below follows the same
                        // scheme.
                        XmlElement signStatus = xmlDoc.CreateElement("SignatureStatus");
                        if (validSignature.GetSignatureStatus() == 0)
                        {
                            signStatus.InnerText = "有效";
                        }
                        else if (validSignature.GetSignatureStatus() == 1)
                        {
                            signStatus.InnerText = "无效";
                        }
                        else if (validSignature.GetSignatureStatus() == 2)
                        {
                            signStatus.InnerText = "PDF文档中有格式错误，签名有被攻击的风险";
                        }
                        else if (validSignature.GetSignatureStatus() == -1)
                        {
                            signStatus.InnerText = "其它错误";
                        }
                        else
                        {
                            signStatus.InnerText = validSignature.GetSignatureStatus().ToString();
                        }
                        signInfo.AppendChild(signStatus);

                        XmlElement signCertStatus = xmlDoc.CreateElement("SignCertStatus");
                        if (validSignature.GetSignCertStatus() == 0)
                        {
                            signCertStatus.InnerText = "有效";
                        }
                        else if (validSignature.GetSignCertStatus() == 1)
                        {
                            signCertStatus.InnerText = "签名时刻，证书的时间无效";
                        }
                        else if (validSignature.GetSignCertStatus() == 2)
                        {
                            signCertStatus.InnerText = "签名者证书不受信任（证书链不完整）";
                        }
                        else if (validSignature.GetSignCertStatus() == -1)
                        {
                            signCertStatus.InnerText = "其它错误";
                        }
                        else
                        {
                            signCertStatus.InnerText = validSignature.GetSignCertStatus().ToString();
                        }
                        signInfo.AppendChild(signCertStatus);

                        XmlElement signTime = xmlDoc.CreateElement("SignTime"); signTime.InnerText = validSignature.GetSignTime(Type.Missing); signInfo.AppendChild(signTime);
                        // Certificate details are recorded only when the signature status is 0.
                        if (validSignature.GetSignatureStatus() == 0)
                        {
                            string certInfo = "SubjectCN";
                            XmlElement subjectCN = xmlDoc.CreateElement(certInfo); subjectCN.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(subjectCN);
                            certInfo = "SubjectDN";
                            XmlElement subjectDN = xmlDoc.CreateElement(certInfo); subjectDN.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(subjectDN);
                            certInfo = "IssuerDN";
                            XmlElement issuerDN = xmlDoc.CreateElement(certInfo); issuerDN.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(issuerDN);
                            certInfo = "SerialNumber";
                            XmlElement serialNumber = xmlDoc.CreateElement(certInfo); serialNumber.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(serialNumber);
                            certInfo = "ValidFrom";
                            XmlElement validFrom = xmlDoc.CreateElement(certInfo); validFrom.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(validFrom);
                            certInfo = "ValidTo";
                            XmlElement validTo = xmlDoc.CreateElement(certInfo); validTo.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(validTo);
                            certInfo = "CertAlgorithm";
                            XmlElement certAlgorithm = xmlDoc.CreateElement(certInfo); certAlgorithm.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(certAlgorithm);
                            certInfo = "CertContent";
                            XmlElement certContent = xmlDoc.CreateElement(certInfo); certContent.InnerText = validSignature.GetSignCertInfo(certInfo); signInfo.AppendChild(certContent);
                        }

                        xmlDoc.Save(fileSignXmlPath);
                    }
                }
            }
            catch (Exception ee)
            {
                LogInternal.AddLog(ee.ToString());
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Stores the service address, platform code, QR session and user for later calls; the last
        /// parameter is not read.
        /// </summary>
        public void LoadUserInfo(string serviceUrl, string platformCode, QRCodeVo qRCodeVo, UserInfoVo userInfoVo,
            string strEmpty // 预留未来应用 
            ) {
            _serviceUrl = serviceUrl;
            _platformCode = platformCode;
            _qRCode = qRCodeVo;
            _user = userInfoVo;
        }

        /// <summary>
        /// Fetches the user's seals from the service, raising OnGetImages before and OnGottenImages
        /// after, on both return paths. It returns the service call's result; an empty list still
        /// returns true but sets strDesc, so callers must check the list as well.
        /// </summary>
        public bool GetSealImageListInfo(out List<SignImageVo> signImages, out string strDesc)
        {
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetImages, this, null);
            signImages = new List<SignImageVo>();
            if (_user == null) {
                strDesc = "未登录";
                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);
                return false;
            }

            SignImageListDto signImageListDto = new SignImageListDto();
            signImageListDto.idCardMD5 = _user.idCardMD5;
            signImageListDto.legalCode = _user.legalCode;
            signImageListDto.orgCode = _user.legalCode;
            signImageListDto.accessToken = _user.accessToken;
            signImageListDto.certBelongType = _user.certBelongType; signImageListDto.personalTransactionCode = _user.personalTransactionCode; signImageListDto.unifiedTransactionCode = _user.unifiedTransactionCode;
            // _qRCode must be set whenever a user is, because its pid and tid identify the session
            // here.
            signImageListDto.PId = _qRCode.pid;
            signImageListDto.TId = _qRCode.tid;
            signImageListDto.platformCode = GlobalParams.platformCode;
            // The service result is also stored in signImageList.
            var retVal = HttpRequestManagerV2.GetSealImageListInfo(_serviceUrl, signImageListDto, out signImageList, out strDesc);
            if (retVal)
            {
                signImages = this.signImageList;
                if (signImages == null || signImages.Count <= 0)
                {
                    strDesc = "没有可选印章";
                }
            }

            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);
            return retVal;
        }

        /// <summary>
        /// Records the chosen seal as currentSignImage and starts placement; fails without a user
        /// or an open document.
        /// </summary>
        public bool LocateSelectedSignImage(SignImageVo signImage, out string strDesc)
        {
            if (_user == null) {
                strDesc = "未登录";
                return false;
            }
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档"; return false;
            }

            currentSignImage = signImage;
            return AxClickToLocateSignImage(this._user.algorithmType, this._user.pubCert, currentSignImage.sealImage, out strDesc);
        }

        /// <summary>
        /// Selects the signing algorithm from the user's type. It then either signs at every
        /// keyword match (mode 3) or puts the viewer into click-to-place mode, after which
        /// NotifyClickPoint does the signing. Returns false with a message on a blank SM2 key, no
        /// keyword match or any viewer exception.
        /// </summary>
        internal bool AxClickToLocateSignImage(string algorithmType, string pubCert, string sealImage, out string strDesc)
        {
            strDesc = "";
            try
            {
                if (algorithmType == "01") { // 国密算法类型（01、RSA2048,StateCipher02）
                    axAxPDFViewer1.SetUseExternalSigner("RSA");
                }
                else
                {
                    // Any type other than "01" needs the user's public certificate for the
                    // external SM2 signer.
                    if (string.IsNullOrWhiteSpace(pubCert))
                    {
                        strDesc = "SM2获取PubCert为空！";
                        LogInternal.AddLog(strDesc);
                        return false;
                    }
                    axAxPDFViewer1.SetUseExternalSigner("SM2", pubCert, "");
                }
                
                if (signFunction.signFunctionNo == 3)
                {
                    // The count before signing lets the XML log tell which signatures are new.
                    int signCount = axAxPDFViewer1.GetSignatureCount();
                    string signOriPattern = "关键字:" + signFunction.pdfSignKeyWord;
                    // FindKeyword returns the number of matches; zero or a negative value aborts
                    // before anything is signed.
                    int keywordNo = axAxPDFViewer1.FindKeyword(signFunction.pdfSignKeyWord, true);
                    if (keywordNo <= 0)
                    {
                        strDesc = "关键字签章文档未找到关键字:keywordNo=" + keywordNo.ToString();
                        LogInternal.AddLog(strDesc);
                        return false;
                    }
                    // Reading index 0 first is valid because at least one match exists. After the
                    // loop, signPos holds the last match, where SignFile_Image is called; every
                    // match was registered as a signature position and appended to the pattern
                    // text.
                    FindResult signPos = axAxPDFViewer1.GetFindResult(0);
                    for (int i = 0; i < keywordNo; i++)
                    {
                        signPos = axAxPDFViewer1.GetFindResult(i);
                        axAxPDFViewer1.AddSignaturePosition(signPos.pageNo, signPos.x0, signPos.y0);
                        signOriPattern += ";(page:" + signPos.pageNo.ToString()
                            + ",x:" + signPos.x0.ToString() + ",y:" + signPos.y0.ToString()
                            + ")";
                    }

                    axAxPDFViewer1.SignFile_Image(signPos.pageNo, signPos.x0, signPos.y0, sealImage);
                    // With 2 prior signatures, the lastIndex passed is 1.
                    GenerateFileSignatureXml(signOriPattern, sealImage, signCount > 0 ? signCount - 1 : -1);
                }
                else {
                    // Placement happens on the next click, handled by
                    // AxPDFViewer1_NotifyClickPoint.
                    axAxPDFViewer1.ClickToPlaceSignature(sealImage);
                }
            }
            catch (Exception ee)
            {
                strDesc = ee.Message;
                LogInternal.AddLog(ee.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Signs at the clicked point in the active mode, then logs the signing to the XML file.
        /// Coordinates are truncated to int for single-page signing, for the final batch call and
        /// for the log. Any exception ends the signing session through SetExitSign before the error
        /// is reported.
        /// </summary>
        private void AxPDFViewer1_NotifyClickPoint(object sender, _IAxPDFViewerEvents_NotifyClickPointEvent e)
        {
            string strDesc;
            int signX = 0, signY = 0, pageNo = 1;
            try
            {
                string sealImage = currentSignImage.sealImage;
                signX = (int)e.x; signY = (int)e.y;
                pageNo = axAxPDFViewer1.GetCurrentPageNo();
                LogInternal.AddLog("鼠标定位：P" + pageNo.ToString() + "(" + signX.ToString() + "," + signY.ToString() + ")");
                // Unset page bounds (0) default to the first and last page and are written back
                // into signFunction, so they persist for later clicks.
                if (signFunction.firstPage == 0)
                {
                    signFunction.firstPage = 1;
                }
                if (signFunction.lastPage == 0)
                {
                    signFunction.lastPage = axAxPDFViewer1.GetPageCount();
                }

                string signOriPattern = "";
                // Taken before signing so that the XML log gets the index of the last earlier
                // signature.
                int signCountBefore = axAxPDFViewer1.GetSignatureCount();

                // Batch mode adds the click position on every page of the range. A coordinate at
                // or past a page's size is pulled back to 60 units inside it: on a 595-wide page,
                // a click at x 620 becomes 535. The final SignFile_Image uses the last page of the
                // range and the unclamped click.
                if (signFunction.signFunctionNo == 1)
                {
                    // A reversed range shows a message and signs nothing; the session is not
                    // ended.
                    if (signFunction.firstPage > signFunction.lastPage)
                    {
                        MessageBox.Show("批量签，起始页" + signFunction.firstPage.ToString() + "大于结尾页" + signFunction.lastPage.ToString());
                        return;
                    }

                    for (int i = signFunction.firstPage; i <= signFunction.lastPage; i++)
                    {
                        float pageWidth = axAxPDFViewer1.GetPageWidth(i);
                        float pageHeight = axAxPDFViewer1.GetPageHeight(i);
                        float x = e.x;
                        float y = e.y;
                        if (e.x >= pageWidth)
                        {
                            x = pageWidth - 60;
                        }
                        if (e.y >= pageHeight)
                        {
                            y = pageHeight - 60;
                        }
                        pageNo = i;
                        axAxPDFViewer1.AddSignaturePosition(i, x, y);
                    }


                    signOriPattern += "批量签;(page:" + signFunction.firstPage.ToString()
                        + "-" + signFunction.lastPage.ToString()
                        + ",x:" + signX.ToString() + ",y:" + signY.ToString() + ")";
                    axAxPDFViewer1.SignFile_Image(pageNo, signX, signY, sealImage);
                }
                else if (signFunction.signFunctionNo == 2)
                {
                    // Cross-page mode takes the offset along the seam from X for crossType 4 and
                    // from Y for all other types. crossType also selects the logged text and is
                    // passed to SignCrossPageSeal with the page range, piece sizes and
                    // double-sided flag.
                    if (signFunction.crossType == 4) //上下骑缝
                    {
                        signFunction.offSet = signX;
                        signOriPattern += "骑缝签:上下骑缝;(page:" + signFunction.firstPage.ToString()
                        + "-" + signFunction.lastPage.ToString()
                        + ",x:" + signX.ToString() + ",pieceSize:" + signFunction.firstSize.ToString() + "-" + signFunction.lastSize.ToString()
                        + ",isPrintDouble:" + signFunction.isPrintDouble.ToString() + ")";
                    }
                    else
                    {
                        signFunction.offSet = signY;
                        if (signFunction.crossType == 1) // 右骑缝
                        {
                            signOriPattern += "骑缝签:右骑缝;(page:" + signFunction.firstPage.ToString()
                            + "-" + signFunction.lastPage.ToString()
                            + ",y:" + signY.ToString()
                            + ",firstSize:" + signFunction.firstSize.ToString() + ",lastSize:" + signFunction.lastSize.ToString()
                            + ",isPrintDouble:" + signFunction.isPrintDouble.ToString() + ")";
                        } else if (signFunction.crossType == 2)  //左右分开
                        {
                            signOriPattern += "骑缝签:左右骑缝;(page:" + signFunction.firstPage.ToString()
                            + "-" + signFunction.lastPage.ToString()
                            + ",y:" + signY.ToString()
                            + ",pieceSize:" + signFunction.firstSize.ToString() + "-" + signFunction.lastSize.ToString()
                            + ",isPrintDouble:" + signFunction.isPrintDouble.ToString() + ")";
                        } else if (signFunction.crossType == 3) //左骑缝
                        {
                            signOriPattern += "骑缝签:左骑缝;(page:" + signFunction.firstPage.ToString()
                            + "-" + signFunction.lastPage.ToString()
                            + ",y:" + signY.ToString()
                            + ",firstSize:" + signFunction.firstSize.ToString() + ",lastSize:" + signFunction.lastSize.ToString()
                            + ",isPrintDouble:" + signFunction.isPrintDouble.ToString() + ")";
                        }
                    }

                    axAxPDFViewer1.SignCrossPageSeal(signFunction.crossType, sealImage,
                        signFunction.firstPage, signFunction.lastPage,
                        signFunction.firstSize, signFunction.lastSize,
                        signFunction.offSet, signFunction.isPrintDouble);
                }
                else
                {
                    // Any other mode signs once on the current page.
                    signOriPattern += "单页签;(page:" + pageNo.ToString()
                        + ",x:" + signX.ToString() + ",y:" + signY.ToString()
                        + ")";
                    axAxPDFViewer1.SignFile_Image(pageNo, signX, signY, sealImage);
                }

                // Passing signCountBefore - 1 (or -1) lets the log group every signature this
                // click added into one entry.
                GenerateFileSignatureXml(signOriPattern, sealImage, signCountBefore > 0 ? signCountBefore - 1 : -1);
            }
            catch (Exception ee)
            {
                SetExitSign(out strDesc);

                LogInternal.AddLog(ee.ToString());
                // An error from AddSignaturePosition gets a message with the page, the coordinates
                // and that page's size. Other errors are shown unless their message contains the
                // listed code; those are only logged.
                if (ee.StackTrace.Contains("AddSignaturePosition"))
                {
                    MessageBox.Show("签章位置异常，更换签章位置或调整文件版式：在第" + pageNo.ToString() + "页定位坐标(" + signX + "," + signY + ")，页面大小" + axAxPDFViewer1.GetPageWidth(pageNo).ToString() + "x" + axAxPDFViewer1.GetPageHeight(pageNo).ToString());
                }
                else if (!ee.Message.Contains("0xA0071107"))
                {
                    MessageBox.Show(ee.Message);
                }
            }
        }

        /// <summary>
        /// Runs when the viewer needs a signature for a document hash. It pushes the base64 hash to
        /// the service, stores the returned tid, polls for the signature value and sets it on the
        /// event so the viewer can finish the seal. It then either arms the next placement in
        /// continuous mode or ends the session. A failed push or any exception also ends the
        /// session.
        /// </summary>
        private void AxPDFViewer1_NotifySignHash(object sender, _IAxPDFViewerEvents_NotifySignHashEvent e)
        {
            string strDesc;
            try
            {
                LogInternal.AddLog("开始推送hash...");
                string hashCode = e.strBase64Hash;
                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnSetSignHash, this, null);
                string tIdNew;
                // 推送哈希值
                SetSignHashDto setSignHashDto = new SetSignHashDto();
                setSignHashDto.accessToken = this._user.accessToken;
                // The hash is sent both as a JSON string and as a typed list, each with one entry
                // under the same key.
                var hashJson = "[{\"signKey\":\"AH-0001\",\"signOriVal\":\"" + hashCode + "\"}]";
                setSignHashDto.hashCodeList = hashJson;
                setSignHashDto.hashCodeListV2 = new List<SignHashCodeDto>() { 
                    new SignHashCodeDto() { signKey = "AH-0001", signOriVal = hashCode }
                };
                setSignHashDto.personalTransactionCode = this._user.personalTransactionCode;
                setSignHashDto.PId = _qRCode.pid;
                setSignHashDto.platformCode = _platformCode;

                setSignHashDto.sealBelong = currentSignImage.sealBelong;
                setSignHashDto.sealImageType = currentSignImage.sealImageType;
                setSignHashDto.sealId = currentSignImage.sealToOrgId; // 签章时指定印章创建机构
                setSignHashDto.signContinued = signFunction.isContinueSign ? "01" : "00";
                setSignHashDto.unifiedTransactionCode = this._user.unifiedTransactionCode;
                setSignHashDto.userType = this._user.userType;
                setSignHashDto.loginUserType = this._user.loginUserType;
                // On success, tIdNew becomes the session's tid for the polls below and for the
                // exit calls.
                if (HttpRequestManagerV2.SetSignHashListToAppService(this._serviceUrl, setSignHashDto, out tIdNew, out strDesc))
                {
                    // 获取公章或骑缝章签名值
                    LogInternal.AddLog("开始获取签名值...");
                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetSignVal, this, null);
                    _qRCode.tid = tIdNew;

                    string signValue = "";
                    SignValueListVo signValues;
                    int retryCount = 0;
                    // Polls every 2000 ms until the first result is non-blank. The counter reaches
                    // 6 on the sixth pass, after five polls (about 10 seconds), and the user is
                    // asked. Yes resets the count and polling continues; No ends the session and
                    // returns without setting a signature.
                    do
                    {
                        retryCount++;
                        if (retryCount > 5)
                        {
                            var result = MessageBox.Show("获取签名超时，请确认APP界面处于签章状态。继续获取选择“是”，取消当前签章动作选择“否”，请选择？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                            if (result == DialogResult.Yes) { 
                                retryCount = 0;
                            } else if (result == DialogResult.No){
                                SetExitSign(out strDesc);
                                return;
                            }
                        }
                            
                        Thread.Sleep(2000);
                        SignValueDto signValueDto = new SignValueDto();
                        signValueDto.tId = _qRCode.tid;
                        if (HttpRequestManagerV2.GetSignValue(_serviceUrl, signValueDto, out signValues, out strDesc)
                        && signValues.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValues.signValueResults[0])) { 
                            signValue = signValues.signValueResults[0];
                        }
                    } while (string.IsNullOrWhiteSpace(signValue));

                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenSignVal, this, null);

                    // Setting pstrRetSignature is how the signature reaches the viewer for this
                    // callback.
                    e.pstrRetSignature = signValue;
                    LogInternal.AddLog("完成合章");

                    // Continuous signing in mode 0 goes on only while the exit timer is enabled.
                    // It re-arms click placement with the same seal, and the session ends if that
                    // fails.
                    if (this.signFunction.isContinueSign && signFunction.signFunctionNo == 0
                        && timerExitStatus.Enabled)
                    {
                        LogInternal.AddLog("连续签章，开始定位下个签章...");

                        if (!AxClickToLocateSignImage(this._user.algorithmType, this._user.pubCert, currentSignImage.sealImage, out strDesc))
                        { // 需等待文档合章动作全部完成后在响应
                            LogInternal.AddLog(strDesc);
                            MessageBox.Show(strDesc);
                            SetExitSign(out strDesc);
                        }
                    }
                    else
                    {
                        SetExitSign(out strDesc);
                    }
                }
                else
                {
                    LogInternal.AddLog(strDesc);
                    MessageBox.Show(strDesc);
                    SetExitSign(out strDesc);
                }
            }
            catch (Exception ee)
            {
                SetExitSign(out strDesc);
                LogInternal.AddLog(ee.ToString());
                MessageBox.Show(ee.Message);
            }
        }

        /// <summary>
        /// Each tick asks the service whether the app left signing mode for the current pid and
        /// tid. exit "01" or exitType "12" stops polling, raises OnExitSign, closes the subform and
        /// cancels the viewer's mouse mode, then shows the service's message or a default text.
        /// </summary>
        private void timerExitStatus_Tick(object sender, EventArgs e)
        {
            string strDesc;
            ExitSignStatusVo exitSignStatus;
            if (HttpRequestManagerV2.GetIsExitSignCntn(this._serviceUrl, new ExitSignStatusDto() { PId = this._qRCode.pid, tId = this._qRCode.tid }, out exitSignStatus, out strDesc))
            {
                if (exitSignStatus.exit == "01" || exitSignStatus.exitType == "12")
                {
                    timerExitStatus.Stop();
                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);

                    if (subform != null)
                    {
                        InvokeHelper.Invoke(subform, new MethodInvoker(() =>
                        {
                            subform.Close();
                            subform = null;
                        }));
                    }

                    if (AxResetMouseAction(out strDesc))
                    {
                        if (string.IsNullOrEmpty(exitSignStatus.msg))
                        {
                            strDesc = "APP端退出签章状态";
                        }
                        else
                        {
                            strDesc = exitSignStatus.msg;
                        }
                    }
                }
            }

            // strDesc is also non-empty when the status request reports a failure or the mouse
            // reset throws, so those texts are shown too. The polling state is restored
            // afterwards, so a tick that detected an exit leaves the timer stopped.
            if (!string.IsNullOrEmpty(strDesc))
            {
                bool polling = timerExitStatus.Enabled;
                timerExitStatus.Stop(); // no further tick while the message is open
                MessageBox.Show(strDesc);
                timerExitStatus.Enabled = polling;
            }
        }

        /// <summary>
        /// 设置退出签章局端状态
        /// 后续未支持退出机械手模式
        /// </summary>
        public bool SetExitSign(out string strDesc)
        {
            // The guards return before touching the timer. Past them, polling stops and OnExitSign
            // fires even if later steps fail. Returns true only when the viewer reset succeeds and
            // the service accepts the exit, with a success text.
            if (this._user == null) {
                strDesc = "未登录";
                return false;
            }
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档"; return false;
            }
            timerExitStatus.Stop();
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);

            bool retVal = false;
            // The service is told of the exit only when the viewer reset succeeded; otherwise
            // strDesc holds the reset error.
            if (AxResetMouseAction(out strDesc))
            {
                SetExitSignStatusDto dto = new SetExitSignStatusDto();
                dto.accessToken = this._user.accessToken;
                dto.PId = this._qRCode.pid; dto.platformCode = this._platformCode; dto.TId = this._qRCode.tid;
                string exitSignStatus;
                if (HttpRequestManagerV2.SetExitSignCntn(this._serviceUrl, dto, out exitSignStatus, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Same steps and results as SetExitSign, offered as a separate public entry point.
        /// </summary>
        public bool SetExitSignExternal(out string strDesc)
        {
            if (this._user == null) {
                strDesc = "未登录";
                return false;
            }
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档"; return false;
            }
            timerExitStatus.Stop();
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);

            bool retVal = false;
            if (AxResetMouseAction(out strDesc))
            {
                SetExitSignStatusDto dto = new SetExitSignStatusDto();
                dto.accessToken = this._user.accessToken;
                dto.PId = this._qRCode.pid; dto.platformCode = this._platformCode; dto.TId = this._qRCode.tid;
                string exitSignStatus;
                if (HttpRequestManagerV2.SetExitSignCntn(this._serviceUrl, dto, out exitSignStatus, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Cancels the viewer's pending mouse action, such as click-to-place; an exception becomes
        /// false with its message.
        /// </summary>
        internal bool AxResetMouseAction(out string strDesc)
        {
            strDesc = "";

            try
            {
                axAxPDFViewer1.ResetMouseAction();
            }
            catch (Exception ee)
            {
                strDesc = ee.Message;
                LogInternal.AddLog(ee.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the serial of the certificate being removed to the authorization callback. On
        /// true, the viewer is allowed to remove the signature and the removal is logged in the XML
        /// file. Refusal, a thrown exception or a missing callback all leave pbAuthorized false.
        /// </summary>
        private void AxPDFViewer1_NotifyPreRemoveSignature(object sender, _IAxPDFViewerEvents_NotifyPreRemoveSignatureEvent e)
        {
            try
            {
                LogInternal.AddLog("扫码撤章...");
                var strCertSN = e.strCertSN;

                string signValue, pubCert, strDesc;
                if (this._scanQRBeforeRemove != null)
                {
                    if (this._scanQRBeforeRemove(this._serviceUrl,
                        GlobalParams.platformCode,
                        strCertSN, out signValue, out pubCert, out strDesc))
                    {
                        e.pbAuthorized = true;
                        GenerateFileSignatureXml("RemoveSign", "");
                        LogInternal.AddLog("扫码撤章...完成");
                        return;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strDesc)) {
                            LogInternal.AddLog(strDesc);
                            MessageBox.Show(strDesc);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                LogInternal.AddLog(ee.ToString());
                MessageBox.Show(ee.Message);
            }
            e.pbAuthorized = false;
        }

        /// <summary>
        /// Reads the serial number of the document's last signature. An invalid last signature
        /// still returns true with the serial, but strDesc says it is invalid. No open file or a
        /// document without signatures returns false.
        /// </summary>
        public bool AxGetLastSignCertSN(out string strCertSN, out string strDesc)
        {
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strCertSN = ""; strDesc = "未打开文档"; return false;
            }
            bool retVal = false;
            strCertSN = "";
            strDesc = "";
            int nSignatureCount = axAxPDFViewer1.GetSignatureCount();
            if (nSignatureCount == 0)
            {
                strDesc = "无签章"; return retVal;
            }
            PDFSignature pDFSignature = axAxPDFViewer1.VerifySignature(nSignatureCount - 1);
            if (pDFSignature.GetSignatureStatus() != 0)
            {
                strDesc = "最后的签章无效";
            }

            strCertSN = pDFSignature.GetSignCertInfo("SerialNumber");
            retVal = true;
            return retVal;
        }

        /// <summary>
        /// Asks the viewer to remove the last signature. Only a missing open file returns false,
        /// and viewer exceptions are not caught here.
        /// </summary>
        public bool AxRemoveLastSignature(ref string strDesc)
        {
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档"; return false;
            }
            strDesc = "";
            axAxPDFViewer1.RemoveLastSignature();
            return true;
        }

        /// <summary>
        /// Opens each file in the shared viewer and verifies every signature in it. A file with no
        /// signatures, or any signature whose status is not 0, sets the result false and appends a
        /// description. An exception stops the loop, keeps the text gathered so far and adds its
        /// message.
        /// </summary>
        private bool AxVerifyFiles(List<string> filePaths, out string strDesc)
        {
            bool retVal = true;
            strDesc = "";

            try
            {
                foreach (var filePath in filePaths)
                {
                    axAxPDFViewer1.OpenLocalFile(filePath);
                    int sigCount = axAxPDFViewer1.GetSignatureCount();
                    if (sigCount == 0)
                    {
                        retVal = false;
                        strDesc += "文件" + filePath + "未签章;";
                    }
                    else if (sigCount > 0)
                    {
                        for (int i = 0; i < sigCount; i++)
                        {
                            PDFSignature sig = axAxPDFViewer1.VerifySignature(i);
                            int signStatus = sig.GetSignatureStatus();
                            int certStatus = sig.GetSignCertStatus();
                            int timestampStatus = sig.GetTimestampStatus();
                            string signTime = sig.GetSignTime(Type.Missing);
                            string subjectDN = sig.GetSignCertInfo("SubjectDN");
                            string issuerDN = sig.GetSignCertInfo("IssuerDN");
                            string serialNumber = sig.GetSignCertInfo("SerialNumber");
                            string certAlgorithm = sig.GetSignCertInfo("CertAlgorithm");

                            if (signStatus != 0)
                            {
                                retVal = false;
                                strDesc += "文件" + filePath + "验章出错,signStatus=" + signStatus.ToString()
                                    + ",certStatus=" + certStatus.ToString()
                                    + ",timestampStatus=," + timestampStatus.ToString()
                                    + "signTime=" + signTime
                                    + ",证书自" + issuerDN + "发给" + subjectDN + ",序列号" + serialNumber + ";";
                            }
                        }
                    }
                }

                LogInternal.AddLog("验章结果" + strDesc);
            }
            catch (Exception ee)
            {
                retVal = false;
                strDesc += ee.Message;
                LogInternal.AddLog(ee.ToString());
            }
            return retVal;
        }

        /// <summary>
        /// Pushes the hash on a thread-pool task and blocks until it completes. Returns the new
        /// tid, or an empty string after the failure was shown and the session ended; unlike the
        /// event handler, it does not store the tid.
        /// </summary>
        private string SetSignHashListToAppService(string hashCode) {
            string tidNew = ""; string strDesc;

            SetSignHashDto setSignHashDto = new SetSignHashDto();
            var task = Task.Run<string>(() =>
            {
                setSignHashDto.accessToken = this._user.accessToken;
                setSignHashDto.hashCodeList = "[{\"signKey\":\"AH-0001\",\"signOriVal\":\"" + hashCode + "\"}]";
                setSignHashDto.personalTransactionCode = this._user.personalTransactionCode;
                setSignHashDto.PId = _qRCode.pid;
                setSignHashDto.platformCode = _platformCode;
                setSignHashDto.sealBelong = currentSignImage.sealBelong;
                setSignHashDto.sealImageType = currentSignImage.sealImageType;
                setSignHashDto.sealId = currentSignImage.sealToOrgId; // 签章时指定印章创建机构
                setSignHashDto.signContinued = signFunction.isContinueSign ? "01" : "00";
                setSignHashDto.unifiedTransactionCode = this._user.unifiedTransactionCode;
                setSignHashDto.userType = this._user.userType;
                if (!HttpRequestManagerV2.SetSignHashListToAppService(this._serviceUrl, setSignHashDto, out tidNew, out strDesc))
                {
                    LogInternal.AddLog(strDesc);
                    MessageBox.Show(strDesc);
                    SetExitSign(out strDesc);
                }
                return tidNew;
            });
            task.Wait();
            return task.Result;
        }
        /// <summary>
        /// Polls for the signature value every 2000 ms on a thread-pool task and blocks the caller
        /// until a non-blank first result arrives; there is no attempt limit or prompt here.
        /// </summary>
        private string GetSignValue() { 
            SignValueListVo signValues = null; string signValue = "";
            string strDesc;

            var task = Task.Run<string>(() =>
            {
                do
                {
                    Thread.Sleep(2000);
                    SignValueDto signValueDto = new SignValueDto();
                    signValueDto.tId = _qRCode.tid;
                    if (HttpRequestManagerV2.GetSignValue(_serviceUrl, signValueDto, out signValues, out strDesc)
                    && signValues.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValues.signValueResults[0])) {
                        signValue = signValues.signValueResults[0];
                    }
                } while (string.IsNullOrWhiteSpace(signValue));
                return signValue;
            });
            task.Wait();
            return task.Result;
        }
    }
}
