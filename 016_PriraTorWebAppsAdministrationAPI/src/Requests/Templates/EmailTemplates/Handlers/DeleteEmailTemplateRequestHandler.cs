/*
 * Deletes an email template only after a usage query sent through MediatR comes back with no
 * usages. Otherwise it throws an HttpResponseException with status 400, and nothing is deleted.
 */
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Util.Templates.Email;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates.Handlers
{
    public class DeleteEmailTemplateRequestHandler : IRequestHandler<DeleteEmailTemplateRequest>
    {
        private readonly IEmailTemplateService _emailTemplateService;
        private readonly IMediator _mediator; 
        public DeleteEmailTemplateRequestHandler(IEmailTemplateService emailTemplateService, IMediator mediator)
        {
            _emailTemplateService = emailTemplateService;
            _mediator = mediator;
        }
        public async Task Handle(DeleteEmailTemplateRequest request, CancellationToken cancellationToken)
        {
            // The usage check must finish before the delete, so a template that is still
            // referenced is never removed.
            var usage = await _mediator.Send(new GetTemplateUsageRequest(request.TemplateId));

            if (usage.Usages.Any())
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest,
                    "Template is in use and cannot be deleted");
            }

            // Reached only when the usage list is empty.
            await _emailTemplateService.DeleteTemplate(request.TemplateId);
        }
    }
}
