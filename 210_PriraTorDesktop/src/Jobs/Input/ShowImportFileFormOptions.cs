/*
 * Settings for the import-file form: the job configuration, the batch page action and the starting
 * page number.
 */
using PriraTor.Configuration.Models;
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Input;

public class ShowImportFileFormOptions
{
    public required JobConfiguration JobConfiguration { get; init; }
    public BatchPageActions PageAction { get; set; }
    public int StartingPageNumber { get; set; }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the same JobConfiguration
    /// instance.
    /// </summary>
    public ShowImportFileFormOptions Clone()
    {
        return (ShowImportFileFormOptions)MemberwiseClone();
    }
}
