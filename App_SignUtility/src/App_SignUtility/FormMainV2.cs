/*
 * Runs a PDF signing session around the hosted viewer control. At startup the Shown handler
 * gathers arguments, decodes a Base64 JSON settings object, picks one of three IOcxSignPdf
 * adapters by appType and copies or downloads the source PDF or ZIP into the Cache folder before
 * opening it. Toolbar handlers then import files, sign after a QR or face scan, remove the last
 * signature and export. During export, a sidecar .xml beside each cached PDF decides whether that
 * file counts as signed. Paths, file lists and service settings are shared through GlobalParams
 * statics, and a button counts as disabled whenever its FlatAppearance.MouseOverBackColor is not
 * Color.Empty.
 */
using log4net;
using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using iTextSharp.text;
using iTextSharp.text.pdf;

using Microsoft.WindowsAPICodePack.Dialogs;

using alnedor.Business;
using alnedor.Business.Dto;
using alnedor.Business.Vo;

using Newtonsoft.Json;
using App_SignUtility.Business;
using App_SignUtility.Business.Dto;
using App_SignUtility.Business.Vo;
using ExpertFaceLib.BusinessForms;
using ExpertFaceLib.Core;

namespace App_SignUtility
{
    public partial class FormMainV2 : FormBase
    {
        /// <summary>
        /// The active signing adapter, bound to axAxPDFViewer1. It is null until FormMain_Shown
        /// runs, so the button handlers that use it assume Shown has already completed. Whenever it
        /// is replaced, in FormMain_Shown or btnVersion_Click, the six events from OnGetImages to
        /// OnExitSign must be subscribed again on the new instance. Otherwise the status dialog and
        /// the button states stop following the signing steps.
        /// </summary>
        private IOcxSignPdf ocxSignPdf;
        /// <summary>
        /// Supplies the per-type service URLs, platform codes and tool codes, the log4net setting
        /// and the CanSet and CanExchange flags. buttonSettings_Click replaces it with a fresh
        /// instance, and btnVersion_Click reads whichever instance is current at that moment.
        /// </summary>
        FormSettings formSettings;
        /// <summary>
        /// Progress dialog driven by the adapter events. OnGetImages and OnSetSignHash show it
        /// modally on a new thread, and OnGetSignVal changes its text. OnGottenImages,
        /// OnGottenSignVal and OnExitSign close it by assigning DialogResult.
        /// </summary>
        FormStatus formStatus;

        /// <summary>
        /// Expert entries taken from the startup settings for appType 2, which ScanFaceValidation
        /// sends to GetExpertList. It stays null when no settings object was supplied or the object
        /// carries no expert list.
        /// </summary>
        public List<ExpertFaceInfoVo> expertFaceInfos;

        /// <summary>
        /// Builds the form and wires its events but loads nothing; file loading waits for the Shown
        /// event. InitializeComponent has to come before InitializeComponentEvent because the
        /// handlers attach to controls the designer creates. Any exception is logged and shown, and
        /// the constructor then returns normally.
        /// </summary>
        public FormMainV2(string[] args = null)
        {
            try
            {
                InitializeComponent();

                // A null argument list becomes an empty array, so FormMain_Shown can test
                // GlobalParams.args.Length without a null check. That zero length is also what
                // lets a saved startinfo.param file supply the arguments instead.
                if (args == null)
                {
                    GlobalParams.args = new string[0];
                }
                else
                {
                    GlobalParams.args = args;
                }

                // The window title joins a fixed caption with ClientVersion. It is passed to
                // SetFormType together with the maximized window state, and FormMain_Shown later
                // overwrites labelTitle to suit the chosen appType.
                this.Text = "CA共享互认电子签章" + GlobalParams.ClientVersion;
                InitializeComponentEvent();
                SetFormType(this.Text, true, FormWindowState.Maximized);
                // Created here so FormMain_Shown can read its settings on first show. FormStatus
                // receives this form as its constructor argument.
                formSettings = new FormSettings();
                formStatus = new FormStatus(this);

                LogHelper.LogMessage("程序启动...");
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Writes the current arguments to startinfo.param and then starts the executable in the
        /// File subfolder after a 500 ms pause. Each argument is encoded as Base64 of its UTF-8
        /// bytes, and the encodings are joined by single spaces, because FormMain_Shown splits the
        /// file on spaces and decodes each token. Example: the single argument a b, with a space
        /// inside, has bytes 61 20 62 and becomes the token YSBi, so it survives the split intact.
        /// </summary>
        void RunRestart()
        {
            Thread.Sleep(500);

            var process = new Process();
            // assemblyDir is joined by plain concatenation here and throughout the file, so it has
            // to end with a directory separator for the resulting paths to be valid.
            process.StartInfo.FileName = GlobalParams.assemblyDir + @"File\TrustSignPDFPlugin.Standard.exe";

            string argsStr = "";
            if (GlobalParams.args != null)
            {
                foreach (var x in GlobalParams.args)
                {
                    // Every token is followed by a space, and the Trim below removes the last one
                    // so that splitting the file does not produce an empty final token.
                    argsStr += Convert.ToBase64String(Encoding.UTF8.GetBytes(x)) + " ";
                }
                // The file is written only when args is not null. GetArgsFromWebStart returns null
                // for an empty list, and in that case the new process starts without a parameter
                // file.
                File.WriteAllText(GlobalParams.assemblyDir + "startinfo.param", argsStr.Trim(), Encoding.UTF8);
            }

            process.Start();
        }

        /// <summary>
        /// Uploads the file the adapter currently has loaded to sendErrorUrl as a multipart POST
        /// through WebClient.UploadFile. The server reply is decoded but not used, and a failure is
        /// only logged without a message to the user.
        /// </summary>
        private void SendError()
        {
            WebClient client = new WebClient();
            try
            {
                // 第 1 参数是接收文件的服务器路径
                // 第 2 个参数 制定POST
                // 第 3 个参数是本地文件路径 
                byte[] result = client.UploadFile(new Uri(GlobalParams.sendErrorUrl), "POST", ocxSignPdf._pdfFilePath);
                string responseText = Encoding.UTF8.GetString(result);
                client.Dispose();
            }
            catch (Exception ex)
            {
                client.Dispose();
                LogHelper.LogMessage("上传文件异常，URL：" + GlobalParams.fileDestPath);
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// Attaches every form and control handler in code, because the designer part wires none of
        /// them. A handler left out of this list is never called.
        /// </summary>
        private void InitializeComponentEvent()
        {
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            this.btnVersion.Click += new System.EventHandler(this.btnVersion_Click);
            this.buttonOpenfiles.Click += new System.EventHandler(this.buttonOpenFiles_Click);
            this.buttonScanSign.Click += new System.EventHandler(this.buttonScanSign_Click);
            this.buttonRemoveSign.Click += new System.EventHandler(this.buttonRemoveSign_Click);
            this.buttonExitSign.Click += new System.EventHandler(this.buttonExitSign_Click);
            this.buttonOutput.Click += new System.EventHandler(this.buttonOutput_Click);
            this.listBoxFileList.SelectedIndexChanged += new System.EventHandler(this.listBoxFileList_SelectedIndexChanged);
        }

        /// <summary>
        /// Startup loading, also reached from OpenPDF with a null sender. The order matters:
        /// arguments are resolved first, then logging and the adapter are configured from them,
        /// then the source is fetched into Cache. Only after the adapter exists is the first file
        /// opened and the buttons set. Any exception ends the whole sequence at the outer catch.
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            // These paths are cleared so that a repeated call through OpenPDF does not keep the
            // previous session's source or target. signFilePath holds the Cache copy that will be
            // opened; if it is still empty at the end, no file was loaded and the signing buttons
            // are disabled.
            GlobalParams.fileOriPath = "";
            GlobalParams.fileDestPath = "";
            string signFilePath = "";
            try
            {
                string paramPath = GlobalParams.assemblyDir + "startinfo.param";
                // The parameter file is used only when the process received no arguments, but it
                // is deleted in either case so it cannot feed a later start. Its text is split on
                // single spaces, and each token is Base64-decoded back to UTF-8 text, reversing
                // RunRestart. A token that is not valid Base64 throws, and the outer catch handles
                // it.
                if (File.Exists(paramPath))
                {
                    if (GlobalParams.args.Length == 0)
                    {
                        string[] paths = File.ReadAllText(paramPath, Encoding.UTF8).Split(' ');
                        GlobalParams.args = new string[paths.Length];
                        int j = 0;
                        foreach (var x in paths)
                        {
                            GlobalParams.args[j] = Encoding.UTF8.GetString(Convert.FromBase64String(x));
                            j++;
                        }
                    }
                    File.Delete(paramPath);
                }

                LogHelper.LogMessage("加载参数...（*开始的参数是最终结果输出路径）" + string.Join(",", GlobalParams.args));

                // Strips the custom URI scheme when the first argument arrives through a browser
                // link. The result is null for an empty list, which is why the length test below
                // uses the null-conditional operator.
                GlobalParams.args = GetArgsFromWebStart(GlobalParams.args, "zzAppSignUtility");

                // Downloads, local copies and ZIP extraction all write into Cache, so the folder
                // must exist before any of them runs.
                if (!Directory.Exists(GlobalParams.assemblyDir + @"Cache\"))
                {
                    Directory.CreateDirectory(GlobalParams.assemblyDir + @"Cache\");
                }

                BasicSettingsDto basicSettingsDto = null;
                // Exactly one argument is read as the settings object: Base64 text that decodes to
                // BasicSettingsDto JSON. With zero or several arguments the DTO stays null. The
                // else branch further down then sets up an adapter from the saved settings without
                // loading any file.
                if (GlobalParams.args?.Length == 1)
                {
                    basicSettingsDto = JsonConvert.DeserializeObject<BasicSettingsDto>(Base64Helper.Base64Decode(GlobalParams.args[0]));
                }

                // openPage defaults to 1, and any value below 1 is raised to 1; navigation happens
                // only for values above 1. Example: openPage 0 opens the file on page 1 without a
                // jump, while openPage 3 opens it and then calls AxGoToPage(3).
                int openPage = 1;
                if (basicSettingsDto != null)
                {
                    GlobalParams.controlCode = basicSettingsDto.controlCode;
                    GlobalParams.callbackrequest = basicSettingsDto.callbackrequest;
                    GlobalParams.fileOriPath = basicSettingsDto.srcPath;
                    GlobalParams.fileDestPath = basicSettingsDto.destPath;
                    GlobalParams.verifyType = basicSettingsDto.verifyType;
                    openPage = basicSettingsDto.openPage;
                    if (openPage < 1)
                    {
                        openPage = 1;
                    }

                    // Logging is configured from the saved settings only at this point, after the
                    // argument messages above have already been written. LogInternal.Init then
                    // routes its messages to LogHelper.LogMessage.
                    if (formSettings.LogSetting != null)
                    {
                        log4net.Config.XmlConfigurator.Configure(formSettings.LogSetting);
                    }
                    LogInternal.Init(LogHelper.LogMessage);
                    // When CanSet is false, the settings button stays hidden. When CanExchange is
                    // false, the panel holding btnVersion is hidden, so the user cannot switch the
                    // app type.
                    if (!formSettings.CanSet)
                    {
                        this.buttonSettings.Visible = false;
                    }

                    if (!formSettings.CanExchange)
                    {
                        this.panelAppEdition.Visible = false;
                    }

                    // appType selects the adapter, the title and the badge image. Value 1 uses the
                    // buyer adapter, 2 the expert adapter, and any other value the shared V2
                    // adapter. Each adapter receives the viewer and the remove-signature scan
                    // method for its type; the shared one takes no tool code.
                    GlobalParams.appType = basicSettingsDto.appType;
                    if (basicSettingsDto.appType == 1)
                    {
                        GlobalParams.serviceUrl = formSettings.BuyerServiceUrl;
                        GlobalParams.platformCode = formSettings.BuyerPlatformCode;
                        this.labelTitle.Text = "CA电子签章" + GlobalParams.ClientVersion;
                        this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.apptenderer;

                        ocxSignPdf = new OcxTrustSignPDFBuyer(axAxPDFViewer1, ScanBuyerRemoveSignQR);
                        // A tool code in the DTO wins; when it is empty or null, the buyer tool
                        // code from settings is used instead.
                        GlobalParams.toolCode = string.IsNullOrEmpty(basicSettingsDto.buyerToolCode) ? formSettings.BuyerToolCode : basicSettingsDto.buyerToolCode;
                    }
                    else if (basicSettingsDto.appType == 2)
                    {
                        GlobalParams.serviceUrl = formSettings.ExpertServiceUrl;
                        GlobalParams.platformCode = formSettings.ExpertPlatformCode;

                        // With verifyType 01 the expert flow switches from QR codes to face
                        // verification. The expert list is kept for ScanFaceValidation, and the
                        // two scan buttons are relabelled for face signing and face removal.
                        // buttonScanSign_Click and ScanExpertRemoveSignQR test the same value.
                        if ("01".Equals(GlobalParams.verifyType))
                        {
                            expertFaceInfos = basicSettingsDto.expertFaceInfoVos;
                            buttonScanSign.Text = "扫脸签章";
                            buttonRemoveSign.Text = "扫脸撤章";
                        }

                        this.labelTitle.Text = "CA电子签章" + GlobalParams.ClientVersion;
                        this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.appexpert;

                        ocxSignPdf = new OcxTrustSignPDFExpert(axAxPDFViewer1, ScanExpertRemoveSignQR);
                        // The expert branch also reads buyerToolCode from the DTO, and falls back
                        // to ExpertToolCode from settings when it is empty.
                        GlobalParams.toolCode = string.IsNullOrEmpty(basicSettingsDto.buyerToolCode) ? formSettings.ExpertToolCode : basicSettingsDto.buyerToolCode;
                    }
                    else
                    {
                        GlobalParams.serviceUrl = formSettings.ServiceUrl;
                        GlobalParams.platformCode = formSettings.PlatformCode;
                        this.labelTitle.Text = "CA共享互认电子签章" + GlobalParams.ClientVersion;
                        this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.appcommon;

                        ocxSignPdf = new OcxTrustSignPDFV2(axAxPDFViewer1, ScanRemoveSignQR);
                        // The shared adapter's flow carries no tool code, so the tool code is set
                        // to empty.
                        GlobalParams.toolCode = "";
                    }
                    // These DTO values replace the per-type settings chosen just above
                    // unconditionally, even when they are null or empty. In this path the service
                    // URL and platform code therefore come from the launch arguments.
                    GlobalParams.platformCode = basicSettingsDto.platformCode;
                    GlobalParams.serviceUrl = basicSettingsDto.serviceUrl;

                    // The event subscriptions must follow the adapter's creation and be repeated
                    // for every new instance. They keep the status dialog and the buttons in step
                    // with the signing steps.
                    ocxSignPdf.OnGetImages += OcxSignPdf_OnGetImages;
                    ocxSignPdf.OnGottenImages += OcxSignPdf_OnGottenImages;
                    ocxSignPdf.OnSetSignHash += OcxSignPdf_OnSetSignHash;
                    ocxSignPdf.OnGetSignVal += OcxSignPdf_OnGetSignVal;
                    ocxSignPdf.OnGottenSignVal += OcxSignPdf_OnGottenSignVal;
                    ocxSignPdf.OnExitSign += OcxSignPdf_OnExitSign;

                    List<string> fileDestPathList = new List<string>();
                    // A source is loaded only when srcPath is given. fileOriPathList is reset to
                    // null first, which marks single-file mode unless a ZIP fills it below.
                    if (!string.IsNullOrEmpty(basicSettingsDto.srcPath) && signFilePath == "")
                    {
                        string fileHttpPath = basicSettingsDto.srcPath;

                        GlobalParams.fileDestPath = basicSettingsDto.destPath;
                        GlobalParams.fileOriPathList = null;

                        FileInfo fi;
                        // A source whose lower-cased text starts with http is downloaded. Any
                        // other value must name an existing local file.
                        if (fileHttpPath.ToLower().StartsWith("http"))
                        {
                            LogHelper.LogMessage("导入文件路径为网络地址，下载到本地再打开");
                            // The local name comes from the last URL segment with each ? replaced
                            // by @, which keeps the query part in a legal file name; .pdf is
                            // appended when missing. Example: a source ending in /dl/a.pdf?id=5
                            // gives a.pdf@id=5, which lacks the suffix, so it is saved as
                            // Cache\a.pdf@id=5.pdf. The suffix test is case-sensitive, so a name
                            // A.PDF becomes A.PDF.pdf.
                            string fileName = Path.GetFileName(fileHttpPath.Replace("?", "@"));
                            if (!fileName.EndsWith(".pdf"))
                            {
                                fileName += ".pdf";
                            }
                            fi = new FileInfo(GlobalParams.assemblyDir + @"Cache\" + fileName);

                            Directory.CreateDirectory(fi.DirectoryName);

                            try
                            {
                                // Sends a GET with a 50000 ms timeout. The body is streamed to the
                                // Cache file in 1024-byte chunks until Read returns 0, and
                                // File.Create overwrites any existing file of the same name.
                                var request = (HttpWebRequest)WebRequest.Create(fileHttpPath);
                                request.UserAgent = "PostmanRuntime/7.28.4";
                                request.ContentType = "application/json; charset=UTF-8";
                                request.Method = "GET";
                                request.Timeout = 50000;
                                using (var response = (HttpWebResponse)request.GetResponse())
                                using (var responseStream = response.GetResponseStream())
                                using (var fileStream = File.Create(fi.FullName))
                                {
                                    byte[] buffer = new byte[1024];
                                    int size = responseStream.Read(buffer, 0, buffer.Length);
                                    while (size > 0)
                                    {
                                        fileStream.Write(buffer, 0, size);
                                        size = responseStream.Read(buffer, 0, buffer.Length);
                                    }
                                    fileStream.Close();
                                    responseStream.Close();
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed download ends the whole startup here. The later steps
                                // that set the list pane and the button states do not run.
                                LogHelper.LogException(ex);
                                MessageBox.Show("下载文件异常：" + ex.Message);
                                return;
                            }

                            // The branch follows what FileTypeHelper reports for the saved file,
                            // even though the name was forced to end in .pdf.
                            string fileType = FileTypeHelper.GetFileType(fi.FullName);
                            if ("ZIP".Equals(fileType))
                            {
                                // IsZip switches export to the compress-and-upload or
                                // compress-and-export helpers instead of per-file copies.
                                GlobalParams.IsZip = true;
                                string message = string.Empty;
                                // The archive is extracted and its entry names are returned. The
                                // filter keeps only names that resolve inside Cache, so an entry
                                // such as ..\x.pdf is left out of the list and is never opened or
                                // exported.
                                var list = Business.DownloadUploadMultipleFiles.GetDownloadZipFileNamesAndDeCompressFile(fi, out message)
                                    .Where(x => IsInsideFolder(GlobalParams.assemblyDir + @"Cache\" + x, GlobalParams.assemblyDir + @"Cache\"))
                                    .ToList();
                                // A non-empty message is shown as a warning, but loading continues
                                // with whatever names were returned.
                                if (!string.IsNullOrEmpty(message))
                                {
                                    MessageBox.Show(message, "提示");
                                    LogHelper.LogMessage("解压文件并且获取压缩文件中的所有文件名出现错误：" + fi.Name);
                                }

                                // List order defines file identity: item i in listBoxFileList,
                                // fileCachePathList[i] and, after the loop, fileOriPathList[i] all
                                // refer to the same entry. The first entry becomes both the source
                                // and the opened copy. Its cache list is created before
                                // SelectedIndex is set, because the SelectedIndexChanged handler
                                // indexes that list immediately.
                                for (int i = 0; i < list.Count; i++)
                                {
                                    FileInfo fileInfoI = new FileInfo(GlobalParams.assemblyDir + @"Cache\" + list[i]);
                                    listBoxFileList.Items.Add(fileInfoI.Name);
                                    if (i == 0)
                                    {
                                        GlobalParams.fileOriPath = fileInfoI.FullName;
                                        signFilePath = fileInfoI.FullName;
                                        GlobalParams.fileCachePathList = new List<string> { fileInfoI.FullName };
                                        listBoxFileList.SelectedIndex = 0;
                                    }
                                    else
                                    {
                                        GlobalParams.fileCachePathList.Add(fileInfoI.FullName);
                                    }

                                    // A sidecar .xml left from an earlier session is deleted, so
                                    // the file starts out counting as unsigned; CheckPdfSigned
                                    // treats a missing sidecar that way.
                                    if (File.Exists(Path.ChangeExtension(fileInfoI.FullName, ".xml")))
                                    {
                                        File.Delete(Path.ChangeExtension(fileInfoI.FullName, ".xml"));
                                    }
                                }

                                // For ZIP input the file list holds the Cache paths, not the
                                // archive or download locations. A destination list copied from it
                                // therefore points at the Cache files themselves.
                                GlobalParams.fileOriPathList = GlobalParams.fileCachePathList.ToArray();
                            }
                            else if ("PDF".Equals(fileType))
                            {
                                // For a single downloaded PDF the source path keeps the URL, while
                                // the Cache copy is the file that gets opened. The export dialog
                                // later offers that URL as the proposed file name.
                                GlobalParams.fileOriPath = fileHttpPath;
                                signFilePath = fi.FullName;

                                listBoxFileList.Items.Add(fileName);

                                if (File.Exists(Path.ChangeExtension(fi.FullName, ".xml")))
                                {
                                    File.Delete(Path.ChangeExtension(fi.FullName, ".xml"));
                                }
                            }
                            else
                            {
                                MessageBox.Show("不支持此文件格式。", "错误");
                                return;
                            }
                        }
                        else if (File.Exists(fileHttpPath))
                        {
                            // Local files are also identified by FileTypeHelper. Only a Cache copy
                            // is worked on, so the original file is not changed while signing.
                            string fileType = FileTypeHelper.GetFileType(fileHttpPath);
                            if ("ZIP".Equals(fileType))
                            {
                                FileInfo sourceFile = new FileInfo(fileHttpPath);
                                fi = new FileInfo(GlobalParams.assemblyDir + @"Cache\" + sourceFile.Name);
                                // Comparing full paths avoids copying a file onto itself when the
                                // source already lies in Cache. Otherwise the copy overwrites any
                                // earlier Cache file of the same name.
                                if (sourceFile.FullName != fi.FullName)
                                {
                                    File.Copy(sourceFile.FullName, GlobalParams.assemblyDir + @"Cache\" + sourceFile.Name, true);
                                }

                                GlobalParams.IsZip = true;
                                string message = string.Empty;
                                var list = Business.DownloadUploadMultipleFiles.GetDownloadZipFileNamesAndDeCompressFile(fi, out message)
                                    .Where(x => IsInsideFolder(GlobalParams.assemblyDir + @"Cache\" + x, GlobalParams.assemblyDir + @"Cache\"))
                                    .ToList();
                                if (!string.IsNullOrEmpty(message))
                                {
                                    MessageBox.Show(message, "提示");
                                    LogHelper.LogMessage("解压文件并且获取压缩文件中的所有文件名出现错误：" + fi.Name);
                                }

                                for (int i = 0; i < list.Count; i++)
                                {
                                    FileInfo fileInfoI = new FileInfo(GlobalParams.assemblyDir + @"Cache\" + list[i]);
                                    listBoxFileList.Items.Add(fileInfoI.Name);
                                    if (i == 0)
                                    {
                                        GlobalParams.fileOriPath = fileInfoI.FullName;
                                        signFilePath = fileInfoI.FullName;
                                        GlobalParams.fileCachePathList = new List<string> { fileInfoI.FullName };
                                        listBoxFileList.SelectedIndex = 0;
                                    }
                                    else
                                    {
                                        GlobalParams.fileCachePathList.Add(fileInfoI.FullName);
                                    }

                                    if (File.Exists(Path.ChangeExtension(fileInfoI.FullName, ".xml")))
                                    {
                                        File.Delete(Path.ChangeExtension(fileInfoI.FullName, ".xml"));
                                    }
                                }

                                GlobalParams.fileOriPathList = GlobalParams.fileCachePathList.ToArray();
                            }
                            else if ("PDF".Equals(fileType))
                            {
                                FileInfo sourceFile = new FileInfo(fileHttpPath);
                                fi = new FileInfo(GlobalParams.assemblyDir + @"Cache\" + sourceFile.Name);
                                if (sourceFile.FullName != fi.FullName)
                                {
                                    File.Copy(sourceFile.FullName, GlobalParams.assemblyDir + @"Cache\" + sourceFile.Name, true);
                                }

                                // fileOriPath keeps the original local path. The import handler
                                // can later overwrite that file with the signed copy during
                                // continuous signing.
                                GlobalParams.fileOriPath = sourceFile.FullName;
                                signFilePath = fi.FullName;

                                listBoxFileList.Items.Add(sourceFile.Name);
                                if (File.Exists(Path.ChangeExtension(fi.FullName, ".xml")))
                                {
                                    File.Delete(Path.ChangeExtension(fi.FullName, ".xml"));
                                }
                            }
                            else
                            {
                                MessageBox.Show("不支持此文件格式。", "错误");
                                return;
                            }
                        }
                        else
                        {
                            // An unusable path only produces a message. signFilePath stays empty,
                            // so the block below disables the signing buttons.
                            MessageBox.Show("请确认文件地址有效：" + fileHttpPath);
                        }
                    }

                    // Without a destination path, the whole action row in panelHand2 is hidden.
                    if (string.IsNullOrEmpty(basicSettingsDto.destPath))
                    {
                        panelHand2.Visible = false;
                    }

                    // Nothing was opened. State 1 leaves only the import button enabled, and the
                    // file list is cleared and its pane collapsed.
                    if (signFilePath == "")
                    {
                        FunctionButtonEnable(1);
                        listBoxFileList.Items.Clear();
                        splitContainer1.Panel1Collapsed = true;
                    }
                    else
                    {
                        // Single-file mode hides the list pane, and multi-file mode shows it. A
                        // destination list of equal length supplies the first target path. A
                        // length mismatch clears fileDestPath unless the input came from a ZIP.
                        if (GlobalParams.fileOriPathList == null)
                        {
                            splitContainer1.Panel1Collapsed = true;
                        }
                        else if (fileDestPathList != null && fileDestPathList.Count > 0)
                        {
                            splitContainer1.Panel1Collapsed = false;
                            if (fileDestPathList.ToArray().Length == GlobalParams.fileOriPathList.Length)
                            {
                                GlobalParams.fileDestPathList = fileDestPathList;
                                GlobalParams.fileDestPath = fileDestPathList[0];
                            }
                            else if (!GlobalParams.IsZip)
                            {
                                GlobalParams.fileDestPath = "";
                                MessageBox.Show("文件集输入路径和输出路径数量不匹配");
                            }

                        }
                        else
                        {
                            splitContainer1.Panel1Collapsed = false;
                        }

                        LogHelper.LogMessage("打开文件原地址：" + GlobalParams.fileOriPath);
                        LogHelper.LogMessage("文件副本：" + signFilePath + "；打开页码：" + openPage.ToString());
                        LogHelper.LogMessage("文件输出：" + GlobalParams.fileDestPath);

                        string strDesc;
                        // The Cache copy is opened last, once the adapter and its events exist. On
                        // success the import button is hidden and state 4 enables all four action
                        // buttons. On failure strDesc carries the reason, and the buttons keep
                        // their current state.
                        if (ocxSignPdf.AxOpenLocalPdf(signFilePath, out strDesc))
                        {
                            if (openPage > 1)
                            {
                                ocxSignPdf.AxGoToPage(openPage);
                            }

                            if (buttonOpenfiles.Visible)
                            {
                                buttonOpenfiles.Visible = false;
                            }
                            FunctionButtonEnable(4);
                        }
                        else
                        {
                            LogHelper.LogMessage(strDesc);
                            MessageBox.Show(strDesc);
                        }
                    }
                }
                else
                {
                    // No settings object was given. Logging and visibility are set up the same way
                    // as above, but the adapter follows the current GlobalParams.appType and the
                    // per-type values from settings. No file is loaded in this branch.
                    if (formSettings.LogSetting != null)
                    {
                        log4net.Config.XmlConfigurator.Configure(formSettings.LogSetting);
                    }
                    LogInternal.Init(LogHelper.LogMessage);

                    if (!formSettings.CanSet)
                    {
                        this.buttonSettings.Visible = false;
                    }

                    if (!formSettings.CanExchange)
                    {
                        this.panelAppEdition.Visible = false;
                    }

                    if (GlobalParams.appType == 1)
                    {
                        GlobalParams.serviceUrl = formSettings.BuyerServiceUrl;
                        GlobalParams.platformCode = formSettings.BuyerPlatformCode;
                        this.labelTitle.Text = "CA电子签章" + GlobalParams.ClientVersion;
                        this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.apptenderer;

                        ocxSignPdf = new OcxTrustSignPDFBuyer(axAxPDFViewer1, ScanBuyerRemoveSignQR);
                        // basicSettingsDto is always null in this branch, so the null-conditional
                        // yields null and the buyer tool code from settings is used.
                        GlobalParams.toolCode = string.IsNullOrEmpty(basicSettingsDto?.buyerToolCode) ? formSettings.BuyerToolCode : basicSettingsDto.buyerToolCode;
                    }
                    else if (GlobalParams.appType == 2)
                    {
                        GlobalParams.serviceUrl = formSettings.ExpertServiceUrl;
                        GlobalParams.platformCode = formSettings.ExpertPlatformCode;
                        // expertFaceInfos becomes null here for the same reason. The buttons are
                        // relabelled for face verification without checking verifyType.
                        expertFaceInfos = basicSettingsDto?.expertFaceInfoVos;

                        this.buttonScanSign.Text = "扫脸签章";
                        this.buttonRemoveSign.Text = "扫脸撤章";

                        this.labelTitle.Text = "CA电子签章" + GlobalParams.ClientVersion;
                        this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.appexpert;

                        ocxSignPdf = new OcxTrustSignPDFExpert(axAxPDFViewer1, ScanExpertRemoveSignQR);
                        GlobalParams.toolCode = formSettings.ExpertToolCode;
                    }
                    else
                    {
                        GlobalParams.serviceUrl = formSettings.ServiceUrl;
                        GlobalParams.platformCode = formSettings.PlatformCode;
                        this.labelTitle.Text = "CA共享互认电子签章" + GlobalParams.ClientVersion;
                        this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.appcommon;

                        ocxSignPdf = new OcxTrustSignPDFV2(axAxPDFViewer1, ScanRemoveSignQR);
                        GlobalParams.toolCode = "";
                    }


                    ocxSignPdf.OnGetImages += OcxSignPdf_OnGetImages;
                    ocxSignPdf.OnGottenImages += OcxSignPdf_OnGottenImages;
                    ocxSignPdf.OnSetSignHash += OcxSignPdf_OnSetSignHash;
                    ocxSignPdf.OnGetSignVal += OcxSignPdf_OnGetSignVal;
                    ocxSignPdf.OnGottenSignVal += OcxSignPdf_OnGottenSignVal;
                    ocxSignPdf.OnExitSign += OcxSignPdf_OnExitSign;
                }
            }
            catch (Exception ex)
            {
                // Any failure during startup, including bad Base64 or JSON in the arguments, is
                // logged and shown, and the form stays open.
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Opens a fresh settings dialog; on OK, the service URL, platform code and tool code for
        /// the current appType are copied into GlobalParams. The new instance replaces formSettings
        /// even when the dialog is cancelled. Values that came from the launch arguments are
        /// overwritten only on OK.
        /// </summary>
        private void buttonSettings_Click(object sender, EventArgs e)
        {
            formSettings = new FormSettings();

            if (formSettings.ShowDialog(this) == DialogResult.OK)
            {
                if (GlobalParams.appType == 1)
                {
                    GlobalParams.serviceUrl = formSettings.BuyerServiceUrl;
                    GlobalParams.platformCode = formSettings.BuyerPlatformCode;
                    GlobalParams.toolCode = formSettings.BuyerToolCode;
                }
                else if (GlobalParams.appType == 2)
                {
                    GlobalParams.serviceUrl = formSettings.ExpertServiceUrl;
                    GlobalParams.platformCode = formSettings.ExpertPlatformCode;
                    GlobalParams.toolCode = formSettings.ExpertToolCode;
                }
                else
                {
                    GlobalParams.serviceUrl = formSettings.ServiceUrl;
                    GlobalParams.platformCode = formSettings.PlatformCode;
                    GlobalParams.toolCode = "";
                }
            }
        }

        /// <summary>
        /// Rotates the app type through buyer (1), expert (2) and shared (any other value),
        /// replacing the adapter each time. It refuses while timerExitStatus is running, that is,
        /// while a signing session started by buttonScanSign_Click is open. The branch taken on the
        /// next click depends on GlobalParams.appType, which this method does not assign itself;
        /// each switch calls ExchangeConfig.
        /// </summary>
        private void btnVersion_Click(object sender, EventArgs e)
        {
            if (ocxSignPdf.timerExitStatus.Enabled)
            {
                return;
            }

            if (GlobalParams.appType == 1)
            {
                // Buyer to expert: ExchangeConfig receives 2, the badge and title change, and the
                // expert URL, platform code and tool code from settings take effect.
                formSettings.ExchangeConfig(2);
                this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.appexpert;
                this.labelTitle.Text = "CA电子签章" + GlobalParams.ClientVersion;
                // The loaded file path is carried into the new adapter. The viewer control is
                // shared, so the open document stays on screen.
                string pdfFilePathPublic = ocxSignPdf._pdfFilePath;
                ocxSignPdf = new OcxTrustSignPDFExpert(axAxPDFViewer1, ScanExpertRemoveSignQR);
                ocxSignPdf.OnGetImages += OcxSignPdf_OnGetImages;
                ocxSignPdf.OnGottenImages += OcxSignPdf_OnGottenImages;
                ocxSignPdf.OnSetSignHash += OcxSignPdf_OnSetSignHash;
                ocxSignPdf.OnGetSignVal += OcxSignPdf_OnGetSignVal;
                ocxSignPdf.OnGottenSignVal += OcxSignPdf_OnGottenSignVal;
                ocxSignPdf.OnExitSign += OcxSignPdf_OnExitSign;
                ocxSignPdf._pdfFilePath = pdfFilePathPublic;
                GlobalParams.serviceUrl = formSettings.ExpertServiceUrl;
                GlobalParams.platformCode = formSettings.ExpertPlatformCode;
                GlobalParams.toolCode = formSettings.ExpertToolCode;
            }
            else if (GlobalParams.appType == 2)
            {
                // Expert to shared: ExchangeConfig receives 0, and the shared service URL and
                // platform code apply with an empty tool code.
                formSettings.ExchangeConfig(0);
                this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.appcommon;
                this.labelTitle.Text = "CA共享互认电子签章" + GlobalParams.ClientVersion;
                string pdfFilePathPublic = ocxSignPdf._pdfFilePath;
                ocxSignPdf = new OcxTrustSignPDFV2(axAxPDFViewer1, ScanRemoveSignQR);
                ocxSignPdf.OnGetImages += OcxSignPdf_OnGetImages;
                ocxSignPdf.OnGottenImages += OcxSignPdf_OnGottenImages;
                ocxSignPdf.OnSetSignHash += OcxSignPdf_OnSetSignHash;
                ocxSignPdf.OnGetSignVal += OcxSignPdf_OnGetSignVal;
                ocxSignPdf.OnGottenSignVal += OcxSignPdf_OnGottenSignVal;
                ocxSignPdf.OnExitSign += OcxSignPdf_OnExitSign;
                ocxSignPdf._pdfFilePath = pdfFilePathPublic;
                GlobalParams.serviceUrl = formSettings.ServiceUrl;
                GlobalParams.platformCode = formSettings.PlatformCode;
                GlobalParams.toolCode = "";
            }
            else
            {
                // Shared or any other value to buyer: ExchangeConfig receives 1, and the buyer
                // URL, platform code and tool code apply.
                formSettings.ExchangeConfig(1);
                this.btnVersion.BackgroundImage = global::App_SignUtility.Properties.Resources.apptenderer;
                this.labelTitle.Text = "CA电子签章" + GlobalParams.ClientVersion;
                string pdfFilePathPublic = ocxSignPdf._pdfFilePath;
                ocxSignPdf = new OcxTrustSignPDFBuyer(axAxPDFViewer1, ScanBuyerRemoveSignQR);
                ocxSignPdf.OnGetImages += OcxSignPdf_OnGetImages;
                ocxSignPdf.OnGottenImages += OcxSignPdf_OnGottenImages;
                ocxSignPdf.OnSetSignHash += OcxSignPdf_OnSetSignHash;
                ocxSignPdf.OnGetSignVal += OcxSignPdf_OnGetSignVal;
                ocxSignPdf.OnGottenSignVal += OcxSignPdf_OnGottenSignVal;
                ocxSignPdf.OnExitSign += OcxSignPdf_OnExitSign;
                ocxSignPdf._pdfFilePath = pdfFilePathPublic;
                GlobalParams.serviceUrl = formSettings.BuyerServiceUrl;
                GlobalParams.platformCode = formSettings.BuyerPlatformCode;
                GlobalParams.toolCode = formSettings.BuyerToolCode;
            }
        }

        /// <summary>
        /// Opens the Cache copy that matches the selected row, which relies on the row order
        /// matching fileCachePathList. A negative index occurs when the list is cleared or
        /// refilled, and it is ignored.
        /// </summary>
        private void listBoxFileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.ListBox lb = sender as System.Windows.Forms.ListBox;
            if (lb.SelectedIndex < 0) return; // the list was cleared
            LogHelper.LogMessage("打开文件：" + lb.SelectedItem.ToString());

            string strDesc;
            if (!ocxSignPdf.AxOpenLocalPdf(GlobalParams.fileCachePathList[lb.SelectedIndex], out strDesc))
            {
                LogHelper.LogMessage(strDesc);
                MessageBox.Show(strDesc);
            }
        }

        /// <summary>
        /// Imports one or more PDFs through a file dialog. While continuous signing in function
        /// mode 0 is active, the current document is written out first, so the session can continue
        /// with the new files.
        /// </summary>
        private void buttonOpenFiles_Click(object sender, EventArgs e)
        {
            // A non-empty MouseOverBackColor is how FunctionButtonEnable marks this button
            // disabled, so the click is ignored.
            if (buttonOpenfiles.FlatAppearance.MouseOverBackColor != Color.Empty)
            {
                return;
            }

            try
            {
                // isContinueOn holds only for continuous signing in function mode 0 while the exit
                // timer runs. That is the case in which FunctionButtonEnable(1) left this button
                // enabled in the middle of a session.
                bool isContinueOn = ocxSignPdf.signFunction.isContinueSign && ocxSignPdf.signFunction.signFunctionNo == 0 && ocxSignPdf.timerExitStatus.Enabled;
                if (isContinueOn)
                {
                    LogHelper.LogMessage("已签章文件导出..." + GlobalParams.fileOriPath);
                    // If the viewer already shows the original path, closing the file is enough.
                    // Otherwise the signed Cache copy goes back to its origin: a URL source with a
                    // URL target is uploaded, a URL source with a local target is just closed, and
                    // a local source file is overwritten.
                    if (ocxSignPdf._pdfFilePath == GlobalParams.fileOriPath)
                    {
                        axAxPDFViewer1.CloseFile();
                        ocxSignPdf._pdfFilePath = "";
                    }
                    else
                    {
                        if (GlobalParams.fileOriPath.StartsWith("http"))
                        {
                            if (GlobalParams.fileDestPath.StartsWith("http"))
                            {
                                WebClient client = new WebClient();
                                try
                                {
                                    // 第 1 参数是接收文件的服务器路径
                                    // 第 2 个参数 制定POST
                                    // 第 3 个参数是本地文件路径 
                                    byte[] result = client.UploadFile(new Uri(GlobalParams.fileDestPath), "POST", ocxSignPdf._pdfFilePath);
                                    string responseText = Encoding.UTF8.GetString(result);
                                    client.Dispose();
                                }
                                catch (Exception ex)
                                {
                                    // On upload failure the import stops before the file dialog,
                                    // and the signed document stays open in the viewer.
                                    client.Dispose();
                                    LogHelper.LogMessage("上传文件异常，URL：" + GlobalParams.fileDestPath);
                                    LogHelper.LogException(ex);
                                    MessageBox.Show("上传文件异常：" + ex.Message);
                                    return;
                                }

                                axAxPDFViewer1.CloseFile();
                                ocxSignPdf._pdfFilePath = "";
                            }
                            else
                            {
                                axAxPDFViewer1.CloseFile();
                                ocxSignPdf._pdfFilePath = "";
                            }
                        }
                        else
                        {
                            // The local original is overwritten with the signed Cache copy.
                            File.Copy(ocxSignPdf._pdfFilePath, GlobalParams.fileOriPath, true);
                            axAxPDFViewer1.CloseFile();
                            ocxSignPdf._pdfFilePath = "";
                        }
                    }
                }

                LogHelper.LogMessage("打开签章文件...");
                OpenFileDialog openDialog = new OpenFileDialog();
                openDialog.Title = "打开PDF文件";
                // The dialog starts in the Recent folder and allows several PDFs to be chosen at
                // once.
                openDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
                openDialog.Filter = "PDF文件|*.pdf";
                openDialog.RestoreDirectory = true;
                openDialog.Multiselect = true;
                openDialog.FilterIndex = 1; //设置默认文件类型显示顺序
                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    // Choosing several files switches to multi-file mode and shows the list pane.
                    // Here fileOriPathList holds the chosen original paths, unlike ZIP input,
                    // where it holds Cache paths.
                    if (openDialog.FileNames.Length > 1)
                    {
                        splitContainer1.Panel1Collapsed = false;
                        GlobalParams.fileOriPathList = openDialog.FileNames;

                        for (int i = 0; i < openDialog.FileNames.Length; i++)
                        {
                            // Each file is copied into Cache under its bare name, so the cached
                            // name and the list text match.
                            FileInfo fileInfoI = new FileInfo(GlobalParams.assemblyDir + @"Cache\" + openDialog.SafeFileNames[i]);

                            // The copy and the stale-sidecar removal happen only when the chosen
                            // file is not already the Cache file. Picking a file straight from
                            // Cache therefore keeps its signing record.
                            if (openDialog.FileNames[i] != fileInfoI.FullName)
                            {
                                File.Copy(openDialog.FileNames[i], fileInfoI.FullName, true);
                                if (File.Exists(Path.ChangeExtension(fileInfoI.FullName, ".xml")))
                                {
                                    File.Delete(Path.ChangeExtension(fileInfoI.FullName, ".xml"));
                                }
                            }

                            // The first file resets the list. Selecting row 0 triggers
                            // SelectedIndexChanged, which opens fileCachePathList[0], so the cache
                            // list must be rebuilt before that selection. Later files are only
                            // appended and open when the user selects them.
                            if (i == 0)
                            {
                                GlobalParams.fileOriPath = openDialog.FileNames[i];
                                GlobalParams.fileCachePathList = new List<string> { fileInfoI.FullName };

                                listBoxFileList.Items.Clear();

                                listBoxFileList.Items.Add(openDialog.SafeFileNames[i]);
                                listBoxFileList.SelectedIndex = 0;

                                // Outside continuous signing, all four buttons are enabled. During
                                // continuous signing, the state set by the signing flow is kept.
                                if (!isContinueOn)
                                {
                                    FunctionButtonEnable(4);
                                }
                                LogHelper.LogMessage("打开签章文件成功");
                            }
                            else
                            {
                                GlobalParams.fileCachePathList.Add(fileInfoI.FullName);
                                listBoxFileList.Items.Add(openDialog.SafeFileNames[i]);
                            }
                        }
                    }
                    else
                    {
                        // For one file, the pane is collapsed and the Cache copy is opened
                        // directly, without going through the list selection.
                        splitContainer1.Panel1Collapsed = true;
                        FileInfo fileInfo = new FileInfo(GlobalParams.assemblyDir + @"Cache\" + openDialog.SafeFileName);
                        if (openDialog.FileName != fileInfo.FullName)
                        {
                            File.Copy(openDialog.FileName, GlobalParams.assemblyDir + @"Cache\" + openDialog.SafeFileName, true);
                            if (File.Exists(Path.ChangeExtension(fileInfo.FullName, ".xml")))
                            {
                                File.Delete(Path.ChangeExtension(fileInfo.FullName, ".xml"));
                            }
                        }
                        GlobalParams.fileOriPath = openDialog.FileName;

                        string strDesc;
                        if (!ocxSignPdf.AxOpenLocalPdf(fileInfo.FullName, out strDesc))
                        {
                            LogHelper.LogMessage(strDesc);
                            MessageBox.Show(strDesc);
                        }

                        if (!isContinueOn)
                        {
                            FunctionButtonEnable(4);
                        }
                        LogHelper.LogMessage("打开签章文件成功");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs one signing pass: identify the signer, load the seal images, let the user choose
        /// one in FormSelectedPic, then hand it to the adapter to place. A successful placement
        /// returns at once and leaves the session open, with timerExitStatus running, for the
        /// adapter to finish. Every other outcome falls through to SetExitSign, which closes the
        /// session.
        /// </summary>
        private void buttonScanSign_Click(object sender, EventArgs e)
        {
            if (buttonScanSign.FlatAppearance.MouseOverBackColor != Color.Empty)
            {
                return;
            }

            bool isSuccess = false;
            string strDesc;

            // The face flow runs only in expert mode with verifyType 01. Every other combination
            // takes the QR flow below.
            if (GlobalParams.appType == 2 && "01".Equals(GlobalParams.verifyType))
            {
                string expertIdCard = "";
                try
                {
                    LogHelper.LogMessage("开始刷脸签章...");
                    if (ScanFaceValidation("", out expertIdCard, out strDesc))
                    {
                        ExpertFaceSignImageVo expertFaceSignImageVoResult;
                        // The seal lookup is keyed by HttpRequestManagerV2.GetMd5Str32 of the
                        // returned ID card number, not by the number itself.
                        if (HttpRequestManagerV2.GetSealImageListByFaceInfo(GlobalParams.serviceUrl, HttpRequestManagerV2.GetMd5Str32(expertIdCard), GlobalParams.toolCode, out expertFaceSignImageVoResult, out strDesc))
                        {
                            if (expertFaceSignImageVoResult != null && expertFaceSignImageVoResult.faceSealImages != null && expertFaceSignImageVoResult.faceSealImages.Count > 0)
                            {
                                // A JSON round trip copies the face result's same-named properties
                                // into QRCodeVo and UserInfoVo. The certificate serial is then
                                // copied by hand from signCertSn into certSn.
                                QRCodeVo qrCodeVo = JsonConvert.DeserializeObject<QRCodeVo>(JsonConvert.SerializeObject(expertFaceSignImageVoResult));
                                UserInfoVo user = JsonConvert.DeserializeObject<UserInfoVo>(JsonConvert.SerializeObject(expertFaceSignImageVoResult));
                                user.certSn = expertFaceSignImageVoResult.signCertSn;

                                ocxSignPdf.LoadUserInfo(GlobalParams.serviceUrl, GlobalParams.platformCode, qrCodeVo, user, GlobalParams.toolCode);
                                // The running timer marks the session as active. btnVersion_Click
                                // and the import handler read it, and the catch below stops it if
                                // anything throws.
                                ocxSignPdf.timerExitStatus.Start();

                                List<SignImageVo> signImageList = new List<SignImageVo>();
                                LogHelper.LogMessage("正在获取图章信息...");
                                foreach (ExpertSignImageVo item in expertFaceSignImageVoResult.faceSealImages)
                                {
                                    SignImageVo signItem = VoConverter.ConvertSignImageFromExpert(item);
                                    // After conversion, sealToOrgId is filled from the expert
                                    // seal's sealId.
                                    signItem.sealToOrgId = item.sealId;

                                    signImageList.Add(signItem);
                                }
                                // FormSelectedPic receives the seal list and the page count. While
                                // it is open the adapter holds it in subform, which is cleared on
                                // both outcomes.
                                FormSelectedPic formSelectedPic = new FormSelectedPic(signImageList, ocxSignPdf.AxGetPageCount());
                                ocxSignPdf.subform = formSelectedPic;

                                // FormMantel is shown over the main form at the same position and
                                // size and acts as the owner of the seal dialog. It is closed on
                                // both outcomes.
                                FormMantel formMantel = new FormMantel(Location.X, Location.Y, Width, Height);
                                formMantel.Show(this);
                                if (formSelectedPic.ShowDialog(formMantel) == DialogResult.OK)
                                {
                                    ocxSignPdf.subform = null;
                                    formMantel.Close();

                                    ocxSignPdf.signFunction = formSelectedPic.signFunction;
                                    // Function mode 0 leaves only the import button enabled (state
                                    // 1), and any other mode disables all four buttons (state 0).
                                    // OnExitSign later restores state 4.
                                    if (ocxSignPdf.signFunction.signFunctionNo == 0)
                                    {
                                        FunctionButtonEnable(1);
                                    }
                                    else
                                    {
                                        FunctionButtonEnable(0);
                                    }

                                    // Continuous signing shows the exit button and its spacer
                                    // panel, once per session. OnExitSign hides them again.
                                    if (ocxSignPdf.signFunction.isContinueSign && !buttonExitSign.Visible)
                                    {
                                        buttonExitSign.Visible = true;
                                        panelHand23.Visible = true;
                                    }

                                    LogHelper.LogMessage("正在定位签章...");
                                    // A successful placement returns here and skips SetExitSign.
                                    // On failure, a message is shown only when strDesc carries
                                    // one.
                                    isSuccess = ocxSignPdf.LocateSelectedSignImage(formSelectedPic._selectedSignImage, out strDesc);
                                    if (isSuccess)
                                    {
                                        return;
                                    }
                                    else if (!string.IsNullOrEmpty(strDesc))
                                    {
                                        MessageBox.Show(strDesc);
                                    }
                                }
                                else
                                {
                                    ocxSignPdf.subform = null;
                                    formMantel.Close();
                                }
                            }
                        }
                        else
                        {
                            LogHelper.LogMessage(strDesc);
                            MessageBox.Show(strDesc);
                        }
                    }
                    else if (!string.IsNullOrEmpty(strDesc))
                    {
                        LogHelper.LogMessage(strDesc);
                        MessageBox.Show(strDesc);
                    }
                }
                catch (Exception ex)
                {
                    ocxSignPdf.timerExitStatus.Stop();

                    LogHelper.LogException(ex);
                    MessageBox.Show(ex.Message);
                }

                // Reached on cancel, failure or exception, and ends the session; its result is not
                // checked.
                ocxSignPdf.SetExitSign(out strDesc);
            }
            else
            {
                try
                {
                    LogHelper.LogMessage("开始扫码签章...");
                    FormScanQRCodeV2 fsqr;
                    // The QR request type follows appType: buyer and expert requests carry the
                    // tool code, while the shared one carries only the platform code. On OK the
                    // scanned QR code and user are loaded into the adapter. A cancel with an empty
                    // ErrorDesc closes without a message.
                    if (GlobalParams.appType == 1)
                    {
                        fsqr = new FormScanQRCodeV2(GlobalParams.serviceUrl, new BuyerSignQRCodeDto { platformCode = GlobalParams.platformCode, toolCode = GlobalParams.toolCode }, "扫码签章");
                    }
                    else if (GlobalParams.appType == 2)
                    {
                        fsqr = new FormScanQRCodeV2(GlobalParams.serviceUrl, new ExpertSignQRCodeDto { platformCode = GlobalParams.platformCode, toolCode = GlobalParams.toolCode }, "扫码签章");
                    }
                    else
                    {
                        fsqr = new FormScanQRCodeV2(GlobalParams.serviceUrl, new SignQRCodeDto { platformCode = GlobalParams.platformCode }, "扫码签章");
                    }
                    if (fsqr.ShowDialog(this) == DialogResult.OK)
                    {
                        ocxSignPdf.LoadUserInfo(GlobalParams.serviceUrl, GlobalParams.platformCode, fsqr.scanQRCode.QRCode, fsqr.scanQRCode.User, GlobalParams.toolCode);
                        isSuccess = true;
                    }
                    else if (!string.IsNullOrEmpty(fsqr.scanQRCode.ErrorDesc))
                    {
                        LogHelper.LogMessage(fsqr.scanQRCode.ErrorDesc);
                        MessageBox.Show(fsqr.scanQRCode.ErrorDesc);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogException(ex);
                    MessageBox.Show(ex.Message);
                }

                // No identity means no session was started, so the method returns without calling
                // SetExitSign.
                if (!isSuccess)
                {
                    return;
                }

                try
                {
                    isSuccess = false;
                    // The session timer starts before the seal list is fetched, so even a failed
                    // fetch is closed by SetExitSign below.
                    ocxSignPdf.timerExitStatus.Start();

                    LogHelper.LogMessage("正在获取图章信息...");
                    List<SignImageVo> signImageList;
                    // The adapter supplies the seal images, using the user info loaded above.
                    if (ocxSignPdf.GetSealImageListInfo(out signImageList, out strDesc))
                    {
                        FormSelectedPic formSelectedPic = new FormSelectedPic(signImageList, ocxSignPdf.AxGetPageCount());
                        ocxSignPdf.subform = formSelectedPic;
                        if (formSelectedPic.ShowDialog(this) == DialogResult.OK)
                        {
                            ocxSignPdf.subform = null;

                            ocxSignPdf.signFunction = formSelectedPic.signFunction;
                            if (ocxSignPdf.signFunction.signFunctionNo == 0)
                            {
                                FunctionButtonEnable(1);
                            }
                            else
                            {
                                FunctionButtonEnable(0);
                            }

                            if (ocxSignPdf.signFunction.isContinueSign && !buttonExitSign.Visible)
                            {
                                buttonExitSign.Visible = true;
                                panelHand23.Visible = true;
                            }

                            LogHelper.LogMessage("正在定位签章...");
                            isSuccess = ocxSignPdf.LocateSelectedSignImage(formSelectedPic._selectedSignImage, out strDesc);
                            if (isSuccess)
                            {
                                return;
                            }
                            else if (!string.IsNullOrEmpty(strDesc))
                            {
                                MessageBox.Show(strDesc);
                            }
                        }
                        else
                        {
                            ocxSignPdf.subform = null;
                        }
                    }
                    else
                    {
                        LogHelper.LogMessage(strDesc);
                        MessageBox.Show(strDesc);
                    }
                }
                catch (Exception ex)
                {
                    ocxSignPdf.timerExitStatus.Stop();

                    LogHelper.LogException(ex);
                    MessageBox.Show(ex.Message);
                }

                ocxSignPdf.SetExitSign(out strDesc);
            }
        }

        /// <summary>
        /// Face verification, used both for signing (empty certSubjectCN) and for removal (a
        /// certificate serial). It fetches the expert list and a tid, opens ExpertChoiceForm with
        /// them, and after OK polls for the face-swipe result by tid up to twice. It returns true
        /// with expertIdCard set only when a result carries a non-empty ID card. strDesc holds the
        /// message from the last lookup.
        /// </summary>
        private bool ScanFaceValidation(string certSubjectCN, out string expertIdCard, out string strDesc)
        {
            bool result = false;
            expertIdCard = "";
            ExpertFaceInfoListVo expertFaceInfoListVoResult;
            if (!HttpRequestManagerV2.GetExpertList(GlobalParams.serviceUrl, certSubjectCN, expertFaceInfos, out expertFaceInfoListVoResult, out strDesc))
            {
                return result;
            }

            // The face-swipe callback address is built by appending a fixed path to serviceUrl, so
            // serviceUrl must end with a slash.
            string signApiAddress = GlobalParams.serviceUrl + "receiveAppLogController/receiveFaceswipingInfo";
            AutographDto autographDto = new AutographDto
            {
                ApiAddress = GlobalParams.serviceUrl,
                SignApiAddress = signApiAddress,
                APPID = "YOUR_APP_ID",
                SDKKEY32 = "YOUR_SDK_KEY",
                SDKKEY64 = "YOUR_SDK_KEY",
                Tid = expertFaceInfoListVoResult.tid,
                expertInfoDtos = new List<ExpertInfoDto>()
            };

            // Each expert returned by the service becomes an ExpertInfoDto with ID card, mobile
            // number and name for the choice form.
            foreach (ExpertFaceInfoVo expertFaceInfoVo in expertFaceInfoListVoResult.ExpertsInfo)
            {
                autographDto.expertInfoDtos.Add(new ExpertInfoDto { expertIdCard = expertFaceInfoVo.expertIdCard, expertMobileNum = expertFaceInfoVo.expertMobileNum, expertName = expertFaceInfoVo.expertName });
            }

            var fsqr = new ExpertChoiceForm(autographDto);
            fsqr.ShowDialog(this);

            if (fsqr.DialogResult == DialogResult.OK)
            {
                // Two attempts, one second apart. Trace: at i=2 the query finds no ID card, so the
                // loop sleeps 1000 ms; at i=1 it queries once more without sleeping, and the loop
                // ends. If the query itself fails, the sleep is skipped and the second attempt
                // follows immediately.
                for (int i = 2; i > 0; i--)
                {
                    if (!result && HttpRequestManagerV2.GetFaceswipingInfoByTid(GlobalParams.serviceUrl, expertFaceInfoListVoResult.tid, out ExpertFaceInfoVo expertFaceInfoVoResult, out strDesc))
                    {
                        if (expertFaceInfoVoResult != null && !string.IsNullOrEmpty(expertFaceInfoVoResult.expertIdCard))
                        {
                            expertIdCard = expertFaceInfoVoResult.expertIdCard;
                            result = true;
                            break;
                        }
                        else
                        {
                            if (i > 1)
                            {
                                System.Threading.Thread.Sleep(1000);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Ends continuous signing when the user asks. The adapter reports any failure through
        /// strDesc.
        /// </summary>
        private void buttonExitSign_Click(object sender, EventArgs e)
        {
            try
            {
                LogHelper.LogMessage("退出连续签章...");
                string strDesc;
                if (!ocxSignPdf.SetExitSign(out strDesc))
                {
                    MessageBox.Show(strDesc);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Removes the most recent signature. It reads that signature's certificate serial, has the
        /// signer confirm through the type-specific scan, then asks the adapter to remove the
        /// signature and records the removal in the sidecar.
        /// </summary>
        private void buttonRemoveSign_Click(object sender, EventArgs e)
        {
            if (buttonRemoveSign.FlatAppearance.MouseOverBackColor != Color.Empty)
            {
                return;
            }

            try
            {
                LogHelper.LogMessage("扫码撤章...");
                string strDesc, strSignatureValue, pubCert, strCertSN;
                // Without a serial for the last signature there is nothing to remove, so the
                // adapter's message is shown and the method stops.
                if (!ocxSignPdf.AxGetLastSignCertSN(out strCertSN, out strDesc))
                {
                    MessageBox.Show(strDesc);
                    return;
                }

                bool isGetSignatureValue;
                if (GlobalParams.appType == 1)
                {
                    isGetSignatureValue = ScanBuyerRemoveSignQR(GlobalParams.serviceUrl, GlobalParams.platformCode, GlobalParams.toolCode, strCertSN, out strSignatureValue, out pubCert, out strDesc);
                }
                else if (GlobalParams.appType == 2)
                {
                    isGetSignatureValue = ScanExpertRemoveSignQR(GlobalParams.serviceUrl, GlobalParams.platformCode, GlobalParams.toolCode, strCertSN, out strSignatureValue, out pubCert, out strDesc);
                }
                else
                {
                    isGetSignatureValue = ScanRemoveSignQR(GlobalParams.serviceUrl, GlobalParams.platformCode, strCertSN, out strSignatureValue, out pubCert, out strDesc);
                }

                if (isGetSignatureValue)
                {
                    // pubCert is passed by reference: it supplies the scanned certificate and, on
                    // failure, comes back holding the error text shown below. In the face path of
                    // ScanExpertRemoveSignQR it arrives empty.
                    if (ocxSignPdf.AxRemoveLastSignature(ref pubCert))
                    {
                        // The removal is recorded through GenerateFileSignatureXml with the
                        // RemoveSign tag, an empty value and index -1.
                        ocxSignPdf.GenerateFileSignatureXml("RemoveSign", "", -1);
                        LogHelper.LogMessage("扫码撤章...完成");
                    }
                    else
                    {
                        MessageBox.Show(pubCert);
                    }
                }
                else if (!string.IsNullOrEmpty(strDesc))
                {
                    LogHelper.LogMessage(strDesc);
                    MessageBox.Show(strDesc);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Override for the close button. If every loaded file already has a signing record,
        /// closing runs the export instead of asking. Otherwise the user confirms before the form
        /// closes.
        /// </summary>
        protected override void Form_Close(object sender, EventArgs e)
        {
            if (CheckPdfSignedWithNoTips())
            {
                this.buttonOutput_Click(null, null);
            }
            else
            {
                if (MessageBox.Show("确定退出程序吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// 导出文件
        /// </summary>
        private void buttonOutput_Click(object sender, EventArgs e)
        {
            // Exports the signed results in a fixed order. CheckPdfSigned collects one
            // SignFileInfoDto per file and may ask about unsigned files. GetPageCountAndWriteInXml
            // then stores page counts in each entry and sidecar, and only after that is the
            // disabled state checked. A null fileOriPathList means single-file mode; otherwise the
            // export runs in multi-file mode.
            List<SignFileInfoDto> signFiles = new List<SignFileInfoDto>();
            if (!CheckPdfSigned(signFiles))
            {
                return;
            }
            if (!GetPageCountAndWriteInXml(signFiles))
            {
                return;
            }

            if (buttonOutput.FlatAppearance.MouseOverBackColor != Color.Empty)
            {
                return;
            }

            LogHelper.LogMessage("已签章文件导出...");

            if (GlobalParams.fileOriPathList == null)//单文件
            {
                // Single file with no target: a save dialog picks the target, and the form stays
                // open afterwards with only the import button enabled.
                if (GlobalParams.fileDestPath == "")
                {
                    try
                    {
                        SaveFileDialog saveFileDialog = new SaveFileDialog();

                        // A URL source is offered as the proposed file name. A local source
                        // preselects its folder and name.
                        if (GlobalParams.fileOriPath.StartsWith("http"))
                        {
                            saveFileDialog.FileName = GlobalParams.fileOriPath;
                        }
                        else
                        {
                            FileInfo fiOriFilePath = new FileInfo(GlobalParams.fileOriPath);
                            saveFileDialog.InitialDirectory = fiOriFilePath.DirectoryName;
                            saveFileDialog.FileName = fiOriFilePath.Name;
                        }
                        saveFileDialog.Title = "保存PDF文件到";
                        saveFileDialog.Filter = "PDF文件|*.pdf";
                        saveFileDialog.RestoreDirectory = true;
                        saveFileDialog.FilterIndex = 1; //设置默认文件类型显示顺序
                        if (saveFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            GlobalParams.fileDestPath = saveFileDialog.FileName;

                            // When the chosen target is the loaded file itself, nothing is copied
                            // and the viewer is only closed.
                            if (ocxSignPdf._pdfFilePath == GlobalParams.fileDestPath)
                            {
                                axAxPDFViewer1.CloseFile();
                                ocxSignPdf._pdfFilePath = "";
                            }
                            else
                            {
                                FileInfo fi = new FileInfo(GlobalParams.fileDestPath);
                                if (!Directory.Exists(fi.DirectoryName))
                                {
                                    Directory.CreateDirectory(fi.DirectoryName);
                                }
                                // The PDF and, when present, its sidecar .xml are copied side by
                                // side at the target, so the signing record travels with the file.
                                File.Copy(ocxSignPdf._pdfFilePath, GlobalParams.fileDestPath, true);
                                if (File.Exists(Path.ChangeExtension(ocxSignPdf._pdfFilePath, ".xml")))
                                {
                                    File.Copy(Path.ChangeExtension(ocxSignPdf._pdfFilePath, ".xml"), Path.ChangeExtension(GlobalParams.fileDestPath, ".xml"), true);
                                }
                                axAxPDFViewer1.CloseFile();
                                ocxSignPdf._pdfFilePath = "";
                            }

                            FunctionButtonEnable(1);

                            LogHelper.LogMessage("已签章文件导出成功..." + GlobalParams.fileDestPath);

                            // The paths are cleared after a successful save, so the next import
                            // starts a new session.
                            GlobalParams.fileOriPath = "";
                            ocxSignPdf._pdfFilePath = "";
                            GlobalParams.fileDestPath = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogException(ex);
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    // Single file with a target from the launch settings. After writing, the
                    // callback may run and the form closes.
                    try
                    {
                        if (ocxSignPdf._pdfFilePath == GlobalParams.fileDestPath)
                        {
                            axAxPDFViewer1.CloseFile();
                            ocxSignPdf._pdfFilePath = "";
                        }
                        else
                        {
                            // URL targets are uploaded by multipart POST; a ZIP source is
                            // compressed and uploaded as a whole instead. A failure shows a
                            // message and returns without closing the form.
                            if (GlobalParams.fileDestPath.StartsWith("http"))
                            {
                                if (GlobalParams.IsZip)
                                {
                                    string message = string.Empty;
                                    if (!Business.DownloadUploadMultipleFiles.CompressFileAndUpload(out message))
                                    {
                                        MessageBox.Show(message, "错误");
                                        return;
                                    }
                                }
                                else
                                {
                                    WebClient client = new WebClient();
                                    try
                                    {
                                        // 第 1 参数是接收文件的服务器路径
                                        // 第 2 个参数 制定POST
                                        // 第 3 个参数是本地文件路径 
                                        byte[] result = client.UploadFile(new Uri(GlobalParams.fileDestPath), "POST", ocxSignPdf._pdfFilePath);
                                        string responseText = Encoding.UTF8.GetString(result);
                                        LogHelper.LogMessage("文件上传请求响应..." + responseText);
                                        client.Dispose();
                                    }
                                    catch (Exception ex)
                                    {
                                        client.Dispose();
                                        LogHelper.LogMessage("上传文件异常，URL：" + GlobalParams.fileDestPath);
                                        LogHelper.LogException(ex);
                                        MessageBox.Show("上传文件异常：" + ex.Message);
                                        return;
                                    }

                                    axAxPDFViewer1.CloseFile();
                                    ocxSignPdf._pdfFilePath = "";
                                }
                            }
                            else
                            {
                                // For local targets, ZIP input is compressed and exported.
                                // Otherwise the PDF and its sidecar are copied, and the folder is
                                // created when needed.
                                if (GlobalParams.IsZip)
                                {
                                    string message = string.Empty;
                                    if (!Business.DownloadUploadMultipleFiles.CompressFileAndExport(out message))
                                    {
                                        MessageBox.Show(message, "错误");
                                        return;
                                    }
                                }
                                else
                                {
                                    FileInfo fi = new FileInfo(GlobalParams.fileDestPath);
                                    if (!Directory.Exists(fi.DirectoryName))
                                    {
                                        Directory.CreateDirectory(fi.DirectoryName);
                                    }
                                    File.Copy(ocxSignPdf._pdfFilePath, GlobalParams.fileDestPath, true);
                                    if (File.Exists(Path.ChangeExtension(ocxSignPdf._pdfFilePath, ".xml")))
                                    {
                                        File.Copy(Path.ChangeExtension(ocxSignPdf._pdfFilePath, ".xml"), Path.ChangeExtension(GlobalParams.fileDestPath, ".xml"), true);
                                    }
                                    axAxPDFViewer1.CloseFile();
                                    ocxSignPdf._pdfFilePath = "";
                                }
                            }
                        }
                        // The callback runs only when a callback request was configured, and its
                        // result message is not checked.
                        if (signFiles.Count > 0 && !string.IsNullOrEmpty(GlobalParams.callbackrequest))
                        {
                            string message = string.Empty;
                            HttpRequestManagerV2.CallbackAfterSigning(signFiles, out message);
                        }
                        LogHelper.LogMessage("已签章文件导出成功..." + GlobalParams.fileDestPath);
                        Close();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogException(ex);
                        MessageBox.Show(ex.Message);
                    }
                }
            }
            else//多文件
            {
                // Multi-file mode with no target: the target list starts as a copy of the source
                // list. For local sources a folder picker chooses one folder, and each file is
                // written there under its source name; URL entries are uploaded to their own
                // address. Entries whose Cache path equals the target are skipped, and the form
                // stays open afterwards.
                if (string.IsNullOrEmpty(GlobalParams.fileDestPath))
                {
                    GlobalParams.fileDestPathList = GlobalParams.fileOriPathList.ToList();

                    try
                    {
                        string destFolderPath = string.Empty;
                        if (!GlobalParams.fileDestPathList[0].StartsWith("http"))
                        {
                            CommonOpenFileDialog openDialog = new CommonOpenFileDialog();
                            openDialog.IsFolderPicker = true;
                            openDialog.Title = "选择文件夹";
                            openDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                            if (openDialog.ShowDialog() == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                            {
                                destFolderPath = openDialog.FileName;
                            }
                            else
                            {
                                MessageBox.Show("请选择导出文件路径！");
                                return;
                            }
                        }
                        for (int i = 0; i < GlobalParams.fileDestPathList.Count; i++)
                        {
                            if (GlobalParams.fileCachePathList[i] != GlobalParams.fileDestPathList[i])
                            {
                                if (GlobalParams.fileDestPathList[i].StartsWith("http"))
                                {
                                    WebClient client = new WebClient();
                                    try
                                    {
                                        // 第 1 参数是接收文件的服务器路径
                                        // 第 2 个参数 制定POST
                                        // 第 3 个参数是本地文件路径 
                                        byte[] result = client.UploadFile(new Uri(GlobalParams.fileDestPathList[i]), "POST", GlobalParams.fileCachePathList[i]);
                                        string responseText = Encoding.UTF8.GetString(result);
                                        LogHelper.LogMessage("文件上传请求响应..." + responseText);
                                        client.Dispose();
                                    }
                                    catch (Exception ex)
                                    {
                                        client.Dispose();
                                        LogHelper.LogMessage("上传文件异常，URL：" + GlobalParams.fileDestPathList[i]);
                                        LogHelper.LogException(ex);
                                        MessageBox.Show("上传文件异常：" + ex.Message);
                                        return;
                                    }
                                }
                                else
                                {
                                    // The target is the chosen folder plus the source file name.
                                    // Example: folder D:\out and source C:\in\a.pdf give
                                    // D:\out\a.pdf, with a.xml copied beside it when the sidecar
                                    // exists.
                                    string fileDestPath = destFolderPath + @"\" + Path.GetFileName(GlobalParams.fileDestPathList[i]);
                                    FileInfo fi = new FileInfo(fileDestPath);
                                    if (!Directory.Exists(fi.DirectoryName))
                                    {
                                        Directory.CreateDirectory(fi.DirectoryName);
                                    }
                                    File.Copy(GlobalParams.fileCachePathList[i], fileDestPath, true);
                                    if (File.Exists(Path.ChangeExtension(GlobalParams.fileCachePathList[i], ".xml")))
                                    {
                                        File.Copy(Path.ChangeExtension(GlobalParams.fileCachePathList[i], ".xml"), Path.ChangeExtension(fileDestPath, ".xml"), true);
                                    }
                                }
                            }

                            LogHelper.LogMessage("已签章文件导出成功..." + GlobalParams.fileDestPathList[i]);
                        }

                        // The viewer is closed only after every file has been written, and a
                        // message confirms the export.
                        axAxPDFViewer1.CloseFile();
                        ocxSignPdf._pdfFilePath = "";

                        MessageBox.Show("导出成功。");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogException(ex);
                        MessageBox.Show(ex.Message);
                    }

                }
                else if (GlobalParams.fileDestPathList?.Count == GlobalParams.fileOriPathList?.Length || GlobalParams.IsZip)
                {
                    // Multi-file mode with a target. The export proceeds when the target list
                    // matches the source list in length, or for ZIP input, which the compress
                    // helpers write as one archive. The callback runs only in the ZIP case, and
                    // the form closes on success.
                    try
                    {
                        if (GlobalParams.IsZip)
                        {
                            string message = string.Empty;
                            bool succeeded = false;
                            if (GlobalParams.fileDestPath.StartsWith("http"))
                            {
                                succeeded = Business.DownloadUploadMultipleFiles.CompressFileAndUpload(out message);
                            }
                            else
                            {
                                succeeded = Business.DownloadUploadMultipleFiles.CompressFileAndExport(out message);
                            }
                            if (!succeeded)
                            {
                                MessageBox.Show(message, "错误");
                                return;
                            }
                            if (signFiles.Count > 0 && !string.IsNullOrEmpty(GlobalParams.callbackrequest))
                            {
                                string callbackMessage = string.Empty;
                                HttpRequestManagerV2.CallbackAfterSigning(signFiles, out callbackMessage);
                            }
                        }
                        else
                        {
                            // For each file, the Cache copy goes to fileDestPathList[i]: it is
                            // uploaded for URL targets and copied with its sidecar otherwise. The
                            // first upload failure stops the remaining files.
                            for (int i = 0; i < GlobalParams.fileDestPathList.Count; i++)
                            {
                                if (GlobalParams.fileCachePathList[i] != GlobalParams.fileDestPathList[i])
                                {
                                    if (GlobalParams.fileDestPathList[i].StartsWith("http"))
                                    {
                                        WebClient client = new WebClient();
                                        try
                                        {
                                            // 第 1 参数是接收文件的服务器路径
                                            // 第 2 个参数 制定POST
                                            // 第 3 个参数是本地文件路径 
                                            byte[] result = client.UploadFile(new Uri(GlobalParams.fileDestPathList[i]), "POST", GlobalParams.fileCachePathList[i]);
                                            string responseText = Encoding.UTF8.GetString(result);
                                            LogHelper.LogMessage("文件上传请求响应..." + responseText);
                                            client.Dispose();
                                        }
                                        catch (Exception ex)
                                        {
                                            client.Dispose();
                                            LogHelper.LogMessage("上传文件异常，URL：" + GlobalParams.fileDestPathList[i]);
                                            LogHelper.LogException(ex);
                                            MessageBox.Show("上传文件异常：" + ex.Message);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        FileInfo fi = new FileInfo(GlobalParams.fileDestPathList[i]);
                                        if (!Directory.Exists(fi.DirectoryName))
                                        {
                                            Directory.CreateDirectory(fi.DirectoryName);
                                        }
                                        File.Copy(GlobalParams.fileCachePathList[i], GlobalParams.fileDestPathList[i], true);
                                        if (File.Exists(Path.ChangeExtension(GlobalParams.fileCachePathList[i], ".xml")))
                                        {
                                            File.Copy(Path.ChangeExtension(GlobalParams.fileCachePathList[i], ".xml"), Path.ChangeExtension(GlobalParams.fileDestPathList[i], ".xml"), true);
                                        }
                                    }
                                }

                                LogHelper.LogMessage("已签章文件导出成功..." + GlobalParams.fileDestPathList[i]);
                            }
                        }

                        axAxPDFViewer1.CloseFile();
                        ocxSignPdf._pdfFilePath = "";

                        Close();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogException(ex);
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    // On a length mismatch, the target is cleared and nothing is written.
                    GlobalParams.fileDestPath = "";
                    MessageBox.Show("文件集输入路径和输出路径数量不匹配");
                }
            }
        }

        /// <summary>
        /// Reads each PDF's page count with the iTextSharp PdfReader, stores it as text in the
        /// matching signFiles entry and writes it into the sidecar. Entries are matched by file
        /// name, so every path needs an entry. CheckPdfSigned provides one for each path it
        /// examines, using the same single-file or multi-file choice. Any failure shows a message
        /// and returns false, which stops the export.
        /// </summary>
        private bool GetPageCountAndWriteInXml(List<SignFileInfoDto> signFiles)
        {
            try
            {
                int pdfPages = 0;
                if (GlobalParams.fileCachePathList == null || GlobalParams.fileCachePathList.Count == 0)
                {
                    // The reader is disposed before the sidecar is touched, which releases the PDF
                    // file.
                    using (PdfReader pr = new PdfReader(ocxSignPdf._pdfFilePath))
                    {
                        pdfPages = pr.NumberOfPages;
                    }
                    signFiles.Find(x => x.filename.Equals(Path.GetFileName(ocxSignPdf._pdfFilePath))).page = pdfPages.ToString();
                    WritePageNumberInXml(ocxSignPdf._pdfFilePath, pdfPages);
                    return true;
                }
                foreach (var item in GlobalParams.fileCachePathList)
                {
                    using (PdfReader pr = new PdfReader(item))
                    {
                        pdfPages = pr.NumberOfPages;
                    }
                    signFiles.Find(x => x.filename.Equals(Path.GetFileName(item))).page = pdfPages.ToString();
                    WritePageNumberInXml(item, pdfPages);
                }

                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show("获取PDF文档页数并写入xml文件时出错。");
                return false;
            }
        }

        /// <summary>
        /// With an existing sidecar, a PdfPageCount child is added under the root only when none
        /// exists, so repeated exports keep the first value. With no sidecar, a new one is created
        /// with a FileSignatureList root that holds just the page count. Having no SignInfo child,
        /// that new file still counts as unsigned.
        /// </summary>
        private void WritePageNumberInXml(string pdfFilePath, int pdfPages)
        {
            string xmlFilePath = Path.ChangeExtension(pdfFilePath, ".xml");
            if (File.Exists(xmlFilePath))
            {
                var doc = new System.Xml.XmlDocument();
                doc.Load(xmlFilePath);
                System.Xml.XmlElement root = doc.DocumentElement;
                if (root.SelectNodes("PdfPageCount").Count == 0)
                {
                    System.Xml.XmlElement pageCountElement = doc.CreateElement("PdfPageCount");
                    pageCountElement.InnerText = pdfPages.ToString();
                    root.AppendChild(pageCountElement);
                    doc.Save(xmlFilePath);
                }
            }
            else
            {
                var doc = new System.Xml.XmlDocument();
                System.Xml.XmlElement rootElement = doc.CreateElement("FileSignatureList");
                System.Xml.XmlElement pageCountElement = doc.CreateElement("PdfPageCount");
                pageCountElement.InnerText = pdfPages.ToString();
                rootElement.AppendChild(pageCountElement);
                doc.AppendChild(rootElement);
                doc.Save(xmlFilePath);
            }
        }

        /// <summary>
        /// 检查pdf是否使用本工具签章
        /// </summary>
        /// <returns></returns>
        private bool CheckPdfSignedWithNoTips()
        {
            // Applies the same signed test as CheckPdfSigned, without prompts or a result list. A
            // file counts as signed when its sidecar exists and the root has at least one direct
            // SignInfo child. Single-file mode checks the loaded path, and multi-file mode returns
            // true only when no cached file is unsigned. Errors show a message and return false.
            try
            {
                if (GlobalParams.fileCachePathList == null || GlobalParams.fileCachePathList.Count == 0)
                {
                    string xmlFilePath = Path.ChangeExtension(ocxSignPdf._pdfFilePath, ".xml");
                    if (!File.Exists(xmlFilePath))
                    {
                        return false;
                    }
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.Load(xmlFilePath);
                    if (doc.DocumentElement.SelectNodes("SignInfo").Count == 0)
                    {
                        return false;
                    }
                    return true;
                }
                int unsignedCount = 0;
                foreach (string s in GlobalParams.fileCachePathList)
                {
                    string xmlFilePath = Path.ChangeExtension(s, ".xml");
                    if (!File.Exists(xmlFilePath))
                    {
                        unsignedCount += 1;
                    }
                    else
                    {
                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                        doc.Load(xmlFilePath);
                        if (doc.DocumentElement.SelectNodes("SignInfo").Count == 0)
                        {
                            unsignedCount += 1;
                        }
                    }
                }
                if (unsignedCount == 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show("检查PDF是否使用本工具签章时出错。");
                return false;
            }
        }

        /// <summary>
        /// 检查pdf是否使用本工具签章
        /// </summary>
        private bool CheckPdfSigned(List<SignFileInfoDto> signFiles)
        {
            // Fills signFiles with one entry per checked file, with issign true when the sidecar
            // holds a SignInfo child. Single-file mode asks once if the loaded file is unsigned;
            // multi-file mode counts unsigned files and asks once for all of them. Example: three
            // cached files, one without a sidecar, give three entries, one of them issign false,
            // and a single prompt. Answering No, or any exception, returns false and stops the
            // export.
            try
            {
                if (GlobalParams.fileCachePathList == null || GlobalParams.fileCachePathList.Count == 0)
                {
                    string xmlFilePath = Path.ChangeExtension(ocxSignPdf._pdfFilePath, ".xml");
                    if (!File.Exists(xmlFilePath))
                    {
                        if (MessageBox.Show("您未使用本工具进行签章，是否确认继续导出？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                        {
                            return false;
                        }
                        signFiles.Add(new SignFileInfoDto { filename = Path.GetFileName(ocxSignPdf._pdfFilePath), issign = false });
                    }
                    else
                    {
                        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                        doc.Load(Path.ChangeExtension(ocxSignPdf._pdfFilePath, ".xml"));
                        if (doc.DocumentElement.SelectNodes("SignInfo").Count == 0)
                        {
                            if (MessageBox.Show("您未使用本工具进行签章，是否确认继续导出？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                            {
                                return false;
                            }
                            signFiles.Add(new SignFileInfoDto { filename = Path.GetFileName(ocxSignPdf._pdfFilePath), issign = false });
                        }
                        else
                        {
                            signFiles.Add(new SignFileInfoDto { filename = Path.GetFileName(ocxSignPdf._pdfFilePath), issign = true });
                        }
                    }
                }
                else
                {
                    int unsignedCount = 0;
                    foreach (string s in GlobalParams.fileCachePathList)
                    {
                        string xmlFilePath = Path.ChangeExtension(s, ".xml");
                        if (!File.Exists(xmlFilePath))
                        {
                            signFiles.Add(new SignFileInfoDto { filename = Path.GetFileName(s), issign = false });
                            unsignedCount += 1;
                        }
                        else
                        {
                            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                            doc.Load(xmlFilePath);
                            if (doc.DocumentElement.SelectNodes("SignInfo").Count == 0)
                            {
                                signFiles.Add(new SignFileInfoDto { filename = Path.GetFileName(s), issign = false });
                                unsignedCount += 1;
                            }
                            else
                            {
                                signFiles.Add(new SignFileInfoDto { filename = Path.GetFileName(s), issign = true });
                            }
                        }
                    }
                    if (unsignedCount > 0)
                    {
                        if (MessageBox.Show("存在未使用本工具进行签章的文件，是否确认继续导出？", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show("检查PDF是否使用本工具签章时出错。");
                return false;
            }
        }

        /// <summary>
        /// Shows the QR scanner for removing the signature with the given certificate serial. OK
        /// with a non-blank first signature value returns true with that value and the public
        /// certificate. OK with a blank value returns false with an empty strDesc, so the caller
        /// shows nothing. Cancel returns the scanner's ErrorDesc.
        /// </summary>
        private bool ScanRemoveSignQR(string serviceUrl, string platformCode, string strCertSN, out string signValue, out string pubCert, out string strDesc)
        {
            signValue = "";
            pubCert = "";
            strDesc = "";

            var fsqr = new FormScanQRCodeV2(serviceUrl, new RemoveSignQRCodeDto { platformCode = platformCode, certSn = strCertSN }, "扫码撤章");
            if (fsqr.ShowDialog(this) == DialogResult.OK)
            {
                if (!string.IsNullOrWhiteSpace((fsqr.scanQRCode.SignValueList[0])))
                {
                    signValue = fsqr.scanQRCode.SignValueList[0];
                    pubCert = fsqr.scanQRCode.PubCert;
                    return true;
                }
            }
            else
            {
                strDesc = fsqr.scanQRCode.ErrorDesc;
            }

            return false;
        }

        /// <summary>
        /// Buyer variant: the request carries the serial as signCertSn plus the tool code. The
        /// results follow the same rules as ScanRemoveSignQR.
        /// </summary>
        private bool ScanBuyerRemoveSignQR(string serviceUrl, string platformCode, string toolCode, string strCertSN, out string signValue, out string pubCert, out string strDesc)
        {
            signValue = "";
            pubCert = "";
            strDesc = "";

            var fsqr = new FormScanQRCodeV2(serviceUrl, new BuyerRemoveSignQRCodeDto { platformCode = platformCode, signCertSn = strCertSN, toolCode = toolCode }, "扫码撤章");
            if (fsqr.ShowDialog(this) == DialogResult.OK)
            {
                if (!string.IsNullOrWhiteSpace((fsqr.scanQRCode.SignValueList[0])))
                {
                    signValue = fsqr.scanQRCode.SignValueList[0];
                    pubCert = fsqr.scanQRCode.PubCert;
                    return true;
                }
            }
            else
            {
                strDesc = fsqr.scanQRCode.ErrorDesc;
            }

            return false;
        }

        /// <summary>
        /// Expert variant. With verifyType 01, removal is confirmed by face verification keyed by
        /// the certificate serial; only the success flag is returned, and signValue and pubCert
        /// stay empty. Otherwise it performs a QR scan like the buyer variant.
        /// </summary>
        private bool ScanExpertRemoveSignQR(string serviceUrl, string platformCode, string toolCode, string strCertSN, out string signValue, out string pubCert, out string strDesc)
        {
            signValue = "";
            pubCert = "";
            strDesc = "";

            LogHelper.LogMessage("开始刷脸签章...");
            if ("01".Equals(GlobalParams.verifyType))
            {
                return ScanFaceValidation(strCertSN, out _, out strDesc);
            }
            else
            {
                var fsqr = new FormScanQRCodeV2(serviceUrl, new ExpertRemoveSignQRCodeDto { platformCode = platformCode, signCertSn = strCertSN, toolCode = toolCode }, "扫码撤章");
                if (fsqr.ShowDialog(this) == DialogResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace((fsqr.scanQRCode.SignValueList[0])))
                    {
                        signValue = fsqr.scanQRCode.SignValueList[0];
                        pubCert = fsqr.scanQRCode.PubCert;
                        return true;
                    }
                }
                else
                {
                    strDesc = fsqr.scanQRCode.ErrorDesc;
                }
            }

            return false;
        }


        /// <summary>
        /// Shows the status dialog modally on a new thread, so the adapter's work is not held up.
        /// The text reaches ShowFormDialog as the thread start argument.
        /// </summary>
        private void OcxSignPdf_OnGetImages(object sender, EventArgs e)
        {
            System.Threading.Thread subThread = new Thread(formStatus.ShowFormDialog);
            subThread.Start("正在获取图章信息...");
        }

        /// <summary>
        /// Assigning DialogResult closes the modal status dialog that OnGetImages opened.
        /// </summary>
        private void OcxSignPdf_OnGottenImages(object sender, EventArgs e)
        {
            try
            {
                formStatus.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as OnGetImages, for the hash upload step.
        /// </summary>
        private void OcxSignPdf_OnSetSignHash(object sender, EventArgs e)
        {
            System.Threading.Thread subThread = new Thread(formStatus.ShowFormDialog);
            subThread.Start("正在上传hash信息...");
        }

        /// <summary>
        /// Only the label text changes, marshalled through InvokeHelper onto the dialog's own
        /// thread.
        /// </summary>
        private void OcxSignPdf_OnGetSignVal(object sender, EventArgs e)
        {
            InvokeHelper.Invoke(formStatus, new MethodInvoker(() =>
            {
                formStatus.labelMsg.Text = "正在获取签名值...";
            }));
        }

        /// <summary>
        /// Closes the status dialog once the signature value has arrived.
        /// </summary>
        private void OcxSignPdf_OnGottenSignVal(object sender, EventArgs e)
        {
            try
            {
                formStatus.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the end of a session. All four buttons are enabled again, the status dialog
        /// closes with Abort, the file list is re-enabled, and the continuous-signing exit button
        /// and its spacer are hidden.
        /// </summary>
        private void OcxSignPdf_OnExitSign(object sender, EventArgs e)
        {
            try
            {
                FunctionButtonEnable(4);
                formStatus.DialogResult = DialogResult.Abort;

                this.listBoxFileList.Enabled = true;
                if (ocxSignPdf.signFunction.isContinueSign && buttonExitSign.Visible)
                {
                    buttonExitSign.Visible = false;
                    panelHand23.Visible = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks whether path lies inside folder after both are made absolute, which resolves ..
        /// segments. A separator is appended to the folder, so a sibling such as Cache2 does not
        /// pass a prefix test for Cache, and the comparison ignores case. Example: with folder
        /// C:\app\Cache\, the path C:\app\Cache\sub\a.pdf passes, while C:\app\Cache\..\a.pdf
        /// becomes C:\app\a.pdf and fails.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder)
        {
            string fullFolder = Path.GetFullPath(folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private string[] GetArgsFromWebStart(string[] args, string hkeyClassName)
        {
            if (args.Length == 0)
            {
                return null;
            }
            List<string> resultArgs = new List<string>();
            if (args[0].EndsWith("/"))
            {
                args[0] = args[0].Substring(0, args[0].Length - 1);
            }
            string prefix = hkeyClassName.ToLower() + "://";
            if (args.Length != 0 && args[0].StartsWith(prefix)) // webstart侦测到
            {
                string arg = args[0].Substring(prefix.Length);
                resultArgs.Add(arg);
            }

            if (resultArgs.Count > 0)
            {
                return resultArgs.ToArray();
            }
            else
            {
                return args;
            }
        }

        /// <summary>
        /// Offers an update when updateUrl is set. On OK from FormSoftUpdate, the form is closed
        /// through InvokeHelper. Errors are only logged.
        /// </summary>
        private void UpdateInstall()
        {
            try
            {
                if (string.IsNullOrEmpty(GlobalParams.updateUrl))
                {
                    return;
                }

                var updateForm = new FormSoftUpdate();
                if (updateForm.ShowDialog(this) == DialogResult.OK)
                {
                    InvokeHelper.Invoke(this, new MethodInvoker(() =>
                    {
                        this.Close();
                    }));
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// Sets one of four button states on the UI thread through InvokeHelper, since adapter
        /// events may call it from other threads. State 4 enables import, sign, remove and export;
        /// 3 enables all but import; 1 enables only import; 0 disables all four; other values
        /// change nothing. Disabling sets the back, hover and pressed colours to one grey. Enabling
        /// restores the button's own colour and clears both FlatAppearance colours. Each change is
        /// skipped when the button is already in that state.
        /// </summary>
        private void FunctionButtonEnable(object enableButtonCount)
        {
            try
            {
                InvokeHelper.Invoke(this, new MethodInvoker(() =>
                {
                    var count = Convert.ToInt32(enableButtonCount);

                    // Layout is suspended around the colour changes and resumed without forcing a
                    // layout pass.
                    this.panelHandling.SuspendLayout();
                    if (count == 4)
                    {
                        if (this.buttonScanSign.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonScanSign.BackColor = Color.FromArgb(255, 102, 0);
                            this.buttonScanSign.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonScanSign.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                        if (this.buttonRemoveSign.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonRemoveSign.BackColor = Color.FromArgb(144, 144, 144);
                            this.buttonRemoveSign.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonRemoveSign.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                        if (this.buttonOutput.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonOutput.BackColor = Color.FromArgb(1, 143, 253);
                            this.buttonOutput.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonOutput.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                        if (this.buttonOpenfiles.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonOpenfiles.BackColor = Color.FromArgb(1, 143, 253);
                            this.buttonOpenfiles.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonOpenfiles.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                    }
                    else if (count == 3)
                    {
                        if (this.buttonScanSign.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonScanSign.BackColor = Color.FromArgb(255, 102, 0);
                            this.buttonScanSign.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonScanSign.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                        if (this.buttonRemoveSign.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonRemoveSign.BackColor = Color.FromArgb(144, 144, 144);
                            this.buttonRemoveSign.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonRemoveSign.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                        if (this.buttonOutput.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonOutput.BackColor = Color.FromArgb(1, 143, 253);
                            this.buttonOutput.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonOutput.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                        if (this.buttonOpenfiles.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonOpenfiles.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOpenfiles.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOpenfiles.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                    }
                    else if (count == 1)
                    {
                        if (this.buttonScanSign.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonScanSign.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonScanSign.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonScanSign.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                        if (this.buttonRemoveSign.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonRemoveSign.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonRemoveSign.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonRemoveSign.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                        if (this.buttonOutput.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonOutput.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOutput.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOutput.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                        if (this.buttonOpenfiles.FlatAppearance.MouseOverBackColor != Color.Empty)
                        {
                            this.buttonOpenfiles.BackColor = Color.FromArgb(1, 143, 253);
                            this.buttonOpenfiles.FlatAppearance.MouseDownBackColor = Color.Empty;
                            this.buttonOpenfiles.FlatAppearance.MouseOverBackColor = Color.Empty;
                        }
                    }
                    else if (count == 0)
                    {
                        if (this.buttonScanSign.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonScanSign.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonScanSign.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonScanSign.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                        if (this.buttonRemoveSign.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonRemoveSign.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonRemoveSign.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonRemoveSign.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                        if (this.buttonOutput.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonOutput.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOutput.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOutput.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                        if (this.buttonOpenfiles.FlatAppearance.MouseOverBackColor == Color.Empty)
                        {
                            this.buttonOpenfiles.BackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOpenfiles.FlatAppearance.MouseDownBackColor = Color.FromArgb(188, 199, 211);
                            this.buttonOpenfiles.FlatAppearance.MouseOverBackColor = Color.FromArgb(188, 199, 211);
                        }
                    }
                    this.panelHandling.ResumeLayout(false);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }
        #region 外部接口
        /// <summary>
        /// Host entry point that re-runs the whole startup sequence with the current
        /// GlobalParams.args, including adapter creation and file loading.
        /// </summary>
        public void OpenPDF()
        {
            FormMain_Shown(null, null);
        }
        public void ClosePDF()
        {
            ocxSignPdf.AxCloseFile();
        }
        /// <summary>
        /// Host entry point for ending continuous signing through the adapter's external variant.
        /// Its message is discarded, and any exception is shown.
        /// </summary>
        public void ExitSign()
        {
            try
            {
                LogHelper.LogMessage("退出连续签章...");
                string strDesc;
                ocxSignPdf.SetExitSignExternal(out strDesc);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Copies the loaded Cache file to fileDestPath, creating the folder as needed. Unlike
        /// export, it copies no sidecar and writes only to a local path. Exceptions from the copy
        /// reach the caller, and it returns false only when no file is loaded.
        /// </summary>
        public bool SavePDF(out string strDesc)
        {
            bool isSuccess = false;
            strDesc = "";

            if (ocxSignPdf._pdfFilePath == "")
            {
                strDesc = "未加载文件";
            }
            else
            {
                FileInfo fi = new FileInfo(GlobalParams.fileDestPath);
                if (!Directory.Exists(fi.DirectoryName))
                {
                    Directory.CreateDirectory(fi.DirectoryName);
                }
                File.Copy(ocxSignPdf._pdfFilePath, GlobalParams.fileDestPath, true);

                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// The Set methods change visibility through InvokeHelper, so a host may call them from any
        /// thread.
        /// </summary>
        public void SetHeader(bool isShow)
        {
            InvokeHelper.Invoke(this, new MethodInvoker(() =>
            {
                this.panelHeader.Visible = isShow;
            }));
        }
        public void SetButtons(bool isShow)
        {
            InvokeHelper.Invoke(this, new MethodInvoker(() =>
            {
                this.panelHandling.Visible = isShow;
            }));
        }
        public void SetPDFButton(bool buttonIsShow)
        {
            InvokeHelper.Invoke(this, new MethodInvoker(() =>
            {
                this.buttonOpenfiles.Visible = buttonIsShow;
                this.buttonOutput.Visible = buttonIsShow;
            }));
        }
        public void SetSignButton(bool buttonIsShow)
        {
            InvokeHelper.Invoke(this, new MethodInvoker(() =>
            {
                this.buttonScanSign.Visible = buttonIsShow;
                this.buttonRemoveSign.Visible = buttonIsShow;
            }));
        }
        /// <summary>
        /// Returns the viewer's signature count. It returns -1 with strDesc set when no file is
        /// loaded or the call throws.
        /// </summary>
        public int GetSignatureCount(out string strDesc)
        {
            strDesc = "";

            try
            {
                int signatureCount = -1;
                if (ocxSignPdf._pdfFilePath == "")
                {
                    strDesc = "未加载文件";
                }
                else
                {
                    signatureCount = axAxPDFViewer1.GetSignatureCount();
                }

                return signatureCount;
            }
            catch (Exception ex)
            {
                strDesc = "请检查是否已经加载PDF文件";
                LogHelper.LogException(ex);
                return -1;
            }
        }

        /// <summary>
        /// Reads a certificate property of one signature. The index must lie between 0 and count-1:
        /// with three signatures, 0 to 2 are accepted and 3 is rejected. The signature is verified
        /// first, and only status 0 lets GetSignCertInfo supply the value; any other status returns
        /// false with strDesc set.
        /// </summary>
        public bool GetSignatureProperty(int signatureIndex, string propertyName, out string propertyValue, out string strDesc)
        {
            bool isSuccess = false;
            strDesc = "";
            propertyValue = "";

            if (ocxSignPdf._pdfFilePath == "")
            {
                strDesc = "未加载文件";
            }
            else
            {
                int signatureCount = axAxPDFViewer1.GetSignatureCount();
                if (signatureIndex < 0 || signatureIndex > signatureCount - 1)
                {
                    strDesc = "signatureIndex超出预期";
                }
                else
                {
                    PDFViewerLib.PDFSignature pdfSignatureResult = axAxPDFViewer1.VerifySignature(signatureIndex);
                    if (pdfSignatureResult.GetSignatureStatus() == 0)
                    {
                        propertyValue = pdfSignatureResult.GetSignCertInfo(propertyName);
                        isSuccess = true;
                    }
                    else
                    {
                        strDesc = "签章无效";
                    }
                }
            }

            return isSuccess;
        }
        /// <summary>
        /// Host entry point for the settings dialog, with the same effect as clicking the settings
        /// button.
        /// </summary>
        public void Set()
        {
            buttonSettings_Click(null, null);
        }
        #endregion

    }
}
