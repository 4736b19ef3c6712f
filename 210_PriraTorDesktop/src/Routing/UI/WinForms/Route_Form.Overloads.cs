namespace PriraTor.Desktop.Routing.UI.WinForms;

internal partial class Route_Form
{
    /// <summary>
    /// The named form the route load uses: suppressDisplay keeps the boxes' current selections.
    /// </summary>
    private void PopulateRuleComboBoxes(PriraTor.Configuration.Models.RouteConfiguration route, bool? suppressDisplay)
        => PopulateRuleComboBoxes(route, maintain_selections: suppressDisplay == true);
}
