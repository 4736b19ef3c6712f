/*
 * A JobEditorEnumWrapper over RotationMethods with no members of its own.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
internal class RotationValue : JobEditorEnumWrapper<RotationMethods>
{
}
