/*
 * Resolves which KFI and upload configuration a job should use, and can reset a job's KFI in
 * place. GetKfiForJob accepts only KFI-type jobs whose KFI is non-empty and present in the
 * application's collection. It then prefers the application's current KFI when the job allows
 * changes and lists that KFI. Upload lookup uses the job's own upload name first, else the
 * resolved KFI's.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs;

internal static class JobQueries
{
    /// <summary>
    /// Sets the job's KFI to the default KFI
    /// if the two are different.
    /// This is to ensures we begin
    /// with the default KFI for the job
    /// when starting a new scan.
    /// </summary>
    /// <param name="job">The job</param>
    public static void ResetJobToDefaultKfi(JobConfiguration job, ILogger logger)
    {
        // A default with an empty Uid counts as no default, so the current KFI is kept.
        if (!string.IsNullOrEmpty(job.DefaultKfi.Uid))
        {
            // Either a differing name or a differing Uid triggers the reset, both compared
            // case-insensitively under the current culture.
            if (!string.Equals(job.DefaultKfi.Name, job.Kfi.Name, StringComparison.CurrentCultureIgnoreCase)
                ||
                !string.Equals(job.DefaultKfi.Uid, job.Kfi.Uid, StringComparison.CurrentCultureIgnoreCase))
            {
                logger.LogInformation($"Resetting the KFI for job '{job.Name}' from '{job.Kfi.Name}' to the default of '{job.DefaultKfi.Name}'");
                job.Kfi = job.DefaultKfi;
            }
        }
    }

    private static bool JobHasKfi(JobConfiguration? job)
    {
        return (job is not null)
               && job.IntegrationType.Equals("KFI", StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool JobHasValidKfi(JobConfiguration? job) => 
        JobHasKfi(job) && !job!.Kfi.IsEmpty;

    public static KfiConfiguration? GetKfiForJob(ApplicationConfiguration app_config, JobConfiguration job)
    {
        // The job's KFI name must exist in the application collection, otherwise null is returned
        // even for a valid KFI.
        if (JobHasValidKfi(job) && app_config.Kfis.ContainsName(job.Kfi.Name))
        {
            var current_kfi_name = app_config.CurrentKfiName;
            // The == true check treats a null AvailableKfis list as no match, falling back to the
            // job's own KFI.
            if (job.AllowChangeOfKfi && job.AvailableKfis?.Any(r => string.Equals(r.Name, current_kfi_name, StringComparison.CurrentCultureIgnoreCase)) == true)
            {
                return app_config.Kfis[app_config.CurrentKfiName];
            }

            return app_config.Kfis[job.Kfi.Name];
        }

        return null;
    }

    private static string GetUploadNameFromJobAndKfi(ApplicationConfiguration app_config, JobConfiguration? job, KfiConfiguration? kfi = null)
    {
        if (job is null)
        {
            return string.Empty;
        }

        // An explicit kfi argument skips the lookup; without a resolvable KFI no upload name is
        // produced.
        kfi ??= GetKfiForJob(app_config, job);
        if (kfi is null)
        {
            return string.Empty;
        }

        var upload_name = job.Upload.Name;
        if (!string.IsNullOrEmpty(upload_name))
        {
            return upload_name;
        }

        return kfi.Upload.Name;
    }

    public static UploadConfiguration? GetUploadFromJobAndKfi(ApplicationConfiguration app_config, 
        JobConfiguration? job,
        PrimaryConfigurationCollection<UploadConfiguration> uploads,
        KfiConfiguration? kfi = null
    )
    {
        var upload_name = GetUploadNameFromJobAndKfi(app_config, job, kfi);

        return !string.IsNullOrEmpty(upload_name) ? uploads.ItemOrNullByName(upload_name) : null;
    }
}
