/*
 * Extends the job-document placeholder replacer with KFI-specific handlers: output page count from
 * the KFI context's document summary, rotated page count, KFI configuration, KFI field values,
 * discovery results and the prompted index base name. CreateFromProfileContext unpacks a profile
 * context into the same Create call.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Enhancements;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Kfis.Documents.Models;
using PriraTor.Kfis.Placeholders;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Linq;
using AppContext = PriraTor.Core.Common.AppContext;
using RotationFromEnhancementResultsQuery = PriraTor.Images.Enhancements.RotationFromEnhancementResultsQuery;

namespace PriraTor.Desktop.Jobs.Placeholders;

/// <summary>
/// Class capable of acquiring a PlaceholderReplacer instance capable of replacing placeholders in KFI fields.
/// </summary>
internal static class KfiPlaceholderReplacerFactory
{
    public static PlaceholderReplacer Create(AppContext app_context, Job job, Core.Documents.BatchDocument document,
        DocumentOutputState document_output_state, bool ignore_discard_pages,
        KfiContext kfi_context, BatchPropertiesForKfi batch_properties_for_kfi, ILogger logger)
    {
        var result_placeholder_replacer = JobPlaceholderReplacerFactory.Create(app_context, job, document, document_output_state, ignore_discard_pages, logger);

        // The rotated page count is given as a delegate, so it is counted only when the handler
        // calls it. A page counts when it has applied enhancements whose rotation angle is
        // non-zero; pages without enhancements are never counted.
        result_placeholder_replacer.RegisterHandler(new DocumentOutputPageCountPlaceholderHandler(kfi_context.DocumentSummary.OutputPageCount))
             .RegisterHandler(new DocumentRotatedPageCountPlaceholderHandler(() => document.Pages.Count(p => p.AppliedEnhancements?.Any() == true &&
                 new RotationFromEnhancementResultsQuery(p.AppliedEnhancements).RotationAngle != 0)))
             .RegisterHandler(new KfiPlaceholderHandler(kfi_context.KfiConfiguration))
             .RegisterHandler(new KfiFieldPlaceholderHandler(kfi_context, logger))
             .RegisterHandler(new DiscoveryResultPlaceholderHandler(kfi_context))
             .RegisterHandler(new PromptedIndexBaseNamePlaceholderHandler(batch_properties_for_kfi))
            ;

         return result_placeholder_replacer;
    }

    /// <summary>
    /// Takes the app context, job, document, output state and KFI batch properties from the profile
    /// context, with the other arguments passed through unchanged.
    /// </summary>
    public static PlaceholderReplacer CreateFromProfileContext(IProfileContext profile_context, KfiContext kfi_context, 
        bool ignore_discard_pages, ILogger logger)
    {
        return Create(profile_context.AppContext, profile_context.Job, profile_context.Document, profile_context.DocumentOutputState,
            ignore_discard_pages, kfi_context, profile_context.BatchPropertiesForKfi, logger);
    }
}
