/*
 * A MediatR request naming a page and a template id; its handler answers with a
 * DownloadTemplateResponse holding the template's downloaded data and its name.
 */
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    public class DownloadTemplateUserRequest : IRequest<DownloadTemplateResponse>
    {
        public DownloadTemplateUserRequest(string pageId, Guid templateId)
        {
            PageId = pageId;
            TemplateId = templateId;
        }

        public string PageId { get; set; }

        public Guid TemplateId { get; set; }
    }
}
