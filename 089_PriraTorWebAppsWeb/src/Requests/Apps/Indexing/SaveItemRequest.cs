/*
 * MediatR command saving an item from posted form values with an optional filter, answered with a
 * Guid; id, form and filter are fixed at construction.
 */
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing;

public class SaveItemRequest : IRequest<Guid>
{
    public SaveItemRequest(Guid itemId, IFormCollection formCollection, string? filter = null)
    {
        ItemId = itemId;
        Collection = formCollection;
        Filter = filter;
    }

    public Guid ItemId { get; }

    public IFormCollection Collection { get; }

    public string? Filter { get; }

    public Guid? SourceQueueId { get; }
}
