/*
 * Adapts an FUAPage to IRestrictions, reading the page live on every property access.
 */
using PriraTor.WebApps.Administration.Pages.Upload;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;

internal class LegacyRestrictions : IRestrictions
{
    private readonly FUAPage _page;

    public LegacyRestrictions(FUAPage page)
    {
        _page = page;
    }

    /// <summary>
    /// Each limit is null when its flag is off; a set amount is then ignored.
    /// </summary>
    public long? Length => _page.RestrictFileSize ? _page.RestrictFileSizeAmount : null;

    public string Type => _page.RestrictFileTypes ? _page.RestrictFileTypesRegex : null;

    public int? Count => _page.RestrictFileCount ? _page.RestrictFileCountAmount : null;
}
