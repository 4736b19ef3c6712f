/*
 * Streams an uploaded file's content to the email template service's upload operation.
 */
using MediatR;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Templates.Email;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates.Handlers
{
    public class UploadEmailTemplateRequestHandler : IRequestHandler<UploadEmailTemplateRequest>
    {
        private readonly IEmailTemplateService _emailTemplateService;
        public UploadEmailTemplateRequestHandler(IEmailTemplateService emailTemplateService)
        {
            _emailTemplateService = emailTemplateService;
        }
        public async Task Handle(UploadEmailTemplateRequest request, CancellationToken cancellationToken)
        {
            // The using declaration disposes the stream when Handle ends, which is after the
            // awaited upload has read it.
            using var fs = request.TemplateFile.OpenReadStream();
            await _emailTemplateService.UploadTemplate(fs);
        }
    }
}
