using MediatR;
using PriraTor.WebApps.App.Forms.API.Management.Models;

namespace PriraTor.WebApps.App.Forms.API.Management.Requests
{
    // Missing from the shipped part: written from FormsManagementController and GetFormsRequestHandler.

    /// <summary>
    /// Lists the forms of a page that match the query.
    /// </summary>
    public class GetFormsRequest : IRequest<GetFormsResponse>
    {
        public GetFormsRequest(string pageId, FormQueryParameters query)
        {
            PageId = pageId;
            Query = query;
        }

        public string PageId { get; }

        public FormQueryParameters Query { get; }
    }

    /// <summary>
    /// Lists the campaigns of a page, optionally by name.
    /// </summary>
    public class GetCampaignsRequest : IRequest<GetCampaignsSummaryResponse>
    {
        public GetCampaignsRequest(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; }

        public string Name { get; set; }
    }
}
