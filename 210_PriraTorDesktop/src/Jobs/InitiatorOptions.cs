/*
 * Says which initiator started a job, with optional settings for the import-file form or the job
 * form.
 */
using PriraTor.Desktop.Jobs.Input;

namespace PriraTor.Desktop.Jobs;

public class InitiatorOptions {

    public required JobInitiators Initiator {
        get;
        init;
    }

    public ShowImportFileFormOptions? ShowImportFileFormOptions { get; init; }
    public ShowJobFormOptions? ShowJobFormOptions { get; init; }

}
