/*
 * Deletes an HTML template only if a usage query sent through MediatR finds no references. A
 * referenced template causes an HttpResponseException with status 400 and is left in place.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Templates.Html;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates.Handlers
{
    public class DeleteHtmlTemplateRequestHandler : IRequestHandler<DeleteHtmlTemplateRequest>
    {
        private readonly IHtmlTemplateService _HtmlTemplateService;
        private readonly IMediator _mediator;

        public DeleteHtmlTemplateRequestHandler(IHtmlTemplateService HtmlTemplateService, IMediator mediator)
        {
            _HtmlTemplateService = HtmlTemplateService;
            _mediator = mediator;
        }
        public async Task Handle(DeleteHtmlTemplateRequest request, CancellationToken cancellationToken)
        {
            // The query scans cached page fields, grid columns and link headers and footers for
            // this Id, and it must finish before the delete.
            var usage = await _mediator.Send(new GetTemplateUsageRequest(request.TemplateId));

            if (usage.Usages.Any())
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest,
                    "Template is in use and cannot be deleted");
            }

            // Reached only when no usages were found.
            await _HtmlTemplateService.DeleteTemplate(request.TemplateId);
        }
    }
}
