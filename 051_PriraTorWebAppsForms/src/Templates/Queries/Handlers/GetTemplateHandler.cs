/*
 * Answers GetTemplate by forwarding the page id, template id and cancellation token to the
 * template service and returning its result.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Core;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Queries.Handlers
{
    internal class GetTemplateHandler : IRequestHandler<GetTemplate, ITemplate>
    {
        private readonly ITemplateService _templateService;

        public GetTemplateHandler(ITemplateService templateService)
        {
            _templateService = templateService;
        }

        /// <summary>
        /// The service's task is returned directly rather than awaited, so the caller receives
        /// exactly that task's result or exception.
        /// </summary>
        public Task<ITemplate> Handle(GetTemplate request, CancellationToken cancellationToken)
        {
            return _templateService.Get(request.PageId, request.TemplateId, cancellationToken);
        }
    }
}
