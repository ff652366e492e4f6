/*
 * Starts FormMainV2 in-process on the test thread and checks what it does at startup. One test
 * passes a Base64 JSON argument for each app type, with or without a URL-scheme prefix, and checks
 * the title, icon, Cache copy and opening page. The other starts with no argument and opens two
 * files through the open-files button, with a timer filling in the file dialog. Each test instance
 * gets its own temporary folder as the assembly folder, and Start pumps messages until the form
 * has created its ocxSignPdf.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using alnedor.Business;
using App_SignUtility;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

// The sign utility started as Program starts it (FormMainV2 with the exe folder and one argument).
// They run in the service tests' collection: the app's state is static, so these never run beside them
[Collection("SignServer")]
public class StartTests
{
    /// <summary>
    /// xUnit creates a new instance for each test case, so every case gets its own folder and
    /// Cache.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "signstart" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

    /// <summary>
    /// Writes a PDF with the given page count into the src subfolder and returns its path.
    /// </summary>
    private string Pdf(string name, int pages)
    {
        Directory.CreateDirectory(dir + "src");
        string path = dir + "src" + Path.DirectorySeparatorChar + name;
        using (var fs = File.Create(path))
        {
            var doc = new Document();
            PdfWriter.GetInstance(doc, fs);
            doc.Open();
            for (int i = 1; i <= pages; i++) { doc.NewPage(); doc.Add(new Paragraph("page " + i)); }
            doc.Close();
        }
        return path;
    }

    /// <summary>
    /// ClientVersion is fixed so the title check can expect the V1.0.0 suffix.
    /// </summary>
    private FormMainV2 Start(params string[] args)
    {
        GlobalParams.assemblyDir = dir;
        GlobalParams.ClientVersion = "V1.0.0";
        var form = new FormMainV2(args);
        form.Show();
        Win.Pump(() => Get<IOcxSignPdf>(form, "ocxSignPdf") != null);
        return form;
    }

    private static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    [Theory]
    [InlineData(0, "", "CA共享互认电子签章", "appcommon")]
    [InlineData(1, "zzappsignutility://", "CA电子签章", "apptenderer")]
    [InlineData(2, "", "CA电子签章", "appexpert")]
    public void OpensTheSourceOnTheGivenPage(int appType, string prefix, string title, string icon)
    {
        string src = Pdf("doc.pdf", 3);
        string json = "{\"appType\":" + appType + ",\"serviceUrl\":\"http://127.0.0.1:18080/\",\"platformCode\":\"P1\",\"srcPath\":\"" + src + "\",\"openPage\":2}";
        var form = Start(prefix + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));

        Assert.Equal(title + "V1.0.0", form.labelTitle.Text);
        // Looks up the icon resource by name and requires btnVersion to show that same instance.
        object image = typeof(FormMainV2).Assembly.GetType("App_SignUtility.Properties.Resources")
            .GetProperty(icon, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Same(image, Get<Panel>(form, "btnVersion").BackgroundImage);
        // The source must be copied into Cache under the assembly folder, and the viewer must open
        // on openPage 2.
        Assert.True(File.Exists(dir + "Cache" + Path.DirectorySeparatorChar + "doc.pdf"));
        Assert.Equal(2, Get<AxPDFViewerLib.AxAxPDFViewer>(form, "axAxPDFViewer1").GetCurrentPageNo());
        form.Dispose();
    }

    [Fact]
    public void OpenSeveralFilesAndPickOneInTheList()
    {
        Pdf("a.pdf", 1);
        Pdf("b.pdf", 2);
        var form = Start();
        // The open-files click blocks in the modal dialog, so a timer on this thread fills the
        // dialog: first the folder, then both names quoted, pressing Open each time.
        var timer = new Timer { Interval = 300 };
        var typed = new[] { dir + "src", "\"a.pdf\" \"b.pdf\"" }.GetEnumerator();
        timer.Tick += (s, e) =>
        {
            // Mono's file dialog: type the folder, then the names into its file name box, pressing Open each time
            Form dialog = Win.OpenForms().FirstOrDefault(f => !(f is FormMainV2) && f.Visible);
            if (dialog == null) return;
            if (!typed.MoveNext()) { timer.Stop(); return; }
            var fileDialog = Get<FileDialog>(dialog, "owner");
            var field = (Func<string, object>)(name => typeof(FileDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fileDialog));
            ((ComboBox)field("fileNameComboBox")).Text = (string)typed.Current;
            ((Button)field("openSaveButton")).PerformClick();
        };
        timer.Start();
        // Returns only after the dialog has closed, so the timer is stopped right after.
        Get<Button>(form, "buttonOpenfiles").PerformClick();
        timer.Stop();

        var list = Get<ListBox>(form, "listBoxFileList");
        var ocx = Get<IOcxSignPdf>(form, "ocxSignPdf");
        Assert.Equal(new[] { "a.pdf", "b.pdf" }, list.Items.Cast<string>());
        // The first listed file is opened from its Cache copy; selecting index 1 switches the
        // viewer to b.pdf and its 2 pages.
        Assert.Equal(dir + "Cache" + Path.DirectorySeparatorChar + "a.pdf", ocx._pdfFilePath);
        list.SelectedIndex = 1;
        Assert.Equal(dir + "Cache" + Path.DirectorySeparatorChar + "b.pdf", ocx._pdfFilePath);
        Assert.Equal(2, ocx.AxGetPageCount());
        form.Dispose();
    }
}
