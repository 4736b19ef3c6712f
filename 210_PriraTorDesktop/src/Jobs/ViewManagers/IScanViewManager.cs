/*
 * Scan progress callbacks: start, then each page with its number and file reference, then
 * completion.
 */
using PriraTor.Documents.Abstractions;

namespace PriraTor.Desktop.Jobs.ViewManagers
{
    public interface IScanViewManager
    {
        void ScanStarted();

        void PageScanned(int page_number, IFilePageReference page_reference);

        void ScanCompleted();
    }
}
