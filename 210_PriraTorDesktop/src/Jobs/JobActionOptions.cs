/*
 * Pairs a required job action with optional settings for the kinds of action; each settings
 * property is nullable and may be left unset.
 */
using PriraTor.Desktop.Jobs.Input;

namespace PriraTor.Desktop.Jobs;

public class JobActionOptions
{
    /// <summary>
    /// Required, so every instance names its action when it is built.
    /// </summary>
    public required JobUserActions Action { get; init; }

    public JobProfileOptions? ProfileDocument { get; init; }

    public ScanBatchOptions? ScanPages { get; init; }

    public AcquirePagesOptions? AcquirePages { get; init; }

    public SelectImportFileOptions? SelectImportFile { get; init; }

    public ImportFolderOptions? ImportFolder { get; init; }

    public ShowJobFormOptions? ShowJobForm { get; init; }
}
