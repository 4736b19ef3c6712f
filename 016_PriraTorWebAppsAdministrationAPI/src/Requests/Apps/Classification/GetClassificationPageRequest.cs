/*
 * Asks MediatR for one classification page by its id; the handler checks edit permission before
 * returning the mapped model.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Classification;
using MediatR;
namespace PriraTor.WebApps.Administration.API.Requests.Apps.Classification
{
    internal class GetClassificationPageRequest : IRequest<ClassificationPage>
    {
        public string Id { get; }

        public GetClassificationPageRequest(string id) =>Id = id;
    }
}
