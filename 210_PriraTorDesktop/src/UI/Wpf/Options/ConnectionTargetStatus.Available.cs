/*
 * Connection target state: available, not found, or unlicensed.
 */
namespace PriraTor.Desktop.UI.Wpf.Options
{
    internal enum ConnectionTargetStatus
    {
        Available, 
        NotFound, 
        Unlicensed
    }
}
