// Stand-in for Microsoft.WindowsAPICodePack.Shell (no registry here serves it): the Code Pack file
// and folder dialogs that BridaTro calls, handing on to the framework's own dialogs
// (Microsoft.Win32.OpenFileDialog/SaveFileDialog, System.Windows.Forms.FolderBrowserDialog).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// The Code Pack's CommonFileDialogResult also has None = 0; this stub has only Ok and Cancel,
    /// and its ShowDialog turns every framework result other than true, null included, into Cancel.
    /// </summary>
    public enum CommonFileDialogResult
    {
        Ok = 1,
        Cancel = 2
    }

    public class CommonFileDialogFilter
    {
        public string DisplayName { get; set; }
        public string Extensions { get; set; }

        public CommonFileDialogFilter(string rawDisplayName, string extensionList)
        {
            DisplayName = rawDisplayName;
            Extensions = extensionList;
        }
    }

    public abstract class CommonFileDialog
    {
        public Collection<CommonFileDialogFilter> Filters { get; private set; }
        public string FileName { get; protected set; }
        public string DefaultFileName { get; set; }

        protected CommonFileDialog()
        {
            Filters = new Collection<CommonFileDialogFilter>();
        }

        /// <summary>"Name|*.a;*.b|..." as the framework dialogs take it.</summary>
        protected string FilterText
        {
            get { return string.Join("|", Filters.Select(p => p.DisplayName + "|" + p.Extensions)); }
        }

        public CommonFileDialogResult ShowDialog(Window ownerWindow)
        {
            bool? res = Run(ownerWindow);
            return res == true ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }

        protected abstract bool? Run(Window owner);

        protected static bool? RunFile(Microsoft.Win32.FileDialog dlg, Window owner)
        {
            return owner != null ? dlg.ShowDialog(owner) : dlg.ShowDialog();
        }
    }

    public class CommonOpenFileDialog : CommonFileDialog
    {
        public bool Multiselect { get; set; }
        public bool IsFolderPicker { get; set; }

        protected override bool? Run(Window owner)
        {
            if (IsFolderPicker)
            {
                using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
                {
                    var res = owner != null ? dlg.ShowDialog(new OwnerHandle(owner)) : dlg.ShowDialog();
                    FileName = dlg.SelectedPath;
                    return res == System.Windows.Forms.DialogResult.OK;
                }
            }
            var open = new Microsoft.Win32.OpenFileDialog { Multiselect = Multiselect, Filter = FilterText, FileName = DefaultFileName ?? "" };
            bool? ok = RunFile(open, owner);
            FileName = open.FileName;
            return ok;
        }

        private class OwnerHandle : System.Windows.Forms.IWin32Window
        {
            public OwnerHandle(Window owner) { Handle = new WindowInteropHelper(owner).Handle; }
            public IntPtr Handle { get; private set; }
        }
    }

    public class CommonSaveFileDialog : CommonFileDialog
    {
        protected override bool? Run(Window owner)
        {
            var save = new Microsoft.Win32.SaveFileDialog { Filter = FilterText, FileName = DefaultFileName ?? "" };
            bool? ok = RunFile(save, owner);
            FileName = save.FileName;
            return ok;
        }
    }
}
