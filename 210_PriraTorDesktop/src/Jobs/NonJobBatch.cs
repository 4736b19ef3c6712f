/*
 * Builds a BatchContext for a batch run outside a job. As a side effect, it sets the batch's base
 * import folder from the job configuration before wrapping the batch and its repository.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Desktop.Logging;
using PriraTor.Core.Settings;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs;

internal sealed class NonJobBatch
{
    public static BatchContext CreateBatchContext(Batch batch, IBatchRepository batch_repository, JobConfiguration job, AppContext app_context, ILogger logger)
    {
        var placeholder_replacer = JobUtil.JobPlaceholderReplacer(job, app_context, logger);

        // The job's default input directory is expanded, or a default is used, and its
        // placeholders are then replaced. The passed batch is changed in place, and a null result
        // becomes an empty folder rather than null.
        batch.BaseImportFolder = placeholder_replacer.Replace(new JobDefaultValues(app_context).ExpandInputDirectoryOrDefault(job.DefInputDirectory)) ?? string.Empty;
        
        var batch_context = new BatchContext
        {
            Batch = batch,
            BatchRepository = batch_repository
        };
        
        return batch_context;
    }
}
