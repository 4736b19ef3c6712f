/*
 * Decides whether a batch may be reloaded under a given job configuration, logging the reason at
 * information level whenever it refuses. A batch with any completed documents is refused first.
 * Otherwise its initial source must match a processing mode that the job has enabled.
 */
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Documents;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs;

internal static class JobBatchReloadQuery
{
    /// <summary>
    ///     Returns a value indicating if this batch can be reloaded with the specified job profile.
    /// </summary>
    public static bool CanReloadBatchWithJob(Batch batch, JobConfiguration job, ILogger logger)
    {
        // Can't reload if already scanned docs.
        if (batch.CompletedDocuments?.Any() == true)
        {
            // The null-conditional check treats a null CompletedDocuments collection like an empty
            // one, so such a batch goes on to the source check.
            logger.LogInformation(
                "Not allowing batch reload, the batch already has completed documents");
            return false;
        }

        // Check the batch source matches the scanner job settings.
        switch (batch.InitialSource)
        {
            // Each known source is checked against one job flag: import file against import file
            // processing, import folder against input queue polling, and scanner against scanner
            // processing.
            case BatchSources.ImportFile:
                if (job.EnableImportFileProcessing)
                    return true;

                logger.LogInformation(
                    "Not allowing reload, the batch's input documents were acquired using import file but "
                    + "the target job does not support import file processing");
                return false;

            case BatchSources.ImportFolder:
                if (job.EnableInputQueuePolling)
                    return true;

                logger.LogInformation(
                    "Not allowing reload, the batch's input documents were acquired using import folder but "
                    + "the target job does not support import folder processing");
                return false;

            case BatchSources.Scanner:
                if (job.EnableScannerProcessing)
                    return true;

                logger.LogInformation(
                    "Not allowing reload, the batch's input documents were acquired using scanning but "
                    + "the target job does not support scanner processing");
                return false;

            // Any other source value is refused, so a new source needs its own case before such a
            // batch can be reloaded.
            default:
                logger.LogInformation("Not allowing reload, batch has unknown source");
                return false;
        }
    }
}
