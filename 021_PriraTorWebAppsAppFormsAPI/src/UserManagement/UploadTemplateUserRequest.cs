using Microsoft.AspNetCore.Http;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    /// <summary>
    /// Carries an uploaded template file for a page.
    /// </summary>
    public class UploadTemplateUserRequest : IRequest
    {
        public string PageId { get; }
        public IFormFile TemplateFile { get; set; }

        public UploadTemplateUserRequest(string pageId, IFormFile templateFile)
        {
            PageId = pageId;
            TemplateFile = templateFile;
        }
    }
}
