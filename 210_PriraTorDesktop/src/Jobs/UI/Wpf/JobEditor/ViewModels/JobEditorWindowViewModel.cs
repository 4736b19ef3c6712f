/*
 * Enumerations for the job editor window: editor actions with None as the default, the tabs that
 * GoToTab takes, and three scanner interfaces.
 */
using System.Windows.Forms;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels
{
    internal enum JobEditorActions
    {
        None,
        ImportFile,
        ImportFolder,
        Scan,
        Commit,
        Reload,
        LoadFolder
    }

    internal enum JobEditorTabs
    {
        Scan,
        Import,
        Enhancement,
        Profiling,
        Output,
        OCR,
        Email,
        Integration,
        Identifiers
    }

    internal enum ScannerInterfaces
    {
        Twain,
        Isis,
        Wia,

    }
}
