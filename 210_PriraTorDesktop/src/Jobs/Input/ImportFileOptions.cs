/*
 * Holds the settings that travel together into one file import. The initiator options, job,
 * selected file details and page-range options are required, and IsNewBatch is optional.
 */
using PriraTor.Core.Documents;
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs.Input;

internal class ImportFileOptions
{
    public required InitiatorOptions InitiatorOptions { get; init; }
    public required JobConfiguration JobConfiguration { get; init; }
    public bool IsNewBatch { get; init; }
    public required ImportFileDetails Details { get; init; }
    public required PageRangeActionOptions PagesActionOptions { get; init; }
}
