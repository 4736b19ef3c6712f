/*
 * Chooses which zones to duplicate: selected ones, all, or selected types.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    enum SelectedZonesForDuplication
    {
        SelectedZones,
        AllZones,
        SelectedTypes
    }
}
