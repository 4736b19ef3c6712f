/*
 * Streams an uploaded file's content to the HTML template service's upload operation.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Templates.Html;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates.Handlers
{
    public class UploadHtmlTemplateRequestHandler : IRequestHandler<UploadHtmlTemplateRequest>
    {
        private readonly IHtmlTemplateService _HtmlTemplateService;
        public UploadHtmlTemplateRequestHandler(IHtmlTemplateService HtmlTemplateService)
        {
            _HtmlTemplateService = HtmlTemplateService;
        }
        public async Task Handle(UploadHtmlTemplateRequest request, CancellationToken cancellationToken)
        {
            // The using declaration disposes the stream when Handle ends, which is after the
            // awaited upload has read it.
            using var fs = request.TemplateFile.OpenReadStream();
            await _HtmlTemplateService.UploadTemplate(fs);
        }
    }
}
