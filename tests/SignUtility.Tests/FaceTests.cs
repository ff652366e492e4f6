using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AForge.Controls;
using App_SignUtility;
using App_SignUtility.Business;
using App_SignUtility.Business.Vo;
using ArcFaceSDK;
using ArcFaceSDK.SDKModels;
using ExpertFaceLib.BusinessForms;
using ExpertFaceLib.Core;
using FaceScanAPP.Core;
using FaceScanAPP.Core.Comm;
using Sunny.UI;
using Xunit;

/// <summary>
/// Face sign behind the engine's licence check: the online activation stays refused, so each test initialises the
/// face cores' engines itself; from there the project's own forms run against the service stand-in and the camera
/// stand-in (CAMERA_IMAGE, a face drawn here).
/// </summary>
[Collection("SignServer")]
public class FaceTests
{
    const string Card1 = "110101197503030033", Card2 = "110101197804040044";
    readonly SignServerFixture _s;
    /// <summary>
    /// Message-box texts, kept for asserts and for the failure message in Ui.
    /// </summary>
    readonly List<string> _boxes = new List<string>();
    /// <summary>
    /// Forms already acted on once.
    /// </summary>
    readonly HashSet<Form> _seen = new HashSet<Form>();
    /// <summary>
    /// Forms whose photo has already been taken.
    /// </summary>
    readonly HashSet<Form> _photo = new HashSet<Form>();

    public FaceTests(SignServerFixture s) { _s = s; }

    [Fact]
    public void SameFacePassesAndRegistersTheSignAnotherFails()
    {
        StoreFace(Card1, Picture(false));
        var other = Choose(Card1, Picture(true), 40);
        // A different face must not pass, and no sign may be recorded under that tid.
        Assert.NotEqual(DialogResult.OK, other.result);
        Assert.Null(FaceRecord(other.tid));
        var same = Choose(Card1, Picture(false), 40);
        Assert.Equal(DialogResult.OK, same.result);
        Assert.Equal(Card1, FaceRecord(same.tid));
    }

    [Fact]
    public void FaceIsCollectedWhenNoneIsStoredThenVerified()
    {
        bool collectionClosed = false;
        // Closes the collection form, then closes the chooser when it comes back. Any other form
        // is handled as a user would.
        var closed = Choose(Card2, Picture(false), 40, f => f is InfoCollectionForm ? collectionClosed = Click(f, "btnClose")
            : collectionClosed && f is ExpertChoiceForm ? Click(f, "btnClose") : Pass(f));
        Assert.Equal(DialogResult.Abort, closed.result); // the chooser came back after the collection was closed
        Assert.Null(FaceRecord(closed.tid));
        var collected = Choose(Card2, Picture(false), 40);
        Assert.Equal(DialogResult.OK, collected.result);
        Assert.Equal(Card2, FaceRecord(collected.tid));
        Assert.Contains(_boxes, b => b.Contains("暂无有效证书"));
        Assert.Equal(DialogResult.OK, Choose(Card2, Picture(false), 40).result);
    }

    [Fact]
    public void PhotoModeAfterAVerificationKeepsTheCameraOpenPastTheMatchingWait()
    {
        Environment.SetEnvironmentVariable("CAMERA_IMAGE", Picture(false));
        bool closed = false;
        Ui(() => new Form(), () =>
        {
            using (var verify = new FaceForm(true, FaceAuthenticationCore.ExtractFeature(Picture(false)).feature, "身份验证")) { verify.Show(); verify.Close(); }
            using (var photo = new FaceForm(false, null, "采集")) photo.ShowDialog();
        }, f =>
        {
            if (!(f is FaceForm)) return false;
            if (Once(f)) return Click(f, "btnStartVideo");
            closed = !((VideoSourcePlayer)f.Controls.Find("videoPlayer", true)[0]).IsRunning;
            // The form closes at whichever comes first: the camera stopping, or the matching wait
            // flag being set. The test passes only if the wait starts while the camera still runs.
            if (closed || (bool)typeof(FaceAuthenticationCore).GetProperty("IsExtractFeatureSleep", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)) f.Close();
            return true;
        }, 40);
        Assert.False(closed, "the camera closed on its own in photo mode");
    }

    [Fact]
    public void PhotographCoreWithoutPhotoButtonOrPictureBoxStartsAndStopsTheCamera()
    {
        Environment.SetEnvironmentVariable("CAMERA_IMAGE", Picture(false));
        bool running = false;
        Ui(() => new Form(), () =>
        {
            using (var form = new UIForm())
            {
                var player = new VideoSourcePlayer { Name = "player" };
                var start = new UIButton { Name = "start", Text = "开始采集" };
                form.Controls.AddRange(new Control[] { player, start });
                form.Load += (s, e) => PhotographCore.Init(new PhotographCoreDto { form = form, rgbVideoSource = player, btnStartVideo = start, lab_msg = new UILabel(), lab_timerInfo = new UILabel() });
                form.ShowDialog();
            }
        }, f =>
        {
            if (!(f is UIForm) || !Once(f)) return false;
            Click(f, "start");
            running = ((VideoSourcePlayer)f.Controls.Find("player", true)[0]).IsRunning;
            // Posted, so the close runs after the work the start button posted before it.
            f.BeginInvoke(new Action(f.Close)); // after the start's own posted work
            return true;
        }, 30);
        Assert.True(running);
        // The timer must be stopped once the form has closed.
        Assert.False(((System.Windows.Forms.Timer)Core(typeof(PhotographCore), "timerGetTime")).Enabled);
    }

    [Fact]
    public void FaceSignSignsThePdf()
    {
        var viewer = SignByFace(() => { });
        Assert.Equal(1, viewer.GetSignatureCount());
        Assert.Equal(0, viewer.VerifySignature(0).GetSignatureStatus());
        Assert.Contains(Card1, viewer.VerifySignature(0).GetSignCertInfo("SubjectCN"));
    }

    [Fact]
    public void FaceRemovalRemovesTheSeal()
    {
        int before = -1;
        // The count is taken before the removal and must be 1.
        var viewer = SignByFace(() => { before = Viewer.GetSignatureCount(); Click(Main, "buttonRemoveSign"); });
        Assert.Equal(1, before);
        Assert.Equal(0, viewer.GetSignatureCount());
    }

    // ---- the sign utility: start with appType 2 / verifyType 01, 扫脸签章, the face check, seal, click on the page ----
    Form Main;
    AxPDFViewerLib.AxAxPDFViewer Viewer => (AxPDFViewerLib.AxAxPDFViewer)Main.Controls.Find("axAxPDFViewer1", true)[0];

    AxPDFViewerLib.AxAxPDFViewer SignByFace(Action then)
    {
        StoreFace(Card1, Picture(false));
        Environment.SetEnvironmentVariable("CAMERA_IMAGE", Picture(false));
        string dir = Path.Combine(Path.GetTempPath(), "face-" + Guid.NewGuid().ToString("N")) + "/", pdf = dir + "doc.pdf";
        Directory.CreateDirectory(dir);
        using (var fs = File.Create(pdf))
        {
            var doc = new iTextSharp.text.Document();
            iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);
            doc.Open(); doc.Add(new iTextSharp.text.Paragraph("contract")); doc.Close();
        }
        // The sign utility's program folder is set to the temp folder holding the PDF.
        GlobalParams.assemblyDir = dir;
        string json = "{\"appType\":2,\"verifyType\":\"01\",\"serviceUrl\":\"" + _s.Url + "\",\"platformCode\":\"P001\",\"srcPath\":\"" + pdf + "\",\"destPath\":\"" + dir + "out\",\"openPage\":1,"
            + "\"expertFaceInfoVos\":[{\"expertIdCard\":\"" + Card1 + "\",\"expertMobileNum\":\"13800001002\",\"expertName\":\"WANG WU\"}]}";
        AxPDFViewerLib.AxAxPDFViewer viewer = null;
        // The argument is base64 of the UTF-8 JSON, as for the encrypt utility.
        Ui(() => Main = new FormMainV2(new[] { Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) }), () =>
        {
            Assert.Equal("扫脸签章", Main.Controls.Find("buttonScanSign", true)[0].Text);
            Click(Main, "buttonScanSign");
            viewer = Viewer;
            // A left click at the viewer's centre places the seal.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Viewer, new object[] { new MouseEventArgs(MouseButtons.Left, 1, Viewer.Width / 2, Viewer.Height / 2, 0) });
            then();
        }, f => Pass(f) || f is FormSelectedPic && Once(f) && Click(f, "buttonOK"), 90);
        return viewer;
    }

    // ---- the face library alone, as ScanFaceValidation hands it the experts ----
    (DialogResult result, string tid) Choose(string card, string picture, int seconds, Func<Form, bool> act = null)
    {
        Environment.SetEnvironmentVariable("CAMERA_IMAGE", picture);
        var dto = new AutographDto
        {
            ApiAddress = _s.Url, SignApiAddress = _s.Url + "receiveAppLogController/receiveFaceswipingInfo", APPID = "YOUR_APP_ID",
            SDKKEY32 = "YOUR_SDK_KEY", SDKKEY64 = "YOUR_SDK_KEY", Tid = Guid.NewGuid().ToString("N"),
            expertInfoDtos = new List<ExpertInfoDto> { new ExpertInfoDto { expertIdCard = card, expertMobileNum = "1", expertName = "X" } }
        };
        var result = DialogResult.None;
        // Twenty extra seconds for the thread and engine start. By default, every form gets the
        // user's steps, and the check is abandoned on a failed match.
        Ui(() => new Form(), () => result = new ExpertChoiceForm(dto).ShowDialog(), act ?? (f => Pass(f) || GiveUp(f)), seconds + 20);
        return (result, dto.Tid);
    }

    /// <summary>What a user does in the face forms: confirm the expert, start the camera, take the photo.</summary>
    bool Pass(Form f)
    {
        // Message boxes are recognised by type name. The text comes from their private msgbox_text
        // field, or from the title when that field is absent.
        if (f.GetType().Name == "MessageBoxForm") { _boxes.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) ?? f.Text); f.Close(); return true; }
        if (f is ExpertChoiceForm) return Once(f) && Click(f, "btnOk");
        if (f is FaceForm) return Once(f) && Click(f, "btnStartVideo");
        if (!(f is InfoCollectionForm)) return false;
        if (Once(f)) return Click(f, "btnStartVideo");
        // The photo is taken only once the camera has delivered a frame, and only once per form.
        return Core(typeof(PhotographCore), "rgbVideoBitmap") != null && _photo.Add(f) && Click(f, "btnPhoto");
    }

    /// <summary>Ends the face check once a face in the camera has been compared with the stored one and did not match.</summary>
    bool GiveUp(Form f)
    {
        // Gives up only after a tracked face has a similarity and failed certification, i.e. a
        // comparison ran and did not match.
        var tracks = ((DictionaryUnit<int, FaceTrackUnit>)Core(typeof(FaceAuthenticationCore), "trackRGBUnitDict")).GetAllElement().Values;
        if (!(f is FaceForm) || !tracks.Any(t => t.Similarity != null && !t.CertifySuccess())) return false;
        f.Close();
        // Closing the face form returns to the chooser. Its btnClose ends the dialog without OK.
        return Click(Win.OpenForms().OfType<ExpertChoiceForm>().First(), "btnClose");
    }

    /// <summary>
    /// HashSet.Add is true only the first time, so each form is acted on once.
    /// </summary>
    bool Once(Form f) => _seen.Add(f);

    static object Core(Type core, string field) => core.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    static bool Click(Control f, string name)
    {
        Control c = f.Controls.Find(name, true)[0];
        // Always returns true, clicked or not, so callers can chain it with &&.
        if (c.Enabled) typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
        return true;
    }

    /// <summary>Runs a UI thread: the host form, start() once it shows, act() on each open form every 250 ms.</summary>
    void Ui(Func<Form> host, Action start, Func<Form, bool> act, int seconds)
    {
        Exception error = null;
        var t = new Thread(() =>
        {
            // Engines are started on the thread that runs the forms.
            InitEnginesBehindTheLicenceCheck();
            MonoUi.Bind();
            Form h = host();
            var timer = new System.Windows.Forms.Timer { Interval = 250 };
            timer.Tick += (s, e) =>
            {
                try
                {
                    foreach (Form f in Win.OpenForms())
                        if (f != h && f.Visible && !f.InvokeRequired) act(f);
                }
                catch (Exception ex) { error = error ?? ex; }
            };
            // start runs after Shown, once the loop is pumping. Modal dialogs it opens run nested
            // loops in which the timer keeps ticking.
            h.Shown += (s, e) => h.BeginInvoke(new Action(() =>
            {
                timer.Start();
                // An error from start replaces any error the timer recorded.
                try { start(); } catch (Exception ex) { error = ex; }
                timer.Stop();
                Application.ExitThread();
            }));
            Application.Run(h);
        });
        t.SetApartmentState(ApartmentState.STA);
        // A background thread, so a UI that never finishes doesn't keep the test process alive.
        t.IsBackground = true;
        t.Start();
        if (!t.Join(seconds * 1000))
            Assert.Fail("UI did not finish; message boxes: " + string.Join(" | ", _boxes) + "; open: "
                + string.Join(", ", Win.OpenForms().Select(f => f.GetType().Name + (f.InvokeRequired ? "(other thread)" : ""))));
        if (error != null) throw error;
    }

    /// <summary>The test's own engine start (the cores' activation is refused): the modes and masks the cores use.</summary>
    static void InitEnginesBehindTheLicenceCheck()
    {
        foreach (Type core in new[] { typeof(FaceAuthenticationCore), typeof(PhotographCore) })
            foreach (var (name, mask) in new[] { ("imageEngine", 61), ("videoEngine", 5), ("videoRGBImageEngine", 133) })
            {
                var engine = (FaceEngine)core.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // Only engines not yet started are initialised, so later calls and tests reuse
                // them.
                if (!engine.GetEngineStatus())
                    engine.ASFInitEngine(name == "imageEngine" ? DetectionMode.ASF_DETECT_MODE_IMAGE : DetectionMode.ASF_DETECT_MODE_VIDEO, ASF_OrientPriority.ASF_OP_ALL_OUT, 16, 1, mask);
            }
    }

    void StoreFace(string card, string picture)
    {
        InitEnginesBehindTheLicenceCheck();
        // The URL is stored without its trailing slash.
        RequestUrl.SubstationUrl = _s.Url.TrimEnd('/');
        var feature = FaceAuthenticationCore.ExtractFeature(picture).feature;
        Assert.True(new HttpHelper().SaveExpertFaceInfo(new ExpertInfoDto { expertIdCard = card }, feature.feature, "").Result.success);
    }

    string FaceRecord(string tid)
    {
        Assert.True(HttpRequestManagerV2.GetFaceswipingInfoByTid(_s.Url, tid, out ExpertFaceInfoVo vo, out string desc), desc);
        return vo?.expertIdCard;
    }

    /// <summary>A face drawn in code: skin oval, eyes, nose and mouth; the other one has its features elsewhere.</summary>
    static string Picture(bool other)
    {
        // Fixed file names, rewritten on every call with the same drawing, so equal arguments give
        // equal pictures.
        string path = Path.Combine(Path.GetTempPath(), other ? "face-other.png" : "face-same.png");
        using (var b = new Bitmap(400, 300))
        using (var g = Graphics.FromImage(b))
        {
            g.Clear(Color.FromArgb(216, 200, 176));
            g.FillEllipse(new SolidBrush(Color.FromArgb(232, 184, 144)), 110, 30, 180, 240);
            // The other face has larger features placed elsewhere, so it must not match the stored
            // one.
            if (other) { g.FillEllipse(Brushes.Black, 130, 160, 50, 50); g.FillEllipse(Brushes.Black, 220, 160, 50, 50); g.FillRectangle(Brushes.Black, 140, 70, 120, 25); }
            else { g.FillEllipse(Brushes.Black, 155, 110, 20, 20); g.FillEllipse(Brushes.Black, 225, 110, 20, 20); g.FillRectangle(Brushes.Black, 170, 200, 60, 10); }
            b.Save(path, ImageFormat.Png);
        }
        return path;
    }
}
