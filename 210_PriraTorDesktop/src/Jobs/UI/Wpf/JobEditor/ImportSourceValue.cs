/*
 * Closes the enum wrapper over SourceType for import source choices.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Configuration.Models;

internal class ImportSourceValue : JobEditorEnumWrapper<SourceType>
{
}
