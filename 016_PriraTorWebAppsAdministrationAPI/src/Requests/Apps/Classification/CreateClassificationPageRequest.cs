/*
 * Carries a classification page model to the MediatR handler that creates it; that handler reports
 * a duplicate page id through the returned DomainOperationResult.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Classification;
using PriraTor.WebApps.Domain;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Classification
{
    public class CreateClassificationPageRequest : IRequest<DomainOperationResult>
    {
        public ClassificationPage Page { get; }

        public CreateClassificationPageRequest(ClassificationPage page)
        {
            Page = page;
        }
    }
}
