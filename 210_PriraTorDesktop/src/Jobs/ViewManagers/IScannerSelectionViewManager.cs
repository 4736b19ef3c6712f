/*
 * Tells a view that a scanner was chosen by name, or deselected.
 */
namespace PriraTor.Desktop.Jobs.ViewManagers
{
    public interface IScannerSelectionViewManager
    {
        void ScannerSelected(string scanner_name);

        void ScannerUnselected();
    }
}
