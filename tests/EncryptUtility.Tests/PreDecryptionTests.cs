using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using alnedor.Business;
using alnedor.Business.Dto;
using alnedor.Business.Vo;
using App_EncryptUtility.PreDecryption.Entity;
using App_EncryptUtility.PreDecryption.Forms.BusinessForm;
using App_EncryptUtility.PreDecryption.Forms.BusinessPage;
using App_EncryptUtility.PreDecryption.Forms.CustomControls;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The pre-decryption wizard and the preview of decrypted files, started as Program.Main starts them:
/// one argument, base64 of the PreDecryptionEntity JSON; the stand-in service scans and approves at once (--auto).
/// </summary>
[Collection("SignServer")]
public class PreDecryptionTests
{
    private readonly SignServerFixture _server;
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own folder.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "predec-" + Guid.NewGuid().ToString("N"));

    public PreDecryptionTests(SignServerFixture server) { _server = server; Directory.CreateDirectory(_dir); }

    /// <summary>
    /// "01" leads through btnUse, btnConfirm and btnExport, and "00" through btnNotUse and
    /// btnFinish. The callback must report the same status.
    /// </summary>
    [Theory]
    [InlineData("01", new[] { "btnUse", "btnConfirm", "btnExport" })]
    [InlineData("00", new[] { "btnNotUse", "btnFinish" })]
    public void DecryptsByScanAndReportsTheFileToTheCallback(string needAssure, string[] buttons)
    {
        byte[] pdf = Pdf("bid " + needAssure);
        var app = Start(EncryptedZip("bid.pdf", pdf), out string callback);
        Click(app, "btnPreview");
        Confirm(WaitFor(() => Current<PreviewDecFileForm>()));
        foreach (var b in buttons) Click(app, b);
        Assert.True(app.Join(30000));
        var result = Callback(callback);
        Assert.Equal(1, result.Code);
        Assert.Equal(needAssure, result.SafeguardStatus);
        Assert.Equal("bid.pdf", result.DecryptedFileName);
        // The decrypted file must match the original bytes exactly.
        Assert.Equal(pdf, File.ReadAllBytes(result.DecryptedFileUrl));
        Assert.Equal("bid.pdf.enc", result.EncryptedFileName);
        Assert.Equal("LC001", result.OrgID);
    }

    [Fact]
    public void PreviewListsThePdfsOfADecryptedZipAndConfirmsAfterTheCountdown()
    {
        byte[] zip;
        using (var z = new Ionic.Zip.ZipFile())
        using (var ms = new MemoryStream())
        {
            z.AddEntry("a.pdf", Pdf("a"));
            z.AddEntry("b.pdf", Pdf("b"));
            // note.txt is not a PDF, so the preview must list only a.pdf and b.pdf.
            z.AddEntry("note.txt", "x");
            z.Save(ms);
            zip = ms.ToArray();
        }
        var app = Start(EncryptedZip("bids.zip", zip), out string callback);
        Click(app, "btnPreview");
        var preview = WaitFor(() => Current<PreviewDecFileForm>());
        // The preview fills in after it opens, so wait for a non-empty list. Its order isn't
        // fixed, so the names are sorted before comparing.
        var files = WaitFor(() => (string[])preview.Invoke(new Func<string[]>(() =>
            All(preview).OfType<PdfFile>().Select(p => Path.GetFileName(p.filePath)).ToArray())), a => a.Length > 0);
        Assert.Equal(new[] { "a.pdf", "b.pdf" }, files.OrderBy(f => f));
        Confirm(preview);
        Click(app, "btnNotUse");
        Click(app, "btnFinish");
        Assert.True(app.Join(30000));
        Assert.Equal(1, Callback(callback).Code);
    }

    [Fact]
    public void MissingParameterBadZipAndCancelReportCodeZero()
    {
        // An empty businessId ends the run before any scan page, so there is nothing to wait for.
        var missing = Start(EncryptedZip("m.pdf", Pdf("m")), out string cb1, businessId: "");
        Assert.True(missing.Join(30000));
        Assert.Contains("BusinessId", Callback(cb1).Message);

        string bad = Path.Combine(_dir, "bad.zip");
        File.WriteAllText(bad, "not a zip");
        var badZip = Start(bad, out string cb2);
        Assert.True(badZip.Join(30000));
        Assert.Equal("加密文件解压失败，请检查加密文件路径是否正确", Callback(cb2).Message);

        // Waits for the QR image, so the close reaches the wizard's scan page and not its
        // start-up.
        var cancel = Start(EncryptedZip("c.pdf", Pdf("c")), out string cb3, waitForScanPage: true);
        var form = Current<PreDecryptionForm>();
        var onClick = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
        // btnClose is a PictureBox with no PerformClick, so its OnClick is raised on the form's
        // thread.
        form.BeginInvoke(new Action(() => onClick.Invoke(Find<PictureBox>(form, "btnClose"), new object[] { EventArgs.Empty })));
        Assert.True(cancel.Join(30000));
        var result = Callback(cb3);
        Assert.Equal(0, result.Code);
        Assert.Equal("用户取消了预解密流程。", result.Message);
    }

    [Fact]
    public void AScanCancelledOnThePhoneReportsCodeZeroAndEndsTheWizard()
    {
        // The fixture's output is shared with earlier tests. Counting the QR lines already there
        // makes the wait below take the first tid logged after this start.
        int codes = Regex.Matches(_server.Output, @"QR decrypt tid=(\w+)").Count;
        var app = Start(EncryptedZip("x.pdf", Pdf("x")), out string callback);
        string tid = WaitFor(() => Regex.Matches(_server.Output, @"QR decrypt tid=(\w+)").Cast<Match>().Skip(codes).FirstOrDefault()?.Groups[1].Value);
        _server.Phone("phone/scan?tid=" + tid);
        _server.Phone("phone/cancel?tid=" + tid);
        bool ended = app.Join(30000);
        // Closes a wizard that didn't end, so its thread isn't left running after the assert
        // fails.
        if (!ended) { var form = Current<PreDecryptionForm>(); form?.Invoke(new Action(form.Close)); }
        Assert.True(ended);
        var result = Callback(callback);
        Assert.Equal(0, result.Code);
        Assert.Equal("用户已取消扫码", result.Message);
    }

    /// <summary>Runs Program.Main with the base64 entity on an STA thread; waits for the scan page's QR unless asked not to.</summary>
    private Thread Start(string zipPath, out string callback, string businessId = "B1", bool waitForScanPage = false)
    {
        string id = Guid.NewGuid().ToString("N");
        callback = "pd-" + id;
        // The callback name is unique per run, so Callback finds this run's saved result by name.
        var entity = new PreDecryptionEntity { businessId = businessId, tenderProjectCodeHash = "tp", bidSectionCodeHash = "bs", encryptedFilePath = zipPath, serviceUrl = _server.Url, callBackUrl = _server.Url + "callback/" + callback };
        // Program.Main takes one argument: base64 of the entity's UTF-8 JSON.
        string arg = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(entity)));
        var main = typeof(PreDecryptionForm).Assembly.GetType("App_EncryptUtility.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);
        var t = new Thread(() => main.Invoke(null, new object[] { new[] { arg } }));
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        if (waitForScanPage)
            WaitFor(() => Current<PreDecryptionForm>() is PreDecryptionForm f
                && (bool)f.Invoke(new Func<bool>(() => Find<PictureBox>(f, "pbxQRCode")?.Image != null)) ? f : null);
        return t;
    }

    /// <summary>Waits for the named button on the wizard's current page and clicks it.</summary>
    private static void Click(Thread app, string name)
    {
        var form = WaitFor(() => Current<PreDecryptionForm>());
        // The page holding the button may not be built yet; a null result makes WaitFor try again.
        var button = WaitFor(() => (Button)form.Invoke(new Func<Button>(() => Find<Button>(form, name))));
        // BeginInvoke, not Invoke: the click may open a modal form, which would block this thread
        // until it closes.
        form.BeginInvoke(new Action(button.PerformClick));
    }

    /// <summary>Ticks "已浏览，确认无误" and presses OK once the countdown has enabled it.</summary>
    private static void Confirm(Form preview)
    {
        var ok = (Button)preview.Invoke(new Func<Button>(() => Find<Button>(preview, "btnOk")));
        // OK must start disabled; only the countdown and the tick may enable it.
        Assert.False((bool)preview.Invoke(new Func<bool>(() => ok.Enabled)));
        preview.BeginInvoke(new Action(() => Find<CheckBox>(preview, "cboOk").Checked = true));
        WaitFor(() => (bool)preview.Invoke(new Func<bool>(() => ok.Enabled)) ? ok : null, timeoutSeconds: 20);
        preview.BeginInvoke(new Action(ok.PerformClick));
    }

    private PreDecryptionResultEntity Callback(string name)
    {
        string file = WaitFor(() => _server.Saved().FirstOrDefault(s => s.Contains(name)));
        return JsonConvert.DeserializeObject<PreDecryptionResultEntity>(File.ReadAllText(Path.Combine(_server.DataDir, "saved", file), Encoding.UTF8));
    }

    /// <summary>A zip in the envelope format: AES-256-CBC .enc (IV first) and the EnvelopeList .xml for user1's encryption certificate.</summary>
    private string EncryptedZip(string name, byte[] content)
    {
        Assert.True(HttpRequestManagerV2.GetEncryptQRCode(_server.Url, new EncryptQRCodeDto { platformCode = "P1" }, out QRCodeVo qr, out string desc), desc);
        Assert.True(HttpRequestManagerV2.GetEncCertInfo(_server.Url, new EncryptCertDto { tId = qr.tid }, out EncryptCertVo cert, out desc), desc);
        byte[] enc;
        string wrapped;
        using (var aes = Aes.Create())
        {
            aes.KeySize = 256;
            aes.GenerateKey();
            aes.GenerateIV();
            using (var e = aes.CreateEncryptor())
                enc = aes.IV.Concat(e.TransformFinalBlock(content, 0, content.Length)).ToArray();
            // Only the AES key is wrapped, with RSA PKCS#1 v1.5 under the certificate's public
            // key. Its base64 goes into the envelope.
            wrapped = Convert.ToBase64String(new X509Certificate2(Convert.FromBase64String(cert.encPubCert)).GetRSAPublicKey().Encrypt(aes.Key, RSAEncryptionPadding.Pkcs1));
        }
        var envelopes = new EnvelopeList();
        envelopes.Envelopes.Add(new Envelope { EncryptStr = wrapped, SourceFile = name, EncryptedFile = name + ".enc", CaOrgType = cert.caOrgType, EncCertSn = cert.encCertSn, AlgorithmType = "01", LegalCode = "LC001", Key = Guid.NewGuid().ToString("N"), PersonName = "ZHANG SAN" });
        var xml = new StringWriter();
        new System.Xml.Serialization.XmlSerializer(typeof(EnvelopeList)).Serialize(xml, envelopes);
        string path = Path.Combine(_dir, Guid.NewGuid().ToString("N") + ".zip");
        using (var z = new Ionic.Zip.ZipFile())
        {
            z.AddEntry(name + ".enc", enc);
            // The XML entry takes the source name without its extension, e.g. "bid.pdf" →
            // "bid.xml".
            z.AddEntry(Path.GetFileNameWithoutExtension(name) + ".xml", xml.ToString(), Encoding.UTF8);
            z.Save(path);
        }
        return path;
    }

    private static byte[] Pdf(string text)
    {
        // /Length uses the character count, which equals the byte count because the text is ASCII.
        string s = $"BT /F1 24 Tf 100 700 Td ({text}) Tj ET";
        string[] objs = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {s.Length} >>\nstream\n{s}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
        var sb = new StringBuilder("%PDF-1.4\n");
        // Each offset is taken before its object is appended. With ASCII, the character position
        // is the byte offset the xref table needs.
        var offsets = objs.Select((o, i) => { int at = sb.Length; sb.Append($"{i + 1} 0 obj\n{o}\nendobj\n"); return at; }).ToList();
        int xref = sb.Length;
        // Entry 0 heads the free list, so the table holds 5 objects + 1 = 6 entries.
        sb.Append($"xref\n0 {objs.Length + 1}\n0000000000 65535 f \n");
        // Every entry is exactly 20 bytes: a 10-digit offset, space, 5-digit generation, space,
        // "n", space, newline.
        offsets.ForEach(o => sb.Append($"{o:D10} 00000 n \n"));
        sb.Append($"trailer\n<< /Size {objs.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(sb.ToString());
    }

    /// <summary>
    /// The last form of the type in OpenForms order that isn't disposed, i.e. the newest one still
    /// alive.
    /// </summary>
    private static T Current<T>() where T : Form => MainWindowTests.OpenForms().OfType<T>().LastOrDefault(f => !f.IsDisposed);

    private static T Find<T>(Control root, string name) where T : Control => All(root).OfType<T>().FirstOrDefault(c => c.Name == name);

    /// <summary>
    /// Depth-first, with each parent before its children.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> All(Control root) =>
        root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    private static T WaitFor<T>(Func<T> get, Func<T, bool> ok = null, int timeoutSeconds = 40) where T : class
    {
        var until = DateTime.Now.AddSeconds(timeoutSeconds);
        while (true)
        {
            T value = null;
            // An InvalidOperationException, e.g. from Invoke on a form without a handle or one
            // closing, counts as not ready yet. Other exceptions propagate.
            try { value = get(); } catch (InvalidOperationException) { }
            if (value != null && (ok == null || ok(value))) return value;
            // The deadline is checked only after an attempt, so at least one attempt is always
            // made.
            if (DateTime.Now > until) throw new TimeoutException("waited " + timeoutSeconds + " s");
            Thread.Sleep(200);
        }
    }
}
