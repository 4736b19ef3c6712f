/*
 * Carries the settings that email import rendering reads: the page size, whether the body and
 * header are included, the attachment filter and exclusion patterns, how attachments are combined,
 * and the output resolution. Every property is required and init-only, so an instance cannot
 * change once built, and ImportRenderOptionsFactory fills it from a render profile.
 */
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class EmailImportRenderOptions
{
    public required PaperDetails PaperSize
    {
        get;
        init;
    }

    public required IncludeBodyModes IncludeEmailBody
    {
        get;
        init;
    }

    public required bool IncludeEmailHeader
    {
        get;
        init;
    }

    public required string[] AttachmentFilters
    {
        get;
        init;
    }

    public required string[] AttachmentExclusions
    {
        get;
        init;
    }

    public required CombineFileActions SeparationType
    {
        get;
        init;
    }

    public required Dpi Resolution
    {
        get;
        init;
    }
}
