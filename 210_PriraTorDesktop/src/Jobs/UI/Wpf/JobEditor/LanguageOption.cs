/*
 * A JobEditorValueWrapper over bool with no members of its own.
 */
namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;
internal class LanguageOption : JobEditorValueWrapper<bool>
{
}
