/*
 * Uploads an email template by opening the uploaded file's read stream and passing it to the email
 * template service. The stream is closed when the method ends, which is after the awaited upload
 * has completed.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using PriraTor.WebApps.Util.Templates.Email;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates.Handlers;

public class UploadEmailTemplateRequestHandler : IRequestHandler<UploadEmailTemplateRequest>
{
    private readonly IEmailTemplateService _emailTemplateService;

    public UploadEmailTemplateRequestHandler(IEmailTemplateService emailTemplateService)
    {
        _emailTemplateService = emailTemplateService;
    }

    public async Task Handle(UploadEmailTemplateRequest request, CancellationToken cancellationToken)
    {
        // The using declaration keeps the stream open across the await and disposes it only after
        // UploadTemplate has finished.
        using var fs = request.TemplateFile.OpenReadStream();
        await _emailTemplateService.UploadTemplate(fs);
    }
}
