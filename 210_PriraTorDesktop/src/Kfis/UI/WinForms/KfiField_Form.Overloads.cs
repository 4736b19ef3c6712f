using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Kfis.Discovery.UI.Models;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form
    {
        /// <summary>The short form (the form closing): the template is closed too.</summary>
        private void CloseImageControls() => CloseImageControls(true);

        /// <summary>The short form: highlights the enhancement control last chosen.</summary>
        private void HighlightEnhancementControl() => HighlightEnhancementControl(_currentEnhancementControl);
    }

    internal partial class RegexEdit_Form
    {
        /// <summary>The short form: the default caption.</summary>
        internal DialogResult ShowRegexEditor(IWin32Window owner) => ShowRegexEditor(owner, string.Empty);
    }

    /// <summary>
    /// The named form the KFI editor opens the field editor in: restriction locks the zone, current_kfi is the KFI
    /// (a clone) being edited.
    /// </summary>
    internal static class KfiFieldSettingsNamedForm
    {
        internal static DialogResult ShowKfiFieldSettings(this KfiField_Form form, IWin32Window owner, bool restriction, KfiConfiguration current_kfi,
            int current_field_index, ref string debug_image_file_path, ref bool kfi_settings_changed, PlaceholderReplacer placeholder_replacer,
            IItemProgressFactory item_progress_factory, ActiveViewerDocument? active_viewer_document = null)
            => form.ShowKfiFieldSettings(owner, restriction, current_kfi, current_field_index, ref debug_image_file_path, ref kfi_settings_changed,
                placeholder_replacer, item_progress_factory, active_viewer_document);
    }
}
