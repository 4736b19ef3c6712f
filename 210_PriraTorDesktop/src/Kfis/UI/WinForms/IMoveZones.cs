/*
 * Shifts zones by given down and right amounts in one call.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal interface IMoveZones
    {
        void MoveZones(int down_value, int right_value);
    }
}
