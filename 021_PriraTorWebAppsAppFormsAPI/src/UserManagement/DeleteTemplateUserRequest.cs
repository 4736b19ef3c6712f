/*
 * A MediatR request with no result naming the page and the template id that its handler deletes
 * after checks.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    public class DeleteTemplateUserRequest : IRequest
    {
        public DeleteTemplateUserRequest(string pageId, Guid templateId)
        {
            PageId = pageId;
            TemplateId = templateId;
        }

        public string PageId { get; set; }

        public Guid TemplateId { get; set; }
    }
}
