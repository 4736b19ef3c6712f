/*
 * MediatR request processing an item with the posted form values and returning a ProcessModel; the
 * id and form are fixed at construction.
 */
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class ProcessItemRequest : IRequest<ProcessModel>
    {
        public ProcessItemRequest(Guid itemId, IFormCollection formCollection)
        {
            ItemId = itemId;
            FormCollection = formCollection;
        }

        public Guid ItemId { get; }
        public IFormCollection FormCollection { get; }
    }
}
