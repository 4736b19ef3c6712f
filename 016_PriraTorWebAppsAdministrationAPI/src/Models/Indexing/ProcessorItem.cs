using AutoMapper;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.API.Models.Indexing;

/// <summary>
/// The item a pre-processor or processor run works on: its queue and, once looked up, its page.
/// </summary>
public class ProcessorItem
{
    public Guid Id { get; set; }
    public Guid QueueId { get; set; }
    public QueueModel Queue { get; set; }
    public PageModel Page { get; set; }
    public DateTimeOffset Added { get; set; }
    public DateTimeOffset? Modified { get; set; }
}

/// <summary>
/// The queue an item sits in; TypeId leads to the page that owns the queue type.
/// </summary>
public class QueueModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Guid TypeId { get; set; }
}

/// <summary>
/// The indexing page an item belongs to.
/// </summary>
public class PageModel
{
    public string Id { get; set; }
    public string Name { get; set; }
}

/// <summary>
/// Reduces an indexing page to its id and name for the processing lists.
/// </summary>
public class PageModelConverter : ITypeConverter<IIndexingPage, PageModel>
{
    public PageModel Convert(IIndexingPage source, PageModel destination, ResolutionContext context)
    {
        destination ??= new PageModel();
        destination.Id = source.Id;
        destination.Name = source.Name;
        return destination;
    }
}
