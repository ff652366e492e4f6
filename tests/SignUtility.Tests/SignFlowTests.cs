/*
 * Drives the sign utility's main form end to end against a running sign server. Each test starts
 * FormMainV2 on its own STA thread through App, fires the scan-sign button handler and answers the
 * seal dialog. It then clicks the viewer and checks the result in three places: the viewer's
 * private records, the server's printed output and the signature XML. App sends every read of form
 * or viewer state through Invoke and polls with Wait, because the UI runs on another thread and
 * signing finishes asynchronously. One test starts a separate server process, and another tests
 * the status dialog's threading directly.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using alnedor.Business;
using App_SignUtility;
using AxPDFViewerLib;
using Xunit;

/// <summary>Scan-sign (common, buyer, expert by QR) through FormMainV2 and the viewer stand-in.</summary>
[Collection("SignServer")]
public class SignFlowTests
{
    /// <summary>
    /// Shared server fixture from the SignServer collection; its Url goes into each App and its
    /// Output is searched for the user and request lines the server prints.
    /// </summary>
    private readonly SignServerFixture _server;
    public SignFlowTests(SignServerFixture server) { _server = server; }

    /// <summary>
    /// Returns the certificate serial the server printed for a user: for output containing "USER
    /// user1 ... certSn=AB12" it returns "AB12", and an empty string when no such line exists.
    /// </summary>
    private string CertSn(string output, string user) => Regex.Match(output, "USER " + user + " .*?certSn=(\\w+)").Groups[1].Value;

    /// <summary>
    /// appType selects the form's signing mode; user is the identity whose certificate must end up
    /// on the signature.
    /// </summary>
    [Theory]
    [InlineData(0, "user1")] // OcxTrustSignPDFV2
    [InlineData(1, "user1")] // OcxTrustSignPDFBuyer
    [InlineData(2, "expert1")] // OcxTrustSignPDFExpert by QR, no verifyType given
    public void ScanSignPlacesTheSealWhereClickedAndSignsIt(int appType, string user)
    {
        using (var app = new App(appType, _server.Url))
        {
            // A null chooser keeps the seal dialog's defaults, so this places one seal by clicking
            // page 2 at point (200, 500).
            app.Sign(null, 2, 200, 500);
            // Each rect is read as [page, x, y, width, height]; Single requires exactly one
            // placement in the first record.
            float[] r = app.Rects(0).Single();
            Assert.Equal(2, (int)r[0]);
            // The seal must be centred on the click: x plus half the width within two points of
            // 200, and y plus half the height within two points of 500, which allows for rounding
            // when the point is turned into pixels.
            Assert.InRange(r[1] + r[3] / 2, 198, 202);
            Assert.InRange(r[2] + r[4] / 2, 498, 502);
            // Status 0 is what the test takes as a valid signature, and the certificate serial
            // must match the one the server reported for this user.
            var sig = app.Ui(() => app.Viewer.VerifySignature(0));
            Assert.Equal(0, sig.GetSignatureStatus());
            Assert.Equal(CertSn(_server.Output, user), sig.GetSignCertInfo("SerialNumber"));
            // Reads the hashAlg field of the first private viewer record by reflection, on the UI
            // thread.
            Assert.Equal("SHA256", app.Ui(() => { object rec = ((IList)Get<object>(app.Viewer, "_records"))[0]; return rec.GetType().GetField("hashAlg").GetValue(rec); }));
            Assert.StartsWith("单页签;(page:2,", app.Patterns().Single());
        }
    }

    /// <summary>
    /// Runs five signatures in one form, each using a different placement mode from the seal
    /// dialog, and checks that continuous signing reuses the server session.
    /// </summary>
    [Fact]
    public void PlacingModesAndContinuousSigning()
    {
        using (var app = new App(0, _server.Url))
        {
            // Batch mode with first page 2 should seal pages 2 and 3 of the 3-page document, as
            // the next assertion checks.
            app.Sign(p => { Check(p, "radioBatch"); Set(p, "numericFirstPage", 2m); }, 1, 300, 300);
            Assert.Equal(new[] { 2, 3 }, app.Rects(0).Select(r => (int)r[0]));
            app.Sign(p => Check(p, "radioCross"), 1, 300, 400);
            Assert.Equal(new[] { 1, 2, 3 }, app.Rects(1).Select(r => (int)r[0]));
            // Cross-page seals sit at the page edge: x plus width must pass 590 points on an A4
            // page, which is 595 points wide.
            Assert.All(app.Rects(1), r => Assert.True(r[1] + r[3] > 590)); // right edge
            // Keyword mode uses page 0, so Sign makes no click and only waits for the count to
            // grow; pages 2 and 3 carry the SIGNHERE text that App writes.
            app.Sign(p => { Check(p, "radioKeyword"); Get<TextBox>(p, "textBoxKeyword").Text = "SIGNHERE"; }, 0, 0, 0);
            Assert.Equal(new[] { 2, 3 }, app.Rects(2).Select(r => (int)r[0]));
            // Continuous mode keeps click-to-place active after the first seal, so the next Click
            // needs no new button press.
            app.Sign(p => Check(p, "checkBoxContinue"), 1, 100, 700);
            // countAfter 5 is the total after this click: four signatures from the earlier Sign
            // calls plus this one.
            app.Click(3, 400, 700, 5); // the next seal, placed and signed in the same session
            Assert.Equal(3, (int)app.Rects(4).Single()[0]);
            // Reads the session id from the form's private ocxSignPdf and its _qRCode field,
            // padded with spaces so the regex matches it as a whole word.
            string pid = " pid=" + Win.Get(Win.Get(Win.Get(app.Form, "ocxSignPdf"), "_qRCode"), "pid") + " ";
            App.Wait(() => Regex.Matches(_server.Output, "SIGNREQ \\w+ user=\\w+" + pid).Count > 1); // both requests of the session have reached the output
            // The last two SIGNREQ lines must carry the same pid, which shows that the continued
            // seal reused the session.
            var pids = Regex.Matches(_server.Output, "SIGNREQ \\w+ user=\\w+ pid=(\\w+)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(pids[pids.Count - 1], pids[pids.Count - 2]);
            // Compares only the first three characters of each valid SignPattern, in signing
            // order.
            Assert.Equal(new[] { "批量签", "骑缝签", "关键字", "单页签", "单页签" }, app.Patterns().Select(s => s.Substring(0, 3)));
        }
    }

    /// <summary>
    /// Uses a private server process on a random port, so that declining a request and the exit it
    /// triggers stay out of the shared fixture.
    /// </summary>
    [Fact]
    public void UnansweredSignRequestEndsOnNo()
    {
        var output = new StringBuilder();
        var ready = new ManualResetEvent(false);
        int port = new Random().Next(30000, 40000);
        string dll = Path.Combine(Root(), "stubs", "SignServer", "bin", "Debug", "net10.0", "SignServer.dll");
        var server = new Process { StartInfo = new ProcessStartInfo("dotnet", $"\"{dll}\" --port {port} --data \"{Path.GetTempPath()}srv{port}\"") { UseShellExecute = false, RedirectStandardOutput = true } };
        // Output lines arrive on another thread, so they are appended under a lock; the READY line
        // releases the wait below.
        server.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); if (e.Data == "READY") ready.Set(); };
        server.Start(); server.BeginOutputReadLine();
        try
        {
            Assert.True(ready.WaitOne(60000));
            string url = "http://127.0.0.1:" + port + "/";
            // last returns the first group of the latest match of a pattern in the output so far,
            // or null, which keeps Wait polling.
            Func<string, string> last = p => { lock (output) return Regex.Matches(output.ToString(), p).Cast<Match>().Select(m => m.Groups[1].Value).LastOrDefault(); };
            using (var app = new App(2, url))
            {
                // BeginInvoke runs the handler on the UI thread while this thread goes on to act
                // as the phone.
                app.Form.BeginInvoke((Action)(() => app.Call("buttonScanSign_Click")));
                // Simulates the phone scan: waits for the server to print the tid of the expert
                // QR, then requests the scan URL as expert1 with that tid.
                new System.Net.WebClient().DownloadString(url + "phone/scan?user=expert1&tid=" + App.Wait(() => last("QR expertSign tid=(\\w+)")));
                app.ChooseSeal(null);
                app.Click(2, 200, 500, 0);
                // The click leads to a MessageBoxForm, which the test answers No on that form's
                // own thread.
                Form ask = App.Wait(() => Win.OpenForms().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm"));
                ask.BeginInvoke((Action)(() => ask.DialogResult = DialogResult.No));
                // After No, the server must log that the client ended the session, the status
                // dialog must close and the document must hold no signature.
                App.Wait(() => last("EXIT pid=(\\w+) by client"));
                App.Wait(() => !app.Ui(() => Get<Form>(app.Form, "formStatus").Visible));
                Assert.Equal(0, app.Ui(() => app.Viewer.GetSignatureCount()));
            }
        }
        finally { server.Kill(); }
    }

    /// <summary>
    /// The status dialog as the sign events drive it: shown by a thread of its own, its text changed by Invoke and answered by
    /// DialogResult on the window's thread, however late that thread starts.
    /// </summary>
    [Fact]
    public void StatusDialogTakesInvokeAndAnswerBeforeItsThreadHasRun()
    {
        var owner = new Form();
        var status = new FormStatus(owner);
        // Three rounds on one FormStatus: each round changes the text and sets DialogResult before
        // the showing thread starts, and the dialog must still close within ten seconds and stay
        // hidden.
        for (int i = 0; i < 3; i++)
        {
            var thread = new Thread(status.ShowFormDialog);
            InvokeHelper.Invoke(status, () => status.labelMsg.Text = "正在获取签名值...");
            status.DialogResult = DialogResult.OK;
            thread.Start("正在上传hash信息...");
            Assert.True(thread.Join(10000));
            Assert.False(status.Visible);
        }
        // Disposing the owner must dispose the status dialog too, which is polled for.
        owner.Dispose();
        App.Wait(() => status.IsDisposed);
    }

    /// <summary>
    /// Walks up from the test output folder to the folder that holds Program.sln; the server DLL
    /// path is built from it.
    /// </summary>
    private static string Root()
    {
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Program.sln"))) dir = dir.Parent;
        return dir.FullName;
    }

    /// <summary>
    /// Reads a private instance field by name; this helper and the two below are how the tests
    /// reach designer controls.
    /// </summary>
    private static T Get<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    /// <summary>
    /// Sets Checked by reflection because ButtonBase declares no Checked property, while radio
    /// buttons and check boxes both have one.
    /// </summary>
    private static void Check(Form p, string name) => Get<ButtonBase>(p, name).GetType().GetProperty("Checked").SetValue(Get<ButtonBase>(p, name), true);
    private static void Set(Form p, string name, decimal v) => Get<NumericUpDown>(p, name).Value = v;

    /// <summary>FormMainV2 started as Program starts it (base64 JSON argument) on a 3-page PDF, on its own UI thread.</summary>
    private sealed class App : IDisposable
    {
        /// <summary>
        /// Assigned on the UI thread and usable once the constructor has seen the Shown event.
        /// </summary>
        public FormMainV2 Form;
        public AxAxPDFViewer Viewer;
        private readonly string _pdf;

        public App(int appType, string url)
        {
            // Each App gets a fresh temporary folder, which also becomes the assembly folder, so
            // the Cache and output files of separate tests never mix.
            string dir = Path.Combine(Path.GetTempPath(), "signflow-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            _pdf = dir + "doc.pdf";
            using (var fs = new FileStream(_pdf, FileMode.Create))
            {
                var doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);
                doc.Open();
                // Pages 2 and 3 carry SIGNHERE for keyword mode; page 1 does not.
                for (int i = 1; i <= 3; i++) { doc.NewPage(); doc.Add(new iTextSharp.text.Paragraph("Page " + i + (i > 1 ? " Signature: SIGNHERE" : ""))); }
                doc.Close();
            }
            GlobalParams.assemblyDir = dir;
            // The JSON start argument, Base64-encoded below; destPath is an out folder inside the
            // temporary folder, and the document opens on page 1.
            string json = "{\"appType\":" + appType + ",\"serviceUrl\":\"" + url + "\",\"platformCode\":\"P001\",\"srcPath\":\"" + _pdf + "\",\"destPath\":\"" + dir + "out\",\"openPage\":1}";
            var shown = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                MonoUi.Bind();
                Form = new FormMainV2(new[] { Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) });
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            }) { IsBackground = true };
            // Windows Forms and the ActiveX viewer need a single-threaded apartment, which must be
            // set before Start.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Form is read only after it has been shown, waiting up to 30 s.
            Assert.True(shown.WaitOne(30000));
            Viewer = Get<AxAxPDFViewer>(Form, "axAxPDFViewer1");
            // Polls until the viewer reports the 3 pages written above.
            Wait(() => Ui(() => Viewer.GetPageCount()) == 3);
        }

        /// <summary>
        /// Runs f on the UI thread through Invoke and blocks until it returns.
        /// </summary>
        public T Ui<T>(Func<T> f) => (T)Form.Invoke(f);
        /// <summary>
        /// Calls a private event handler; with no arguments it passes null and EventArgs.Empty as
        /// sender and e.
        /// </summary>
        public object Call(string method, params object[] args) =>
            Form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args.Length > 0 ? args : new object[] { null, EventArgs.Empty });

        /// <summary>
        /// Polls every 100 ms until f returns a non-default value (not null, false or 0) and
        /// returns it; after the limit, 60 s by default, it throws TimeoutException.
        /// </summary>
        public static T Wait<T>(Func<T> f, int seconds = 60)
        {
            var sw = Stopwatch.StartNew();
            for (T v; sw.Elapsed.TotalSeconds < seconds; Thread.Sleep(100))
                if (!Equals(v = f(), default(T))) return v;
            throw new TimeoutException("waited " + seconds + " s");
        }

        public void ChooseSeal(Action<FormSelectedPic> choose)
        {
            // Waits for the seal dialog to open, then on that dialog's thread lets the caller set
            // options and presses OK.
            var pic = Wait(() => Win.OpenForms().OfType<FormSelectedPic>().FirstOrDefault());
            pic.Invoke((Action)(() => { choose?.Invoke(pic); Get<Button>(pic, "buttonOK").PerformClick(); }));
        }

        /// <summary>Runs one scan-sign: seal dialog choice, then (page &gt; 0) the viewer click; waits for the new signature.</summary>
        public void Sign(Action<FormSelectedPic> choose, int page, float x, float y)
        {
            int before = Ui(() => Viewer.GetSignatureCount());
            // BeginInvoke leaves this thread free to answer the seal dialog that the handler
            // opens.
            Form.BeginInvoke((Action)(() => Call("buttonScanSign_Click")));
            ChooseSeal(choose);
            // With a page, a click places the seal and waits for one more signature; with page 0
            // only the higher count and the closed status dialog are awaited.
            if (page > 0) Click(page, x, y, before + 1);
            else Wait(() => Ui(() => Viewer.GetSignatureCount() > before && !Get<Form>(Form, "formStatus").Visible));
        }

        /// <summary>Clicks the viewer in click-to-place mode at page point (x, y), as a mouse click does.</summary>
        public void Click(int page, float x, float y, int countAfter)
        {
            // Waits until the viewer's private _clickMode flag is set.
            Wait(() => Ui(() => Get<bool>(Viewer, "_clickMode")));
            Form.BeginInvoke((Action)(() =>
            {
                Viewer.GoToPage(page);
                var box = (RectangleF)Viewer.GetType().GetMethod("PageBox", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Viewer, null);
                // Converts page points to control pixels, flipping y because PDF y grows upward;
                // for example, scale 1.5, box at (10, 20), page height 842 and point (200, 500)
                // give pixel (310, 533).
                float scale = box.Width / Viewer.GetPageWidth(page);
                var args = new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(box.X + x * scale), (int)Math.Round(box.Y + (Viewer.GetPageHeight(page) - y) * scale), 0);
                // Calls the protected OnMouseClick directly in place of a real mouse event.
                Viewer.GetType().GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Viewer, new object[] { args });
            }));
            // countAfter 0 skips waiting; otherwise it waits for that signature total and for the
            // status dialog to close.
            if (countAfter > 0) Wait(() => Ui(() => Viewer.GetSignatureCount() >= countAfter && !Get<Form>(Form, "formStatus").Visible));
        }

        /// <summary>
        /// Copies the placement rectangles of the index-th private viewer record into an array on
        /// the UI thread.
        /// </summary>
        public float[][] Rects(int index) => Ui(() =>
        {
            object rec = ((IList)Get<object>(Viewer, "_records"))[index];
            return ((IEnumerable)rec.GetType().GetField("rects").GetValue(rec)).Cast<float[]>().ToArray();
        });

        /// <summary>SignPattern of each SignInfo in the signature XML beside the Cache copy.</summary>
        public string[] Patterns()
        {
            var xml = new XmlDocument();
            // The signature XML has the cached PDF's path with an .xml extension.
            xml.Load(Path.ChangeExtension(Get<IOcxSignPdf>(Form, "ocxSignPdf")._pdfFilePath, ".xml"));
            // Keeps only SignInfo elements whose SignatureStatus equals the valid-status text, in
            // document order.
            return xml.SelectNodes("/FileSignatureList/SignInfo[SignatureStatus='有效']/SignPattern").Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        public void Dispose()
        {
            // Stops the exit-status timer and ends the UI thread's message loop; an
            // InvalidOperationException from BeginInvoke, such as when the form's handle is gone,
            // is ignored.
            try { Form.BeginInvoke((Action)(() => { Get<IOcxSignPdf>(Form, "ocxSignPdf")?.timerExitStatus.Stop(); Application.ExitThread(); })); } catch (InvalidOperationException) { }
        }
    }
}
