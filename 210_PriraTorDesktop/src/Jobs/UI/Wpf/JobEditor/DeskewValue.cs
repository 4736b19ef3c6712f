/*
 * Closes the enum wrapper over DeskewTypes for deskew choices.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Configuration.Models;

internal class DeskewValue : JobEditorEnumWrapper<DeskewTypes>
{
}
