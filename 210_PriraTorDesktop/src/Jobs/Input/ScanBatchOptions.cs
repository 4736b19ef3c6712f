using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Server.Web.Handlers.Queries;

namespace PriraTor.Desktop.Jobs.Input;

/// <summary>
/// Settings for a single scan request: the scan profile and the page count to scan.
/// </summary>
public class ScanBatchOptions
{
    public required InitiatorOptions InitiatorOptions { get; init; }
    public required JobConfiguration JobConfiguration { get; init; }
    public required ScanProfileConfiguration ScanProfile { get; init; }
    public required int PagesToScan { get; init; }
    public required PageRangeActionOptions PagesActionOptions { get; set; }
    /// <summary>
    /// The window the scanner's dialogs are owned by; Process fills it with its owner when unset.
    /// </summary>
    public nint OwnerHandle { get; set; }
}
