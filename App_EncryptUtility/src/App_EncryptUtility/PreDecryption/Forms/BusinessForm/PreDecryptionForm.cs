/*
 * Runs a pre-decryption session in a window. It checks the caller's parameters, unpacks the
 * encrypted zip, and reads the envelope XML and the encrypted file's details into one
 * PreDecryptionVo. It then steps through a chain of page controls shown in pnlMain. The pages are
 * linked through EventBus.Default: before a page is shown, the form subscribes the handler for the
 * event that ends that page's step, and that handler moves on to the next page or finishes.
 * Outcomes are reported to the caller's callBackUrl through
 * CommonHelper.PreDecryptionFinishCallBack, with Code 1 only for a finished run and Code 0 for
 * errors and cancelling. Closing the form removes every handler from the bus.
 */
using App_EncryptUtility.PreDecryption.Entity;
using App_EncryptUtility.PreDecryption.Entity.Vo;
using App_EncryptUtility.PreDecryption.EventHandle;
using App_EncryptUtility.PreDecryption.Forms.BaseForm;
using App_EncryptUtility.PreDecryption.Forms.BusinessPage;
using App_EncryptUtility.PreDecryption.Tools;
using EventAggregator.Core;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BusinessForm
{
    /// <summary>
    /// Hosts the whole pre-decryption flow; the page controls only exchange data with it through
    /// the shared preDecryptionVo and bus events.
    /// </summary>
    public class PreDecryptionForm : BaseMain
    {
        /// <summary>
        /// The constructor input is kept here because callBackUrl is never copied into
        /// preDecryptionVo, and every report reads it from this entity.
        /// </summary>
        private readonly PreDecryptionEntity entity;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlMain;
        public delegate void ReturnEventHandlerDelegate(PreDecryptionResultEntity entity);
        public event ReturnEventHandlerDelegate ReturnEventHandler;
        /// <summary>
        /// Working state for the whole session. The same object is handed to each page control and
        /// is read back by PreDecryptFinish for the final report.
        /// </summary>
        public PreDecryptionVo preDecryptionVo = new PreDecryptionVo();
        public PreDecryptionForm(PreDecryptionEntity entity)
        {
            // Runs first so that pnlMain and the inherited btnClose exist before the title is set
            // and before any page is shown.
            InitializeComponent();
            SetFormTitle("文件预解密");
            LogAsyncWriter.Default.Info("1.23.0315.1", "版本号");
            RegisterWebApiClient.Register();
            // Logs the input as JSON before any check, so a call that later fails validation in
            // Load still leaves its parameters in the log.
            LogAsyncWriter.Default.Info($"预解密窗口传入实体参数（PreDecryptionEntity）：{JsonConvert.SerializeObject(entity)}", nameof(PreDecryptionForm));
            // The entity must not be null: InitPreDecryptData reads its fields directly. Only five
            // of its fields are copied at this point.
            InitPreDecryptData(entity);
            NLogConfigHelper.NLogConfig();
            this.entity = entity;
        }
        /// <summary>
        /// Copies without checking; empty values pass through here and are caught in
        /// PreDecryptionForm_Load.
        /// </summary>
        private void InitPreDecryptData(PreDecryptionEntity entity)
        {
            this.preDecryptionVo.BusinessId = entity.businessId;
            this.preDecryptionVo.TenderProjectCodeHash = entity.tenderProjectCodeHash;
            this.preDecryptionVo.BidSectionCodeHash = entity.bidSectionCodeHash;
            this.preDecryptionVo.EncryptedFilePath = entity.encryptedFilePath;
            this.preDecryptionVo.ServiceUrl = entity.serviceUrl;
        }
        /// <summary>
        /// Load runs after the constructor, so this.entity is already set. The checks run in a
        /// fixed order; the first one that fails reports with Code 0 and closes the form, and the
        /// later checks are not reached.
        /// </summary>
        private async void PreDecryptionForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Checked first because every other failure is reported to this URL. Without it
                // the form can only log and close, and the caller gets no report.
                if (string.IsNullOrEmpty(this.entity.callBackUrl))
                {
                    LogAsyncWriter.Default.Info($"【CallBackUrl】回调接口参数为空", nameof(PreDecryptionForm_Load));
                    Close();
                    return;
                }
                if (string.IsNullOrEmpty(this.preDecryptionVo.BusinessId))
                {
                    LogAsyncWriter.Default.Info($"【BusinessId】业务Id参数为空", nameof(PreDecryptionForm_Load));
                    CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity { Code = 0, Message = "【BusinessId】参数为空，请检查BusinessId参数值是否有传入" });
                    Close();
                    return;
                }
                if (string.IsNullOrEmpty(this.preDecryptionVo.TenderProjectCodeHash))
                {
                    LogAsyncWriter.Default.Info($"【TenderProjectCodeHash】招标项⽬编号hash参数为空", nameof(PreDecryptionForm_Load));
                    CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity { Code = 0, Message = "【TenderProjectCodeHash】参数为空，请检查TenderProjectCodeHash参数值是否有传入" });
                    Close();
                    return;
                }
                if (string.IsNullOrEmpty(this.preDecryptionVo.BidSectionCodeHash))
                {
                    LogAsyncWriter.Default.Info($"【BidSectionCodeHash】标段（包）编号hash参数为空", nameof(PreDecryptionForm_Load));
                    CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity { Code = 0, Message = "【BidSectionCodeHash】参数为空，请检查BidSectionCodeHash参数值是否有传入" });
                    Close();
                    return;
                }
                // The path must be non-empty and must name an existing file. Both cases give the
                // same message, so a wrong path and a missing value cannot be told apart from the
                // report.
                if (string.IsNullOrEmpty(this.preDecryptionVo.EncryptedFilePath) ||  !File.Exists(this.preDecryptionVo.EncryptedFilePath))
                {
                    LogAsyncWriter.Default.Info($"【EncryptedFilePath】预解密加密文件路径不存在或路径有误", nameof(PreDecryptionForm_Load));
                    CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity { Code = 0, Message = "【EncryptedFilePath】参数为空或找不到加密文件，请检查加密文件路径是否正确" });
                    Close();
                    return;
                }
                if (string.IsNullOrEmpty(this.preDecryptionVo.ServiceUrl))
                {
                    LogAsyncWriter.Default.Info($"【ServiceUrl】服务端地址参数为空", nameof(PreDecryptionForm_Load));
                    CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity { Code = 0, Message = "【ServiceUrl】参数为空，请检查ServiceUrl参数值是否有传入" });
                    Close();
                    return;
                }

                //读取加密文件zip所在文件夹逻辑：
                //获取当前的文件夹目录
                string directoryName = Path.GetDirectoryName(preDecryptionVo.EncryptedFilePath);
                //获取文件名称
                string fileName = Path.GetFileNameWithoutExtension(preDecryptionVo.EncryptedFilePath);
                //组装当前加密文件的文件夹路径
                string folderPath = Path.Combine(directoryName, fileName);
                //解压当前文件夹
                if (ZipTool.DeCompressFile(preDecryptionVo.EncryptedFilePath, folderPath, ""))
                {
                    // The zip was unpacked beside itself into a folder named after the file
                    // without its extension. For example, C:\bids\A01.zip unpacks into
                    // C:\bids\A01. GetFiles then lists only the top level of that folder, so
                    // subfolders are not searched.
                    LogAsyncWriter.Default.Info($"加密文件解压成功", nameof(InitPreDecryptData));
                    //assembled file path
                    DirectoryInfo info = new DirectoryInfo(folderPath);
                    //file list
                    FileInfo[] files = info.GetFiles();
                    //定义后缀名为.xml的文件后缀，用作读取文件对比使用
                    string xml_ext = ".xml";
                    //遍历两个文件（.xml和.enc）
                    foreach (var file in files)
                    {
                        //文件后缀名为.xml
                        if (file.Name.ToLower().Contains(xml_ext) && file.Extension.ToLower() == xml_ext)
                        {
                            //读取文件内容
                            string xmlContent = System.IO.File.ReadAllText(file.FullName);
                            // If the folder holds several .xml files, the last one listed wins.
                            // EnvelopeFileUrl is set even when the XML turns out to hold no
                            // envelope.
                            preDecryptionVo.EnvelopeFileUrl = file.FullName;
                            LogAsyncWriter.Default.Info($"读取的xml文件：{file.FullName}，长度：{xmlContent.Length}", nameof(InitPreDecryptData));
                            var envelopeList = XmlHelper.Deserialize<EnvelopeList>(xmlContent);
                            // Only the first envelope is used. If deserialising gives null or an
                            // empty list, the envelope fields are left unset and the run still
                            // goes on to the scan page.
                            if (envelopeList != null && envelopeList.Envelopes.Count > 0)
                            {
                                var item = envelopeList.Envelopes[0];
                                //信封内容对象
                                //ENCRYPT_STR
                                preDecryptionVo.ENCRYPT_STR = item.EncryptStr;
                                //SOURCE_FILE
                                preDecryptionVo.SOURCE_FILE = item.SourceFile;
                                //ENCRYPTED_FILE
                                preDecryptionVo.ENCRYPTED_FILE = item.EncryptedFile;
                                //CA_ORG_TYPE
                                preDecryptionVo.CA_ORG_TYPE = item.CaOrgType;
                                //ENC_CERT_SN
                                preDecryptionVo.ENC_CERT_SN = item.EncCertSn;
                                //ALGORITHM_TYPE
                                preDecryptionVo.ALGORITHM_TYPE = item.AlgorithmType;
                                //USER_TYPE
                                preDecryptionVo.USER_TYPE = item.UserType;
                                //ID_CARD_MD5
                                preDecryptionVo.ID_CARD_MD5 = item.IdCardMd5;
                                //LEGAL_CODE
                                preDecryptionVo.LEGAL_CODE = item.LegalCode;
                                //KEY
                                preDecryptionVo.KEY = item.Key;
                                //PERSON_NAME
                                preDecryptionVo.PERSON_NAME = item.PersonName;
                                //TELEPHONE_NUM
                                preDecryptionVo.TELEPHONE_NUM = item.TelephoneNum;
                                LogAsyncWriter.Default.Info($"读取信封xml文件信息成功", nameof(InitPreDecryptData));
                            }
                        }
                        else if (file.Name.ToLower().Contains(".enc") && file.Extension.ToLower() == ".enc")
                        {
                            // Path, name and size of the .enc file are reported later by
                            // PreDecryptFinish as DestFilePath, EncryptedFileName and
                            // EncryptedFileLength. If no .enc file is found, these fields keep the
                            // values they already had.
                            preDecryptionVo.EncryptedFileUrl = file.FullName;
                            preDecryptionVo.EncryptedFileName = file.Name;
                            preDecryptionVo.EncryptedFileLength = file.Length;
                        }
                    }
                }
                else
                {
                    // A false result from ZipTool.DeCompressFile is reported with Code 0 and the
                    // form closes before any page is shown.
                    LogAsyncWriter.Default.Info($"【{preDecryptionVo.BusinessId}】加密文件解压失败，请检查加密文件路径是否正确", nameof(InitPreDecryptData));
                    CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity { Code = 0, Message = "加密文件解压失败，请检查加密文件路径是否正确" });
                    Close();
                    return;
                }
                ScanQRCodesControl scanQRCodesControl = new ScanQRCodesControl(this.preDecryptionVo);
                // The handler is subscribed before the page is shown, so the scan page's result
                // event finds ScanQRCodes waiting for it.
                EventBus.Default.GetEvent<PreDecryptQRCodeEvent>().Subscribe(ScanQRCodes);
                UserControlHelper.ShowPage(this, pnlMain, scanQRCodesControl);
            }
            catch (Exception ex)
            {
                // This catch covers all of Load, including the file reads, the unzip and the XML
                // parsing. Any exception there is reported with its message and the form closes.
                LogAsyncWriter.Default.Error(ex, nameof(InitPreDecryptData));
                CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity { Code = 0, Message = "预解密操作异常：" + ex.Message });
                Close();
            }
        }
        /// <summary>
        /// 后台读取获取应标证数据
        /// </summary>
        private async void ScanQRCodes(PreDecryptQRCodeEntity preDecryptQRCodeEntity)
        {
            //解除应标令牌数据请求事件
            EventBus.Default.GetEvent<PreDecryptQRCodeEvent>().Unsubscribe(ScanQRCodes);
            // A failure with ErrorType "01" leads to the failure page; any other failure ("00",
            // "02" or another type) is reported and closes the form, since no handler stays
            // subscribed for a later scan.
            if (preDecryptQRCodeEntity.Success)
            {
                // On success the next step is the decryption-success page, whose end is signalled
                // by UseGuaranteeEvent.
                DecryptionSuccessControl decryptionSuccessControl = new DecryptionSuccessControl(this.preDecryptionVo);
                EventBus.Default.GetEvent<UseGuaranteeEvent>().Subscribe(UseGuarantee);
                UserControlHelper.ShowPage(this, pnlMain, decryptionSuccessControl);
            }
            else if (!preDecryptQRCodeEntity.Success && "01".Equals(preDecryptQRCodeEntity.ErrorType))
            {
                DecryptionFailureControl decryptionFailureControl = new DecryptionFailureControl(this.preDecryptionVo);
                // The failure page raises PreDecryptAgainQRCodeEvent. AgainQRCode then brings back
                // a new scan page and subscribes ScanQRCodes again, since ScanQRCodes removed
                // itself on entry.
                EventBus.Default.GetEvent<PreDecryptAgainQRCodeEvent>().Subscribe(AgainQRCode);
                UserControlHelper.ShowPage(this, pnlMain, decryptionFailureControl);
            }
            else if (!preDecryptQRCodeEntity.Success && "00".Equals(preDecryptQRCodeEntity.ErrorType))
            {
                // ErrorType "00" is final: the failure is reported and the form closes, as for
                // ErrorType "02" below.
                CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity
                {
                    Code = 0,
                    Message = preDecryptQRCodeEntity.Msg
                });
                Close();
            }
            else
            {
                //业服端返回错误提示 ("02", or any other type)
                CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity
                {
                    Code = 0,
                    Message = preDecryptQRCodeEntity.Msg
                });
                Close();
            }
        }

        /// <summary>
        /// Acts only on a successful event. On a failed one it stays subscribed, so the failure
        /// page can raise the event again.
        /// </summary>
        private void AgainQRCode(PreDecryptQRCodeEntity qRCodeEntity)
        {
            if (qRCodeEntity.Success)
            {
                EventBus.Default.GetEvent<PreDecryptAgainQRCodeEvent>().Unsubscribe(AgainQRCode);
                ScanQRCodesControl scanQRCodesControl = new ScanQRCodesControl(this.preDecryptionVo);
                EventBus.Default.GetEvent<PreDecryptQRCodeEvent>().Subscribe(ScanQRCodes);
                UserControlHelper.ShowPage(this, pnlMain, scanQRCodesControl);
            }
        }

        /// <summary>
        /// Unsubscribes before looking at Success, so exactly one UseGuaranteeEvent is handled
        /// whatever its result. Only a success shows the guarantee page.
        /// </summary>
        private void UseGuarantee(PreDecryptQRCodeEntity qRCodeEntity)
        {
            EventBus.Default.GetEvent<UseGuaranteeEvent>().Unsubscribe(UseGuarantee);
            if (qRCodeEntity.Success)
            {
                UseGuaranteeControl useGuaranteeControl = new UseGuaranteeControl(this.preDecryptionVo);
                EventBus.Default.GetEvent<IsUseGuaranteeEvent>().Subscribe(IsUseGuarantee);
                UserControlHelper.ShowPage(this, pnlMain, useGuaranteeControl);
            }
        }
        /// <summary>
        /// On success, NeedAssure chooses the branch: "01" goes to the transaction-assurance page
        /// and waits for UpChainConfirmEvent; "00" goes to the no-assurance success page and waits
        /// for ShowDecryptionSuccessEvent. Any other value with Success true changes nothing. A
        /// failed event is reported with Code 0 and its Msg.
        /// </summary>
        private async void IsUseGuarantee(PreDecryptQRCodeEntity qRCodeEntity)
        {
            if (qRCodeEntity.Success)
            {
                if ("01".Equals(qRCodeEntity.NeedAssure))
                {
                    EventBus.Default.GetEvent<IsUseGuaranteeEvent>().Unsubscribe(IsUseGuarantee);
                    TransactionAssuranceServiceControl transactionAssuranceServiceControl = new TransactionAssuranceServiceControl(this.preDecryptionVo);
                    EventBus.Default.GetEvent<UpChainConfirmEvent>().Subscribe(UpChainConfirm);
                    UserControlHelper.ShowPage(this, pnlMain, transactionAssuranceServiceControl);
                }
                else if ("00".Equals(qRCodeEntity.NeedAssure))
                {
                    //未使用担保服务调证书结束解密
                    ShowDecryptionSuccessControl showDecryptionSuccessControl = new ShowDecryptionSuccessControl(this.preDecryptionVo);
                    EventBus.Default.GetEvent<ShowDecryptionSuccessEvent>().Subscribe(ShowDecryptionSuccess);
                    UserControlHelper.ShowPage(this, pnlMain, showDecryptionSuccessControl);
                }
            }
            else
            {
                CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity
                {
                    Code = 0,
                    Message = qRCodeEntity.Msg
                });
            }
        }
        /// <summary>
        /// Removes itself only on success, so after a failure that is reported with Code 0, the
        /// assurance page can raise UpChainConfirmEvent again. On success the export page is shown,
        /// and its end is signalled by PreDecryptSuccessEvent.
        /// </summary>
        private async void UpChainConfirm(PreDecryptQRCodeEntity qRCodeEntity)
        {
            if (qRCodeEntity.Success)
            {
                //业务服务端调用担保服务解密文件成功回调事件
                EventBus.Default.GetEvent<UpChainConfirmEvent>().Unsubscribe(UpChainConfirm);
                BidDocumentExportControl bidDocumentExportControl = new BidDocumentExportControl(this.preDecryptionVo);
                EventBus.Default.GetEvent<PreDecryptSuccessEvent>().Subscribe(PreDecryptSuccess);
                UserControlHelper.ShowPage(this, pnlMain, bidDocumentExportControl);
            }
            else
            {
                CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity
                {
                    Code = 0,
                    Message = qRCodeEntity.Msg
                });
            }
        }

        /// <summary>
        /// End of the no-assurance path. The success report is sent by PreDecryptFinish before
        /// Close runs.
        /// </summary>
        private async void ShowDecryptionSuccess(PreDecryptQRCodeEntity qRCodeEntity)
        {
            if (qRCodeEntity.Success)
            {
                EventBus.Default.GetEvent<ShowDecryptionSuccessEvent>().Unsubscribe(ShowDecryptionSuccess);
                await PreDecryptFinish();
                Close();
            }
        }

        /// <summary>
        /// End of the assurance path. A failure returns to the assurance page and subscribes
        /// UpChainConfirm again, because UpChainConfirm removed itself on its earlier success. The
        /// flow can therefore cycle between assurance and export until this event reports success.
        /// </summary>
        private async void PreDecryptSuccess(PreDecryptQRCodeEntity qRCodeEntity)
        {
            //解除应标令牌数据请求事件
            EventBus.Default.GetEvent<PreDecryptSuccessEvent>().Unsubscribe(PreDecryptSuccess);
            if (qRCodeEntity.Success)
            {
                await PreDecryptFinish();
                Close();
            }
            else
            {
                TransactionAssuranceServiceControl transactionAssuranceServiceControl = new TransactionAssuranceServiceControl(this.preDecryptionVo);
                EventBus.Default.GetEvent<UpChainConfirmEvent>().Subscribe(UpChainConfirm);
                UserControlHelper.ShowPage(this, pnlMain, transactionAssuranceServiceControl);
            }
        }

        /// <summary>
        /// 预解密结束操作
        /// </summary>
        private async Task PreDecryptFinish()
        {
            // Any exception from the callback is swallowed, so the awaiting handler still goes on
            // to Close.
            try
            {
                // The only place Code 1 is sent. Fields such as NeedAssure, legalName, opTime,
                // decryptStr and the DecryptedFile values are not assigned in this form; they are
                // sent with whatever preDecryptionVo holds at this moment.
                CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity
                {
                    Code = 1,
                    Message = "预解密成功",
                    DestFilePath = this.preDecryptionVo.EncryptedFileUrl,
                    SafeguardStatus = this.preDecryptionVo.NeedAssure,
                    OrgName = this.preDecryptionVo.legalName,
                    OrgID = this.preDecryptionVo.LEGAL_CODE,
                    PersonalName = this.preDecryptionVo.personName,
                    IdNo = this.preDecryptionVo.ID_CARD_MD5,
                    UpChainTime = this.preDecryptionVo.opTime,
                    BiddingEncryptFileHash = this.preDecryptionVo.BiddingEncryptFileHash,
                    EvUrl = this.preDecryptionVo.evUrl,
                    DecryptionKey = this.preDecryptionVo.decryptStr,
                    EncryptedFileName = this.preDecryptionVo.EncryptedFileName,
                    EncryptedFileLength = this.preDecryptionVo.EncryptedFileLength,
                    DecryptedFileUrl = this.preDecryptionVo.DecryptedFileUrl,
                    DecryptedFileName = this.preDecryptionVo.DecryptedFileName,
                    DecryptedFileLength = this.preDecryptionVo.DecryptedFileLength,
                    FileId = this.preDecryptionVo.EnvelopeFileId
                });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Cancelling is reported with Code 0 whatever step is active. Close then runs the
        /// FormClosing cleanup.
        /// </summary>
        private async void btnClose_Click(object sender, EventArgs e)
        {
            CommonHelper.PreDecryptionFinishCallBack(this.entity.callBackUrl, new PreDecryptionResultEntity
            {
                Code = 0,
                Message = "用户取消了预解密流程。"
            });
            Close();
        }

        /// <summary>
        /// Removes all seven step handlers from the shared bus, whichever step was active, so
        /// events raised after closing no longer reach this form.
        /// </summary>
        private void PreDecryptionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            EventBus.Default.GetEvent<IsUseGuaranteeEvent>().Unsubscribe(IsUseGuarantee);
            EventBus.Default.GetEvent<PreDecryptAgainQRCodeEvent>().Unsubscribe(AgainQRCode);
            EventBus.Default.GetEvent<PreDecryptQRCodeEvent>().Unsubscribe(ScanQRCodes);
            EventBus.Default.GetEvent<PreDecryptSuccessEvent>().Unsubscribe(PreDecryptSuccess);
            EventBus.Default.GetEvent<ShowDecryptionSuccessEvent>().Unsubscribe(ShowDecryptionSuccess);
            EventBus.Default.GetEvent<UpChainConfirmEvent>().Unsubscribe(UpChainConfirm);
            EventBus.Default.GetEvent<UseGuaranteeEvent>().Unsubscribe(UseGuarantee);
            // Dispose is posted, so it runs once the closing (or loading) sequence that raised
            // this event has finished, not on a form that the framework or caller still uses.
            BeginInvoke(new Action(Dispose));
        }

        /// <summary>
        /// Disposes the components container only when disposing is true and the container exists.
        /// The base class then disposes the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds pnlMain as the docked host for every page. It also wires the inherited btnClose,
        /// the Load handler and the FormClosing handler. SetChildIndex(pnlMain, 0) puts the panel
        /// first in z-order, so WinForms docks it last and Fill takes only the space left by the
        /// base form's other docked controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(806, 14);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 42);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(840, 548);
            this.pnlMain.TabIndex = 1;
            // 
            // PreDecryptionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(840, 590);
            this.Controls.Add(this.pnlMain);
            this.Name = "PreDecryptionForm";
            this.Text = "PreDecForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PreDecryptionForm_FormClosing);
            this.Load += new System.EventHandler(this.PreDecryptionForm_Load);
            this.Controls.SetChildIndex(this.pnlMain, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
