/*
 * Main window of a file encryption tool built on three FileClassList panels: step 1 holds copied
 * source files, step 2 holds encryption records and step 3 holds export records. Each category is
 * a folder with an f.json index. Adding files copies them into the selected step-1 folder. A
 * QR-scan dialog returns either a login user or an encryption certificate. Encrypting writes .enc
 * files and zip packages into the step-2 category of the same name, and exporting copies those
 * zips out and records them under step 3. FileOpened keeps a single list selected and enables the
 * buttons to match.
 */
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using App_EncryptUtility.PreDecryption.Entity;
using Ionic.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace App_EncryptUtility
{
    /// <summary>
    /// 主窗口：左侧三个列表（文件分类、加密记录、导出记录），上方操作按钮，右侧文件列表
    /// </summary>
    public partial class FormMain : Form
    {
        /// <summary>
        /// Both settings are read once per form instance; a missing ServiceUrl falls back to a
        /// local default, and a missing PlatformCode becomes an empty string.
        /// </summary>
        protected string serviceUrl = CommonTool.GetSetting("ServiceUrl", "http://127.0.0.1:18080/");
        protected string platformCode = CommonTool.GetSetting("PlatformCode");
        /// <summary>
        /// 三个列表，下标0-2对应step 1-3
        /// </summary>
        public FileClassList[] fileClassLists = new FileClassList[3];
        /// <summary>
        /// The selection each list had at the last FileOpened call, used to find which list changed
        /// most recently.
        /// </summary>
        private FileClass[] lastSelected = new FileClass[3];
        /// <summary>
        /// 最近选中分类的列表
        /// </summary>
        private FileClassList activeList;
        /// <summary>
        /// Set by a successful QR login and null until then; without it, encryption sends null
        /// transaction codes and a null user type.
        /// </summary>
        public UserInfoVo user;

        public FormMain(string[] args = null)
        {
            InitializeComponent();
            for (int i = 0; i < 3; i++)
            {
                // Each list is created with step i+1 and stacked 200 pixels below the previous one
                // in the left panel.
                fileClassLists[i] = new FileClassList(panelModule.Controls, i + 1);
                fileClassLists[i].Dock = DockStyle.None;
                fileClassLists[i].SetBounds(0, i * 200, panelModule.Width, 200);
                // pathbase must exist, or GetDirectories throws. Existing folders are replayed
                // oldest first so the order matches creation, and each ShowClass selects its
                // entry, so the last one stays selected until it is cancelled below.
                foreach (DirectoryInfo dir in new DirectoryInfo(fileClassLists[i].pathbase).GetDirectories().OrderBy(d => d.CreationTime))
                {
                    ShowClass(fileClassLists[i], dir.Name);
                }
                if (fileClassLists[i].itemSelected != null)
                {
                    fileClassLists[i].SelectedCancel();
                }
            }
            // Starts with no selection, so the add, encrypt and export buttons are disabled, and
            // the flow panel is cleared of any rows the replay added.
            FileOpened(false);
            flowLayoutPanel1.Controls.Clear();
        }

        /// <summary>
        /// 选中分类后由FileClassList调用，opened表示分类中有文件
        /// </summary>
        public void FileOpened(bool opened)
        {
            // Only a list whose selection changed since the last call can become active, so the
            // newest selection wins; a list that lost its selection stops being active.
            for (int i = 0; i < 3; i++)
            {
                if (fileClassLists[i] != null && fileClassLists[i].itemSelected != lastSelected[i])
                {
                    lastSelected[i] = fileClassLists[i].itemSelected;
                    if (lastSelected[i] != null)
                    {
                        activeList = fileClassLists[i];
                    }
                    else if (activeList == fileClassLists[i])
                    {
                        activeList = null;
                    }
                }
            }
            // 同一时间只有一个列表有选中的分类
            foreach (FileClassList list in fileClassLists)
            {
                if (list != null && activeList != null && list != activeList && list.itemSelected != null)
                {
                    list.SelectedCancel();
                }
            }
            // Adding needs a selected step-1 category, the encrypt buttons also need files in it,
            // and export needs a step-2 selection that has files; for example, selecting an empty
            // step-2 category disables add, both encrypt buttons and export.
            buttonAddFile.Enabled = activeList != null && activeList == fileClassLists[0];
            buttonEncrypt.Enabled = buttonAuthorEncrypt.Enabled = opened && buttonAddFile.Enabled;
            buttonExport.Enabled = opened && activeList != null && activeList == fileClassLists[1];
        }

        /// <summary>
        /// 选中列表中名为name的分类，没有则添加
        /// </summary>
        private void ShowClass(FileClassList list, string name)
        {
            // Matches by displayed name, with three outcomes: add and load a new entry, switch to
            // an existing unselected entry, or reload the already selected entry so its file list
            // matches the disk.
            FileClass fileClass = list.tableLayoutPanel1.Controls.OfType<FileClass>().FirstOrDefault(c => c.labelNodeX_Class.Text == name);
            if (fileClass == null)
            {
                // AddFileClass leaves the new entry as itemSelected, so its label and directory
                // are set through it before LoadJson reads that directory.
                list.AddFileClass();
                list.itemSelected.labelNodeX_Class.Text = name;
                list.itemSelectedDir = list.pathbase + name + "\\";
                list.LoadJson();
            }
            else if (fileClass != list.itemSelected)
            {
                list.SelectFileClass(fileClass, null);
            }
            else
            {
                list.LoadJson();
            }
            // Refreshes the displayed count from the file list just loaded for the selected entry.
            list.AlterClassFileCount(list.itemSelectedFileList.Count);
        }

        private static void SaveJson(string dir, List<GlobalParams.EncFileInfo> files, string destPath)
        {
            // f.json is the JSON array of entries, then '|' and the destination path; for example,
            // [...]|D:\out for an export record, or [...]| when the path is empty.
            File.WriteAllText(dir + "f.json", JsonConvert.SerializeObject(files) + "|" + destPath);
        }

        private void buttonAddFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Multiselect = true, Title = "添加文件" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    AddFiles(dialog.FileNames);
                }
            }
        }

        /// <summary>
        /// 复制文件到选中的分类目录并记入f.json
        /// </summary>
        public void AddFiles(string[] files)
        {
            // Always targets the step-1 list, relying on buttonAddFile being enabled only while a
            // step-1 category is selected.
            FileClassList list = fileClassLists[0];
            // Creates the folder for a category that has not been written to yet.
            Directory.CreateDirectory(list.itemSelectedDir);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                // Overwrites a file of the same name already in the category, and the RemoveAll
                // below drops its old entry so each name appears once.
                File.Copy(file, list.itemSelectedDir + name, true);
                list.itemSelectedFileList.RemoveAll(f => f.fileName == name);
                list.itemSelectedFileList.Add(new GlobalParams.EncFileInfo { fileName = name, fileCopyPath = list.itemSelectedDir + name });
            }
            SaveJson(list.itemSelectedDir, list.itemSelectedFileList, list.fileDestPath);
            // Reloads the category from the f.json just written, so the count is refreshed.
            ShowClass(list, list.itemSelected.labelNodeX_Class.Text);
        }

        private void buttonLogin_Click(object sender, EventArgs e)
        {
            // Once logged in, the button only toggles the user panel.
            if (user != null)
            {
                panelUser.Visible = !panelUser.Visible;
                return;
            }
            // On any result other than OK, the user is discarded even if the dialog filled it in.
            if (Scan(new LoginQRCodeDto { platformCode = platformCode }, out user, out _, out string error) != DialogResult.OK)
            {
                user = null;
                ShowError(error);
                return;
            }
            labelUserName.Text = user.personName;
            labelUserInfo.Text = "手机号：" + user.telephoneNum + "\r\n单位：" + user.legalName;
            buttonLogin.Text = user.personName;
            panelUser.Visible = true;
            panelUser.BringToFront();
        }

        private void buttonEncrypt_Click(object sender, EventArgs e)
        {
            // The user type sent with this request is also written into each envelope by Encrypt.
            EncryptQRCodeDto dto = new EncryptQRCodeDto { platformCode = platformCode, unifiedTransactionCode = user?.unifiedTransactionCode, personalTransactionCode = user?.personalTransactionCode, userType = user?.userType };
            if (Scan(dto, out _, out EncryptCertVo cert, out string error) == DialogResult.OK)
            {
                Encrypt(cert, dto.userType);
            }
            else
            {
                ShowError(error);
            }
        }

        private void buttonAuthorEncrypt_Click(object sender, EventArgs e)
        {
            // Authorization encryption needs no login; the user type comes from the returned
            // certificate instead.
            if (Scan(new AuthorEncryptQRCodeDto { platformCode = platformCode }, out _, out EncryptCertVo cert, out string error) == DialogResult.OK)
            {
                Encrypt(cert, null);
            }
            else
            {
                ShowError(error);
            }
        }

        private void ShowError(string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                MessageBox.Show(this, error, "提示");
            }
        }

        /// <summary>
        /// 打开扫码窗口，返回用户或加密证书（授权加密为AuthorEncryptCertVo）
        /// </summary>
        protected virtual DialogResult Scan(HttpBaseModelDto dto, out UserInfoVo scanUser, out EncryptCertVo cert, out string error)
        {
            // The dialog constructor is chosen by the request's runtime type; any dto that is
            // neither a login nor an encrypt request is cast to the authorization type, and the
            // cast throws if it is not one.
            FormScanQRCode form = dto is LoginQRCodeDto login ? new FormScanQRCode(serviceUrl, login)
                : dto is EncryptQRCodeDto encrypt ? new FormScanQRCode(serviceUrl, encrypt)
                : new FormScanQRCode(serviceUrl, (AuthorEncryptQRCodeDto)dto);
            using (form)
            {
                DialogResult result = form.ShowDialog(this);
                // The outputs are read before the form is disposed, and cert prefers the
                // authorization certificate when both are set.
                scanUser = form.scanQRCode.User;
                cert = form.scanQRCode.AuthorEncryptCert ?? form.scanQRCode.EncryptCert;
                error = form.scanQRCode.ErrorDesc;
                return result;
            }
        }

        /// <summary>
        /// 加密选中分类的文件：每个文件一个随机AES-256密钥（.enc为IV+密文），
        /// 密钥用证书公钥加密写入信封xml，.enc和.xml打包为zip，记入已加密下的同名分类
        /// </summary>
        public void Encrypt(EncryptCertVo cert, string userType)
        {
            FileClassList list = fileClassLists[0];
            FileClassList record = fileClassLists[1];
            string name = list.itemSelected.labelNodeX_Class.Text;
            string dir = record.pathbase + name + "\\";
            Directory.CreateDirectory(dir);
            AuthorEncryptCertVo author = cert as AuthorEncryptCertVo;
            // The certificate arrives Base64-encoded; its RSA public key wraps each file key
            // below.
            RSA rsa = (RSA)new X509Certificate2(Convert.FromBase64String(cert.encPubCert)).PublicKey.Key;
            List<GlobalParams.EncFileInfo> encFiles = new List<GlobalParams.EncFileInfo>();
            // Each file gets a freshly generated key and IV.
            foreach (GlobalParams.EncFileInfo file in list.itemSelectedFileList)
            {
                string encPath = dir + file.fileName + ".enc";
                string xmlPath = dir + file.fileName + ".xml";
                byte[] key;
                using (Aes aes = Aes.Create())
                {
                    aes.KeySize = 256;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    aes.GenerateKey();
                    aes.GenerateIV();
                    key = aes.Key;
                    using (FileStream output = File.Create(encPath))
                    {
                        // The 16-byte IV is written unencrypted ahead of the ciphertext, so a
                        // reader takes the first 16 bytes as the IV.
                        output.Write(aes.IV, 0, aes.IV.Length);
                        using (CryptoStream cs = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        using (FileStream input = File.OpenRead(file.fileCopyPath))
                        {
                            // Disposing the CryptoStream flushes the final padded block.
                            input.CopyTo(cs);
                        }
                    }
                }
                EnvelopeList envelopes = new EnvelopeList();
                // The AES key is written out only in its RSA PKCS#1 v1.5 wrapped form; for
                // authorization certificates the personal fields come from the certificate,
                // otherwise they stay null and the user type comes from the caller.
                envelopes.Envelopes.Add(new Envelope
                {
                    EncryptStr = Convert.ToBase64String(rsa.Encrypt(key, RSAEncryptionPadding.Pkcs1)),
                    SourceFile = file.fileName,
                    EncryptedFile = file.fileName + ".enc",
                    CaOrgType = cert.caOrgType,
                    EncCertSn = cert.encCertSn,
                    AlgorithmType = cert.algorithmType,
                    UserType = author?.userType ?? userType,
                    IdCardMd5 = author?.idCardMd5,
                    LegalCode = author?.legalCode,
                    Key = Guid.NewGuid().ToString("N"),
                    PersonName = author?.personName,
                    TelephoneNum = cert.telephoneNum
                });
                using (FileStream xml = File.Create(xmlPath))
                {
                    new XmlSerializer(typeof(EnvelopeList)).Serialize(xml, envelopes);
                }
                using (ZipFile zip = new ZipFile(Encoding.UTF8))
                {
                    // Both files go to the zip root; afterwards only the .xml is deleted, and the
                    // .enc stays as the record's fileEcodedPath.
                    zip.AddFile(encPath, "");
                    zip.AddFile(xmlPath, "");
                    zip.Save(dir + file.fileName + ".zip");
                }
                File.Delete(xmlPath);
                encFiles.Add(new GlobalParams.EncFileInfo { fileName = file.fileName, fileCopyPath = file.fileCopyPath, fileEcodedPath = encPath });
            }
            // Rewrites the step-2 f.json with only the files encrypted now, replacing any earlier
            // record under the same category name.
            SaveJson(dir, encFiles, "");
            ShowClass(record, name);
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = "选择导出目录" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Export(dialog.SelectedPath);
                }
            }
        }

        /// <summary>
        /// 把选中加密记录的zip导出到destDir，记入已导出下的同名分类
        /// </summary>
        public void Export(string destDir)
        {
            // Needs a selected step-2 category; each zip is found by swapping the .enc extension,
            // so a.txt.enc becomes a.txt.zip.
            FileClassList record = fileClassLists[1];
            FileClassList export = fileClassLists[2];
            string name = record.itemSelected.labelNodeX_Class.Text;
            string dir = export.pathbase + name + "\\";
            Directory.CreateDirectory(dir);
            foreach (GlobalParams.EncFileInfo file in record.itemSelectedFileList)
            {
                string zip = Path.ChangeExtension(file.fileEcodedPath, ".zip");
                // Copies each zip to both the chosen folder and the step-3 category, overwriting
                // zips of the same name.
                File.Copy(zip, Path.Combine(destDir, file.fileName + ".zip"), true);
                File.Copy(zip, dir + file.fileName + ".zip", true);
            }
            // The export record reuses the step-2 entries and stores the chosen folder as its
            // destination.
            SaveJson(dir, record.itemSelectedFileList, destDir);
            ShowClass(export, name);
        }
    }
}
