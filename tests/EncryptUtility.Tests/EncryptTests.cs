/*
 * Drives the encryption utility's main window and QR-code scan dialogs end to end against the
 * service behind the shared fixture's Url. MainWithFiles builds a window with one category holding
 * a known 5000-byte file, and Open unpacks a produced zip: it reads the XML envelope, has the
 * service unwrap the key through a decrypt QR code, then AES-decrypts the .enc entry for
 * comparison with the original bytes. Other tests call HttpRequestManager and HttpRequestManagerV2
 * directly, wrapping a known key with the scanning user's certificate so the unwrapped value can
 * be checked. OnFirstCode lets dialog tests act on the first QR code while ShowDialog blocks.
 */
using alnedor.Business;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using App_EncryptUtility;
using App_EncryptUtility.PreDecryption.Entity;
using Ionic.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Xunit;

/// <summary>
/// All tests in the "SignServer" collection share one fixture instance, and xUnit does not run them
/// in parallel with each other.
/// </summary>
[Collection("SignServer")]
public class EncryptTests
{
    private readonly SignServerFixture server;
    /// <summary>
    /// Each byte is i * 7 truncated to a byte, so index 37 gives 259, which wraps to 3; every
    /// round-trip test compares against these known bytes.
    /// </summary>
    private readonly byte[] content = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();

    public EncryptTests(SignServerFixture server)
    {
        this.server = server;
    }

    /// <summary>Main window of the given version with a category "Bids" holding a.bin.</summary>
    private FormMain MainWithFiles(string version)
    {
        // The file path is built by plain concatenation, so home must end with a path separator
        // for a.bin to land inside it.
        string home = MainWindowTests.NewHome(server.Url, version);
        // Only "2" picks FormMainV2; any other string gives FormMain.
        FormMain main = version == "2" ? new FormMainV2() : new FormMain();
        main.Show();
        main.fileClassLists[0].buttonCreateClass.PerformClick();
        main.fileClassLists[0].itemSelected.textBoxNodeX_Class.Text = "Bids";
        // Enter commits the typed category name; it goes through MainWindowTests.Raise with the
        // handler's name because OnKeyDown is protected.
        MainWindowTests.Raise(main.fileClassLists[0].itemSelected.textBoxNodeX_Class, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        File.WriteAllBytes(home + "a.bin", content);
        main.AddFiles(new[] { home + "a.bin" });
        return main;
    }

    /// <summary>The zip's envelope, and its .enc file decrypted with the key the service unwraps.</summary>
    private Envelope Open(string zipPath, out byte[] plain)
    {
        using (ZipFile zip = ZipFile.Read(zipPath))
        {
            // The zip must hold exactly two entries, one .enc and one .xml; sorting the extensions
            // fixes their order for the comparison.
            Assert.Equal(new[] { ".enc", ".xml" }, zip.Entries.Select(e => Path.GetExtension(e.FileName)).OrderBy(x => x));
            var xml = new MemoryStream();
            zip.Entries.First(e => e.FileName.EndsWith(".xml")).Extract(xml);
            // Extract leaves the stream at its end, so it is rewound before deserializing.
            xml.Position = 0;
            Envelope envelope = ((EnvelopeList)new XmlSerializer(typeof(EnvelopeList)).Deserialize(xml)).Envelopes.Single();
            // The decrypt QR code's tid ties the next two calls together: the envelope is sent
            // under it and the key is fetched under it.
            HttpRequestManager.GetDecryptQRCode(server.Url, new DecryptQRCodeDto { platformCode = "" }, out QRCodeVo qr, out _);
            var info = new EncryptInfoJson();
            // The envelope's fields are copied into the same JSON shape the service takes for
            // unwrapping.
            info.encryptInfoList.Add(new EncryptInfo { key = envelope.Key, encCertSn = envelope.EncCertSn, caOrgType = envelope.CaOrgType, encryptStr = envelope.EncryptStr });
            HttpRequestManager.SetEncryptEnvelopeInfo(server.Url, new SetEncryptEnvelopeDto { tId = qr.tid, encryptInfoJson = JsonConvert.SerializeObject(info) }, out _, out _);
            HttpRequestManager.GetDecryptedData(server.Url, new DecryptDataDto { tId = qr.tid }, out List<DecryptDataVo> keys, out _);
            var enc = new MemoryStream();
            zip[envelope.EncryptedFile].Extract(enc);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(keys[0].decryptStr);
                // The first 16 bytes of .enc are the IV and the rest is ciphertext; with Aes's
                // default CBC and PKCS7 settings, the 5000-byte content would take 5008 bytes
                // after the IV.
                aes.IV = enc.ToArray().Take(16).ToArray();
                plain = aes.CreateDecryptor().TransformFinalBlock(enc.ToArray(), 16, (int)enc.Length - 16);
            }
            return envelope;
        }
    }

    [Fact]
    public void Login_by_scan_shows_the_user()
    {
        using (FormMain main = MainWithFiles("1"))
        {
            main.buttonLogin.PerformClick();
            Assert.True(main.panelUser.Visible);
            Assert.Equal("ZHANG SAN", main.labelUserName.Text);
        }
    }

    [Fact]
    public void Encrypt_by_scan_writes_a_zip_the_service_key_opens_into_the_record()
    {
        using (FormMain main = MainWithFiles("1"))
        {
            // Encrypting moves the record into the second list under the same category name.
            main.buttonEncrypt.PerformClick();
            FileClassList record = main.fileClassLists[1];
            Assert.Equal("Bids", record.itemSelected.labelNodeX_Class.Text);
            // The output zip is named after the source file plus ".zip", inside the record's
            // selected directory.
            Envelope envelope = Open(record.itemSelectedDir + "a.bin.zip", out byte[] plain);
            Assert.Equal("a.bin", envelope.SourceFile);
            Assert.Equal(content, plain);
        }
    }

    [Fact]
    public void Authorised_encryption_carries_the_other_persons_identity()
    {
        using (FormMain main = MainWithFiles("2"))
        {
            // Authorised encryption is triggered from a FormMainV2 window, and the envelope must
            // carry the scanned person's name.
            main.buttonAuthorEncrypt.PerformClick();
            Envelope envelope = Open(main.fileClassLists[1].itemSelectedDir + "a.bin.zip", out byte[] plain);
            Assert.Equal("ZHANG SAN", envelope.PersonName);
            Assert.Equal(content, plain);
        }
    }

    [Fact]
    public void Export_copies_the_record_to_the_folder_and_records_it()
    {
        using (FormMain main = MainWithFiles("2"))
        {
            main.buttonEncrypt.PerformClick();
            string dest = Path.Combine(GlobalParams.assemblyDir, "out");
            Directory.CreateDirectory(dest);
            // Export is called directly with the folder, so no folder picker is shown.
            main.Export(dest);
            Assert.True(File.Exists(Path.Combine(dest, "a.bin.zip")));
            FileClassList export = main.fileClassLists[2];
            Assert.Equal("Bids", export.itemSelected.labelNodeX_Class.Text);
            Assert.Equal(dest, export.fileDestPath);
            // One export leaves exactly one entry in the flow panel.
            Assert.Single(main.flowLayoutPanel1.Controls);
        }
    }

    [Fact]
    public void Sign_dialog_gives_the_user_whose_seal_signs_a_digest()
    {
        using (var form = new FormScanQRCode(server.Url, new SignQRCodeDto { platformCode = "" }))
        {
            // The test relies on the dialog closing with OK by itself once the scan completes.
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            UserInfoVo user = form.scanQRCode.User;
            Assert.True(HttpRequestManager.GetSealImageListInfo(server.Url, user, out List<SignImageVo> seals, out string error), error);
            // The digest is the Base64 SHA-256 of the test content, sent as the original value
            // under the sign key.
            string digest = Convert.ToBase64String(SHA256.Create().ComputeHash(content));
            string hashes = JsonConvert.SerializeObject(new[] { new { signKey = "AH-0001", signOriVal = digest } });
            Assert.True(HttpRequestManager.SetSignHashListToAppService(server.Url, "", hashes, "0", form.scanQRCode.QRCode, seals[0], user, out error), error);
            List<string> values = null;
            // Polls up to 200 times, 300 ms apart (about a minute), until a non-empty list
            // arrives; the sleep also runs after the attempt that succeeds.
            for (int i = 0; i < 200 && (values == null || values.Count == 0); i++, Thread.Sleep(300))
            {
                HttpRequestManager.GetSignValue(server.Url, form.scanQRCode.QRCode.tid, out values, out error);
            }
            Assert.NotEmpty(values);
        }
    }

    [Fact]
    public void Withdraw_dialog_gives_the_signature_value_and_certificate()
    {
        using (var form = new FormScanQRCodeV2(server.Url, new RemoveSignQRCodeDto { platformCode = "" }))
        {
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.NotEmpty(form.scanQRCode.SignValueList[0]);
            Assert.False(string.IsNullOrEmpty(form.scanQRCode.PubCert));
        }
    }

    /// <summary>An envelope of a new 32-byte key wrapped with the scanning user's encryption certificate.</summary>
    private SetEncryptEnvelopeDto EnvelopeOfNewKey(out string key)
    {
        // The encrypt QR code's tid is what the certificate request uses to find the scanning
        // user's encryption certificate.
        HttpRequestManagerV2.GetEncryptQRCode(server.Url, new EncryptQRCodeDto { platformCode = "" }, out QRCodeVo qr, out _);
        HttpRequestManagerV2.GetEncCertInfo(server.Url, new EncryptCertDto { tId = qr.tid }, out EncryptCertVo cert, out _);
        // Byte i is i * 13 + 1 truncated to a byte, so index 20 gives 261, which wraps to 5.
        byte[] bytes = Enumerable.Range(0, 32).Select(i => (byte)(i * 13 + 1)).ToArray();
        key = Convert.ToBase64String(bytes);
        var info = new EncryptInfoJson();
        info.encryptInfoList.Add(new EncryptInfo { key = "k1", encCertSn = cert.encCertSn, caOrgType = cert.caOrgType,
            encryptStr = Convert.ToBase64String(new X509Certificate2(Convert.FromBase64String(cert.encPubCert)).GetRSAPublicKey().Encrypt(bytes, RSAEncryptionPadding.Pkcs1)) });
        // tId is left unset so callers can attach the same envelope to each new code.
        return new SetEncryptEnvelopeDto { encryptInfoJson = JsonConvert.SerializeObject(info) };
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void An_envelope_sent_again_for_a_new_code_still_decrypts(int version)
    {
        SetEncryptEnvelopeDto envelope = EnvelopeOfNewKey(out string key);
        // Two passes show that an envelope already unwrapped once still unwraps under a fresh
        // code.
        for (int i = 0; i < 2; i++)
        {
            QRCodeVo qr;
            // The boolean result is discarded; only the code's tid is needed.
            _ = version == 1 ? HttpRequestManager.GetDecryptQRCode(server.Url, new DecryptQRCodeDto { platformCode = "" }, out qr, out _)
                : HttpRequestManagerV2.GetDecryptQRCode(server.Url, new DecryptQRCodeDto { platformCode = "" }, out qr, out _);
            envelope.tId = qr.tid;
            string error, value;
            Assert.True(version == 1 ? HttpRequestManager.SetEncryptEnvelopeInfo(server.Url, envelope, out _, out error)
                : HttpRequestManagerV2.SetEncryptEnvelopeInfo(server.Url, envelope, out _, out error), error);
            Assert.True(version == 1 ? HttpRequestManager.GetDecryptedData(server.Url, qr, out _, out value, out error)
                : HttpRequestManagerV2.GetDecryptedData(server.Url, qr, out _, out value, out error), error);
            Assert.Equal(key, value);
        }
    }

    [Fact]
    public void A_decrypt_result_whose_first_entry_failed_or_that_is_empty_is_no_success()
    {
        HttpRequestManager.GetDecryptQRCode(server.Url, new DecryptQRCodeDto { platformCode = "" }, out QRCodeVo qr, out _);
        // Before any envelope is sent, the V2 client must report no success.
        Assert.False(HttpRequestManagerV2.GetDecryptedData(server.Url, qr, out _, out _, out _));
        var info = new EncryptInfoJson();
        info.encryptInfoList.Add(new EncryptInfo { key = "k1", encryptStr = Convert.ToBase64String(new byte[16]) });
        HttpRequestManager.SetEncryptEnvelopeInfo(server.Url, new SetEncryptEnvelopeDto { tId = qr.tid, encryptInfoJson = JsonConvert.SerializeObject(info) }, out _, out _);
        // The test expects this entry to come back failed, and both client versions to report it
        // with the same description.
        Assert.False(HttpRequestManager.GetDecryptedData(server.Url, qr, out _, out _, out string desc));
        Assert.Equal("解密失败", desc);
        Assert.False(HttpRequestManagerV2.GetDecryptedData(server.Url, qr, out _, out _, out desc));
        Assert.Equal("解密失败", desc);
    }

    /// <summary>Authorised decryption (code type 14): the envelope goes out with the token got at the scan, and the key comes back.</summary>
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void Authorised_decrypt_sends_the_envelope_once_scanned_and_gets_the_key(int version)
    {
        SetEncryptEnvelopeDto envelope = EnvelopeOfNewKey(out string key);
        using (var form = new Form())
        {
            var pictures = new[] { new PictureBox(), new PictureBox() };
            // The picture boxes are hosted on a real form so the helper has live controls to draw
            // into.
            form.Controls.AddRange(pictures);
            var dto = new AuthorDecryptQRCodeDto { platformCode = "" };
            ScanQRHelper v1 = version == 1 ? new ScanQRHelper(server.Url, dto, pictures[0], pictures[1], envelope) : null;
            ScanQRHelperV2 v2 = version == 2 ? new ScanQRHelperV2(server.Url, dto, pictures[0], pictures[1], envelope) : null;
            // The same close handler ends the dialog on timeout and is passed to QRCodeLoad, so
            // ShowDialog returns either way.
            EventHandler close = (s, e) => form.Close();
            // Loading starts on Shown, once the form's handle exists.
            form.Shown += (s, e) =>
            {
                if (v1 != null) { v1.OnQRTimeout += close; v1.QRCodeLoad(300, null, close); }
                else { v2.OnQRTimeout += close; v2.QRCodeLoad(300, null, close); }
            };
            form.ShowDialog();
            // Whichever helper was created supplies DecryptData; the null-conditional makes a
            // missing result fail the assertion instead of throwing.
            Assert.Equal(key, (v1?.DecryptData ?? v2.DecryptData)?.decryptStr);
        }
    }

    /// <summary>Runs action on another thread once the dialog shows its first QR code; returns that code's tid.</summary>
    private static Func<string> OnFirstCode(Form form, Func<QRCodeVo> code, Action<string> action)
    {
        string first = null;
        // A background thread polls every 100 ms until the dialog has a code with a tid, then runs
        // the action with it.
        form.Shown += (s, e) => new Thread(() =>
        {
            while ((first = code()?.tid) == null) Thread.Sleep(100);
            action(first);
        }).Start();
        // A getter is returned because first is only set after Shown, while the dialog is running.
        return () => first;
    }

    [Fact]
    public void Phone_cancel_after_the_scan_ends_the_dialog_with_the_service_message()
    {
        using (var form = new FormScanQRCode(server.Url, new LoginQRCodeDto { platformCode = "" }))
        {
            OnFirstCode(form, () => form.scanQRCode.QRCode, tid =>
            {
                // The code is queried as scanned before the cancel is sent through the fixture,
                // matching the "after the scan" case.
                HttpRequestManager.GetQRCodeIsScanned(server.Url, new ScanStatusDto { tId = tid }, out ScanStatusVo _, out string _);
                server.Phone("phone/cancel?tid=" + tid);
            });
            Assert.NotEqual(DialogResult.OK, form.ShowDialog());
            // ErrorDesc must carry the service's cancel message unchanged.
            Assert.Equal("用户已取消扫码", form.scanQRCode.ErrorDesc);
        }
    }

    [Fact]
    public void Refresh_shows_a_new_code_that_is_then_scanned()
    {
        using (var form = new FormScanQRCodeV2(server.Url, new EncryptQRCodeDto { platformCode = "" }))
        {
            Func<string> first = OnFirstCode(form, () => form.scanQRCode.QRCode,
                tid => form.Invoke(new EventHandler(form.scanQRCode.PbxQRCode_Click), null, EventArgs.Empty));
            Assert.Equal(DialogResult.OK, form.ShowDialog());
            // The code scanned at the end must differ from the first one shown.
            Assert.NotEqual(first(), form.scanQRCode.QRCode.tid);
            Assert.NotNull(form.scanQRCode.EncryptCert.encPubCert);
        }
    }
}
