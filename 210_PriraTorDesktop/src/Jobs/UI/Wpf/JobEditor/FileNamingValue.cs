/*
 * Closes the enum wrapper over NamingConflictActions for naming-conflict choices.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Configuration.Models;

internal class FileNamingValue : JobEditorEnumWrapper<NamingConflictActions>
{
}
