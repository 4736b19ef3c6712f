/*
 * Gives an item a settable link to its field zone view model.
 */
namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel
{
    internal interface IFieldZoneReference
    {
        FieldZoneViewModel FieldZone { get; set; }
    }
}
