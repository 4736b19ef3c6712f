/*
 * Carries the inputs for preparing one KFI output file: its number, output action and redirect
 * trigger, which pages to write or discard, and the services for TIFF save options, progress and
 * zone image rendering.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Kfis.Imaging;
using PriraTor.Kfis.Managers;

namespace PriraTor.Core.Kfis.Contexts;

public class PrepareKfiOutputContext
{
    /// <summary>
    /// Because the property is required, an initialiser always sets it, so the default of 1 is
    /// always overwritten.
    /// </summary>
    public required int OutputFileNumber { get; init; } = 1;
    public required KfiOutputActions OutputAction { get; init; }
    public required RedirectTriggers RedirectTrigger { get; init; }
    public KfiFieldConfiguration? ExceptionField { get; init; }
    public required BatchContext BatchContext { get; init; }
    public required GetTiffImageSaveOptionsDelegate GetTiffImageSaveOptionsCallback { get; init; }
    public required List<DocumentPage> OutputPages { get; init; }
    public required DiscardPagesOptions PagesToDiscard { get; init; }
    public required IItemProgressFactory ItemProgressFactory { get; init; }
    public required IZoneImageRendererFactory ImageRendererFactory { get; init; }
    public required string ZoneImagesFolder { get; init; }
}
