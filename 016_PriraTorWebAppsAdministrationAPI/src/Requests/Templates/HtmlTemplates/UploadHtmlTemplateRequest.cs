/*
 * Wraps a form-posted file so its handler can open it as a stream and pass it to the HTML template
 * upload.
 */
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.HtmlTemplates
{
    public class UploadHtmlTemplateRequest : IRequest
    {
        public IFormFile TemplateFile { get; set; }
        public UploadHtmlTemplateRequest(IFormFile templateFile)
        {
            TemplateFile = templateFile;
        }
    }

}
