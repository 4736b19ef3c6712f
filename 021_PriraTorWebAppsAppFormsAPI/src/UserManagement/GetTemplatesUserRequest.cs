/*
 * A MediatR request for the template list of one page, answered by its handler as an array of
 * template models.
 */
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    public class GetTemplatesUserRequest : IRequest<FormTemplateModel[]>
    {
        public string PageId { get; set; }

        public GetTemplatesUserRequest(string pageId)
        {
            PageId = pageId;
        }
    }
}
