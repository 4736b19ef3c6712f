using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis;
using PriraTor.Core.Settings;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs
{
    /// <summary>
    /// The member-call form the main viewer, KFI panel and zone editor use for job and field helpers
    /// (job.JobPlaceholderReplacer(...), app_context.CurrentJob(), field.FormatCurrentDate(), field.AutoCompleteDateText(...)); each hands on to the
    /// static helper that does the work.
    /// </summary>
    internal static class JobCallerFormExtensions
    {
        public static PriraTor.Placeholders.PlaceholderReplacer JobPlaceholderReplacer(this JobConfiguration job, AppContext app_context, ILogger logger)
            => JobUtil.JobPlaceholderReplacer(job, app_context, logger);

        public static EnhanceProfileConfiguration GetSelectedEnhancementProfile(this JobConfiguration job, PriraTor.Documents.BatchSources batch_source, ILogger logger)
            => JobUtil.GetSelectedEnhancementProfile(job, batch_source, logger);

        public static JobConfiguration CurrentJob(this AppContext app_context) => SettingsUtil.CurrentJob(app_context);

        public static string FormatCurrentDate(this KfiFieldConfiguration field) => FieldProcessing.FormatCurrentDate(field);

        public static PriraTor.Kfis.AutoCompleteDateResult AutoCompleteDateText(this KfiFieldConfiguration field, string current_value, ILogger logger)
            => FieldProcessing.AutoCompleteDateText(field, current_value, logger);

        public static PriraTor.Kfis.DateOffsetResult ApplyDateOffset(this KfiFieldConfiguration field, string current_value, int offset_days, ILogger logger)
            => FieldProcessing.ApplyDateOffset(field, current_value, offset_days, logger);
    }
}
