/*
 * Adapts an RIAPage's list-content settings to IListContentConfiguration. Most properties read the
 * page on each access. ThumbnailSize is the exception: it is converted once, in the constructor,
 * by an AutoMapper mapper into the Indexing ThumbnailSize type.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using ThumbnailSize = PriraTor.WebApps.Administration.Pages.Indexing.ThumbnailSize;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyListContentConfiguration : PriraTor.WebApps.Administration.Pages.Indexing.IListContentConfiguration
{
    private readonly RIAPage _page;
    
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
    }).CreateMapper();

    public LegacyListContentConfiguration(RIAPage page)
    {
        _page = page;

        // Computed once here, so later changes to the page's ListContentThumbnailSize are not
        // seen.
        ThumbnailSize = Mapper.Map<ThumbnailSize>(page.ListContentThumbnailSize);
    }

    public bool Enabled => _page.ListContentEnabled;
    /// <summary>
    /// The metadata flags come from the page's summary fields, EnableSummary and
    /// ShowSummaryByDefault.
    /// </summary>
    public bool EnableMetadata => _page.EnableSummary;
    public bool ShowMetadata => _page.ShowSummaryByDefault;
    public ThumbnailSize ThumbnailSize { get; }
    public bool ListShowHistory => _page.ListShowHistory;
    public string ListDefaultSort => _page.ListDefaultSort;
    public bool CustomMetaDataSelection => _page.CustomMetaDataSelection;
    public string[] HiddenFields => _page.HiddenFields;
}
