/*
 * A MediatR request carrying a page id and form query parameters, both fixed at construction,
 * answered by its handler with a paged GetFormsResponse.
 */
using PriraTor.WebApps.App.Forms.API.Management.Models;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.UserManagement
{
    public class GetUserFormsRequest : IRequest<GetFormsResponse>
    {
        public GetUserFormsRequest(string pageId, FormQueryParameters query)
        {
            PageId = pageId;
            Query = query;
        }

        public string PageId { get; }
        public FormQueryParameters Query { get; }
    }
}
