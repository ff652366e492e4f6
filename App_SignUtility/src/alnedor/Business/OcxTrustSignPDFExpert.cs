/*
 * Drives a PDF viewer control for seal signing where the signature value comes from a mobile app
 * through a web service. The caller loads the user and QR context, fetches the seal list, then
 * locates a seal. A click in the viewer places the seal, or, in keyword mode, the hits are found
 * and signed at once. The viewer then hands a hash to NotifySignHash, which pushes it to the
 * service and polls until a signature value returns. Each placement or removal is logged in an XML
 * file beside the PDF. A timer polls the service so a continuous session can end when the app
 * exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Threading;
using App_SignUtility;
using AxPDFViewerLib;
using PDFViewerLib;
using alnedor.Business.Vo;
using alnedor.Business.Dto;

namespace alnedor.Business
{
    public class OcxTrustSignPDFExpert : IOcxSignPdf
    {
        /// <summary>
        /// Filled from the service reply by GetSealImageListInfo and kept in its Expert form;
        /// callers receive converted copies instead.
        /// </summary>
        public List<ExpertSignImageVo> signImageList;
        /// <summary>
        /// Set only by LocateSelectedSignImage. The click handler, the hash handler, the keyword
        /// path and the XML log read its sealImage, sealId and signTypeValue, so a seal must be
        /// located before any placement starts.
        /// </summary>
        public ExpertSignImageVo currentSignImage;
        /// <summary>
        /// The pid comes from LoadUserInfo. The tid is overwritten after each successful hash push
        /// and is then used for signature polling and for the exit report.
        /// </summary>
        public ExpertQRCodeVo _qRCode;
        public ExpertUserInfoVo _user;

        /// <summary>
        /// Assigned in AxLoadSettings during construction; every Ax* method and every handler works
        /// on this one viewer.
        /// </summary>
        AxAxPDFViewer axAxPDFViewer1;
        public SignFunction signFunction { set; get; }
        private string _serviceUrl;
        private string _platformCode;
        private string _toolCode;

        /// <summary>
        /// This class only stops the timer or puts back its earlier state. While it is enabled, a
        /// continuous single-page session is running, and both AxOpenLocalPdf and NotifySignHash
        /// check Enabled to decide whether to start the next placement.
        /// </summary>
        public System.Timers.Timer timerExitStatus { set; get; }

        /// <summary>
        /// An empty or null value means no document is open; the guards in the locate, exit and
        /// remove methods test it, and the XML log path is derived from it.
        /// </summary>
        public string _pdfFilePath { set; get; }
        /// <summary>
        /// Closed and cleared by the timer tick when the service reports that the app has left the
        /// session.
        /// </summary>
        public Form subform { set; get; }

        /// <summary>
        /// Raised through InvokeHelper on the viewer with this object as sender and null arguments;
        /// subscribers can use them to follow the progress of fetching, hashing and exiting.
        /// </summary>
        public EventHandler OnGetImages { get; set; }
        public EventHandler OnGottenImages { get; set; }
        public EventHandler OnSetSignHash { get; set; }
        public EventHandler OnGetSignVal { get; set; }
        public EventHandler OnGottenSignVal { get; set; }
        public EventHandler OnExitSign { get; set; }

        /// <summary>
        /// A true return authorizes a pending signature removal; the handler in this class uses
        /// only the result and strDesc, not signValue or pubCert.
        /// </summary>
        public delegate bool ScanQRBeforeRemoveSign(string serviceUrl, string platformCode, string toolCode, string strCertSN, out string signValue, out string pubCert, out string strDesc);
        private ScanQRBeforeRemoveSign _scanQRBeforeRemove;

        public OcxTrustSignPDFExpert(AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer, ScanQRBeforeRemoveSign scanQRBeforeRemove = null)
        {
            // This must be set before AxLoadSettings runs, because that method attaches the
            // removal handler only when the delegate is present.
            _scanQRBeforeRemove = scanQRBeforeRemove;
            signFunction = new SignFunction();
            //应用端签章状态轮询
            timerExitStatus = new System.Timers.Timer();
            // Polls the exit status every 3000 ms once a caller enables the timer.
            timerExitStatus.Interval = 3000;
            timerExitStatus.Elapsed += new System.Timers.ElapsedEventHandler(this.timerExitStatus_Tick);
            timerExitStatus.SynchronizingObject = axAxPDFViewer; // each tick runs on the viewer's UI thread

            // A failed setup is logged and shown, but the object is still constructed, so later
            // calls may fail on a half-configured viewer.
            if (!AxLoadSettings(axAxPDFViewer, out string strDesc))
            {
                LogInternal.AddLog("OcxTrustSignPDF.Init:" + strDesc);
                System.Windows.Forms.MessageBox.Show(strDesc);
            }
        }

        /// <summary>
        /// 控件加载初始化
        /// </summary>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        private bool AxLoadSettings(AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer, out string strDesc)
        {
            // Returns true only if the handlers are attached and every viewer setting call
            // completes without throwing.
            bool bReturn = false;
            strDesc = "";
            try
            {
                axAxPDFViewer1 = axAxPDFViewer;
                //removeHandler axis;NotifyClickPoint，NotifySignHash,NotifyPreRemoveSignature;
                System.Reflection.FieldInfo _Field = axAxPDFViewer1.GetType().GetField("NotifyClickPoint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (_Field != null)
                {
                    _Field.SetValue(axAxPDFViewer1, null);
                }
                _Field = axAxPDFViewer1.GetType().GetField("NotifySignHash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (_Field != null)
                {
                    _Field.SetValue(axAxPDFViewer1, null);
                }
                _Field = axAxPDFViewer1.GetType().GetField("NotifyPreRemoveSignature", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (_Field != null)
                {
                    _Field.SetValue(axAxPDFViewer1, null);
                }

                // These handlers run the signing flow: the click places the seal, and the hash
                // request obtains the signature value.
                axAxPDFViewer1.NotifyClickPoint += new AxPDFViewerLib._IAxPDFViewerEvents_NotifyClickPointEventHandler(AxPDFViewer1_NotifyClickPoint);
                axAxPDFViewer1.NotifySignHash += new AxPDFViewerLib._IAxPDFViewerEvents_NotifySignHashEventHandler(AxPDFViewer1_NotifySignHash);
                // Without a removal delegate, no pre-removal handler is attached by this class.
                if (_scanQRBeforeRemove != null)
                {
                    axAxPDFViewer1.NotifyPreRemoveSignature += new AxPDFViewerLib._IAxPDFViewerEvents_NotifyPreRemoveSignatureEventHandler(AxPDFViewer1_NotifyPreRemoveSignature);
                }

                // Sets RSA with SHA256 as the default; AxClickToLocateSignImage switches the
                // external signer to each user's algorithm before every placement.
                axAxPDFViewer1.CompatibleWith2ndGenerationKey(false);
                axAxPDFViewer1.SetUseExternalSigner("RSA");
                axAxPDFViewer1.SetSignatureHashAlg("SHA256");
                axAxPDFViewer1.EnableRemoveSignature(2);//只能撤销我签的签名
                axAxPDFViewer1.EnableSidebar(1);
                bReturn = true;
            }
            catch (Exception e)
            {
                LogInternal.AddLog(e.ToString());
                strDesc = "AxLoadSettings异常：" + e.Message;
            }
            return bReturn;
        }

        /// <summary>
        /// The path is stored only after OpenLocalFile succeeds, so a failed open keeps the
        /// previous path. Returns false with the exception text in strDesc.
        /// </summary>
        public bool AxOpenLocalPdf(string pdfFilePath, out string strDesc)
        {
            strDesc = "";
            try
            {
                axAxPDFViewer1.OpenLocalFile(pdfFilePath);
                _pdfFilePath = pdfFilePath;

                // Only continuous single-page signing (mode 0) with the timer running starts
                // placement again for a newly opened file; currentSignImage must already hold the
                // seal.
                if (signFunction.isContinueSign && signFunction.signFunctionNo == 0)
                {
                    if (timerExitStatus.Enabled)
                    {
                        LogInternal.AddLog("连续签章，开始定位下个签章...");
                        // The placement runs on a separate thread after a 100 ms pause, so
                        // OpenLocalFile has returned before the click-to-place mode starts; the
                        // call itself runs on the viewer's thread.
                        new System.Threading.Thread(new System.Threading.ThreadStart(delegate ()
                        {
                            System.Threading.Thread.Sleep(100);
                            try
                            {
                                InvokeHelper.Invoke(axAxPDFViewer1, () => axAxPDFViewer1.ClickToPlaceSignature(currentSignImage.sealImage));
                            }
                            catch (Exception ex)
                            {
                                LogInternal.AddLog(ex.ToString());
                            }
                        })).Start();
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

        public int AxGetPageCount()
        {
            return axAxPDFViewer1.GetPageCount();
        }

        public void AxGoToPage(int nPageNo)
        {
            axAxPDFViewer1.GoToPage(nPageNo);
        }

        /// <summary>
        /// 关闭当前打开的文件
        /// </summary>
        public void AxCloseFile()
        {
            // Clearing the path makes the guard checks treat the viewer as having no document, so
            // locate and exit calls are refused until another file opens.
            axAxPDFViewer1.CloseFile();
            _pdfFilePath = "";
        }

        /// <summary>
        /// 2017-03
        /// </summary>
        public void LoadUserInfo(string serviceUrl, string platformCode, QRCodeVo qRCodeVo, UserInfoVo userInfoVo, string toolCode)
        {
            // Every later service call uses this context. Until it is loaded, _user is null and
            // the seal, locate and exit calls return "未登录".
            _serviceUrl = serviceUrl;
            _platformCode = platformCode;
            _toolCode = toolCode;
            _qRCode = VoConverter.ConvertQRCodeToExpert(qRCodeVo);
            _user = VoConverter.ConvertUserInfoToExpert(userInfoVo);
        }
        public bool GetSealImageListInfo(out List<SignImageVo> signImages, out string strDesc)
        {
            // OnGetImages is raised before any check. OnGottenImages is raised on both return
            // paths, so the subscriber always sees a matching end event.
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetImages, this, null);

            signImages = new List<SignImageVo>();
            if (_user == null)
            {
                strDesc = "未登录";
                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);
                return false;
            }

            ExpertSignImageListDto signImageListDto = new ExpertSignImageListDto();
            signImageListDto.algorithmType = _user.algorithmType;
            signImageListDto.expertId = _user.expertId;
            signImageListDto.loginUserType = _user.loginUserType;
            signImageListDto.isSealTimestamp = "00";

            // The out parameter replaces signImageList even when the request fails.
            bool ret = HttpRequestManager.GetSealImageListInfo(_serviceUrl, signImageListDto, out signImageList, out strDesc);
            if (ret)
            {
                // A successful request with an empty list still returns true; only strDesc carries
                // the "no seal" note.
                if (signImageList != null && signImageList.Count > 0)
                {
                    foreach (ExpertSignImageVo si in signImageList)
                    {
                        var item = VoConverter.ConvertSignImageFromExpert(si);
                        item.sealToOrgId = si.sealId;// app端切换印章后调用定位接口无法定位异常bug故放在此处
                        signImages.Add(item);
                    }
                }
                else
                {
                    strDesc = "没有可选印章";
                }
            }
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);

            return ret;
        }
        /// <summary>
        /// 2017-03
        /// </summary>
        /// <param name="signImage">印章</param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public bool LocateSelectedSignImage(SignImageVo signImage, out string strDesc)
        {
            // Both a loaded user and an open document are required before a seal can be placed.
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

            // The converted seal is kept in currentSignImage because the click and hash handlers
            // need it after this call returns.
            currentSignImage = VoConverter.ConvertSignImageToExpert(signImage);
            return AxClickToLocateSignImage(_user.algorithmType, _user.pubCert, currentSignImage.sealImage, out strDesc);
        }

        /// <summary>
        /// Sets the external signer for the user's algorithm. Keyword mode then signs at once;
        /// every other mode switches the viewer to click-to-place and waits for NotifyClickPoint.
        /// Any exception is returned as false with its message.
        /// </summary>
        internal bool AxClickToLocateSignImage(string algorithmType, string pubCert, string sealImage, out string strDesc)
        {
            strDesc = "";
            try
            {
                // Only "01" selects RSA. Any other value selects SM2, which needs the user's
                // public certificate, so a blank pubCert stops here before the viewer is touched.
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
                    // The signature count is taken before signing so the XML log can record which
                    // index range this placement added.
                    int oldCount = axAxPDFViewer1.GetSignatureCount();
                    string strPositions = "关键字:" + signFunction.pdfSignKeyWord;
                    // FindKeyword returns the hit count, and zero or a negative result ends the
                    // call with false. For three hits, positions 0, 1 and 2 are added, and the
                    // signing call below uses hit 2.
                    int keywordNo = axAxPDFViewer1.FindKeyword(signFunction.pdfSignKeyWord, true);
                    if (keywordNo <= 0)
                    {
                        strDesc = "关键字签章文档未找到关键字:keywordNo=" + keywordNo;
                        LogInternal.AddLog(strDesc);
                        return false;
                    }
                    PDFViewerLib.FindResult findres = axAxPDFViewer1.GetFindResult(0);
                    for (int k = 0; k < keywordNo; k++)
                    {
                        findres = axAxPDFViewer1.GetFindResult(k);
                        axAxPDFViewer1.AddSignaturePosition(findres.pageNo, findres.x0, findres.y0);
                        strPositions += ";(page:" + findres.pageNo + ",x:" + findres.x0 + ",y:" + findres.y0 + ")";
                    }
                    // The signing call uses the coordinates of the last hit, while the positions
                    // added in the loop cover every hit.
                    axAxPDFViewer1.SignFile_Image(findres.pageNo, findres.x0, findres.y0, sealImage);
                    GenerateFileSignatureXml(strPositions, sealImage, oldCount >= 0 ? oldCount - 1 : -1);
                }
                else
                {
                    // In click mode the seal is applied later, in NotifyClickPoint, at the point
                    // the user clicks.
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

        private void AxPDFViewer1_NotifyClickPoint(
    object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifyClickPointEvent e)
        {
            // These start values make the error message in the catch block show page 1 at (0,0) if
            // the failure happens before the real values are read.
            int clickX = 0;
            int clickY = 0;
            int pageNumber = 1;
            try
            {
                string sealImage = currentSignImage.sealImage;
                clickX = (int)e.x;
                clickY = (int)e.y;
                // The page number comes from the viewer's current page, not from the click event.
                pageNumber = axAxPDFViewer1.GetCurrentPageNo();
                LogInternal.AddLog("鼠标定位：P" + pageNumber + "(" + clickX + "," + clickY + ")");

                // A zero bound means "not set". It is replaced and stored back into signFunction,
                // so for a 10-page file both bounds become 1 and 10 and stay that way for later
                // clicks.
                if (signFunction.firstPage == 0)
                {
                    signFunction.firstPage = 1;
                }
                if (signFunction.lastPage == 0)
                {
                    signFunction.lastPage = axAxPDFViewer1.GetPageCount();
                }
                string strPosition = "";
                int oldCount = axAxPDFViewer1.GetSignatureCount();
                // Mode 1 signs a page range, mode 2 places a cross-page seal, and any other value,
                // including keyword mode 3, signs the single clicked page.
                if (signFunction.signFunctionNo == 1)
                {
                    //1.批量签章
                    if (signFunction.firstPage > signFunction.lastPage)
                    {
                        System.Windows.Forms.MessageBox.Show("批量签，起始页" + signFunction.firstPage + "大于结尾页" + signFunction.lastPage);
                        return;
                    }
                    // Positions outside a page are pulled inside: on a page 595 wide, a click at
                    // x=600 is added at x=535. Pages smaller than the clicked page still get a
                    // position.
                    for (int p = signFunction.firstPage; p <= signFunction.lastPage; p++)
                    {
                        float pageWidth = axAxPDFViewer1.GetPageWidth(p);
                        float pageHeight = axAxPDFViewer1.GetPageHeight(p);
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
                        // After the loop, pageNumber holds lastPage, so the signing call below
                        // uses the last page with the unclamped click coordinates.
                        pageNumber = p;
                        axAxPDFViewer1.AddSignaturePosition(p, x, y);
                    }
                    strPosition += "批量签;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",x:" + clickX + ",y:" + clickY + ")";
                    axAxPDFViewer1.SignFile_Image(pageNumber, clickX, clickY, sealImage);
                }
                else if (signFunction.signFunctionNo == 2)
                {
                    //2.骑缝章
                    if (signFunction.crossType == 4)
                    {
                        signFunction.offSet = clickX;//上下骑缝通过横向坐标定位
                        strPosition += "骑缝签:上下骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",x:" + clickX + ",pieceSize:" + signFunction.firstSize + "-" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                    }
                    else
                    {
                        // Right, left-right and left cross seals (types 1 to 3) are offset by the
                        // vertical click position.
                        signFunction.offSet = clickY;
                        if (signFunction.crossType == 1)
                        {
                            strPosition += "骑缝签:右骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + clickY + ",firstSize:" + signFunction.firstSize + ",lastSize:" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                        }
                        else if (signFunction.crossType == 2)
                        {
                            strPosition += "骑缝签:左右骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + clickY + ",pieceSize:" + signFunction.firstSize + "-" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                        }
                        else if (signFunction.crossType == 3)
                        {
                            strPosition += "骑缝签:左骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + clickY + ",firstSize:" + signFunction.firstSize + ",lastSize:" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                        }
                    }
                    // The cross-page seal is placed across firstPage to lastPage using the piece
                    // sizes, the offset and the double-sided print flag from signFunction.
                    axAxPDFViewer1.SignCrossPageSeal(signFunction.crossType, sealImage, signFunction.firstPage, signFunction.lastPage,
                        signFunction.firstSize, signFunction.lastSize, signFunction.offSet, signFunction.isPrintDouble);
                }
                else
                {
                    //0.单页签章,3.关键字签章
                    strPosition += "单页签;(page:" + pageNumber + ",x:" + clickX + ",y:" + clickY + ")";
                    axAxPDFViewer1.SignFile_Image(pageNumber, clickX, clickY, sealImage);
                }
                // For a file with 2 signatures before this click, lastIndex is 1. For an unsigned
                // file, it is -1, so the first new signature is logged with index 0.
                GenerateFileSignatureXml(strPosition, sealImage, oldCount >= 0 ? oldCount - 1 : -1);
            }
            catch (Exception ex)
            {
                // Any failure ends the signing session first, which stops the timer and reports
                // the exit to the service, before the error is shown.
                SetExitSign(out _);
                LogInternal.AddLog(ex.ToString());
                // A failure raised inside AddSignaturePosition gets a message with the page, the
                // coordinates and the page size. Errors whose text contains the listed code are
                // only logged and no message box is shown.
                if (ex.StackTrace.Contains("AddSignaturePosition"))
                {
                    System.Windows.Forms.MessageBox.Show("签章位置异常，更换签章位置或调整文件版式：" + "在第" + pageNumber + "页定位坐标(" + clickX + "," + clickY + ")，页面大小" + axAxPDFViewer1.GetPageWidth(pageNumber) + "x" + axAxPDFViewer1.GetPageHeight(pageNumber));
                }
                else if (!ex.Message.Contains("0xA0071107"))//friendlyName??使用同一印章库签章报错
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends the viewer's base64 hash to the service, then blocks in a polling loop until the
        /// app returns a signature value. The value is handed back to the viewer through
        /// e.pstrRetSignature. On any failure or refusal, the session is ended through SetExitSign.
        /// </summary>
        private void AxPDFViewer1_NotifySignHash(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifySignHashEvent e)
        {
            string strDesc;
            try
            {
                LogInternal.AddLog("开始推送hash...");
                string oriValue = e.strBase64Hash;

                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnSetSignHash, this, null);
                ExpertSetSignHashDto setSignHashListToAppServiceDto = new ExpertSetSignHashDto();
                // The hash list is a hand-built JSON array with one entry, so the hash text is
                // inserted as is.
                setSignHashListToAppServiceDto.hashCodeList = "[{\"signKey\":\"AH-0001\",\"signOriVal\":\"" + oriValue + "\"}]";
                setSignHashListToAppServiceDto.pId = _qRCode.pid;
                setSignHashListToAppServiceDto.platformCode = _platformCode;
                setSignHashListToAppServiceDto.sealId = currentSignImage.sealId;
                // "01" tells the service that a continuous session is in progress, and "00" marks
                // a one-off signature.
                setSignHashListToAppServiceDto.signContinued = signFunction.isContinueSign ? "01" : "00";
                setSignHashListToAppServiceDto.toolCode = _toolCode;
                setSignHashListToAppServiceDto.userType = _user.loginUserType;
                if (HttpRequestManager.SetSignHashListToAppService(_serviceUrl, setSignHashListToAppServiceDto, out string tid, out strDesc))
                {
                    LogInternal.AddLog("开始获取签名值...");
                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetSignVal, this, null);

                    // The tid returned by the push identifies this request for the polling below
                    // and for the later exit report.
                    _qRCode.tid = tid;
                    string retSignatureVal = "";
                    ExpertSignValueListVo signValueResultObj = null;
                    int pollCount = 0;
                    // The first pass polls without asking. From then on, the prompt appears every
                    // second pass: after the first empty poll the user is asked, answering Yes
                    // resets the counter, and two more polls run before the next prompt.
                    do
                    {
                        pollCount++;
                        if (pollCount > 1)
                        {
                            var result = System.Windows.Forms.MessageBox.Show("获取签名超时，请确认APP界面处于签章状态。继续获取选择“是”，取消当前签章动作选择“否”，请选择？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            if (result == DialogResult.Yes)
                            {
                                pollCount = 0;
                            }
                            else if (result == DialogResult.No)
                            {
                                // Answering "No" ends the signing without a signature value.
                                SetExitSign(out strDesc);
                                return;
                            }
                        }
                        // Each poll waits 2 seconds first, so the earliest value arrives about 2
                        // seconds after the push.
                        Thread.Sleep(2000);
                        var signValKey = new ExpertSignValueDto { tid = _qRCode.tid };
                        if (HttpRequestManager.GetSignValue(_serviceUrl, signValKey, out signValueResultObj, out strDesc))
                        {
                            // An empty result list or a blank first entry counts as "not ready
                            // yet" and keeps the loop running. A failed request ends the session
                            // instead.
                            if (signValueResultObj.signValueResults.Count > 0)//20181113非空-20200602非空非null
                            {
                                if (!string.IsNullOrWhiteSpace(signValueResultObj.signValueResults[0]))
                                {
                                    retSignatureVal = signValueResultObj.signValueResults[0];
                                }
                            }
                        }
                        else
                        {
                            LogInternal.AddLog(strDesc);
                            System.Windows.Forms.MessageBox.Show(strDesc);
                            SetExitSign(out strDesc);
                            return;
                        }
                    } while (string.IsNullOrWhiteSpace(retSignatureVal));

                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenSignVal, this, null);

                    // Handing the value back to the viewer completes the signature in the
                    // document.
                    e.pstrRetSignature = retSignatureVal;
                    LogInternal.AddLog("完成合章");

                    //20170614 增加定时器 20190308 连续签章
                    if (signFunction.isContinueSign && signFunction.signFunctionNo == 0)
                    {
                        if (timerExitStatus.Enabled)
                        {
                            LogInternal.AddLog("连续签章，开始定位下个签章...");
                            // A failed re-placement ends the continuous session so the app is told
                            // to stop waiting.
                            if (!AxClickToLocateSignImage(_user.algorithmType, _user.pubCert, currentSignImage.sealImage, out strDesc))
                            {
                                LogInternal.AddLog(strDesc);
                                System.Windows.Forms.MessageBox.Show(strDesc);
                                SetExitSign(out strDesc);//20200602
                                return;
                            }
                        }
                    }
                    else
                    {
                        SetExitSign(out strDesc);
                    }
                }
                else
                {
                    // A failed hash push is shown to the user and ends the session; the viewer
                    // gets no signature value.
                    LogInternal.AddLog(strDesc);
                    System.Windows.Forms.MessageBox.Show(strDesc);
                    SetExitSign(out strDesc);
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors also end the session before the message is shown.
                SetExitSign(out strDesc);
                LogInternal.AddLog(ex.ToString());
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 定时获取退出连续签字状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timerExitStatus_Tick(object sender, EventArgs e)
        {
            // strDesc starts unassigned and is always set by the status request through its out
            // parameter, so the message check at the end always has a value to test.
            string strDesc;
            {
                //{“statusCode”:”200”,”statusInfo”:”成功”，“data”:[pid:xxxxxxx,exitStatus:已退出,exitReason:手机端退出连续签章,toolCode:tool-002]}
                ExpertExitSignStatusDto exitSignCntnDto = new ExpertExitSignStatusDto();
                // The status is queried by the pid from LoadUserInfo, so a tick before that call
                // fails on a null _qRCode.
                exitSignCntnDto.PId = _qRCode.pid;
                if (HttpRequestManager.GetIsExitSignCntn(_serviceUrl, exitSignCntnDto, out var signExitCntnResult, out strDesc))
                {
                    // A non-empty pid in the reply means the app has left the session. The timer
                    // is stopped first so that no second tick repeats the shutdown.
                    if (!string.IsNullOrEmpty(signExitCntnResult.pid))
                    {
                        timerExitStatus.Stop();
                        InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);

                        if (subform != null)
                        {
                            // The subform is closed on its own thread, and the field is cleared so
                            // that a later tick does not close it again.
                            InvokeHelper.Invoke(subform, new MethodInvoker(delegate
                            {
                                subform.Close();
                                subform = null;
                            }));
                        }
                        // After the placement mode resets, the message becomes the app's exit
                        // reason. If the reset fails, the reset error is shown instead.
                        if (AxResetMouseAction(out strDesc))
                        {
                            strDesc = "APP端签章状态:" + signExitCntnResult.exitReason;
                        }
                    }
                }
            }
            // strDesc also carries the request's error text, so a failed status poll shows a
            // message box on every tick; polling pauses while it is open.
            if (!string.IsNullOrEmpty(strDesc))
            {
                bool polling = timerExitStatus.Enabled;
                timerExitStatus.Stop(); // no further tick while the message is open
                System.Windows.Forms.MessageBox.Show(strDesc);
                timerExitStatus.Enabled = polling;
            }
        }

        /// <summary>
        /// Ends a signing session. It requires a loaded user and an open document, stops the timer,
        /// raises OnExitSign, resets the mouse mode, then reports the pid and tid to the service.
        /// Returns true only when both the reset and the report succeed.
        /// </summary>
        public bool SetExitSign(out string strDesc)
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
            // The timer is stopped before anything else so that a tick cannot report the exit a
            // second time while this call runs.
            timerExitStatus.Stop();
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);

            bool bReturn = false;
            // If the reset fails, the service is not told about the exit, and the reset error is
            // returned in strDesc.
            if (AxResetMouseAction(out strDesc))
            {
                ExpertSetExitSignStatusDto signExitCntnDto = new ExpertSetExitSignStatusDto();
                signExitCntnDto.PId = _qRCode.pid;
                signExitCntnDto.tid = _qRCode.tid;
                if (HttpRequestManager.SetExitSignCntn(_serviceUrl, signExitCntnDto, out string appReport1, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    bReturn = true;
                }
            }
            return bReturn;
        }
        /// <summary>
        /// 关闭手机应用
        /// </summary>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public bool SetExitSignExternal(out string strDesc)
        {
            // Runs the same steps and checks as SetExitSign, so an outside caller gets the same
            // result and description.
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

            bool bReturn = false;
            if (AxResetMouseAction(out strDesc))
            {
                ExpertSetExitSignStatusDto signExitCntnDto = new ExpertSetExitSignStatusDto();
                signExitCntnDto.PId = _qRCode.pid;
                signExitCntnDto.tid = _qRCode.tid;
                if (HttpRequestManager.SetExitSignCntn(_serviceUrl, signExitCntnDto, out string appReport1, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    bReturn = true;
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Cancels any pending click-to-place mode on the viewer; an exception is returned as false
        /// with its message.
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
        /// Decides whether the viewer may remove a signature. Only a true result from the scan
        /// delegate authorizes it; every other path, including exceptions, falls through to the
        /// final assignment that refuses.
        /// </summary>
        private void AxPDFViewer1_NotifyPreRemoveSignature(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifyPreRemoveSignatureEvent e)
        {
            try
            {
                LogInternal.AddLog("扫码撤章...");

                // With verify type "01", the certificate subject DN is passed on; any other type
                // passes the serial number.
                string strCertSN;
                //有的电脑PDF不显示序列号，有的显示NULL
                if ("01".Equals(GlobalParams.verifyType))
                {
                    strCertSN = e.strSubjectDN;//验章方式 02.证书序列 01.主题
                }
                else
                {
                    strCertSN = e.strCertSN;
                }

                if (_scanQRBeforeRemove != null)
                {
                    // A refusal with a blank description is silent, and a refusal with text is
                    // logged and shown.
                    if (_scanQRBeforeRemove(_serviceUrl, _platformCode, _toolCode, strCertSN, out string signValue, out string pubCert, out string strDesc))
                    {
                        e.pbAuthorized = true;
                        // Logging the removal before the viewer acts lets the XML log drop the
                        // last entry or raise the origin removal count.
                        GenerateFileSignatureXml("RemoveSign", "");//撤章加一次计数标识
                        LogInternal.AddLog("扫码撤章...完成");
                        return;
                    }
                    else if (!string.IsNullOrEmpty(strDesc))
                    {
                        LogInternal.AddLog(strDesc);
                        System.Windows.Forms.MessageBox.Show(strDesc);
                    }
                }
            }
            catch (Exception ex)
            {
                LogInternal.AddLog(ex.ToString());
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            e.pbAuthorized = false;
        }

        /// <summary>
        /// 2017-03（用于验章软件撤章）
        /// </summary>
        /// <param name="strCertSN"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public bool AxGetLastSignCertSN(out string strCertSN, out string strDesc)
        {
            // Reads the identity of the last signature in the open file. It returns false only
            // when no document is open or the file has no signature.
            if (string.IsNullOrEmpty(_pdfFilePath))
            {
                strCertSN = "";
                strDesc = "未打开文档";
                return false;
            }
            bool bReturn = false;
            strCertSN = "";
            strDesc = "";
            int signatureCount = axAxPDFViewer1.GetSignatureCount();
            if (signatureCount == 0)
            {
                strDesc = "无签章";
                return bReturn;
            }
            // Signatures are zero-based, so count − 1 is the newest one.
            PDFSignature lastSignature = axAxPDFViewer1.VerifySignature(signatureCount - 1);
            // A status other than 0 only puts a note in strDesc; the certificate field is still
            // read and true returned.
            if (lastSignature.GetSignatureStatus() != 0)
            {
                strDesc = "最后的签章无效";
            }
            // The field read here matches the verify type used by the removal handler, subject for
            // "01", serial number otherwise.
            if ("01".Equals(GlobalParams.verifyType))
            {
                //验证时有的电脑PDF不显示序列号，有的显示null
                strCertSN = lastSignature.GetSignCertInfo("SubjectCN");//主题
            }
            else
            {
                strCertSN = lastSignature.GetSignCertInfo("SerialNumber");//序列号
            }
            bReturn = true;
            return bReturn;

        }
        /// <summary>
        /// This removes the signature in the viewer only and leaves the XML log unchanged; strDesc
        /// is cleared only when a document is open.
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
        /// 记录该文件签章的操作过程xml文件
        /// </summary>
        /// <param name="signPattern"></param>
        /// <param name="signImage"></param>
        /// <param name="lastIndex"></param>
        public void GenerateFileSignatureXml(string signPattern, string signImage, int lastIndex = -1)
        {
            try
            {
                // The log lives beside the PDF with the same name and an .xml extension. An empty
                // path makes the call throw, and the catch block shows that error.
                string xmlPath = Path.ChangeExtension(_pdfFilePath, ".xml");
                // Any pattern that contains "removesign", in any letter case, is treated as a
                // removal; all other patterns add an entry.
                if (signPattern.ToLower().Contains("removesign"))//撤销可能为removeSign、removeSignOnly...
                {
                    if (File.Exists(xmlPath))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(xmlPath);
                        XmlElement rootElement = (XmlElement)xmlDoc.FirstChild;
                        // A removal drops the last logged SignInfo. When none is logged, the
                        // removed seal predates the log, and RemoveOriginSign counts such
                        // removals. Attributes[0] is assumed to be that counter.
                        if (rootElement.SelectSingleNode("SignInfo[last()]") != null)
                        {
                            rootElement.RemoveChild(rootElement.SelectSingleNode("SignInfo[last()]"));
                        }
                        else if (rootElement.Attributes.Count == 0)
                        {
                            rootElement.SetAttribute("RemoveOriginSign", "1");
                        }
                        else
                        {
                            // Each removal without a logged entry raises the count by one, for
                            // example from 2 to 3.
                            rootElement.SetAttribute("RemoveOriginSign", (Convert.ToInt32(rootElement.Attributes[0].Value) + 1).ToString());
                        }
                        xmlDoc.Save(xmlPath);
                    }
                    else
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement rootElement = xmlDoc.CreateElement("FileSignatureList");
                        xmlDoc.AppendChild(rootElement);
                        // A freshly created root has no attributes, so the count always starts at
                        // 1 here.
                        if (rootElement.Attributes.Count == 0)
                        {
                            rootElement.SetAttribute("RemoveOriginSign", "1");
                        }
                        else
                        {
                            rootElement.SetAttribute("RemoveOriginSign", (Convert.ToInt32(rootElement.Attributes[0].Value) + 1).ToString());
                        }
                        xmlDoc.Save(xmlPath);
                    }
                }
                else
                {
                    // Nothing is logged when the file has no signatures after the operation.
                    int newCount = axAxPDFViewer1.GetSignatureCount();
                    if (newCount > 0)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        XmlElement rootElement;
                        int lastNo = 0;
                        // An existing log takes priority over the passed lastIndex: it continues
                        // from the upper end of the last SignIndex, so "2-4" gives 4.
                        if (File.Exists(xmlPath))
                        {
                            xmlDoc.Load(xmlPath);
                            rootElement = (XmlElement)xmlDoc.FirstChild;
                            XmlNodeList nodeList = rootElement.SelectNodes("SignInfo/SignIndex");
                            lastNo = nodeList.Count;
                            if (nodeList.Count > 0)
                            {
                                var tmpIndexStr = nodeList[nodeList.Count - 1].InnerText;
                                lastIndex = Convert.ToInt32(tmpIndexStr.Substring(tmpIndexStr.LastIndexOf("-") + 1));
                            }
                        }
                        else
                        {
                            rootElement = xmlDoc.CreateElement("FileSignatureList");
                            xmlDoc.AppendChild(rootElement);
                        }
                        // Status and certificate details are taken from the newest signature in
                        // the viewer.
                        PDFSignature lastSignature = axAxPDFViewer1.VerifySignature(newCount - 1);
                        XmlElement elSignEntity = xmlDoc.CreateElement("SignInfo");
                        rootElement.AppendChild(elSignEntity);
                        XmlElement elEntityItem = xmlDoc.CreateElement("No");
                        // No numbers entries from 1 in the order they are logged; removals can
                        // make them differ from the viewer's indexes.
                        elEntityItem.InnerText = (lastNo + 1).ToString();//印章序号
                        elSignEntity.AppendChild(elEntityItem);
                        elEntityItem = xmlDoc.CreateElement("SignIndex");
                        // With lastIndex 1 and 3 signatures now, the single new index is logged as
                        // "2". When a batch raises the count from 2 to 5, the range is logged as
                        // "2-4".
                        if (lastIndex + 1 == newCount - 1)//印章索引
                        {
                            elEntityItem.InnerText = (newCount - 1).ToString();//印章索引
                        }
                        else
                        {
                            elEntityItem.InnerText = (lastIndex + 1).ToString() + "-" + (newCount - 1).ToString();//印章索引
                        }
                        elSignEntity.AppendChild(elEntityItem);
                        elEntityItem = xmlDoc.CreateElement("SignValueType");
                        elEntityItem.InnerText = currentSignImage.signTypeValue;//签章方式
                        elSignEntity.AppendChild(elEntityItem);
                        elEntityItem = xmlDoc.CreateElement("SignPattern");
                        elEntityItem.InnerText = signPattern;//签章模式
                        elSignEntity.AppendChild(elEntityItem);
                        elEntityItem = xmlDoc.CreateElement("SignImage");
                        elEntityItem.InnerText = signImage;//签章图片
                        elSignEntity.AppendChild(elEntityItem);
                        elEntityItem = xmlDoc.CreateElement("SignatureStatus");
                        // Status codes 0, 1, 2 and -1 get text, and any other code is written as a
                        // number.
                        if (lastSignature.GetSignatureStatus() == 0)
                        {
                            elEntityItem.InnerText = "有效";
                        }
                        else if (lastSignature.GetSignatureStatus() == 1)
                        {
                            elEntityItem.InnerText = "无效";
                        }
                        else if (lastSignature.GetSignatureStatus() == 2)
                        {
                            elEntityItem.InnerText = "PDF文档中有格式错误，签名有被攻击的风险";
                        }
                        else if (lastSignature.GetSignatureStatus() == -1)
                        {
                            elEntityItem.InnerText = "其它错误";
                        }
                        else
                        {
                            elEntityItem.InnerText = lastSignature.GetSignatureStatus().ToString();
                        }
                        elSignEntity.AppendChild(elEntityItem);
                        elEntityItem = xmlDoc.CreateElement("SignCertStatus");
                        if (lastSignature.GetSignCertStatus() == 0)
                        {
                            elEntityItem.InnerText = "有效";
                        }
                        else if (lastSignature.GetSignCertStatus() == 1)
                        {
                            elEntityItem.InnerText = "签名时刻，证书的时间无效";
                        }
                        else if (lastSignature.GetSignCertStatus() == 2)
                        {
                            elEntityItem.InnerText = "签名者证书不受信任（证书链不完整）";
                        }
                        else if (lastSignature.GetSignCertStatus() == -1)
                        {
                            elEntityItem.InnerText = "其它错误";
                        }
                        else
                        {
                            elEntityItem.InnerText = lastSignature.GetSignCertStatus().ToString();
                        }
                        elSignEntity.AppendChild(elEntityItem);
                        elEntityItem = xmlDoc.CreateElement("SignTime");
                        elEntityItem.InnerText = lastSignature.GetSignTime();
                        elSignEntity.AppendChild(elEntityItem);

                        // Certificate details are written only when the signature is valid;
                        // otherwise the entry ends at SignTime.
                        if (lastSignature.GetSignatureStatus() == 0)
                        {
                            string signAttribute = "SubjectCN";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);

                            signAttribute = "SubjectDN";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);

                            signAttribute = "IssuerDN";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);

                            signAttribute = "SerialNumber";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);

                            signAttribute = "ValidFrom";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);

                            signAttribute = "ValidTo";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);

                            signAttribute = "CertAlgorithm";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);

                            signAttribute = "CertContent";
                            elEntityItem = xmlDoc.CreateElement(signAttribute);
                            elEntityItem.InnerText = lastSignature.GetSignCertInfo(signAttribute);
                            elSignEntity.AppendChild(elEntityItem);
                        }
                        // The whole document is saved back, so the file is rewritten on every
                        // logged placement.
                        xmlDoc.Save(xmlPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while logging are shown but not rethrown, so a signing flow that calls
                // this method goes on after a logging failure.
                LogInternal.AddLog(ex.ToString());
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 验章，当文件有问题时返回false
        /// </summary>
        /// <param name="filePaths"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        private bool AxVerifyFiles(List<string> filePaths, out string strDesc)
        {
            // Starts as true and turns false as soon as any file has no signature or any signature
            // has a nonzero status; all problems are gathered in strDesc.
            bool bReturn = true;
            strDesc = "";
            try
            {
                foreach (string filePath in filePaths)
                {
                    // Each file is opened in the shared viewer and replaces the document shown
                    // there, while _pdfFilePath is left unchanged.
                    axAxPDFViewer1.OpenLocalFile(filePath);
                    int newCount = axAxPDFViewer1.GetSignatureCount();
                    if (newCount == 0)
                    {
                        bReturn = false;
                        strDesc += "文件" + filePath + "未签章;";
                    }
                    else if (newCount > 0)
                    {
                        for (int i = 0; i < newCount; i++)
                        {
                            PDFSignature signature = axAxPDFViewer1.VerifySignature(i);
                            int signStatus = signature.GetSignatureStatus();
                            int certStatus = signature.GetSignCertStatus();
                            int timestampStatus = signature.GetTimestampStatus();
                            string signTime = signature.GetSignTime();
                            string subjectCert = signature.GetSignCertInfo("SubjectDN");
                            string issuerCert = signature.GetSignCertInfo("IssuerDN");
                            string serialNumber = signature.GetSignCertInfo("SerialNumber");
                            string cert = signature.GetSignCertInfo("CertAlgorithm");
                            // Only the signature status decides the result. Certificate and
                            // timestamp statuses are written into the description of a failing
                            // signature but do not cause failure on their own.
                            if (signStatus != 0)
                            {
                                bReturn = false;
                                strDesc += "文件" + filePath + "验章出错,signStatus="
                                    + signStatus + ",certStatus="
                                    + certStatus + ",timestampStatus=" + timestampStatus + ",signTime=" + signTime
                                    + ",证书自" + issuerCert + "发给" + subjectCert + ",序号" + serialNumber + ";";
                            }
                        }
                    }
                }
                LogInternal.AddLog("验章结果" + strDesc);
            }
            catch (Exception ex)
            {
                // An exception stops checking the remaining files, marks the result false and adds
                // the message to whatever was gathered so far.
                bReturn = false;
                strDesc += ex.Message;
                LogInternal.AddLog(ex.ToString());
            }
            return bReturn;
        }
    }
}
