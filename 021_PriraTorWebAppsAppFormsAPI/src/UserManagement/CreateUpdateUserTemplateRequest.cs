/*
 * A MediatR request with no result that pairs a page id, fixed at construction, with a template
 * model that can still be replaced.
 */
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    public class CreateUpdateUserTemplateRequest : IRequest
    {
        public string PageId { get; }
        public FormTemplateModel Template { get; set; }

        public CreateUpdateUserTemplateRequest(string pageId, FormTemplateModel template)
        {
            PageId = pageId;
            Template = template;
        }
    }
}
