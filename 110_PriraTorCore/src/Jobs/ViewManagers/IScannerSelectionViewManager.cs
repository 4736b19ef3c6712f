/*
 * Notified when a scanner is chosen by name or cleared.
 */
namespace PriraTor.Core.Jobs.ViewManagers
{
    public interface IScannerSelectionViewManager
    {
        void ScannerSelected(string scanner_name);

        void ScannerUnselected();
    }
}
