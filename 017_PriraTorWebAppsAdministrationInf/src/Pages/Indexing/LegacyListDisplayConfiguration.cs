/*
 * Builds the list-display settings of an RIAPage. Scalar settings forward to the page, and
 * ListNoteDisplay is mapped once in the constructor. Content, detail and auto-refresh settings are
 * handed to three child adapters that are built over the same page.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using ListNoteDisplay = PriraTor.WebApps.Administration.Pages.Indexing.ListNoteDisplay;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyListDisplayConfiguration : IListDisplayConfiguration
{
    private readonly RIAPage _page;
    
    private static readonly IMapper Mapper = new MapperConfiguration(expression =>
    {
    }).CreateMapper();

    public LegacyListDisplayConfiguration(RIAPage page)
    {
        ListNoteDisplay = Mapper.Map<ListNoteDisplay>(page.ListNoteDisplay);

        _page = page;

        // Must follow the assignment above, because _page would otherwise still be null when it is
        // passed to the children.
        Content = new LegacyListContentConfiguration(_page);
        Detail = new LegacyListDetailConfiguration(_page);
        AutoRefresh = new LegacyAutoRefreshConfiguration(_page);
    }

    /// <summary>
    /// A null DefaultListView falls back to "content".
    /// </summary>
    public string DefaultView => _page.DefaultListView ?? "content";
    public int DefaultShowCount => _page.DefaultListCount;
    public bool ShowExport => _page.ShowExport;
    public ListNoteDisplay ListNoteDisplay { get; }
    public IListDetailConfiguration Detail { get; }
    public IListContentConfiguration Content { get; }
    public IAutoRefreshConfiguration AutoRefresh { get; }
}
