using PriraTor.WebApps.App.Forms.API.Models.Templates;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Templates
{
    /// <summary>
    /// Lists the templates of a page.
    /// </summary>
    public class GetTemplatesRequest : IRequest<FormTemplateModel[]>
    {
        public string PageId { get; set; }

        public GetTemplatesRequest(string pageId)
        {
            PageId = pageId;
        }

    }
}
