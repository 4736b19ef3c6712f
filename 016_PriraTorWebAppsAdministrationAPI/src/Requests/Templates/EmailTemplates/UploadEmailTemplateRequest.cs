/*
 * Wraps a form-posted file so its handler can open it as a stream and pass it to the email
 * template upload.
 */
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.Templates.EmailTemplates
{
    public class UploadEmailTemplateRequest : IRequest
    {
        public IFormFile TemplateFile { get; set; }
        public UploadEmailTemplateRequest(IFormFile templateFile)
        {
            TemplateFile = templateFile;
        }
    }

}
