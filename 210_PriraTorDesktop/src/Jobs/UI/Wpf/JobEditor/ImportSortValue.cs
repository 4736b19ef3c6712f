/*
 * Closes the enum wrapper over FileSortModes for import sort choices.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
using PriraTor.Configuration.Models;

internal class ImportSortValue : JobEditorEnumWrapper<FileSortModes>
{
}
