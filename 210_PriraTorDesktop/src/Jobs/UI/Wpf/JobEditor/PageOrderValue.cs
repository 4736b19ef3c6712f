/*
 * A JobEditorEnumWrapper over PageOrderTypes with no members of its own.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class PageOrderValue : JobEditorEnumWrapper<PageOrderTypes>
{

}
