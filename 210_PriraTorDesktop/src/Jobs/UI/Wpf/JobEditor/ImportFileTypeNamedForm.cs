using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.WinForms;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

/// <summary>
/// The named form the job editor opens the import file types dialog in: outside the restricted scan view the
/// pass-through actions are shown.
/// </summary>
internal static class ImportFileTypeNamedForm
{
    public static DialogResult ShowDialog(this ImportFileType_Form form, IWin32Window owner, ref string[] import_file_types, ref string[] delete_file_types,
        ref UnsupportedFileActions unsupported_file_action, ref PriraTorFileType unsupported_as_file_type, bool isBeingUsedInRestrictedScanView)
        => form.ShowDialog(owner, ref import_file_types, ref delete_file_types, ref unsupported_file_action, ref unsupported_as_file_type,
            show_pass_through_actions: !isBeingUsedInRestrictedScanView);
}
