/*
 * Drives an ActiveX PDF viewer in a server-backed seal signing session. After LoadUserInfo and a
 * document open, the seal list is fetched, and LocateSelectedSignImage sets the RSA or SM2
 * external signer. It then either signs at keyword hits or arms click placement, and the click
 * handler signs one page, a page range or across pages. The NotifySignHash handler uploads the
 * hash and polls every two seconds for the signature value it returns to the viewer. Each signing
 * or authorized removal is recorded in an XML file beside the PDF, and a three-second timer on the
 * viewer's thread watches for the app side ending continuous signing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using App_SignUtility;
using alnedor.Business.Dto;
using alnedor.Business.Vo;

namespace alnedor.Business
{
    /// <summary>
    /// An instance owns the event subscriptions of the viewer passed to its constructor. It keeps
    /// per-session state (user, QR code ids, chosen seal, open path, signing mode) in fields that
    /// the viewer callbacks and the timer read directly, so these must be filled before the viewer
    /// raises events.
    /// </summary>
    public class OcxTrustSignPDF : IOcxSignPdf
    {
        /// <summary>
        /// Seal list written by the service call on each request made in GetSealImageListInfo.
        /// </summary>
        public List<SignImageVo> signImageList;
        /// <summary>
        /// Seal chosen in LocateSelectedSignImage. The click handler, the hash handler and the XML
        /// record all read it without a null check, so it must be set before placement is armed.
        /// </summary>
        public SignImageVo currentSignImage;

        /// <summary>
        /// 第一步获取参数列对象
        /// </summary>
        public QRCodeVo _qRCode;
        /// <summary>
        /// 第二步上送后台信息
        /// </summary>
        public UserInfoVo _user;
        /// <summary>
        /// OCX签章
        /// </summary>
        AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer1;
        /// <summary>
        /// 签章申请服务器地址
        /// </summary>
        string _serviceUrl;
        /// <summary>
        /// 第二步上送平台号
        /// </summary>
        string _platformCode;
        /// <summary>
        /// 文件路径
        /// </summary>
        public string _pdfFilePath { get; set; }

        /// <summary>
        /// 退出连续签章检查时间器
        /// </summary>
        public System.Timers.Timer timerExitStatus { get; set; }

        /// <summary>
        /// Form closed and cleared by the exit timer when the app side ends signing.
        /// </summary>
        public Form subform { get; set; }

        /// <summary>
        /// Signing mode and its parameters. signFunctionNo 3 signs at keyword hits, 1 signs a page
        /// range, 2 signs across pages, and any other value signs one page. isContinueSign together
        /// with mode 0 re-arms placement after each signature.
        /// </summary>
        public SignFunction signFunction { get; set; }

        /// <summary>
        /// Raised on the viewer's thread before the seal list request. OnGottenImages follows on
        /// both return paths, so handlers can rely on the pair being balanced.
        /// </summary>
        public EventHandler OnGetImages { get; set; }

        public EventHandler OnGottenImages { get; set; }

        /// <summary>
        /// OnSetSignHash, OnGetSignVal and OnGottenSignVal mark the stages of the hash handler:
        /// before the hash upload, before polling starts, and after a signature value has arrived.
        /// </summary>
        public EventHandler OnSetSignHash { get; set; }

        public EventHandler OnGetSignVal { get; set; }

        public EventHandler OnGottenSignVal { get; set; }

        /// <summary>
        /// Raised whenever signing is ended, whether by SetExitSign, by SetExitSignExternal or by
        /// the exit timer.
        /// </summary>
        public EventHandler OnExitSign { get; set; }


        /// <summary>
        /// Callback consulted before a signature removal. It receives the service URL, the platform
        /// code and the certificate serial number of the signature. The handler acts only on the
        /// returned bool and on strDesc.
        /// </summary>
        public delegate bool ScanQRBeforeRemoveSign(string serviceUrl, string platformCode, string strCertSN,out string signValue, out string pubCert, out string strDesc);
        /// <summary>
        /// Stays null when the constructor got no callback, and then the removal handler is never
        /// subscribed.
        /// </summary>
        public ScanQRBeforeRemoveSign _scanQRBeforeRemove;

        /// <param name="scanQRBeforeRemove">撤销签章扫码方法</param>
        public OcxTrustSignPDF(AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer, ScanQRBeforeRemoveSign scanQRBeforeRemove = null)
        {
            // Starts from the global service address; LoadUserInfo may replace it later.
            _serviceUrl = GlobalParams.serviceUrl;
            // Must be stored before AxLoadSettings runs, because that method subscribes the
            // removal handler only when this field is non-null.
            _scanQRBeforeRemove = scanQRBeforeRemove;
            signFunction = new SignFunction();
            // A new System.Timers.Timer is disabled, so polling does not start here. The
            // continuous-signing checks in this class treat Enabled as the sign that a session is
            // active.
            timerExitStatus = new System.Timers.Timer();
            timerExitStatus.Interval = 3000;
            timerExitStatus.Elapsed += new System.Timers.ElapsedEventHandler(this.timerExitStatus_Tick);
            timerExitStatus.SynchronizingObject = axAxPDFViewer; // each tick runs on the viewer's UI thread
            string strDesc;
            // On failure the object is still constructed. The error is only logged and shown, so a
            // caller cannot detect it from the constructor.
            if (!AxLoadSettings(axAxPDFViewer, out strDesc))
            {
                LogInternal.AddLog("OcxTrustSignPDF.Init:" + strDesc);
                MessageBox.Show(strDesc);
            }
        }
        /// <summary>
        /// 初始化动作，加载配置
        /// </summary>
        private bool AxLoadSettings(AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer, out string strDesc)
        {
            // Returns true only when every step below ran without an exception. Otherwise the
            // message goes to strDesc and the full exception to the log.
            bool result = false;
            strDesc = "";
            try
            {
                // Stored first, so the field is set even if a later configuration call throws.
                axAxPDFViewer1 = axAxPDFViewer;
                // Clears the control's NotifyClickPoint delegate field by reflection. This drops
                // any handler attached earlier to the same viewer, for example by an earlier
                // instance, so only this instance reacts to clicks. If the field is not found,
                // nothing is cleared and older handlers stay attached.
                System.Reflection.FieldInfo pInfo = axAxPDFViewer1.GetType().GetField("NotifyClickPoint", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (pInfo != null)
                {
                    pInfo.SetValue(axAxPDFViewer1, null);//先设置为空
                }
                // Same clearing for the hash event; otherwise an older handler could also upload
                // the hash and poll for a signature value.
                pInfo = axAxPDFViewer1.GetType().GetField("NotifySignHash", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (pInfo != null)
                {
                    pInfo.SetValue(axAxPDFViewer1, null);//先设置为空
                }
                // Same clearing for the removal event, so a stale handler cannot answer the
                // authorization request as well.
                pInfo = axAxPDFViewer1.GetType().GetField("NotifyPreRemoveSignature", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (pInfo != null)
                {
                    pInfo.SetValue(axAxPDFViewer1, null);//先设置为空
                }

                // The subscriptions come after the clearing, so the clearing cannot remove the new
                // handlers.
                axAxPDFViewer1.NotifyClickPoint += new AxPDFViewerLib._IAxPDFViewerEvents_NotifyClickPointEventHandler(AxPDFViewer1_NotifyClickPoint);
                axAxPDFViewer1.NotifySignHash += new AxPDFViewerLib._IAxPDFViewerEvents_NotifySignHashEventHandler(AxPDFViewer1_NotifySignHash);
                if (_scanQRBeforeRemove != null)
                {
                    axAxPDFViewer1.NotifyPreRemoveSignature += new AxPDFViewerLib._IAxPDFViewerEvents_NotifyPreRemoveSignatureEventHandler(AxPDFViewer1_NotifyPreRemoveSignature);
                }

                axAxPDFViewer1.CompatibleWith2ndGenerationKey(false);//和旧证书的签名串结构兼容
                // RSA is only the starting value; AxClickToLocateSignImage sets RSA or SM2 again
                // for the logged-in user before each placement.
                axAxPDFViewer1.SetUseExternalSigner("RSA");//外部签名服务
                // The viewer hashes with SHA256, and the Base64 result reaches NotifySignHash for
                // upload.
                axAxPDFViewer1.SetSignatureHashAlg("SHA256");
                axAxPDFViewer1.EnableRemoveSignature(2);//允许弹出菜单中撤销签名操作
                axAxPDFViewer1.EnableSidebar(1);//启用签名列表侧边栏
                result = true;
            }
            catch (Exception ex)
            {
                LogInternal.AddLog(ex.ToString());
                strDesc = "AxLoadSettings异常：" + ex.Message;
            }
            return result;
        }


        /// <summary>
        /// 打开本地文件
        /// </summary>
        public bool AxOpenLocalPdf(string pdfFilePath, out string strDesc)
        {
            strDesc = "";
            try
            {
                // Opening is skipped when the path equals the current one, so a repeated call
                // keeps the viewer state and still returns true. AxCloseFile clears the path so
                // that the same file can be reopened.
                if (pdfFilePath != _pdfFilePath)
                {
                    axAxPDFViewer1.OpenLocalFile(pdfFilePath);
                    _pdfFilePath = pdfFilePath;
                    // In continuous single-page mode with polling running, opening a new document
                    // re-arms click placement with the current seal.
                    if (signFunction.isContinueSign && signFunction.signFunctionNo == 0 && timerExitStatus.Enabled)
                    {
                        LogInternal.AddLog("连续签章，开始定位下个签章...");
                        // The placement runs on a separate short-lived thread after a 100 ms pause
                        // and is marshalled back to the viewer thread by InvokeHelper. It is
                        // therefore issued apart from the open call, about 100 ms later.
                        new System.Threading.Thread(() =>
                        {
                            System.Threading.Thread.Sleep(100);
                            try
                            {
                                InvokeHelper.Invoke(axAxPDFViewer1, () => axAxPDFViewer1.ClickToPlaceSignature(currentSignImage.sealImage));
                            }
                            catch (Exception ex)
                            {
                                // Errors on that thread only reach the log; the caller has already
                                // been given true.
                                LogInternal.AddLog(ex.ToString());
                            }
                        }).Start();
                    }
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取PDF页数
        /// </summary>
        public int AxGetPageCount()
        {
            return axAxPDFViewer1.GetPageCount();
        }

        /// <summary>
        /// 跳转到pdf指定页码
        /// </summary>
        public void AxGoToPage(int nPageNo)
        {
            axAxPDFViewer1.GoToPage(nPageNo);
        }

        /// <summary>
        /// 关闭文档
        /// </summary>
        public void AxCloseFile()
        {
            axAxPDFViewer1.CloseFile();
            // Clearing the path makes the guards in the other methods report that no document is
            // open. It also lets AxOpenLocalPdf reopen the same file.
            _pdfFilePath = "";
        }


        /// <summary>
        /// Keeps an XML record beside the PDF under the same name with .xml; for example,
        /// contract.pdf gives contract.xml. A pattern containing removesign in any letter case
        /// removes the newest record. Any other pattern appends a SignInfo entry describing the
        /// viewer's last signature. lastIndex is the index of the last signature that existed
        /// before this signing, and it is used only while the file holds no SignIndex.
        /// </summary>
        public void GenerateFileSignatureXml(string signPattern, string signImage, int lastIndex = -1)
        {
            try
            {
                string filePath = System.IO.Path.ChangeExtension(_pdfFilePath, ".xml");
                if (signPattern.ToLower().Contains("removesign"))//撤章
                {
                    if (System.IO.File.Exists(filePath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(filePath);

                        // FirstChild is taken as the FileSignatureList root element.
                        XmlElement rootElement = (XmlElement)xmlDoc.FirstChild;
                        // If signing records exist, the newest one is dropped, matching the
                        // removal of the last signature.
                        if (rootElement.LastChild != null)
                        {
                            rootElement.RemoveChild(rootElement.LastChild);
                        }
                        else
                        {
                            // With no records left, the removal is counted in RemoveOriginSign
                            // instead. The counter starts at 1, or the root's first attribute is
                            // read and incremented, so 2 becomes 3.
                            if (rootElement.Attributes.Count == 0)
                            {
                                rootElement.SetAttribute("RemoveOriginSign", "1");
                            }
                            else
                            {
                                rootElement.SetAttribute("RemoveOriginSign", (Convert.ToInt32(rootElement.Attributes[0].Value) + 1).ToString());
                            }
                        }

                        xmlDoc.Save(filePath);
                    }
                    else
                    {
                        // No record file exists yet, so one is created that holds only the removal
                        // counter, set to 1.
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement rootElement = xmlDoc.CreateElement("FileSignatureList");
                        xmlDoc.AppendChild(rootElement);
                        if (rootElement.Attributes.Count == 0)
                        {
                            rootElement.SetAttribute("RemoveOriginSign", "1");
                        }
                        else
                        {
                            rootElement.SetAttribute("RemoveOriginSign", (Convert.ToInt32(rootElement.Attributes[0].Value) + 1).ToString());
                        }
                        xmlDoc.Save(filePath);
                    }

                }
                else
                {
                    // Nothing is written when the viewer reports no signatures.
                    int signNO = axAxPDFViewer1.GetSignatureCount();
                    if (signNO > 0)//验签
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement rootElement;
                        int signInfoCount = 0;
                        if (System.IO.File.Exists(filePath))
                        {
                            xmlDoc.Load(filePath);
                            rootElement = (XmlElement)xmlDoc.FirstChild;
                            // When continuing an existing file, the new No is one past the number
                            // of recorded entries. lastIndex is replaced by the part of the last
                            // SignIndex after its last hyphen, so 3-7 gives 7 and 4 gives 4, and
                            // ranges continue from the file rather than from the caller's value.
                            XmlNodeList nodes = rootElement.SelectNodes("SignInfo/SignIndex");
                            signInfoCount = nodes.Count;
                            if (nodes.Count > 0)
                            {
                                lastIndex = Convert.ToInt32(nodes[nodes.Count - 1].InnerText.Substring(nodes[nodes.Count - 1].InnerText.LastIndexOf("-") + 1));
                            }
                        }
                        else
                        {
                            rootElement = xmlDoc.CreateElement("FileSignatureList");
                            xmlDoc.AppendChild(rootElement);
                        }

                        // Only the newest signature, at index signNO - 1, is verified and
                        // described.
                        PDFViewerLib.PDFSignature pdfSignature = axAxPDFViewer1.VerifySignature(signNO - 1);

                        XmlElement userNode = xmlDoc.CreateElement("SignInfo");

                        rootElement.AppendChild(userNode);

                        XmlElement node = xmlDoc.CreateElement("No");
                        node.InnerText = (signInfoCount + 1).ToString();
                        userNode.AppendChild(node);

                        node = xmlDoc.CreateElement("SignIndex");
                        // SignIndex names the new signatures as a single zero-based index or as a
                        // range. Trace: lastIndex -1 with one signature now gives 0; lastIndex 2
                        // with eight signatures now gives 3-7.
                        if (lastIndex + 1 == signNO - 1)
                            node.InnerText = (signNO - 1).ToString();
                        else
                            node.InnerText = (lastIndex + 1).ToString() + "-" + (signNO - 1).ToString();
                        userNode.AppendChild(node);
                        //1业务章(印章文字内含有“印签章”关键字)2电子印章(印章文字内含有“印鉴章”)3个人名章4其它印章（包括首页骑缝章和末页骑缝章）
                        //Examine:审查章、AGENCY:如果机构代为办理审批事项可能会盖到签章、BUSINESS:业务章、SignNAME:签署名章、PERSONALNAME:个人章
                        //印签章(印章文字内有“印签章”关键词)，印鉴章，个人名章，首页骑缝章，末页骑缝章，其他章，审查章，AGENCY;If the institution acts on behalf of the approval item may be sealed,BUSINESSS
                        node = xmlDoc.CreateElement("SignValueType");
                        // currentSignImage must be set here; the removal branch is the only path
                        // that does not read it.
                        node.InnerText = currentSignImage.signTypeValue;
                        userNode.AppendChild(node);

                        node = xmlDoc.CreateElement("SignPattern");
                        node.InnerText = signPattern;
                        userNode.AppendChild(node);

                        node = xmlDoc.CreateElement("SignImage");
                        node.InnerText = signImage;
                        userNode.AppendChild(node);

                        node = xmlDoc.CreateElement("SignatureStatus");
                        // Status codes 0, 1, 2 and -1 become fixed texts, and any other code is
                        // written as its number.
                        if (pdfSignature.GetSignatureStatus() == 0)
                        {
                            node.InnerText = "有效";
                        }
                        else if (pdfSignature.GetSignatureStatus() == 1)
                        {
                            node.InnerText = "无效";
                        }
                        else if (pdfSignature.GetSignatureStatus() == 2)
                        {
                            node.InnerText = "PDF文档中有格式错误，签名有被攻击的风险";
                        }
                        else if (pdfSignature.GetSignatureStatus() == -1)
                        {
                            node.InnerText = "其它错误";
                        }
                        else
                        {
                            node.InnerText = pdfSignature.GetSignatureStatus().ToString();
                        }
                        userNode.AppendChild(node);

                        node = xmlDoc.CreateElement("SignCertStatus");
                        // Certificate status uses the same mapping scheme: fixed texts for 0, 1, 2
                        // and -1, and the raw number otherwise.
                        if (pdfSignature.GetSignCertStatus() == 0)
                        {
                            node.InnerText = "有效";
                        }
                        else if (pdfSignature.GetSignCertStatus() == 1)
                        {
                            node.InnerText = "签名时刻，证书的时间无效";
                        }
                        else if (pdfSignature.GetSignCertStatus() == 2)
                        {
                            node.InnerText = "签名者证书不受信任（证书链不完整）";
                        }
                        else if (pdfSignature.GetSignCertStatus() == -1)
                        {
                            node.InnerText = "其它错误";
                        }
                        else
                        {
                            node.InnerText = pdfSignature.GetSignCertStatus().ToString();
                        }
                        userNode.AppendChild(node);

                        node = xmlDoc.CreateElement("SignTime");
                        node.InnerText = pdfSignature.GetSignTime();
                        userNode.AppendChild(node);

                        // Certificate details are added only for a signature whose status is 0.
                        if (pdfSignature.GetSignatureStatus() == 0)
                        {
                            string name = "SubjectCN";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);
                            userNode.AppendChild(node);

                            name = "SubjectDN";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);
                            userNode.AppendChild(node);

                            name = "IssuerDN";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);//证书发布者
                            userNode.AppendChild(node);

                            name = "SerialNumber";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);
                            userNode.AppendChild(node);

                            name = "ValidFrom";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);
                            userNode.AppendChild(node);

                            name = "ValidTo";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);
                            userNode.AppendChild(node);

                            name = "CertAlgorithm";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);
                            userNode.AppendChild(node);

                            name = "CertContent";
                            node = xmlDoc.CreateElement(name);
                            node.InnerText = pdfSignature.GetSignCertInfo(name);
                            userNode.AppendChild(node);
                        }

                        xmlDoc.Save(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable file or a SignIndex tail that is not a
                // number, is logged and shown but not reported to the caller.
                LogInternal.AddLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }





        /// <summary>
        /// Stores the session identity used by later requests. _qRCode supplies the pid, and after
        /// each hash upload it also holds the current tid.
        /// </summary>
        public void LoadUserInfo(string serviceUrl, string platformCode, QRCodeVo qRCodeVo, UserInfoVo userInfoVo, string strEmpty)
        {
            _serviceUrl = serviceUrl;
            _platformCode = platformCode;
            _qRCode = qRCodeVo;
            _user = userInfoVo;
        }

        /// <summary>
        /// 获取印章列表
        /// </summary>
        public bool GetSealImageListInfo(out List<SignImageVo> signImages, out string strDesc)
        {
            // Both image events are raised through InvokeHelper on the viewer's thread.
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetImages, this, null);
            signImages = new List<SignImageVo>();
            if (_user == null)
            {
                strDesc = "未登录";
                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);
                return false;
            }
            //获得印章信息
            SignImageListDto signImageListDto = new SignImageListDto();
            signImageListDto.idCardMD5 = _user.idCardMD5;
            signImageListDto.legalCode = _user.legalCode;
            signImageListDto.orgCode = _user.legalCode;
            signImageListDto.accessToken = _user.accessToken;
            signImageListDto.certBelongType = _user.certBelongType;

            signImageListDto.personalTransactionCode = _user.personalTransactionCode;
            signImageListDto.unifiedTransactionCode = _user.unifiedTransactionCode;

            // _qRCode is read without a null check, so LoadUserInfo must have supplied it together
            // with the user.
            signImageListDto.PId = _qRCode.pid;
            signImageListDto.TId = _qRCode.tid;
            // The platform code here comes from GlobalParams, not from the value passed to
            // LoadUserInfo.
            signImageListDto.platformCode = GlobalParams.platformCode;
            bool result = HttpRequestManager.GetSealImageListInfo(_serviceUrl, signImageListDto, out signImageList, out strDesc);
            if (result)
            {
                signImages = signImageList;
                // An empty list still returns true; only strDesc tells the caller there is nothing
                // to choose.
                if (signImages == null || signImages.Count <= 0)
                {
                    strDesc = "没有可选印章";
                }
            }
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);
            return result;
        }


        /// <summary>
        /// 选择印章
        /// </summary>
        public bool LocateSelectedSignImage(SignImageVo signImage, out string strDesc)
        {
            // Both guards run before currentSignImage is replaced, so a failed call leaves the
            // earlier seal in place.
            if (_user == null)
            {
                strDesc = "未登录";
                return false;

            }
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }

            currentSignImage = signImage;

            return AxClickToLocateSignImage(_user.algorithmType, _user.pubCert, currentSignImage.sealImage, out strDesc);
        }
        /// <summary>
        /// Sets the external signer for the user. It then either signs at keyword hits (mode 3) or
        /// arms the viewer so that the next click is handled by AxPDFViewer1_NotifyClickPoint.
        /// </summary>
        internal bool AxClickToLocateSignImage(string algorithmType, string pubCert, string sealImage, out string strDesc)
        {
            strDesc = "";
            try
            {
                // Algorithm type 01 selects RSA. Every other value selects SM2, which needs the
                // user's public certificate, so a blank one fails before the viewer is configured.
                if (algorithmType == "01")
                {
                    axAxPDFViewer1.SetUseExternalSigner("RSA");
                }
                else
                {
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
                    //关键字定位单步，一张章同时定位和签章
                    int signNO = axAxPDFViewer1.GetSignatureCount();
                    string signPattern = "关键字:" + signFunction.pdfSignKeyWord;
                    // FindKeyword returns the number of hits; zero or a negative value fails the
                    // call without signing.
                    int keyWordNo = axAxPDFViewer1.FindKeyword(signFunction.pdfSignKeyWord, true);
                    if (keyWordNo <= 0)
                    {
                        strDesc = "关键字签章文档未找到关键字:keywordNo=" + keyWordNo.ToString();
                        LogInternal.AddLog(strDesc);
                        return false;
                    }
                    PDFViewerLib.FindResult findRet = axAxPDFViewer1.GetFindResult(0);//keywordNo从1开始，结果存储从0开始
                    // Every hit is registered as a position and appended to the pattern. After the
                    // loop findRet holds the last hit, and its coordinates are passed to
                    // SignFile_Image; for example, hits on pages 2 and 5 add both positions and
                    // sign with the page 5 hit.
                    for (int i = 0; i < keyWordNo; i++)
                    {
                        findRet = axAxPDFViewer1.GetFindResult(i);
                        axAxPDFViewer1.AddSignaturePosition(findRet.pageNo, findRet.x0, findRet.y0);
                        signPattern = signPattern + ";(page:" + findRet.pageNo + ",x:" + findRet.x0 + ",y:" + findRet.y0 + ")";
                    }
                    axAxPDFViewer1.SignFile_Image(findRet.pageNo, findRet.x0, findRet.y0, sealImage);//印章对象，印章位置，印章图片(印章Index)
                    // The count before signing minus one is passed, so two existing signatures
                    // give 1 and the new records start at index 2.
                    GenerateFileSignatureXml(signPattern, sealImage, signNO >= 0 ? signNO - 1 : -1);
                }
                else
                {
                    axAxPDFViewer1.ClickToPlaceSignature(sealImage);
                }
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles a click in placement mode. The click point and the current page decide where the
        /// chosen seal goes, according to signFunctionNo, and the result is recorded in the XML
        /// file.
        /// </summary>
        private void AxPDFViewer1_NotifyClickPoint(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifyClickPointEvent e)
        {
            string strDesc;
            int x = 0, y = 0;
            int nPageNo = 1;
            try
            {
                string sealImage = currentSignImage.sealImage;
                // Coordinates are truncated to whole numbers for logging, patterns and signing, so
                // 123.7 becomes 123; the batch position loop uses the unrounded values.
                x = (int)e.x;
                y = (int)e.y;

                // The page comes from the viewer's current page, not from the event.
                nPageNo = axAxPDFViewer1.GetCurrentPageNo();//以当前页码为准
                LogInternal.AddLog("鼠标定位：P" + nPageNo + "(" + x + "," + y + ")");

                // A zero first or last page is replaced by 1 or by the page count. The replacement
                // is stored in signFunction, so later clicks keep the filled-in range even after a
                // document with a different page count is opened.
                if (signFunction.firstPage == 0)
                {
                    signFunction.firstPage = 1;//起始页sealFunction.firstPage为0时
                }
                if (signFunction.lastPage == 0)
                {
                    signFunction.lastPage = axAxPDFViewer1.GetPageCount();//结束页sealFunction.lastPage为0时
                }

                string signPattern = "";
                // Signature count taken before signing. It is later passed to
                // GenerateFileSignatureXml minus one, as the index of the last existing signature.
                int lastIndex = axAxPDFViewer1.GetSignatureCount();


                if (signFunction.signFunctionNo == 1)
                {
                    // A reversed range stops with a message and without signing, and this early
                    // return also skips the XML step.
                    if (signFunction.firstPage > signFunction.lastPage)
                    {
                        MessageBox.Show("批量签，起始页" + signFunction.firstPage + "大于结尾页" + signFunction.lastPage);
                        return;
                    }
                    for (int i = signFunction.firstPage; i <= signFunction.lastPage; i++)
                    {
                        float pageWidth = axAxPDFViewer1.GetPageWidth(i);
                        float pageHeight = axAxPDFViewer1.GetPageHeight(i);
                        float clickX = e.x;
                        float clickY = e.y;
                        // A click beyond a page's size is pulled 60 units inside that page; for
                        // example, x 600 on a page 595 wide becomes 535. Smaller pages in a range
                        // therefore still get a position.
                        if (e.x >= pageWidth)
                        {
                            clickX = pageWidth - 60;
                        }
                        if (e.y >= pageHeight)
                        {
                            clickY = pageHeight - 60;
                        }
                        // nPageNo tracks the page being added, so the error message in the catch
                        // names the failing page. After the loop it holds the last page of the
                        // range.
                        nPageNo = i;
                        axAxPDFViewer1.AddSignaturePosition(i, clickX, clickY);
                    }
                    signPattern = signPattern + "批量签;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",x:" + x + ",y:" + y + ")";
                    // The signing call uses the last page of the range with the truncated,
                    // unclamped click point.
                    axAxPDFViewer1.SignFile_Image(nPageNo, x, y, sealImage);
                }
                else if (signFunction.signFunctionNo == 2)
                {
                    // Top-bottom seals (crossType 4) take their offset from x, and the other types
                    // take it from y. A crossType outside 1 to 4 leaves the pattern empty but
                    // still signs.
                    if (signFunction.crossType == 4)//上下骑缝 
                    {
                        signFunction.offSet = x;
                        signPattern = signPattern + "骑缝签:上下骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",x:" + x + ",pieceSize:" + signFunction.firstSize + "-" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                    }
                    else
                    {
                        signFunction.offSet = y;
                        if (signFunction.crossType == 1)//右骑缝
                        {
                            signPattern = signPattern + "骑缝签:右骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + y + ",firstSize:" + signFunction.firstSize + ",lastSize:" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                        }
                        else if (signFunction.crossType == 2)
                        {
                            signPattern = signPattern + "骑缝签:左右骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + y + ",pieceSize:" + signFunction.firstSize + "-" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                        }
                        else if (signFunction.crossType == 3)//左骑缝
                        {
                            signPattern = signPattern + "骑缝签:左骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + y + ",firstSize:" + signFunction.firstSize + ",lastSize:" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                        }
                    }
                    axAxPDFViewer1.SignCrossPageSeal(signFunction.crossType, sealImage, signFunction.firstPage, signFunction.lastPage, signFunction.firstSize, signFunction.lastSize, signFunction.offSet, signFunction.isPrintDouble);
                }
                else
                {
                    signPattern = signPattern + "单页签;(page:" + nPageNo + ",x:" + x + ",y:" + y + ")";
                    axAxPDFViewer1.SignFile_Image(nPageNo, x, y, sealImage);
                }

                // Trace: with no earlier signatures lastIndex is 0, so -1 is passed and a single
                // new signature is recorded as index 0.
                GenerateFileSignatureXml(signPattern, sealImage, lastIndex >= 0 ? lastIndex - 1 : -1);
            }
            catch (Exception ex)
            {
                // Any failure ends the signing session first, then the error is logged.
                SetExitSign(out strDesc);
                LogInternal.AddLog(ex.ToString());
                // Failures from AddSignaturePosition are recognized by the stack trace and
                // reported with the page, the click point and that page's size. Errors whose
                // message contains the code below are logged but not shown.
                if (ex.StackTrace.Contains("AddSignaturePosition"))//方法名： AddSignaturePosition
                {
                    MessageBox.Show("签章位置异常，更换签章位置或调整文件版式：在第" + nPageNo + "页定位坐标(" + x + "," + y + ")，页面大小" + axAxPDFViewer1.GetPageWidth(nPageNo) + "x" + axAxPDFViewer1.GetPageHeight(nPageNo));
                }
                else if (!ex.Message.Contains("0xA0071107"))//A0071107：存在空白签名域 
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Receives the Base64 hash to sign and hands the signature back through pstrRetSignature.
        /// The hash is uploaded, the returned tid replaces _qRCode.tid, and the service is polled
        /// until a value arrives.
        /// </summary>
        private void AxPDFViewer1_NotifySignHash(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifySignHashEvent e)
        {
            string strDesc;
            try
            {
                //开始签章
                LogInternal.AddLog("开始推送hash...");
                string hashcode = e.strBase64Hash;

                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnSetSignHash, this, null);
                string tidNew;
                SetSignHashDto setSignHashDto = new SetSignHashDto();
                setSignHashDto.accessToken = _user.accessToken;
                // hashCodeList is a JSON array with one entry holding the fixed key AH-0001 and
                // the hash. The hash is inserted without escaping, which Base64 characters do not
                // need.
                setSignHashDto.hashCodeList = "[{\"signKey\":\"" + "AH-0001" + "\",\"signOriVal\":\"" + hashcode + "\"}]";
                setSignHashDto.personalTransactionCode = _user.personalTransactionCode;
                setSignHashDto.PId = _qRCode.pid;
                setSignHashDto.platformCode = _platformCode;
                setSignHashDto.sealBelong = currentSignImage.sealBelong;
                setSignHashDto.sealImageType = currentSignImage.sealImageType;
                setSignHashDto.sealId = currentSignImage.sealToOrgId;
                // The continued flag is 01 for continuous signing and 00 otherwise.
                setSignHashDto.signContinued = signFunction.isContinueSign ? "01" : "00";
                setSignHashDto.unifiedTransactionCode = _user.unifiedTransactionCode;
                setSignHashDto.userType = _user.userType;
                setSignHashDto.loginUserType = _user.loginUserType;
                bool hashSent = HttpRequestManager.SetSignHashListToAppService(_serviceUrl, setSignHashDto, out tidNew, out strDesc);
                if (hashSent)
                {
                    //获取签名值
                    LogInternal.AddLog("开始获取签名值...");
                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetSignVal, this, null);
                    // The polling below and GetSignValue read the tid from _qRCode, so it is
                    // replaced before the first poll.
                    _qRCode.tid = tidNew;
                    string signValue = "";
                    int i = 0;
                    SignValueListVo signValueListVo;
                    do
                    {
                        i++;
                        // After five polls, about ten seconds, the user is asked whether to keep
                        // waiting. Yes resets the counter, so the next question comes after six
                        // more polls. No returns without a signature value and without ending the
                        // session.
                        if (i > 5)
                        {
                            DialogResult result = MessageBox.Show("获取签名超时，请确认APP界面处于签章状态。继续获取选择“是”，取消当前签章动作选择“否”，请选择？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            if (result == DialogResult.Yes)
                            {
                                i = 0;
                            }
                            else if (result == DialogResult.No)
                            {
                                return;
                            }
                        }
                        // Each attempt sleeps two seconds first, blocking the thread that raised
                        // the event.
                        System.Threading.Thread.Sleep(2000);
                        if (HttpRequestManager.GetSignValue(_serviceUrl, new SignValueDto { tId = _qRCode.tid }, out signValueListVo, out strDesc))
                        {
                            // A successful request with an empty list or a blank first entry
                            // counts as not ready, and the loop continues.
                            if (signValueListVo.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValueListVo.signValueResults[0]))
                            {
                                signValue = signValueListVo.signValueResults[0];
                            }
                        }
                        else
                        {
                            // A failed request ends the session and abandons this signature.
                            LogInternal.AddLog(strDesc);
                            MessageBox.Show(strDesc);
                            SetExitSign(out strDesc);
                            return;
                        }
                    } while (string.IsNullOrWhiteSpace(signValue));

                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenSignVal, this, null);
                    // The value reaches the viewer through the event argument, which completes
                    // this signature.
                    e.pstrRetSignature = signValue; //回调返回签名值
                    LogInternal.AddLog("完成合章");

                    // Continuous single-page signing re-arms placement with the same seal while
                    // polling runs. In every other case the session is ended after one signature.
                    if (signFunction.isContinueSign && signFunction.signFunctionNo == 0 && timerExitStatus.Enabled)
                    {
                        LogInternal.AddLog("连续签章，开始定位下个签章...");
                        if (!AxClickToLocateSignImage(_user.algorithmType, _user.pubCert, currentSignImage.sealImage, out strDesc))
                        {
                            LogInternal.AddLog(strDesc);
                            MessageBox.Show(strDesc);
                            SetExitSign(out strDesc);
                            return;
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
            catch (Exception ex)
            {
                // Exceptions also end the session, and are then logged and shown.
                SetExitSign(out strDesc);
                LogInternal.AddLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs on the viewer's thread because the constructor set SynchronizingObject. On an exit
        /// reply, polling stops, OnExitSign fires, any subform is closed and placement mode is
        /// reset.
        /// </summary>
        private void timerExitStatus_Tick(object sender, EventArgs e)
        {
            string strDesc;
            ExitSignStatusVo exitSignStatusVo;
            if (HttpRequestManager.GetIsExitSignCntn(_serviceUrl, new ExitSignStatusDto { PId = _qRCode.pid }, out exitSignStatusVo, out strDesc))
            {
                if (exitSignStatusVo.exit == "01" || exitSignStatusVo.exitType == "12")//exit=是否退出连续签章,01是0否；exitType=12手机端主动退出签章macAction.jhtml,13签章页面出现异常退出macAction.jhtml
                {
                    timerExitStatus.Stop();
                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);
                    if (subform != null)
                    {
                        // subform is closed and cleared on its own thread.
                        InvokeHelper.Invoke(subform, new MethodInvoker(() =>
                        {
                            subform.Close();
                            subform = null;
                        }));
                    }

                    // The exit text is used only when the reset succeeds; otherwise strDesc holds
                    // the reset error.
                    if (AxResetMouseAction(out strDesc))
                    {
                        if (string.IsNullOrEmpty(exitSignStatusVo.msg))
                        {
                            strDesc = "APP端退出签章状态";
                        }
                        else
                        {
                            strDesc = exitSignStatusVo.msg;
                        }
                    }
                }
            }
            // Whatever strDesc holds is shown, including an error text from a failed poll.
            if (!string.IsNullOrEmpty(strDesc))
            {
                // Restoring the saved Enabled value resumes polling after a shown poll error.
                // After an exit it stays stopped, because Stop already ran above.
                bool polling = timerExitStatus.Enabled;
                timerExitStatus.Stop(); // no further tick while the message is open
                MessageBox.Show(strDesc);
                timerExitStatus.Enabled = polling;
            }
        }

        /// <summary>
        /// 退出签章
        /// </summary>
        public bool SetExitSign(out string strDesc)
        {
            // Without a user or an open document this returns false before stopping anything, so
            // the timer keeps running.
            if (_user == null)
            {
                strDesc = "未登录";
                return false;
            }
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }
            // The local end comes first: polling stops and OnExitSign fires before the viewer
            // reset and the service request. A failed request therefore still leaves the local
            // session ended.
            timerExitStatus.Stop();
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);
            bool result = false;
            if (AxResetMouseAction(out strDesc))
            {
                // Success requires both the reset and this request for the session's pid; the
                // reply object is discarded.
                if (HttpRequestManager.SetExitSignCntn(_serviceUrl, new SetExitSignStatusDto { accessToken = _user.accessToken, PId = _qRCode.pid, platformCode = _platformCode }, out _, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the same guard, stop, notify, reset and request sequence as SetExitSign, so a
        /// change to one sequence usually belongs in both.
        /// </summary>
        public bool SetExitSignExternal(out string strDesc)
        {
            if (_user == null)
            {
                strDesc = "未登录";
                return false;
            }
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }
            timerExitStatus.Stop();
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);
            bool result = false;
            if (AxResetMouseAction(out strDesc))
            {
                if (HttpRequestManager.SetExitSignCntn(_serviceUrl, new SetExitSignStatusDto { accessToken = _user.accessToken, PId = _qRCode.pid, platformCode = _platformCode }, out _, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps ResetMouseAction so the exit paths get a bool and a message instead of an
        /// exception.
        /// </summary>
        internal bool AxResetMouseAction(out string strDesc)
        {
            strDesc = "";
            try
            {
                axAxPDFViewer1.ResetMouseAction();
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;
                LogInternal.AddLog(ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks the callback to authorize removal of the signature whose certificate serial number
        /// the viewer supplies. Only a true result sets pbAuthorized and records the removal in the
        /// XML file. Every other path, including exceptions, falls through to false.
        /// </summary>
        private void AxPDFViewer1_NotifyPreRemoveSignature(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifyPreRemoveSignatureEvent e)
        {
            try
            {
                LogInternal.AddLog("扫码撤章...");
                string certSN = e.strCertSN;

                if (_scanQRBeforeRemove != null)
                {
                    string signValue, pubCert, strDesc;
                    // The platform code passed here is GlobalParams.platformCode, not the one from
                    // LoadUserInfo.
                    if (_scanQRBeforeRemove(_serviceUrl, GlobalParams.platformCode, certSN, out signValue, out pubCert, out strDesc))
                    {
                        e.pbAuthorized = true;
                        // RemoveSign makes GenerateFileSignatureXml drop the newest record or
                        // count the removal.
                        GenerateFileSignatureXml("RemoveSign", "", -1);
                        LogInternal.AddLog("扫码撤章...完成");
                        return;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strDesc))//闭发起连续签章的签章窗体，在关发起连续签章的表单时会执行SetExitSign，并在页面撤章扫码时Focus返回最初表单的签章窗体，返回错误为空
                        {
                            LogInternal.AddLog(strDesc);
                            MessageBox.Show(strDesc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogInternal.AddLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }
            e.pbAuthorized = false;
        }

        /// <summary>
        /// Reports the certificate serial number of the newest signature. A signature that fails
        /// verification still returns true with its serial number, and strDesc says it is invalid,
        /// so callers must check strDesc too. False means there is no document or no signature.
        /// </summary>
        public bool AxGetLastSignCertSN(out string strCertSN, out string strDesc)
        {
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strCertSN = "";
                strDesc = "未打开文档";
                return false;
            }
            bool result = false;
            strCertSN = "";
            strDesc = "";
            int signNO = axAxPDFViewer1.GetSignatureCount();
            if (signNO == 0)
            {
                strDesc = "无签章";
                return result;
            }

            PDFViewerLib.PDFSignature pdfSignature = axAxPDFViewer1.VerifySignature(signNO - 1);
            if (pdfSignature.GetSignatureStatus() != 0)
            {
                strDesc = "最后的签章无效";
            }
            strCertSN = pdfSignature.GetSignCertInfo("SerialNumber");
            result = true;
            return result;

        }

        /// <summary>
        /// Removes the newest signature through the viewer. This method does not touch the XML
        /// record, and viewer errors reach the caller as exceptions.
        /// </summary>
        public bool AxRemoveLastSignature(ref string strDesc)
        {
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }
            strDesc = "";
            axAxPDFViewer1.RemoveLastSignature();
            return true;
        }


        /// <summary>
        /// 验证文件列表
        /// </summary>
        private bool AxVerifyFiles(List<string> filePaths, out string strDesc)
        {
            // Opens each file in turn in the viewer and verifies every signature. The result is
            // false if any file has no signature, any signature status is non-zero, or an
            // exception occurs, and strDesc collects one entry per problem. The viewer is left
            // showing the last file.
            bool result = true;
            strDesc = "";
            try
            {
                foreach (var filePath in filePaths)
                {
                    axAxPDFViewer1.OpenLocalFile(filePath);

                    int signNO = axAxPDFViewer1.GetSignatureCount();
                    // A zero count fails the file; a negative count is neither reported nor
                    // verified.
                    if (signNO == 0)
                    {
                        result = false;
                        strDesc = strDesc + "文件" + filePath + "未签章;";
                    }
                    else if (signNO > 0)
                    {
                        for (int i = 0; i < signNO; i++)
                        {
                            PDFViewerLib.PDFSignature signature = axAxPDFViewer1.VerifySignature(i);
                            int signStatus = signature.GetSignatureStatus();//验章状态
                            int certStatus = signature.GetSignCertStatus();//验证书状态
                            int timestampStatus = signature.GetTimestampStatus();//验证时间戳
                            string signTime = signature.GetSignTime();//签名时间

                            string subject = signature.GetSignCertInfo("SubjectDN");
                            string issuer = signature.GetSignCertInfo("IssuerDN");
                            string snNumber = signature.GetSignCertInfo("SerialNumber");
                            string certAlgorithm = signature.GetSignCertInfo("CertAlgorithm");
                            // Only the signature status decides failure. Certificate and timestamp
                            // status appear in the text but do not fail the check on their own.
                            if (signStatus != 0)
                            {
                                result = false;
                                strDesc = strDesc + "文件" + filePath + "验章出错,signStatus=" + signStatus + ",certStatus=" + certStatus + ",timestampStatus=," + timestampStatus + "signTime=" + signTime + ",证书自" + issuer + "发给" + subject + ",序列号" + snNumber + ";";
                            }


                        }
                    }
                }
                LogInternal.AddLog("验章结果" + strDesc);
            }
            catch (Exception ex)
            {
                // An exception ends the loop, so the files after it are not checked.
                result = false;
                strDesc = strDesc + ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Builds the same hash upload as the NotifySignHash handler, without loginUserType, on a
        /// pool thread. It returns the new tid and does not store it in _qRCode. A failed upload is
        /// reported and ends the session from that pool thread.
        /// </summary>
        private string SetSignHashListToAppService(string hashCode)
        {

            string tidNew, strDesc;
            SetSignHashDto setSignHashDto = new SetSignHashDto();
            Task<string> taskSignHash = Task.Run<string>(() =>
            {
                setSignHashDto.accessToken = _user.accessToken;
                setSignHashDto.hashCodeList = "[{\"signKey\":\"" + "AH-0001" + "\",\"signOriVal\":\"" + hashCode + "\"}]";
                setSignHashDto.personalTransactionCode = _user.personalTransactionCode;
                setSignHashDto.PId = _qRCode.pid;
                setSignHashDto.platformCode = _platformCode;
                setSignHashDto.sealBelong = currentSignImage.sealBelong;
                setSignHashDto.sealImageType = currentSignImage.sealImageType;
                setSignHashDto.sealId = currentSignImage.sealToOrgId;
                setSignHashDto.signContinued = signFunction.isContinueSign ? "01" : "00";
                setSignHashDto.unifiedTransactionCode = _user.unifiedTransactionCode;
                setSignHashDto.userType = _user.userType;
                //设置印章对象
                if (!HttpRequestManager.SetSignHashListToAppService(_serviceUrl, setSignHashDto, out tidNew, out strDesc))
                {
                    LogInternal.AddLog(strDesc);
                    MessageBox.Show(strDesc);
                    SetExitSign(out strDesc);
                }
                return tidNew;
            });

            // Wait blocks the caller until the upload task has finished.
            taskSignHash.Wait();
            return taskSignHash.Result;
        }


        /// <summary>
        /// Polls the service every two seconds on a pool thread for the signature value of
        /// _qRCode.tid. It blocks the caller until a non-blank first result arrives. Unlike the
        /// hash handler, it has no attempt limit, prompt or error exit, and failed requests are
        /// simply retried.
        /// </summary>
        private string GetSignValue()
        {
            SignValueListVo signValueListVo;
            string strDesc;
            //获取签名值
            string signValue = "";
            Task<string> tSignValue = Task.Run(() =>
            {
                do
                {
                    System.Threading.Thread.Sleep(2000);
                    if (HttpRequestManager.GetSignValue(_serviceUrl, new SignValueDto { tId = _qRCode.tid }, out signValueListVo, out strDesc) && signValueListVo.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(signValueListVo.signValueResults[0]))
                    {
                        signValue = signValueListVo.signValueResults[0];
                    }
                } while (string.IsNullOrWhiteSpace(signValue));
                return signValue;
            });
            tSignValue.Wait();
            return tSignValue.Result;
        }

    }
}
