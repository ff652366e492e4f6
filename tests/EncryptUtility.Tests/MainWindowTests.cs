using App_EncryptUtility;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[Collection("SignServer")]
public class MainWindowTests
{
    /// <summary>A fresh program folder with Setting.ini beside the exe's place.</summary>
    internal static string NewHome(string url, string version)
    {
        // Each call gets its own temp folder ending in a separator, so callers can append file
        // names directly (home + "a.txt") and no two tests share a Setting.ini or category
        // folders.
        string dir = Path.Combine(Path.GetTempPath(), "enc-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        File.WriteAllText(dir + "Setting.ini", "ServiceVersion=" + version + "\r\nServiceUrl=" + url + "\r\n");
        // A static global: the form reads it when it is built, so NewHome must run before the form
        // is created. Tests in the "SignServer" collection run one at a time, so they don't
        // overwrite each other's value.
        GlobalParams.assemblyDir = dir;
        return dir;
    }

    /// <summary>
    /// Calls the protected On* method declared on Control, so the control's handlers run without
    /// real input. A name not declared there makes GetMethod return null and Invoke throw.
    /// </summary>
    internal static void Raise(Control c, string method, EventArgs e) =>
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });

    /// <summary>
    /// A copy of Application.OpenForms. The list is one for all threads, and forms of other threads (the status window has
    /// its own) open and close meanwhile, so a walk that meets a change (an exception, or the empty slot of a removal)
    /// tries again. No lock: Mono holds the list's lock while a thread's forms close, and their handlers may wait for us.
    /// </summary>
    internal static Form[] OpenForms()
    {
        while (true)
            try
            {
                Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
                // A null slot means a form was removed during the copy, so try again rather than
                // return it.
                if (!forms.Contains(null)) return forms;
            }
            catch (InvalidOperationException) { }
    }

    [Fact]
    public void Program_opens_the_window_the_setting_picks_with_the_three_lists()
    {
        // ServiceVersion "2" must make Program open FormMainV2. The asserts below find only that
        // type.
        NewHome("http://127.0.0.1:1/", "2");
        MethodInfo main = typeof(FormMain).Assembly.GetType("App_EncryptUtility.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        var thread = new Thread(() => main.Invoke(null, new object[] { new string[0] }));
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        FormMainV2 form = null;
        // Polls for up to 600 × 100 ms = 60 s. Requiring IsHandleCreated lets the Invoke calls
        // below marshal to the form's thread.
        for (int i = 0; i < 600 && form == null; i++)
        {
            Thread.Sleep(100);
            form = OpenForms().OfType<FormMainV2>().FirstOrDefault(f => f.IsHandleCreated);
        }
        Assert.NotNull(form);
        var titles = (string[])form.Invoke(new Func<string[]>(() => form.fileClassLists.Select(l => l.Controls.OfType<Label>().First(x => x.Name == "labelFileTitle").Text).ToArray()));
        form.Invoke(new Action(form.Close));
        // Closing the main form ends Main's message loop, so the thread must finish within 10 s.
        Assert.True(thread.Join(10000));
        // Compared only after the close and join, so a wrong title still leaves no window running.
        Assert.Equal(new[] { "文件分类", "加密记录", "导出记录" }, titles);
    }

    [Fact]
    public void A_category_is_created_renamed_filled_listed_and_deleted()
    {
        string home = NewHome("http://127.0.0.1:1/", "1");
        using (var main = new FormMain())
        {
            main.Show();
            FileClassList list = main.fileClassLists[0];
            list.buttonCreateClass.PerformClick();
            FileClass item = list.itemSelected;
            TextBox box = item.textBoxNodeX_Class;
            box.Text = "Bids";
            Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            File.WriteAllText(home + "a.txt", "hello");
            main.AddFiles(new[] { home + "a.txt" });
            item.RenameStart(null, null);
            box.Text = "Tender";
            // The three ways a rename ends are each exercised: Enter, a click on the file panel,
            // and focus leaving the box.
            Raise(main.flowLayoutPanel1, "OnClick", EventArgs.Empty);
            item.RenameStart(null, null);
            box.Text = "Tender2";
            Raise(box, "OnLeave", EventArgs.Empty);
            list.SelectedCancel();
            // Deselecting and selecting again rebuilds the file panel, so the row shows the file
            // survived two folder renames.
            list.SelectFileClass(item.labelNodeX_Class, null);
            var row = Assert.IsType<EncryptFileInfo>(Assert.Single(main.flowLayoutPanel1.Controls.Cast<Control>()));
            Assert.Equal("hello", File.ReadAllText(row.fileInfo.fileCopyPath));
            Assert.Equal("(1)", item.labelNodeX_Num.Text);
            // Read before the delete, since the item and its folder are gone afterwards.
            string dir = list.itemSelectedDir;
            Raise(item.labelDelete, "OnClick", EventArgs.Empty);
            Assert.False(Directory.Exists(dir));
            Assert.Empty(list.tableLayoutPanel1.Controls.OfType<FileClass>());
        }
    }

    [Fact]
    public void Choosing_another_category_during_a_rename_keeps_the_renamed_ones_files()
    {
        string home = NewHome("http://127.0.0.1:1/", "1");
        using (var main = new FormMain())
        {
            main.Show();
            FileClassList list = main.fileClassLists[0];
            FileClass[] items = new[] { "A", "B" }.Select(name =>
            {
                list.buttonCreateClass.PerformClick();
                list.itemSelected.textBoxNodeX_Class.Text = name;
                Raise(list.itemSelected.textBoxNodeX_Class, "OnKeyDown", new KeyEventArgs(Keys.Enter));
                return list.itemSelected;
            }).ToArray();
            File.WriteAllText(home + "b.txt", "hello");
            main.AddFiles(new[] { home + "b.txt" });
            items[1].RenameStart(null, null);
            items[1].textBoxNodeX_Class.Text = "C";
            // Choosing A while B is mid-rename and then choosing B again must commit "C" and still
            // list B's file.
            list.SelectFileClass(items[0].labelNodeX_Class, null);
            list.SelectFileClass(items[1].labelNodeX_Class, null);
            Assert.Equal("C", items[1].labelNodeX_Class.Text);
            Assert.Equal("b.txt", Assert.IsType<EncryptFileInfo>(Assert.Single(main.flowLayoutPanel1.Controls.Cast<Control>())).fileInfo.fileName);
        }
    }

    [Fact]
    public void Backspace_at_the_name_limit_removes_no_second_character()
    {
        NewHome("http://127.0.0.1:1/", "1");
        using (var main = new FormMain())
        {
            main.Show();
            FileClassList list = main.fileClassLists[0];
            list.buttonCreateClass.PerformClick();
            TextBox box = list.itemSelected.textBoxNodeX_Class;
            box.Text = new string('a', 20);
            box.SelectionStart = 20;
            // Raised events don't edit the text, so the length can only change through the key
            // handlers. At the 20-character limit, they must leave all 20 characters in place.
            Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Back));
            Raise(box, "OnKeyUp", new KeyEventArgs(Keys.Back));
            Assert.Equal(20, box.Text.Length);
        }
    }
}
