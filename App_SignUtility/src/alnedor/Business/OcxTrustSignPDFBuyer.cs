/*
 * Places seals on a PDF shown in an ActiveX viewer and has a remote service produce the signature
 * values. Construction wires the viewer's click, hash and pre-remove events. The caller then
 * supplies the user and QR data with LoadUserInfo, opens a file, fetches the seal list and picks a
 * seal; a click or keyword search places it. When the viewer reports a hash, the handler posts it
 * to the service, polls for the signature value and returns it to the viewer. The handlers share
 * currentSignImage, signFunction, _user, _qRCode and the open file path, and each signature is
 * logged to an XML file beside the PDF.
 */
using PDFViewerLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using alnedor.Business.Dto;
using alnedor.Business.Vo;

namespace alnedor.Business
{
    public class OcxTrustSignPDFBuyer : IOcxSignPdf
    {
        /// <summary>
        /// Filled by GetSealImageListInfo with the raw service reply; the converted copies are
        /// handed to the caller.
        /// </summary>
        public List<BuyerSignImageVo> signImageList;
        /// <summary>
        /// Seal chosen in LocateSelectedSignImage; the click handler, hash handler and XML logger
        /// all read it, so it must be set before any placement.
        /// </summary>
        public BuyerSignImageVo currentSignImage;
        /// <summary>
        /// Holds the pid sent with every hash, exit and status request, and the tid returned by the
        /// hash upload and later used by the exit calls.
        /// </summary>
        public BuyerQRCodeVo _qRCode;
        /// <summary>
        /// Null until LoadUserInfo runs; every public signing entry point refuses to work while it
        /// is null.
        /// </summary>
        public BuyerUserInfoVo _user;

        private AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer1;
        private string _serviceUrl;
        private string _platformCode;
        private string _toolCode;
        /// <summary>
        /// Optional callback that decides whether a signature may be removed; when null, the remove
        /// event is never subscribed.
        /// </summary>
        private ScanQRBeforeRemoveSign _scanQRBeforeRemove;

        /// <summary>
        /// Chooses the signing mode read by the click and locate code: 0 single, 1 batch over a
        /// page range, 2 cross-page, 3 keyword; it also carries page range, cross type and the
        /// continuous-signing flag.
        /// </summary>
        public SignFunction signFunction { get; set; }
        /// <summary>
        /// Polls every 3 s for the phone side ending the session. No code here starts it, but its
        /// Enabled state gates continuous signing.
        /// </summary>
        public System.Timers.Timer timerExitStatus { get; set; }
        /// <summary>
        /// Empty or null means no document; SetExitSign, LocateSelectedSignImage and the other
        /// guards refuse while it is.
        /// </summary>
        public string _pdfFilePath { get; set; }
        /// <summary>
        /// Optional form that the exit poll closes, on the form's own thread, when the phone side
        /// ends signing.
        /// </summary>
        public Form subform { get; set; }

        //--------------------------------------------------------------------------
        public EventHandler OnGetImages { get; set; }
        /// <summary>
        /// Raised after the seal list request in every outcome, so it always pairs with
        /// OnGetImages.
        /// </summary>
        public EventHandler OnGottenImages { get; set; }
        /// <summary>
        /// Raised as soon as the viewer hands over a hash, before it is posted.
        /// </summary>
        public EventHandler OnSetSignHash { get; set; }
        /// <summary>
        /// Raised once the hash upload succeeds and before the polling for the signature value
        /// starts.
        /// </summary>
        public EventHandler OnGetSignVal { get; set; }
        /// <summary>
        /// Raised only after a non-blank signature value has arrived.
        /// </summary>
        public EventHandler OnGottenSignVal { get; set; }
        /// <summary>
        /// Raised both by the exit poll and by SetExitSign and SetExitSignExternal.
        /// </summary>
        public EventHandler OnExitSign { get; set; }
        //--------------------------------------------------------------------------

        public OcxTrustSignPDFBuyer(AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer, ScanQRBeforeRemoveSign scanQRBeforeRemove = null)
        {
            // Stored before AxLoadSettings runs, because that method decides from this field
            // whether to subscribe the pre-remove event.
            _scanQRBeforeRemove = scanQRBeforeRemove;

            signFunction = new SignFunction();
            // The timer is only created and configured here; it stays stopped until something sets
            // Enabled or calls Start.
            timerExitStatus = new System.Timers.Timer();
            timerExitStatus.Interval = 3000;
            timerExitStatus.Elapsed += new ElapsedEventHandler(timerExitStatus_Tick);
            timerExitStatus.SynchronizingObject = axAxPDFViewer; // each tick runs on the viewer's UI thread

            string strDesc;
            // A failed setup is logged and shown, but the object is still built and later viewer
            // calls may fail.
            if (!AxLoadSettings(axAxPDFViewer, out strDesc))
            {
                LogInternal.AddLog("OcxTrustSignPDF.Init:" + strDesc);
                MessageBox.Show(strDesc);
            }
        }

        /// <summary>
        /// 加载签章配置
        /// </summary>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        private bool AxLoadSettings(AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer, out string strDesc)
        {
            // Returns true only when every viewer call below succeeded; any exception yields false
            // with a message in strDesc.
            bool bRet = false;

            strDesc = "";
            try
            {
                // The viewer reference is kept before the calls below, so it is set even when a
                // later step throws.
                axAxPDFViewer1 = axAxPDFViewer;

                //清理所有UnmanagedCode事件，若被上次运行时ActiveX没有退出导致的资源未释放问题。
                System.Reflection.FieldInfo f = axAxPDFViewer1.GetType().GetField("NotifyClickPoint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                // GetField finds the backing delegate field of the event. Setting it to null drops
                // every handler attached earlier to this viewer, so only the handlers added below
                // respond to its events.
                if (f != null)
                {
                    f.SetValue(axAxPDFViewer1, null);
                }
                f = axAxPDFViewer1.GetType().GetField("NotifySignHash", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (f != null)
                {
                    f.SetValue(axAxPDFViewer1, null);
                }
                f = axAxPDFViewer1.GetType().GetField("NotifyPreRemoveSignature", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                if (f != null)
                {
                    f.SetValue(axAxPDFViewer1, null);
                }

                // Click points drive placement and hashes drive remote signing. Both handlers use
                // this instance's state, so they must be wired before any file is signed.
                axAxPDFViewer1.NotifyClickPoint += new AxPDFViewerLib._IAxPDFViewerEvents_NotifyClickPointEventHandler(AxPDFViewer1_NotifyClickPoint);
                axAxPDFViewer1.NotifySignHash += new AxPDFViewerLib._IAxPDFViewerEvents_NotifySignHashEventHandler(AxPDFViewer1_NotifySignHash);
                // With no callback to approve removal, the pre-remove event stays unhandled here.
                if (_scanQRBeforeRemove != null)
                {
                    axAxPDFViewer1.NotifyPreRemoveSignature += new AxPDFViewerLib._IAxPDFViewerEvents_NotifyPreRemoveSignatureEventHandler(AxPDFViewer1_NotifyPreRemoveSignature);
                }

                axAxPDFViewer1.CompatibleWith2ndGenerationKey(false);


                //必须调用这两个函数
                axAxPDFViewer1.SetUseExternalSigner("RSA");
                // RSA with SHA256 is only the default; AxClickToLocateSignImage sets the signer
                // again for each user's algorithm before placing a seal.
                axAxPDFViewer1.SetSignatureHashAlg("SHA256");

                //撤发签章授权模式为仅限制自己使用的证书
                axAxPDFViewer1.EnableRemoveSignature(2);
                //启用签章文件属性
                axAxPDFViewer1.EnableSidebar(1);

                // Reached only if every call above returned without throwing.
                bRet = true;
            }
            catch (Exception ex)
            {
                LogInternal.AddLog(ex.ToString());
                strDesc = "AxLoadSettings异常：" + ex.Message;

            }
            return bRet;
        }

        /// <summary>
        /// 打开本地文件
        /// </summary>
        /// <param name="pdfFilePath"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public bool AxOpenLocalPdf(String pdfFilePath, out string strDesc)
        {
            // On failure strDesc holds the exception text and the stored path is left unchanged.
            strDesc = "";

            try
            {
                this.axAxPDFViewer1.OpenLocalFile(pdfFilePath);
                // The path is stored only after OpenLocalFile succeeds. It also names the XML
                // signature log that GenerateFileSignatureXml writes next to the file.
                _pdfFilePath = pdfFilePath;

                //连续签章完毕，再次打开文件，出错问题 4.18增加的
                if (signFunction.isContinueSign && signFunction.signFunctionNo == 0 && timerExitStatus.Enabled)
                {
                    // Uses the same condition that NotifySignHash uses to re-arm the next
                    // placement: continuous signing, single-seal mode and a running exit poll.
                    LogInternal.AddLog("连续签章，开始定位下个签章...");
                    // The placement runs on a separate thread after a 100 ms pause, so
                    // OpenLocalFile can return and the viewer can finish loading before the click
                    // mode starts. The call itself runs on the viewer's thread.
                    new System.Threading.Thread(delegate ()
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
                    }).Start();
                }


                return true;
            }
            catch (Exception ex)
            {
                strDesc = ex.Message;

                LogInternal.AddLog(ex.ToString());

                return false;
            }
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <returns></returns>
        public int AxGetPageCount()
        {
            return this.axAxPDFViewer1.GetPageCount();
        }

        /// <summary>
        /// 页面定位
        /// </summary>
        /// <param name="nPageNo"></param>
        public void AxGoToPage(int nPageNo)
        {
            this.axAxPDFViewer1.GoToPage(nPageNo);
        }

        /// <summary>
        /// 关闭文件
        /// </summary>
        public void AxCloseFile()
        {
            this.axAxPDFViewer1.CloseFile();
            // Clearing the path makes every method that checks for an open document refuse until a
            // file is opened again.
            _pdfFilePath = "";
        }

        //--------------------------------------------------------------------------------------------------------
        public void LoadUserInfo(String serviceUrl, String platformCode, QRCodeVo qRCodeVo, UserInfoVo userInfoVo, string toolCode)
        {
            // Must run before any seal list, placement or hash upload; the later methods read
            // these values without checking them again.
            _serviceUrl = serviceUrl;
            _platformCode = platformCode;
            _toolCode = toolCode;
            _qRCode = VoConverter.ConvertQRCodeToBuyer(qRCodeVo);
            _user = VoConverter.ConvertUserInfoToBuyer(userInfoVo);
        }

        /// <summary>
        /// 获取印章图片信息
        /// </summary>
        /// <param name="signImages"></param>
        /// <param name="strDesc"></param>
        public bool GetSealImageListInfo(out List<SignImageVo> signImages, out string strDesc)
        {
            // OnGetImages fires first, and OnGottenImages fires on every return path below, so a
            // caller can show and hide a busy indicator around the call.
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetImages, this, null);

            //通过获取印章列表，判断是否扫了二维码
            signImages = new List<SignImageVo>();
            // Without LoadUserInfo there is no token, so no request is made and the list stays
            // empty.
            if (_user == null)
            {
                strDesc = "未登录";
                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);
                return false;
            }
            BuyerSignImageListDto postData = new BuyerSignImageListDto();
            postData.accessToken = _user.accessToken;
            postData.loginUserType = _user.loginUserType;
            postData.personalTransactionCode = _user.personalTransactionCode;
            postData.platformCode = _platformCode;
            postData.unifiedTransactionCode = _user.unifiedTransactionCode;


            // The service reply fills signImageList directly; signImages gets converted copies.
            bool bRet = HttpRequestManager.GetSealImageListInfo(_serviceUrl, postData, out signImageList, out strDesc);
            if (bRet)
            {
                if (signImageList != null && signImageList.Count > 0)
                {
                    foreach (BuyerSignImageVo buyerSignImageVo in signImageList)
                    {
                        SignImageVo signImageVo = VoConverter.ConvertSignImageFromBuyer(buyerSignImageVo);
                        // sealToOrgId receives the buyer seal's sealId.
                        signImageVo.sealToOrgId = buyerSignImageVo.sealId;
                        signImages.Add(signImageVo);
                    }
                }
                else
                {
                    // An empty list still returns true when the request succeeded, so the caller
                    // must check the count as well as the result.
                    strDesc = "没有可选印章";
                }
            }
            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenImages, this, null);
            // The result reflects only the request; strDesc may hold the empty-list message even
            // when this is true.
            return bRet;

        }

        /// <summary>
        /// 定位选择签章图片
        /// </summary>
        /// <param name="signImage"></param>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        public bool LocateSelectedSignImage(SignImageVo signImage, out string strDesc)
        {
            // Both guards fail before currentSignImage is replaced, so a rejected call leaves the
            // earlier seal in place.
            if (_user == null)
            {
                strDesc = "未登录";
                return false;
            }

            if (String.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }

            // The converted seal becomes the shared current seal that later click and hash events
            // use.
            this.currentSignImage = VoConverter.ConvertSignImageToBuyer(signImage);

            // The user's algorithm and certificate choose the signer before the seal is placed.
            return AxClickToLocateSignImage(_user.algorithmType, _user.pubCert, currentSignImage.sealImage, out strDesc);
        }

        /// <summary>
        /// Sets the external signer for the algorithm, then either signs at keyword hits (mode 3)
        /// or puts the viewer into click-to-place mode, where the actual signing happens later in
        /// NotifyClickPoint. Returns false with a message on a missing SM2 certificate, no keyword
        /// hit, or any exception.
        /// </summary>
        internal bool AxClickToLocateSignImage(string algorithmType, string pubCert, string sealImage, out string strDesc)
        {


            strDesc = "";
            try
            {
                // Only "01" selects RSA with SHA256; any other value, null included, takes the SM2
                // path with SHA1 and needs a certificate.
                if (algorithmType == "01")
                {
                    axAxPDFViewer1.SetUseExternalSigner("RSA");
                    axAxPDFViewer1.SetSignatureHashAlg("SHA256");
                }
                else
                {
                    // The SM2 signer needs the public certificate passed in, so a blank one stops
                    // here before the viewer is touched.
                    if (string.IsNullOrWhiteSpace(pubCert))
                    {
                        strDesc = "SM2获取PubCert为空！";
                        LogInternal.AddLog(strDesc);
                        return false;
                    }
                    axAxPDFViewer1.SetUseExternalSigner("SM2", pubCert, "");
                    axAxPDFViewer1.SetSignatureHashAlg("SHA1");
                }
                if (signFunction.signFunctionNo == 3)
                {
                    // The count before signing lets the XML log record which signature indexes
                    // this call added.
                    int signatureCountBefore = axAxPDFViewer1.GetSignatureCount();


                    string strPositions = "关键字:" + signFunction.pdfSignKeyWord;
                    // The second argument is passed as true. A result of 0 or less means no hit,
                    // and nothing is signed.
                    int keywordNo = axAxPDFViewer1.FindKeyword(signFunction.pdfSignKeyWord, true);
                    if (keywordNo <= 0)
                    {
                        strDesc = "关键字签章文档未找到关键字:keywordNo=" + keywordNo;
                        LogInternal.AddLog(strDesc);
                        return false;
                    }
                    // Read before the loop so match is always assigned; the loop reads index 0
                    // again.
                    FindResult match = axAxPDFViewer1.GetFindResult(0);
                    // Every match is registered as an extra signature position. After the loop, match
                    // holds the last one, and that one is passed to SignFile_Image.
                    for (int i = 0; i < keywordNo; i++)
                    {
                        match = axAxPDFViewer1.GetFindResult(i);

                        axAxPDFViewer1.AddSignaturePosition(match.pageNo, match.x0, match.y0);
                        strPositions += ";(page:" + match.pageNo + ",x:" + match.x0 + ",y:" + match.y0 + ")";
                    }
                    axAxPDFViewer1.SignFile_Image(match.pageNo, match.x0, match.y0, sealImage);
                    //记录文件签章日志
                    this.GenerateFileSignatureXml(strPositions, sealImage, signatureCountBefore >= 0 ? signatureCountBefore - 1 : -1);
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
        /// Runs when the user clicks in click-to-place mode. It signs according to
        /// signFunction.signFunctionNo (1 batch, 2 cross-page, anything else single page), then
        /// logs the result to XML. Any exception ends the signing session through SetExitSign.
        /// </summary>
        private void AxPDFViewer1_NotifyClickPoint(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifyClickPointEvent e)
        {
            string strDesc;
            int x = 0;
            int y = 0;
            // Kept outside the try so the catch block can report the page and point that failed.
            int currentPage = 1;

            try
            {
                // currentSignImage must be set beforehand; if it is null, this throws and the
                // catch ends the session.
                string sealImage = this.currentSignImage.sealImage;
                x = (int)e.x;
                y = (int)e.y;
                currentPage = this.axAxPDFViewer1.GetCurrentPageNo();
                LogInternal.AddLog("鼠标定位：P" + currentPage + "(" + x + "," + y + ")");

                //批量签章和骑缝章有一个默认的签章范围
                if (signFunction.firstPage == 0)
                {
                    // The defaults are written back into signFunction, so they stay for later
                    // clicks. A lastPage taken from one file keeps applying after another file is
                    // opened.
                    signFunction.firstPage = 1;
                }
                if (signFunction.lastPage == 0)
                {
                    signFunction.lastPage = axAxPDFViewer1.GetPageCount();
                }


                string strPositions = "";

                // Taken before signing; it becomes lastIndex for the log. For example, 2 existing
                // signatures give lastIndex 1.
                int signatureCountBefore = axAxPDFViewer1.GetSignatureCount();

                // The batch range is checked only in this mode; cross-page passes the range to the
                // viewer as it is.
                if (signFunction.signFunctionNo == 1)
                {
                    //批量签章
                    if (signFunction.firstPage > signFunction.lastPage)
                    {
                        MessageBox.Show("批量签，起始页" + signFunction.firstPage + "大于结尾页" + signFunction.lastPage);
                        return;
                    }

                    // Every page in the range gets an extra position at the clicked point before
                    // one SignFile_Image call; afterwards currentPage is lastPage.
                    for (int i = signFunction.firstPage; i <= signFunction.lastPage; i++)
                    {
                        float pageWidth = this.axAxPDFViewer1.GetPageWidth(i);
                        float PageHeight = this.axAxPDFViewer1.GetPageHeight(i);

                        float x1 = e.x;
                        float y1 = e.y;
                        // A point past the page edge is pulled 60 units inside. For example, width
                        // 595 and click x 600 give x1 535 on that page, while y stays unless it
                        // also passes the height.
                        if (e.x >= pageWidth)
                        {
                            x1 = pageWidth - 60;
                        }
                        if (e.y >= PageHeight)
                        {
                            y1 = PageHeight - 60;
                        }

                        //批量签章如果出错,报错终止
                        currentPage = i;

                        // If a page rejects the position, currentPage still names it, and the
                        // catch reports that page's size.
                        this.axAxPDFViewer1.AddSignaturePosition(i, x1, y1);
                    }

                    strPositions += "批量签;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",x:" + x + ",y:" + y + ")";
                    // The final call uses the original integer click point on the last page of the
                    // range, not the clamped values.
                    this.axAxPDFViewer1.SignFile_Image(currentPage, x, y, sealImage);
                }
                else if (signFunction.signFunctionNo == 2)
                {
                    //骑缝章
                    if (signFunction.crossType == 4)
                    {
                        // Type 4 offsets along x; every other type uses y, as the else below
                        // assigns.
                        signFunction.offSet = x;
                        strPositions += "骑缝签:上下骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",x:" + x + ",pieceSize:" + signFunction.firstSize + "-" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                    }
                    else
                        signFunction.offSet = y;
                    // Types 1 to 4 only change the log text; any other type value gives an empty
                    // pattern but is still passed to the viewer.
                    if (signFunction.crossType == 1)
                    {
                        strPositions += "骑缝签:右骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + y + ",firstSize:" + signFunction.firstSize + ",lastSize:" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                    }
                    else if (signFunction.crossType == 2)
                    {
                        strPositions += "骑缝签:左右骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + y + ",pieceSize:" + signFunction.firstSize + "-" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                    }
                    else if (signFunction.crossType == 3)
                    {
                        strPositions += "骑缝签:左骑缝;(page:" + signFunction.firstPage + "-" + signFunction.lastPage + ",y:" + y + ",firstSize:" + signFunction.firstSize + ",lastSize:" + signFunction.lastSize + ",isPrintDouble:" + signFunction.isPrintDouble + ")";
                    }

                    // Page range, piece sizes, offset and the double-print flag are all passed as
                    // stored in signFunction.
                    this.axAxPDFViewer1.SignCrossPageSeal(signFunction.crossType, sealImage, signFunction.firstPage, signFunction.lastPage, signFunction.firstSize, signFunction.lastSize, signFunction.offSet, signFunction.isPrintDouble);
                }
                else
                {
                    //普通章
                    strPositions += "单页签;(page:" + currentPage + ",x:" + x + ",y:" + y + ")";
                    // Single-page signing uses the page the viewer currently shows.
                    this.axAxPDFViewer1.SignFile_Image(currentPage, x, y, sealImage);
                }

                //记录文件签章日志
                this.GenerateFileSignatureXml(strPositions, sealImage, signatureCountBefore >= 0 ? signatureCountBefore - 1 : -1);
            }
            catch (Exception ex)
            {
                // The session is ended before the error is shown; SetExitSign does nothing if no
                // user or document is set.
                this.SetExitSign(out strDesc);
                LogInternal.AddLog(ex.ToString());
                // Placement failures are recognised by the stack trace and reported with page,
                // point and page size; messages containing the code below are not shown at all.
                if (ex.StackTrace.Contains("AddSignaturePosition"))
                {
                    MessageBox.Show("签章位置异常，更换签章位置或调整文件版式：在第" + currentPage + "页定位坐标(" + x + "," + y + ")，页面大小" + axAxPDFViewer1.GetPageWidth(currentPage) + "x" + axAxPDFViewer1.GetPageHeight(currentPage));
                }
                else if (!ex.Message.Contains("0xA0071107")) //验证证书时发生用户选择了取消验证的操作
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs when the viewer needs a signature for a hash. It posts the hash, then polls every 2
        /// s until the service returns a non-blank value, and hands that value back to the viewer
        /// through e. Any failure ends the session. The sleeps block the calling thread for the
        /// whole wait.
        /// </summary>
        private void AxPDFViewer1_NotifySignHash(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifySignHashEvent e)
        {

            string strDesc;

            try
            {
                LogInternal.AddLog("开始推送hash...");

                // The hash comes Base64 encoded and goes into the JSON list unchanged, under the
                // fixed signKey.
                string strBase64Hash = e.strBase64Hash;
                InvokeHelper.InvokeEvent(axAxPDFViewer1, OnSetSignHash, this, null);
                string tid;
                BuyerSetSignHashDto buyerSetSignHashDto = new BuyerSetSignHashDto();
                buyerSetSignHashDto.accessToken = this._user.accessToken;
                buyerSetSignHashDto.hashCodeList = "[{\"signKey\":\"AH-0001\",\"signOriVal\":\"" + strBase64Hash + "\"}]";
                buyerSetSignHashDto.personalTransactionCode = this._user.personalTransactionCode;
                buyerSetSignHashDto.pId = this._qRCode.pid;
                buyerSetSignHashDto.platformCode = this._platformCode;
                buyerSetSignHashDto.sealId = this.currentSignImage.sealId;
                // "01" marks continuous signing and "00" a single signature.
                buyerSetSignHashDto.signContinued = signFunction.isContinueSign ? "01" : "00";
                buyerSetSignHashDto.toolCode = this._toolCode;
                buyerSetSignHashDto.unifiedTransactionCode = this._user.unifiedTransactionCode;
                buyerSetSignHashDto.userType = this._user.loginUserType;


                // On success the service returns a tid that identifies this signing request for
                // the polling below.
                bool bRet = HttpRequestManager.SetSignHashListToAppService(_serviceUrl, buyerSetSignHashDto, out tid, out strDesc);
                if (bRet)
                {
                    LogInternal.AddLog("开始获取签名值...");

                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGetSignVal, this, null);
                    // Storing the tid on the QR data lets SetExitSign send it when the session is
                    // closed.
                    this._qRCode.tid = tid;

                    string signValue = "";
                    BuyerSignValueListVo buyerSignValueListVo;
                    BuyerSignValueDto buyerSignValueDto = new BuyerSignValueDto();
                    buyerSignValueDto.tid = this._qRCode.tid;

                    // The first five polls run without asking. On the sixth pass the user chooses;
                    // Yes resets the counter to 0, and that pass plus five more polls run before
                    // the next prompt.
                    int cntRetry = 0;
                    do
                    {
                        cntRetry++;
                        if (cntRetry > 5)
                        {
                            DialogResult dr = MessageBox.Show("获取签名超时，请确认APP界面处于签章状态。继续获取选择“是”，取消当前签章动作选择“否”，请选择？",
                                "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                            if (dr == DialogResult.Yes)
                            {
                                // Yes restarts the count; the sleep and poll below still run in
                                // this same pass.
                                cntRetry = 0;
                            }
                            else if (dr == DialogResult.No)
                            {
                                SetExitSign(out strDesc);
                                return;
                            }

                        }
                        // Each attempt waits 2 s before asking, so five attempts take about 10 s.
                        System.Threading.Thread.Sleep(2000);
                        if (HttpRequestManager.GetSignValue(_serviceUrl, buyerSignValueDto, out buyerSignValueListVo, out strDesc))
                        {
                            // A successful reply with an empty list or a blank first value keeps
                            // the loop going; only a failed request ends it.
                            if (buyerSignValueListVo.signValueResults.Count > 0 && !string.IsNullOrWhiteSpace(buyerSignValueListVo.signValueResults[0]))
                            {
                                signValue = buyerSignValueListVo.signValueResults[0];
                            }
                        }
                        else
                        {
                            LogInternal.AddLog(strDesc);
                            MessageBox.Show(strDesc);
                            this.SetExitSign(out strDesc);
                            return;
                        }
                    }
                    while (String.IsNullOrWhiteSpace(signValue));
                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnGottenSignVal, this, null);
                    // Handing the value back through e lets the viewer complete the signature.
                    e.pstrRetSignature = signValue;

                    LogInternal.AddLog("完成合章");

                    //------------------3.30增加的-------------------
                    if (signFunction.isContinueSign && signFunction.signFunctionNo == 0 && timerExitStatus.Enabled)
                    {
                        LogInternal.AddLog("连续签章，开始定位下个签章...");
                        // In continuous single-seal mode the viewer is put straight back into
                        // placement with the same seal, so the next click signs again; otherwise
                        // the session is closed.
                        if (!AxClickToLocateSignImage(this._user.algorithmType, this._user.pubCert, this.currentSignImage.sealImage, out strDesc))
                        {
                            LogInternal.AddLog(strDesc);
                            MessageBox.Show(strDesc);
                            this.SetExitSign(out strDesc);
                        }
                    }
                    else
                        this.SetExitSign(out strDesc);
                }
                else
                {
                    // A rejected hash upload is shown and ends the session.
                    LogInternal.AddLog(strDesc);
                    MessageBox.Show(strDesc);
                    this.SetExitSign(out strDesc);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null _user, _qRCode or currentSignImage, ends the
                // session before the message is shown.
                this.SetExitSign(out strDesc);
                LogInternal.AddLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// This is a System.Timers.Timer synchronized to the viewer, so it fires every 3 s on the
        /// UI thread. A non-empty pid in the reply means the phone side has ended signing.
        /// </summary>
        private void timerExitStatus_Tick(object sender, EventArgs e)
        {
            string strDesc;

            BuyerExitSignStatusVo buyerExitSignStatusVo;
            BuyerExitSignStatusDto buyerExitSignStatusDto = new BuyerExitSignStatusDto();
            // The pid from the QR data identifies the session being polled.
            buyerExitSignStatusDto.PId = this._qRCode.pid;

            if (HttpRequestManager.GetIsExitSignCntn(_serviceUrl, buyerExitSignStatusDto, out buyerExitSignStatusVo, out strDesc))
            {
                // A reply with a non-empty pid means the phone side ended signing: polling stops,
                // OnExitSign fires, the subform closes and the viewer's mouse action is reset.
                if (!String.IsNullOrEmpty(buyerExitSignStatusVo.pid))
                {
                    timerExitStatus.Stop();

                    InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);
                    if (this.subform != null)
                    {
                        // The form is closed on its own thread, and the field is cleared so a
                        // later exit does not close it again.
                        InvokeHelper.Invoke(subform, () =>
                        {
                            this.subform.Close();
                            this.subform = null;
                        });
                    }

                    // When the reset succeeds, the message becomes the phone side's exit reason;
                    // otherwise it keeps the reset error.
                    if (AxResetMouseAction(out strDesc))
                    {
                        strDesc = "APP端签章状态:" + buyerExitSignStatusVo.exitReason;
                    }
                }
            }

            // Any message, whether an exit reason or a failed request, is shown. A blank message
            // shows nothing.
            if (!string.IsNullOrEmpty(strDesc))
            {
                bool polling = timerExitStatus.Enabled;
                timerExitStatus.Stop(); // no further tick while the message is open
                MessageBox.Show(strDesc);
                // Polling resumes only if it was running before. After the exit path it was
                // already stopped, so it stays off.
                timerExitStatus.Enabled = polling;
            }

        }

        /// <summary>
        /// Ends a signing session: stops the poll, raises OnExitSign, resets the viewer's mouse
        /// action, then reports the exit to the service with pid and tid. Returns true only if the
        /// reset and the request both succeed; it needs a user and an open document.
        /// </summary>
        public bool SetExitSign(out string strDesc)
        {
            if (_user == null)
            {
                strDesc = "未登录";
                return false;
            }

            if (String.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }


            // Stopping first keeps the poll from raising a second exit while this one runs.
            timerExitStatus.Stop();

            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);
            bool bRet = false;
            // If the reset throws, the service is not told, and strDesc carries the exception
            // text.
            if (AxResetMouseAction(out strDesc))
            {
                string result;

                BuyerSetExitSignStatusDto buyerSetExitSignStatusDto = new BuyerSetExitSignStatusDto();
                buyerSetExitSignStatusDto.accessToken = this._user.accessToken;
                buyerSetExitSignStatusDto.PId = this._qRCode.pid;
                buyerSetExitSignStatusDto.tid = this._qRCode.tid;



                // On success strDesc is replaced with a fixed success message; on failure it keeps
                // the service's text.
                if (HttpRequestManager.SetExitSignCntn(_serviceUrl, buyerSetExitSignStatusDto, out result, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Follows the same steps and guards as SetExitSign.
        /// </summary>
        public bool SetExitSignExternal(out string strDesc)
        {
            if (_user == null)
            {
                strDesc = "未登录";
                return false;
            }

            if (String.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }

            timerExitStatus.Stop();

            InvokeHelper.InvokeEvent(axAxPDFViewer1, OnExitSign, this, null);
            bool bRet = false;
            if (AxResetMouseAction(out strDesc))
            {
                string result;

                BuyerSetExitSignStatusDto buyerSetExitSignStatusDto = new BuyerSetExitSignStatusDto();
                buyerSetExitSignStatusDto.accessToken = this._user.accessToken;
                buyerSetExitSignStatusDto.PId = this._qRCode.pid;
                buyerSetExitSignStatusDto.tid = this._qRCode.tid;

                if (HttpRequestManager.SetExitSignCntn(_serviceUrl, buyerSetExitSignStatusDto, out result, out strDesc))
                {
                    strDesc = "退出连续签章成功";
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// 重置鼠标事件
        /// </summary>
        /// <param name="strDesc"></param>
        /// <returns></returns>
        internal bool AxResetMouseAction(out string strDesc)
        {
            // Turns any exception from ResetMouseAction into false with the message, so callers
            // can report it instead of throwing.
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
        /// Callback given to the constructor. It gets the service settings and the certificate
        /// serial of the signature to remove, and returns true to allow removal.
        /// </summary>
        public delegate bool ScanQRBeforeRemoveSign(string serviceUrl, string platformCode, string toolCode, string strCertSN, out string signValue, out string pubCert, out string strDesc);

        /// <summary>
        /// Runs before the viewer removes a signature. Removal is allowed only when the callback
        /// returns true; a refusal, a missing callback or any exception leaves pbAuthorized false.
        /// </summary>
        private void AxPDFViewer1_NotifyPreRemoveSignature(object sender, AxPDFViewerLib._IAxPDFViewerEvents_NotifyPreRemoveSignatureEvent e)
        {
            try
            {
                LogInternal.AddLog("扫码撤章...");
                string strCertSN = e.strCertSN;
                if (_scanQRBeforeRemove != null)
                {
                    string signValue;
                    string pubCert;
                    string strDesc;
                    if (_scanQRBeforeRemove(_serviceUrl, _platformCode, _toolCode, strCertSN, out signValue, out pubCert, out strDesc))
                    {
                        // Permission is set before the log is written; the log step catches its
                        // own errors, so the permission stays granted.
                        e.pbAuthorized = true;
                        //记录文件签章日志
                        this.GenerateFileSignatureXml("RemoveSign", "");
                        LogInternal.AddLog("扫码撤章...完成");
                        return;
                    }
                    else if (!string.IsNullOrEmpty(strDesc))
                    {
                        LogInternal.AddLog(strDesc);
                        MessageBox.Show(strDesc);
                    }
                }
            }
            catch (Exception ex)
            {
                LogInternal.AddLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }
            // Reached on every path except an allowed removal.
            e.pbAuthorized = false;
        }

        //此方法返回的是最后一个签章的验章结果
        public bool AxGetLastSignCertSN(out string strCertSN, out string strDesc)
        {
            // Returns the serial of the last signature even when that signature fails
            // verification; strDesc then carries the invalid-signature message, so a true result
            // does not mean valid.
            if (String.IsNullOrEmpty(_pdfFilePath))
            {
                strCertSN = "";
                strDesc = "未打开文档";
                return false;
            }

            bool bRet = false;
            strCertSN = "";
            strDesc = "";


            // No signatures gives false; otherwise the last index is count minus one.
            int signatureCount = axAxPDFViewer1.GetSignatureCount();
            if (signatureCount == 0)
            {
                strDesc = "无签章";
                return bRet;
            }
            // Status 0 counts as valid here; any other value only sets the message.
            PDFSignature signature = axAxPDFViewer1.VerifySignature(signatureCount - 1);
            if (signature.GetSignatureStatus() != 0)
            {
                strDesc = "最后的签章无效";
            }


            // Read from the signature's certificate whatever its status.
            strCertSN = signature.GetSignCertInfo("SerialNumber");

            bRet = true;



            return bRet;
        }

        /// <summary>
        /// strDesc is a ref parameter; it is cleared when a document is open and left as the caller
        /// passed it only when there is none.
        /// </summary>
        public bool AxRemoveLastSignature(ref string strDesc)
        {
            if (String.IsNullOrEmpty(_pdfFilePath))
            {
                strDesc = "未打开文档";
                return false;
            }
            strDesc = "";

            // Only the open-document guard is checked before removal.
            axAxPDFViewer1.RemoveLastSignature();

            return true;
        }




        #region 文件签章记录日志
        //--------------------------------------------------
        public void GenerateFileSignatureXml(string signPattern, string signImage, int lastIndex = -1)
        {
            // Keeps a per-PDF XML log next to the file. A removal drops the last SignInfo entry or
            // counts a removal of an earlier signature; a signing appends one SignInfo describing
            // the newest signature. Errors are logged and shown, never thrown.
            try
            {
                // The log sits beside the PDF with the same name, for example a.pdf becomes a.xml.
                string fileSignatureXmlPath = System.IO.Path.ChangeExtension(_pdfFilePath, ".xml");
                // Matched without regard to case, so the "RemoveSign" pattern from the remove
                // handler takes this branch.
                if (signPattern.ToLower().Contains("removesign"))
                {
                    if (System.IO.File.Exists(fileSignatureXmlPath))
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.Load(fileSignatureXmlPath);
                        // The first child of the loaded file is treated as the root list element.
                        XmlElement element = (XmlElement)xmlDocument.FirstChild;
                        // A logged signature is removed first. Only when none is left does the
                        // removal count as an earlier signature, raising RemoveOriginSign by one.
                        if (element.SelectSingleNode("SignInfo[last()]") != null)
                        {
                            element.RemoveChild(element.SelectSingleNode("SignInfo[last()]"));
                        }
                        else if (element.Attributes.Count == 0)
                        {
                            element.SetAttribute("RemoveOriginSign", "1");
                        }
                        else
                        {
                            // The increment reads the first attribute, so RemoveOriginSign must
                            // stay the root's first attribute.
                            element.SetAttribute("RemoveOriginSign", (Convert.ToInt32(element.Attributes[0].Value) + 1).ToString());
                        }

                        xmlDocument.Save(fileSignatureXmlPath);
                    }
                    else
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        XmlElement element = xmlDocument.CreateElement("FileSignatureList");
                        xmlDocument.AppendChild(element);
                        // A freshly created element has no attributes, so a new log always starts
                        // with RemoveOriginSign 1.
                        if (element.Attributes.Count == 0)
                        {
                            element.SetAttribute("RemoveOriginSign", "1");
                        }
                        else
                        {
                            element.SetAttribute("RemoveOriginSign", (Convert.ToInt32(element.Attributes[0].Value) + 1).ToString());
                        }
                        xmlDocument.Save(fileSignatureXmlPath);
                    }
                }
                else
                {
                    // With no signatures in the viewer nothing is written; otherwise the newest
                    // signature, at count minus one, is described.
                    int signatureCount = axAxPDFViewer1.GetSignatureCount();
                    if (signatureCount > 0)
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        XmlElement xmlElement;
                        int signCount = 0;


                        // An existing log supplies the entry count and replaces lastIndex with the
                        // upper end of its last SignIndex: "2-4" gives 4, and "2" gives 2 because
                        // LastIndexOf returns -1 and Substring(0) keeps the whole text.
                        if (System.IO.File.Exists(fileSignatureXmlPath))
                        {
                            xmlDocument.Load(fileSignatureXmlPath);
                            xmlElement = (XmlElement)xmlDocument.FirstChild;
                            XmlNodeList xmlNodeList = xmlElement.SelectNodes("SignInfo/SignIndex");
                            signCount = xmlNodeList.Count;
                            if (xmlNodeList.Count > 0)
                            {
                                lastIndex = Convert.ToInt32(xmlNodeList[xmlNodeList.Count - 1].InnerText.Substring(xmlNodeList[xmlNodeList.Count - 1].InnerText.LastIndexOf("-") + 1));
                            }
                        }
                        else
                        {
                            xmlElement = xmlDocument.CreateElement("FileSignatureList");
                            xmlDocument.AppendChild(xmlElement);
                        }


                        // Only the newest signature is verified, even when this call added
                        // several.
                        PDFSignature pDFSignature = axAxPDFViewer1.VerifySignature(signatureCount - 1);


                        XmlElement xmlNodeSignInfo = xmlDocument.CreateElement("SignInfo");
                        xmlElement.AppendChild(xmlNodeSignInfo);


                        XmlElement xmlNode = xmlDocument.CreateElement("No");
                        // The entry number is one more than the number of logged SignIndex
                        // entries.
                        xmlNode.InnerText = (signCount + 1).ToString();
                        xmlNodeSignInfo.AppendChild(xmlNode);


                        xmlNode = xmlDocument.CreateElement("SignIndex");
                        // A single new index is written alone, a run as a range. For example,
                        // lastIndex 1 and count 3 give "2"; lastIndex 1 and count 5 give "2-4". On
                        // the first signature, lastIndex -1 and count 1 give "0".
                        if (lastIndex + 1 == signatureCount - 1)
                        {
                            xmlNode.InnerText = (signatureCount - 1).ToString();
                        }
                        else
                        {
                            xmlNode.InnerText = (lastIndex + 1).ToString() + "-" + (signatureCount - 1).ToString();
                        }
                        xmlNodeSignInfo.AppendChild(xmlNode);

                        xmlNode = xmlDocument.CreateElement("SignValueType");
                        // Reads currentSignImage, so signing must have gone through
                        // LocateSelectedSignImage.
                        xmlNode.InnerText = this.currentSignImage.signTypeValue;
                        xmlNodeSignInfo.AppendChild(xmlNode);

                        xmlNode = xmlDocument.CreateElement("SignPattern");
                        xmlNode.InnerText = signPattern;
                        xmlNodeSignInfo.AppendChild(xmlNode);

                        xmlNode = xmlDocument.CreateElement("SignImage");
                        xmlNode.InnerText = signImage;
                        xmlNodeSignInfo.AppendChild(xmlNode);

                        xmlNode = xmlDocument.CreateElement("SignatureStatus");
                        // Statuses 0, 1, 2 and -1 get fixed texts; any other value is written as
                        // its number.
                        if (pDFSignature.GetSignatureStatus() == 0)
                        {
                            xmlNode.InnerText = "有效";
                        }
                        else if (pDFSignature.GetSignatureStatus() == 1)
                        {
                            xmlNode.InnerText = "无效";
                        }
                        else if (pDFSignature.GetSignatureStatus() == 2)
                        {
                            xmlNode.InnerText = "PDF文档中有格式错误，签名有被攻击的风险";
                        }
                        else if (pDFSignature.GetSignatureStatus() == -1)
                        {
                            xmlNode.InnerText = "其它错误";
                        }
                        else
                        {
                            xmlNode.InnerText = pDFSignature.GetSignatureStatus().ToString();
                        }
                        xmlNodeSignInfo.AppendChild(xmlNode);

                        xmlNode = xmlDocument.CreateElement("SignCertStatus");
                        if (pDFSignature.GetSignCertStatus() == 0)
                        {
                            xmlNode.InnerText = "有效";
                        }
                        else if (pDFSignature.GetSignCertStatus() == 1)
                        {
                            xmlNode.InnerText = "签名时刻，证书的时间无效";
                        }
                        else if (pDFSignature.GetSignCertStatus() == 2)
                        {
                            xmlNode.InnerText = "签名者证书不受信任（证书链不完整）";
                        }
                        else if (pDFSignature.GetSignCertStatus() == -1)
                        {
                            xmlNode.InnerText = "其它错误";
                        }
                        else
                        {
                            xmlNode.InnerText = pDFSignature.GetSignCertStatus().ToString();
                        }
                        xmlNodeSignInfo.AppendChild(xmlNode);


                        xmlNode = xmlDocument.CreateElement("SignTime");
                        xmlNode.InnerText = pDFSignature.GetSignTime(Type.Missing);
                        xmlNodeSignInfo.AppendChild(xmlNode);

                        // Certificate details are written only for a signature with status 0.
                        if (pDFSignature.GetSignatureStatus() == 0)
                        {
                            string _key = "SubjectCN";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);


                            _key = "SubjectDN";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);

                            _key = "IssuerDN";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);


                            _key = "SerialNumber";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);

                            _key = "ValidFrom";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);

                            _key = "ValidTo";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);

                            _key = "CertAlgorithm";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);

                            _key = "CertContent";
                            xmlNode = xmlDocument.CreateElement(_key);
                            xmlNode.InnerText = pDFSignature.GetSignCertInfo(_key);
                            xmlNodeSignInfo.AppendChild(xmlNode);
                        }

                        // The whole document is written back, replacing the previous log.
                        xmlDocument.Save(fileSignatureXmlPath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogInternal.AddLog(ex.ToString());
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Opens each file in the same viewer and checks every signature. Returns false if any file
        /// has no signature or any signature has a nonzero status, and collects a message per
        /// problem in strDesc.
        /// </summary>
        bool AxVerifyFiles(List<string> filePaths, out string strDesc)
        {
            bool bret = true;
            strDesc = "";
            try
            {
                foreach (string filePath in filePaths)
                {
                    // This replaces the document shown in the viewer but does not update the
                    // stored path, so later path-based calls still refer to the earlier file.
                    axAxPDFViewer1.OpenLocalFile(filePath);
                    int signatureCount = axAxPDFViewer1.GetSignatureCount();
                    // A negative count matches neither branch and is skipped.
                    if (signatureCount == 0)
                    {
                        bret = false;
                        strDesc += "文件" + filePath + "未签章;";
                    }
                    else if (signatureCount > 0)
                    {
                        for (int i = 0; i < signatureCount; i++)
                        {
                            PDFViewerLib.PDFSignature pdfSignature = this.axAxPDFViewer1.VerifySignature(i);
                            int signatureStatus = pdfSignature.GetSignatureStatus();
                            int signCertStatus = pdfSignature.GetSignCertStatus();
                            int timestampStatus = pdfSignature.GetTimestampStatus();
                            string signTime = pdfSignature.GetSignTime(Type.Missing);
                            string subjectDN = pdfSignature.GetSignCertInfo("SubjectDN");
                            string issuerDN = pdfSignature.GetSignCertInfo("IssuerDN");
                            string serialNumber = pdfSignature.GetSignCertInfo("SerialNumber");
                            string certAlgorithm = pdfSignature.GetSignCertInfo("CertAlgorithm");
                            // Only the signature status decides the result; certificate and
                            // timestamp statuses are just reported.
                            if (signatureStatus != 0)
                            {
                                bret = false;
                                strDesc += "文件" + filePath + "验章出错,signStatus=" + signatureStatus + ",certStatus=" + signCertStatus + ",timestampStatus=," + timestampStatus + "signTime=" + signTime + ",证书自" + issuerDN + "发给" + subjectDN + ",序号" + serialNumber + ";";
                            }
                        }
                    }
                }

                LogInternal.AddLog("验章结果" + strDesc);
            }
            catch (Exception ex)
            {
                // An exception stops the remaining files and appends its message to what was
                // collected.
                bret = false;
                strDesc += ex.Message;
                LogInternal.AddLog(ex.ToString());
            }


            return bret;
        }

        #endregion

    }

}
