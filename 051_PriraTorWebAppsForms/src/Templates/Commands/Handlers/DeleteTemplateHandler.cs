/*
 * Answers DeleteTemplate by awaiting the template service's Delete with the request's page id and
 * template id.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Forms.Core;
using MediatR;

namespace PriraTor.WebApps.Forms.Templates.Commands.Handlers
{
    public class DeleteTemplateHandler : IRequestHandler<DeleteTemplate>
    {
        private readonly ITemplateService _templateService;

        public DeleteTemplateHandler(ITemplateService templateService)
        {
            _templateService = templateService;
        }

        /// <summary>
        /// The returned task completes once Delete finishes, and any exception from the service
        /// reaches the MediatR caller through the await.
        /// </summary>
        public async Task Handle(DeleteTemplate request, CancellationToken cancellationToken)
        {
            await _templateService.Delete(request.PageId, request.TemplateId);
        }
    }
}
