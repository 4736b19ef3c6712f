/*
 * Job, page action and starting page number for the import-file form.
 */
namespace PriraTor.Core.Jobs.Managers;

using PriraTor.Configuration.Models;
using PriraTor.Documents;

public class ShowImportFileFormOptions
{
    public JobConfiguration Job { get; set; }

    public BatchPageActions PageAction { get; set; }

    public int StartingPageNumber { get; set; }

    /// <summary>
    /// Shallow copy, so both copies refer to the same JobConfiguration object.
    /// </summary>
    public ShowImportFileFormOptions Clone()
    {
        return (ShowImportFileFormOptions)MemberwiseClone();
    }
}
