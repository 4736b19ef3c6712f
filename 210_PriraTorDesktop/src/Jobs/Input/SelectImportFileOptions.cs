/*
 * Settings for selecting an import file: the initiator, the job configuration, the ImportFromEdrms
 * flag and the page-range action options.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;

namespace PriraTor.Desktop.Jobs.Input;

public class SelectImportFileOptions
{
    public required InitiatorOptions InitiatorOptions { get; init; }
    public required JobConfiguration JobConfiguration { get; init; }
    public required bool ImportFromEdrms { get; init; }
    public required PageRangeActionOptions PagesActionOptions { get; init; }
}
