/*
 * Checks that settings dialog values are saved and read back, that the version button cycles the
 * signing component on one open file, and the window's public interface on a signed file. Windows
 * are started and their dialogs answered through Win, and Dispose calls Win.Stop after each test.
 */
using System.IO;
using System.Windows.Forms;
using App_SignUtility;
using Xunit;

[Collection("SignServer")]
public class SettingsTests : System.IDisposable
{
    private readonly SignServerFixture _s;
    public SettingsTests(SignServerFixture s) { _s = s; }
    public void Dispose() => Win.Stop();

    const string Json = "{\"appType\":APP,\"serviceUrl\":\"URL\",\"platformCode\":\"P1\",\"verifyType\":\"00\",\"srcPath\":\"DIRa.pdf\",\"destPath\":\"DIRout/a.pdf\"}";

    [Fact]
    public void SettingsDialogIsKeptAndReadBackAtTheNextStart()
    {
        // No start JSON; the settings file sets AppType 1, CanExchange false and log level WARN.
        var f = Win.Start(_s, null, "{\"AppType\":1,\"CanExchange\":false,\"LogLevel\":\"WARN\",\"BuyerServiceUrl\":\"" + _s.Url + "\"}");
        Assert.False(((Panel)Win.Get(f, "panelAppEdition")).Visible);
        Assert.Contains("value=\"WARN\"", new FormSettings().LogSetting.OuterXml);
        GlobalParams.appType = 1;
        // When FormSettings appears during Set, the timer fills the buyer platform and tool codes
        // and clicks OK.
        Win.OnForm = d => { if (d is FormSettings fs) { ((TextBox)Win.Get(fs, "textBoxBuyerPlatformCode")).Text = "PB2"; ((TextBox)Win.Get(fs, "textBoxBuyerToolCode")).Text = "T2"; ((Button)Win.Get(fs, "buttonOK")).PerformClick(); } };
        f.Set();
        Assert.Equal("PB2", GlobalParams.platformCode);
        Assert.Equal("T2", GlobalParams.toolCode);
        f.Dispose();
        // A fresh FormSettings must read the saved values back from the file.
        var next = new FormSettings();
        Assert.Equal("T2", next.BuyerToolCode);
        Assert.False(next.CanExchange);
        Assert.Contains("value=\"WARN\"", next.LogSetting.OuterXml);
    }

    [Fact]
    public void VersionSwitchCyclesBuyerExpertCommonOnTheSameFile()
    {
        var f = Win.Start(_s, Json.Replace("APP", "1"));
        Win.Sign(f);
        var label = (Label)Win.Get(f, "labelTitle");
        string path = ((alnedor.Business.IOcxSignPdf)Win.Get(f, "ocxSignPdf"))._pdfFilePath;
        // Each click moves to the next version, from buyer 1 to expert 2, common 0 and back to
        // buyer 1, each with its component type and title prefix.
        var expect = new[] { (2, "OcxTrustSignPDFExpert", "CA电子签章"), (0, "OcxTrustSignPDFV2", "CA共享互认电子签章"), (1, "OcxTrustSignPDFBuyer", "CA电子签章") };
        foreach (var (app, type, title) in expect)
        {
            Win.Call(f, "btnVersion_Click");
            var ocx = (alnedor.Business.IOcxSignPdf)Win.Get(f, "ocxSignPdf");
            Assert.Equal(app, GlobalParams.appType);
            Assert.Equal(type, ocx.GetType().Name);
            Assert.StartsWith(title, label.Text);
            Assert.Equal(path, ocx._pdfFilePath);
            // Each version keeps the same file, and its last signature's certificate SN stays
            // readable.
            Assert.True(ocx.AxGetLastSignCertSN(out string sn, out string desc), desc);
        }
        Assert.Contains("\"AppType\": 1", File.ReadAllText(GlobalParams.assemblyDir + "settings.json"));
        Win.Continuous = true;
        Win.Sign(f, 600);
        // A switch during continuous signing leaves appType at 1.
        Win.Call(f, "btnVersion_Click");
        Assert.Equal(1, GlobalParams.appType);
        Win.Call(f, "buttonExitSign_Click");
        f.Dispose();
    }

    [Fact]
    public void ExternalInterfaceOnASignedFile()
    {
        var f = Win.Start(_s, Json.Replace("APP", "0"));
        Win.Sign(f);
        // Properties are read by zero-based index, so index 1 of a single signature fails.
        Assert.Equal(1, f.GetSignatureCount(out string desc));
        Assert.True(f.GetSignatureProperty(0, "SubjectCN", out string cn, out desc), desc);
        Assert.Equal("ZHANG SAN", cn);
        Assert.False(f.GetSignatureProperty(1, "SubjectCN", out cn, out desc));
        Assert.True(f.SavePDF(out desc), desc);
        Assert.True(File.Exists(GlobalParams.assemblyDir + "out/a.pdf"));
        f.SetHeader(false); f.SetButtons(false); f.SetPDFButton(false); f.SetSignButton(false);
        Assert.False(f.panelHeader.Visible);
        foreach (var n in new[] { "panelHandling", "buttonOpenfiles", "buttonOutput", "buttonScanSign", "buttonRemoveSign" })
            Assert.False(((Control)Win.Get(f, n)).Visible);
        Win.Continuous = true;
        Win.Sign(f, 600);
        f.ExitSign();
        Assert.False(((alnedor.Business.IOcxSignPdf)Win.Get(f, "ocxSignPdf")).timerExitStatus.Enabled);
        f.ClosePDF();
        // -1 with no document open; after OpenPDF the count is 0.
        Assert.Equal(-1, f.GetSignatureCount(out desc));
        f.OpenPDF();
        Assert.Equal(0, f.GetSignatureCount(out desc));
        f.Dispose();
    }
}
