/*
 * Carries the id of the page being edited together with the edited model, whose own Id may differ;
 * the handler returns no value.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Classification;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Classification
{
    internal class UpdateClassificationPageRequest : IRequest
    {
        public string Id { get; }
        public ClassificationPage Page { get; }

        public UpdateClassificationPageRequest(string id, ClassificationPage page)
        {
            Id = id;
            Page = page;
        }

    }

}
