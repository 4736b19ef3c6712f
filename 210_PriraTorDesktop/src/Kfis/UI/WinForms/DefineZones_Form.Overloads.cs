using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class DefineZones_Form
{
    /// <summary>The short form: redraws only when the zones changed.</summary>
    private void RedrawZones(TemplateMode_Enum template_mode) => RedrawZones(template_mode, false);

    /// <summary>The short form (selecting in group mode): the group zones come to the front.</summary>
    private void AdjustGroupFocus() => AdjustGroupFocus(true);

    /// <summary>The named form: selecting brings the group zones to the front, else they go to the back.</summary>
    private void AdjustGroupFocus(bool? selecting) => AdjustGroupFocus(bring_to_front: selecting == true);
}

/// <summary>
/// The named form the zone editor's rego point test opens the editor in: document_configuration is the KFI,
/// template_page_configuration the page, rego_point_configuration the point and zone_index its index, currentDebugPath
/// the debug image path, pass_through_endorsement_mode runs the test at once and maximum_confidence_level takes the
/// test's confidence.
/// </summary>
internal static class KfiRegoPointEditorNamedForm
{
    internal static DialogResult ShowRegoPointEditor(this KfiRegoPoint_Form form, IWin32Window owner, int page_number, KfiConfiguration document_configuration,
        KfiTemplatePageConfiguration template_page_configuration, KfiPointConfiguration rego_point_configuration, int zone_index,
        IItemProgressFactory itemProgressFactory, PlaceholderReplacer placeholder_replacer, string currentDebugPath, bool pass_through_endorsement_mode,
        ref int maximum_confidence_level)
        => form.ShowRegoPointEditor(owner, page_number, document_configuration, template_page_configuration, rego_point_configuration, zone_index,
            itemProgressFactory, placeholder_replacer, currentDebugPath, pass_through_endorsement_mode, ref maximum_confidence_level);
}
