/*
 * Drives FormMainV2 end to end inside the test process against the SignServerFixture's HTTP
 * server, covering signature removal, the phone exit poll, output with upload and callback, zip
 * input and closing. Win.Start gives each test a fresh temp folder as the form's exe folder,
 * resets GlobalParams and Win's static state, and starts a 200 ms WinForms timer whose Answer pass
 * handles dialogs. Tests run private handlers through Call, read private members through Get and
 * wait with Pump, which keeps that timer ticking; each class's Dispose calls Win.Stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using App_SignUtility;
using AxPDFViewerLib;
using Xunit;

/// <summary>
/// Runs FormMainV2 in this process as Program.Main does (its own exe folder, settings.json beside it) against the
/// service stand-in, and answers its modal dialogs from a timer: FormSelectedPic takes the first seal, message boxes get
/// <see cref="Reply"/>, a scan dialog is closed when <see cref="CancelScan"/> is set and its status poll has started (the
/// QR code's loading thread has ended). The window's thread gets no WindowsFormsSynchronizationContext: Mono's blocking
/// WebClient calls (the phone, the uploads) post a continuation to the context and would wait on their own thread.
/// </summary>
static class Win
{
    /// <summary>
    /// Ends in a directory separator so file names are appended directly; Start also puts it in
    /// place of DIR in the start JSON.
    /// </summary>
    public static string Dir;
    public static DialogResult Reply = DialogResult.Yes;
    /// <summary>
    /// Continuous is copied into the seal dialog's continue box before OK, so true leaves the
    /// window in continuous signing with its exit poll running.
    /// </summary>
    public static bool CancelScan, Continuous;
    /// <summary>
    /// Called on each tick for every open form Answer doesn't handle itself, the main window
    /// included, so a handler sees forms repeatedly and must filter.
    /// </summary>
    public static Action<Form> OnForm;
    public static Action OnMessage;
    public static readonly List<string> Messages = new List<string>();
    static System.Windows.Forms.Timer _timer;
    static FormMainV2 _last;
    /// <summary>
    /// Private members declared on a base type aren't found with these flags, so Get walks base
    /// types itself.
    /// </summary>
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public static FormMainV2 Start(SignServerFixture s, string json, string settings = null)
    {
        // Lifts the per-host connection limit for new service points and for the server's existing
        // one, so polls, uploads and phone calls running together don't queue.
        System.Net.ServicePointManager.DefaultConnectionLimit = System.Net.ServicePointManager.FindServicePoint(new Uri(s.Url)).ConnectionLimit = 64;
        Dir = Path.Combine(Path.GetTempPath(), "out-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(Dir);
        File.WriteAllText(Dir + "settings.json", settings ?? $"{{\"ServiceUrl\":\"{s.Url}\",\"BuyerServiceUrl\":\"{s.Url}\",\"ExpertServiceUrl\":\"{s.Url}\",\"PlatformCode\":\"P1\",\"BuyerToolCode\":\"SJLMDMA\",\"ExpertToolCode\":\"SZHTA001\"}}");
        // Three pages, the count later asserted in PdfPageCount and in the callback.
        File.WriteAllBytes(Dir + "a.pdf", Pdf());
        GlobalParams.assemblyDir = Dir;
        GlobalParams.appType = 0; GlobalParams.IsZip = false; GlobalParams.fileCachePathList = null; GlobalParams.fileOriPathList = null;
        Reply = DialogResult.Yes; CancelScan = Continuous = false; OnForm = null; OnMessage = null; Messages.Clear();
        // With AutoInstall off, creating the window's handle installs no
        // WindowsFormsSynchronizationContext, and the null clears one left on this thread; Stop
        // turns AutoInstall back on.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        SynchronizationContext.SetSynchronizationContext(null);
        // The handler is attached only once, so each tick runs Answer once; the timer ticks on
        // this thread, inside Pump or a modal loop.
        if (_timer == null) { _timer = new System.Windows.Forms.Timer { Interval = 200 }; _timer.Tick += (o, e) => Answer(); }
        _timer.Start();
        // URL and DIR are filled, then the JSON goes UTF-8 and Base64 encoded as the only
        // argument; for example "srcPath":"DIRa.pdf" becomes Dir followed by a.pdf.
        var f = new FormMainV2(json == null ? new string[0] : new[] { Convert.ToBase64String(Encoding.UTF8.GetBytes(json.Replace("URL", s.Url).Replace("DIR", Dir))) });
        f.Show();
        _last = f;
        // Waits, up to 40 s by default, until the form has created its ocxSignPdf; dialogs shown
        // meanwhile are answered by the timer.
        Pump(() => Get(f, "ocxSignPdf") != null);
        return f;
    }

    /// <summary>Ends a test's window: its exit poll, the dialog answers, the window.</summary>
    public static void Stop()
    {
        WindowsFormsSynchronizationContext.AutoInstall = true;
        _timer?.Stop();
        if (_last == null) return;
        ((alnedor.Business.IOcxSignPdf)Get(_last, "ocxSignPdf")).timerExitStatus.Stop();
        if (!_last.IsDisposed) _last.Dispose();
        _last = null;
    }

    /// <summary>
    /// A copy of Application.OpenForms. The list is one for all threads, and forms of other threads (the status window has
    /// its own) open and close meanwhile, so a walk that meets a change (an exception, or the empty slot of a removal)
    /// tries again. No lock: Mono holds the list's lock while a thread's forms close, and their handlers may wait for us.
    /// </summary>
    public static Form[] OpenForms()
    {
        while (true)
            try
            {
                Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
                // A null slot means the walk overlapped a removal; the loop then tries again at
                // once.
                if (!forms.Contains(null)) return forms;
            }
            catch (InvalidOperationException) { }
    }

    /// <summary>
    /// Each open form is handled by the first matching branch; a modal dialog's loop keeps the
    /// timer ticking, so dialogs opened from handlers run by Call are answered too.
    /// </summary>
    static void Answer()
    {
        foreach (Form f in OpenForms())
        {
            // MessageBoxForm isn't referenced as a type here, so it is matched by name; setting
            // its DialogResult closes it with Reply.
            if (f is FormSelectedPic p && p.Visible) { ((CheckBox)Get(p, "checkBoxContinue")).Checked = Continuous; ((Button)Get(p, "buttonOK")).PerformClick(); }
            else if (f is FormScanQRCodeV2 q && CancelScan && ((System.Timers.Timer)Get(q.scanQRCode, "timer1")).Enabled) q.Close();
            else if (f.GetType().Name == "MessageBoxForm") { OnMessage?.Invoke(); Messages.Add((string)Get(f, "msgbox_text")); f.DialogResult = Reply; }
            else OnForm?.Invoke(f);
        }
    }

    public static byte[] Pdf()
    {
        using (var ms = new MemoryStream())
        {
            var doc = new iTextSharp.text.Document();
            iTextSharp.text.pdf.PdfWriter.GetInstance(doc, ms);
            doc.Open();
            for (int i = 1; i <= 3; i++) { doc.NewPage(); doc.Add(new iTextSharp.text.Paragraph("Contract page " + i)); }
            // ToArray still works on a MemoryStream after it has been closed.
            doc.Close();
            return ms.ToArray();
        }
    }

    /// <summary>
    /// Runs window messages so timer ticks and dialogs proceed, checking done every 20 ms; past ms
    /// milliseconds the TimeoutException carries the recorded message texts.
    /// </summary>
    public static void Pump(Func<bool> done, int ms = 40000)
    {
        var end = DateTime.Now.AddMilliseconds(ms);
        while (!done())
        {
            if (DateTime.Now > end) throw new TimeoutException(string.Join(" | ", Messages));
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Tries a field, then a property, from the runtime type up through each base type, returning
    /// the first match; throws MissingMemberException when none matches.
    /// </summary>
    public static object Get(object o, string name)
    {
        var t = o.GetType();
        for (; t != null; t = t.BaseType)
        {
            var fi = t.GetField(name, All);
            if (fi != null) return fi.GetValue(o);
            var pi = t.GetProperty(name, All);
            if (pi != null) return pi.GetValue(o);
        }
        throw new MissingMemberException(name);
    }

    /// <summary>
    /// Looks only on the runtime type; a method with exactly two parameters is taken as an event
    /// handler and gets a null sender and EventArgs.Empty, whatever args holds.
    /// </summary>
    public static object Call(object o, string name, params object[] args)
    {
        var m = o.GetType().GetMethod(name, All);
        return m.Invoke(o, m.GetParameters().Length == 2 ? new object[] { null, EventArgs.Empty } : args);
    }

    public static AxAxPDFViewer Viewer(FormMainV2 f) => (AxAxPDFViewer)Get(f, "axAxPDFViewer1");

    /// <summary>Scan-sign by the button, then the click on the page that the viewer asks for.</summary>
    public static void Sign(FormMainV2 f, float y = 400)
    {
        var ax = Viewer(f);
        // The count before the click lets Pump wait for exactly one new signature.
        int n = ax.GetSignatureCount();
        Call(f, "buttonScanSign_Click");
        // Invokes the event's backing delegate with the point (300, y); the scan-sign handler must
        // have subscribed by now, since with no subscriber the field is null.
        var click = (Delegate)typeof(AxAxPDFViewer).GetField("NotifyClickPoint", All).GetValue(ax);
        click.DynamicInvoke(ax, new _IAxPDFViewerEvents_NotifyClickPointEvent(300, y));
        Pump(() => ax.GetSignatureCount() == n + 1);
    }

    /// <summary>
    /// Split gives one part more than there are SignInfo entries, so two entries give three parts
    /// and 2; with no XML beside the PDF the result is 0.
    /// </summary>
    public static int SignInfos(string pdf) =>
        File.Exists(Path.ChangeExtension(pdf, ".xml")) ? File.ReadAllText(Path.ChangeExtension(pdf, ".xml")).Split(new[] { "<SignInfo>" }, StringSplitOptions.None).Length - 1 : 0;
}

[Collection("SignServer")]
public class OutputTests : IDisposable
{
    private readonly SignServerFixture _s;
    public OutputTests(SignServerFixture s) { _s = s; }
    public void Dispose() => Win.Stop();

    const string Json = "{\"appType\":APP,\"serviceUrl\":\"URL\",\"platformCode\":\"P1\",\"verifyType\":\"00\",\"srcPath\":\"DIRa.pdf\",\"destPath\":\"DEST\",\"callbackrequest\":\"CB\"}";
    /// <summary>
    /// J(0) gives appType 0, no callback and destPath DIRout/a.pdf, which Start turns into Dir
    /// followed by out/a.pdf.
    /// </summary>
    static string J(int app, string dest = "DIRout/a.pdf", string cb = "") => Json.Replace("APP", app.ToString()).Replace("DEST", dest).Replace("CB", cb);

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void RemoveLastSignatureByScan_ButtonAndViewerMenu(int app)
    {
        var f = Win.Start(_s, J(app));
        var ax = Win.Viewer(f);
        // The form signs a copy in Cache, with its SignInfo XML beside it.
        string pdf = GlobalParams.assemblyDir + "Cache/a.pdf";
        Win.Sign(f);
        Win.Sign(f, 600);
        // The button removes one seal and the viewer's menu request below the other, each with its
        // SignInfo.
        Win.Call(f, "buttonRemoveSign_Click");
        Assert.Equal(1, ax.GetSignatureCount());
        Assert.Equal(1, Win.SignInfos(pdf));
        Win.Call(ax, "RequestRemoveLastSignature");
        Assert.Equal(0, ax.GetSignatureCount());
        Assert.Equal(0, Win.SignInfos(pdf));
        f.Dispose();
    }

    [Fact]
    public void CancelledScanKeepsTheSeal()
    {
        var f = Win.Start(_s, J(0));
        Win.Sign(f);
        // The removal opens a scan dialog, which Answer closes once its status poll runs.
        Win.CancelScan = true;
        Win.Call(f, "buttonRemoveSign_Click");
        Win.Call(Win.Viewer(f), "RequestRemoveLastSignature");
        Assert.Equal(1, Win.Viewer(f).GetSignatureCount());
        Assert.Equal(1, Win.SignInfos(GlobalParams.assemblyDir + "Cache/a.pdf"));
        f.Dispose();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void PhoneExitSeenByTheExitPoll(int app)
    {
        var f = Win.Start(_s, J(app));
        Win.Continuous = true;
        Win.Sign(f);
        var ocx = (alnedor.Business.IOcxSignPdf)Win.Get(f, "ocxSignPdf");
        Assert.True(ocx.timerExitStatus.Enabled);
        Assert.True((bool)Win.Get(Win.Viewer(f), "_clickMode"));
        _s.Phone("phone/exit?pid=" + Win.Get(Win.Get(ocx, "_qRCode"), "pid"));
        Win.Pump(() => !ocx.timerExitStatus.Enabled && Win.Messages.Count > 0);
        Assert.False((bool)Win.Get(Win.Viewer(f), "_clickMode"));
        Assert.Contains("退出", Win.Messages[0]);
        f.Dispose();
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void FailingExitPollPausesWhileItsMessageIsOpen(int app)
    {
        var f = Win.Start(_s, J(app));
        Win.Continuous = true;
        Win.Sign(f);
        var ocx = (alnedor.Business.IOcxSignPdf)Win.Get(f, "ocxSignPdf");
        var polling = new List<bool>();
        Win.OnMessage = () => polling.Add(ocx.timerExitStatus.Enabled);
        // Loopback port 1 makes each exit poll fail to connect.
        ocx.GetType().GetField("_serviceUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ocx, "http://127.0.0.1:1/");
        Win.Pump(() => polling.Count >= 2 && ocx.timerExitStatus.Enabled); // two failed polls, the second after the first message
        Assert.Equal(new[] { false, false }, polling.Take(2));
        f.Dispose();
    }

    [Fact]
    public void FailedDownloadOfTheSourceEndsAtItsMessage()
    {
        var f = Win.Start(_s, J(0).Replace("DIRa.pdf", "URLfiles/none.pdf"));
        Assert.StartsWith("下载文件异常", Win.Messages.Single());
        // The ?? "" lets a null path pass as well as an empty one.
        Assert.Empty(((alnedor.Business.IOcxSignPdf)Win.Get(f, "ocxSignPdf"))._pdfFilePath ?? "");
        f.Dispose();
    }

    [Fact]
    public void ExitButtonEndsContinuousSigning()
    {
        var f = Win.Start(_s, J(0));
        Win.Continuous = true;
        Win.Sign(f);
        var ocx = (alnedor.Business.IOcxSignPdf)Win.Get(f, "ocxSignPdf");
        // The window stays open; Win.Stop disposes it.
        Win.Call(f, "buttonExitSign_Click");
        Assert.False(ocx.timerExitStatus.Enabled);
        Assert.False((bool)Win.Get(Win.Viewer(f), "_clickMode"));
        string exit = "EXIT pid=" + Win.Get(Win.Get(ocx, "_qRCode"), "pid") + " by client";
        Win.Pump(() => _s.Output.Contains(exit), 10000); // the server's output reaches the fixture on a reader thread
        Assert.Contains(exit, _s.Output);
    }

    [Fact]
    public void OutputUploadsWithPageCountAndCallsBack()
    {
        var f = Win.Start(_s, J(0, _s.Url + "upload/s9.pdf", _s.Url + "callback/s9"));
        Win.Sign(f);
        Win.Call(f, "buttonOutput_Click");
        Assert.True(f.IsDisposed);
        Assert.Contains("<PdfPageCount>3</PdfPageCount>", File.ReadAllText(GlobalParams.assemblyDir + "Cache/a.xml"));
        Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(_s.DataDir, "saved", "a.pdf")));
        Assert.Equal("[{\"filename\":\"a.pdf\",\"page\":\"3\",\"issign\":true}]", File.ReadAllText(Path.Combine(_s.DataDir, "saved", "callback-s9.json")));
    }

    [Fact]
    public void UnsignedFileIsRefusedWhenTheUserSaysNo()
    {
        var f = Win.Start(_s, J(0));
        Win.Reply = DialogResult.No;
        Win.Call(f, "buttonOutput_Click");
        Assert.Contains("您未使用本工具进行签章，是否确认继续导出？", Win.Messages);
        Assert.False(File.Exists(GlobalParams.assemblyDir + "out/a.pdf"));
        Assert.False(f.IsDisposed);
        f.Dispose();
    }

    [Fact]
    public void ZipStartIsRepackedAndExported()
    {
        // Only makes a folder with a.pdf to zip; the next Start makes a new folder, while the zip
        // keeps its full path in this one.
        var f0 = Win.Start(_s, null);
        f0.Dispose();
        string zip = GlobalParams.assemblyDir + "in.zip", src = GlobalParams.assemblyDir + "src/";
        Directory.CreateDirectory(src);
        foreach (var n in new[] { "x.pdf", "y.pdf" }) File.Copy(GlobalParams.assemblyDir + "a.pdf", src + n);
        Type.GetType("System.IO.Compression.ZipFile, System.IO.Compression.FileSystem, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")
            .GetMethod("CreateFromDirectory", new[] { typeof(string), typeof(string) }).Invoke(null, new object[] { src, zip });
        var f = Win.Start(_s, J(0, "DIRzipout/in.zip").Replace("DIRa.pdf", zip));
        Win.Sign(f);
        ((ListBox)Win.Get(f, "listBoxFileList")).SelectedIndex = 1;
        Win.Sign(f);
        Win.Call(f, "buttonOutput_Click");
        // Zip entry names are stored uncompressed in the headers, so an ASCII read of the bytes
        // finds them.
        string names = Encoding.ASCII.GetString(File.ReadAllBytes(GlobalParams.assemblyDir + "zipout/in.zip"));
        foreach (var n in new[] { "x.pdf", "x.xml", "y.pdf", "y.xml" }) Assert.Contains(n, names);
    }

    [Fact]
    public void RemovalAfterAnOutputAttemptDropsTheSignInfoNotThePageCount()
    {
        var f = Win.Start(_s, J(0, ""));
        Win.Sign(f);
        Win.Sign(f, 600);
        // Closes forms from the System.Windows.Forms assembly, which skips FormMainV2; message
        // boxes never reach OnForm, since Answer handles them first.
        Win.OnForm = d => { if (d.GetType().Assembly == typeof(Form).Assembly) d.Close(); };
        Win.Call(f, "buttonOutput_Click");
        Win.Call(f, "buttonRemoveSign_Click");
        string xml = File.ReadAllText(GlobalParams.assemblyDir + "Cache/a.xml");
        Assert.Equal(1, Win.SignInfos(GlobalParams.assemblyDir + "Cache/a.pdf"));
        Assert.Contains("<PdfPageCount>3</PdfPageCount>", xml);
        f.Dispose();
    }

    [Fact]
    public void CloseAsksWhenUnsignedAndOutputsWhenSigned()
    {
        var f = Win.Start(_s, J(0));
        Win.Reply = DialogResult.No;
        Win.Call(f, "Form_Close");
        Assert.Contains("确定退出程序吗？", Win.Messages);
        Assert.False(f.IsDisposed);
        Win.Sign(f);
        Win.Messages.Clear();
        Win.Call(f, "Form_Close");
        Assert.DoesNotContain("确定退出程序吗？", Win.Messages);
        Assert.True(f.IsDisposed);
        // Closing a signed window outputs to destPath, with its SignInfo XML beside it.
        Assert.Equal(1, Win.SignInfos(GlobalParams.assemblyDir + "out/a.pdf"));
    }
}
