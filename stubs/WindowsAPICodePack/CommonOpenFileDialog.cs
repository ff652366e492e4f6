// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (the Windows API Code Pack shell dialogs), which
// needs Windows COM: CommonOpenFileDialog used as a folder picker, over FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog : IDisposable
    {
        public bool IsFolderPicker { get; set; }
        public string Title { get; set; }
        public string InitialDirectory { get; set; }
        /// <summary>The folder chosen.</summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Title ?? "", SelectedPath = InitialDirectory ?? "" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;
                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }

        public void Dispose() { }
    }
}
