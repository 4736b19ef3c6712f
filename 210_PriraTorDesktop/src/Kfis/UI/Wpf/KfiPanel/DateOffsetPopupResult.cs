/*
 * Carries the dialog outcome and the day offset back to the caller.
 */
namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class DateOffsetPopupResult
{
    public bool? DialogResult { get; set; }
    public int OffsetDays { get; set; }
}
