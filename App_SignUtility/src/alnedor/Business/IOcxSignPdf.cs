/*
 * Declares the operations a signing form needs from its PDF signature control: opening, paging and
 * closing a document, loading user and seal data, placing seals and ending a signing session.
 * Callers hook into its progress through the settable EventHandler properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using alnedor.Business.Vo;
using Timer = System.Timers.Timer;

namespace alnedor.Business
{
    /// <summary>
    /// 签章控件操作（通用、采购人、专家版本共用）
    /// </summary>
    public interface IOcxSignPdf
    {
        string _pdfFilePath { get; set; }
        SignFunction signFunction { get; set; }
        /// <summary>
        /// This is System.Timers.Timer through the alias, so its Elapsed event fires on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        Timer timerExitStatus { get; }
        Form subform { get; set; }

        EventHandler OnGetImages { get; set; }
        EventHandler OnGottenImages { get; set; }
        EventHandler OnSetSignHash { get; set; }
        EventHandler OnGetSignVal { get; set; }
        EventHandler OnGottenSignVal { get; set; }
        EventHandler OnExitSign { get; set; }

        /// <summary>
        /// The bool results report success and hand back text through strDesc.
        /// </summary>
        bool AxOpenLocalPdf(string pdfFilePath, out string strDesc);
        void AxGoToPage(int nPageNo);
        int AxGetPageCount();
        void AxCloseFile();

        void LoadUserInfo(string serviceUrl, string platformCode, QRCodeVo qRCodeVo, UserInfoVo userInfoVo, string toolCode);
        bool GetSealImageListInfo(out List<SignImageVo> signImages, out string strDesc);
        bool LocateSelectedSignImage(SignImageVo signImage, out string strDesc);
        bool SetExitSign(out string strDesc);
        bool SetExitSignExternal(out string strDesc);
        bool AxGetLastSignCertSN(out string strCertSN, out string strDesc);
        bool AxRemoveLastSignature(ref string strDesc);
        void GenerateFileSignatureXml(string signPattern, string signImage, int lastIndex = -1);
    }
}
