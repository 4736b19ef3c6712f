/*
 * Extends the job placeholder replacer with KFI values: output and rotated page counts, KFI
 * configuration and field values, discovery results and the prompted index base name.
 * CreateFromProfileContext unpacks a profile context into Create's arguments, so both entry points
 * register the same handlers.
 */
using System;
using System.Linq;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Text.Placeholders;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Images.Enhancements;
using PriraTor.Kfis.Text.Placeholders;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Text.Placeholders;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Text.Placeholders;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.Text.Placeholders
{
    internal static class KfiPlaceholderReplacerFactory
    {
        public static PlaceholderReplacer Create(
            AppContext app_context,
            JobContext job_context,
            BatchDocument document,
            DocumentOutputState document_output_state,
            bool ignore_discard_pages,
            KfiContext kfi_context,
            BatchPropertiesForKfi batch_properties_for_kfi,
            ILogger logger)
        {
            // The job-level handlers come first and get the same discard-page setting. The KFI
            // handlers are then added to that same replacer.
            PlaceholderReplacer placeholder_replacer = JobPlaceholderReplacerFactory.Create(app_context, job_context, document, document_output_state, ignore_discard_pages, logger)
                .RegisterHandler(new DocumentOutputPageCountPlaceholderHandler(kfi_context.DocumentSummary.OutputPageCount))
                .RegisterHandler(new DocumentRotatedPageCountPlaceholderHandler(() => document.Pages.Count(p => p.AppliedEnhancements?.Any() == true && new RotationFromEnhancementResultsQuery(p.AppliedEnhancements).RotationAngle != 0)))
                .RegisterHandler(new KfiPlaceholderHandler(kfi_context.KfiConfiguration))
                .RegisterHandler(new KfiFieldPlaceholderHandler(kfi_context, logger))
                .RegisterHandler(new DiscoveryResultPlaceholderHandler(kfi_context))
                .RegisterHandler(new PromptedIndexBaseNamePlaceholderHandler(batch_properties_for_kfi));

            return placeholder_replacer;
        }

        public static PlaceholderReplacer CreateFromProfileContext(
            IProfileContext profile_context,
            KfiContext kfi_context,
            bool ignore_discard_pages,
            ILogger logger)
        {
            // Every argument except the KFI context, the discard flag and the logger is read from
            // the profile context.
            return Create(profile_context.AppContext, profile_context.JobContext, profile_context.Document,
                profile_context.DocumentOutputState, ignore_discard_pages, kfi_context,
                profile_context.BatchPropertiesForKfi, logger);
        }
    }
}
