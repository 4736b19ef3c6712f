/*
 * Contract for shifting zones by a downward and a rightward amount.
 */
namespace PriraTor.Desktop.Dialogs
{
    internal interface IMoveZones
    {
        void MoveZones(int down_value, int right_value);
    }
}
