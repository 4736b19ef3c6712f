/*
 * MediatR request that takes only a page id and is answered with an array of MetadataDefinition
 * from the API contracts.
 */
using PriraTor.WebApps.API.Contracts.Metadata.Definitions;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class GetPageFieldMetadataRequest : IRequest<MetadataDefinition[]>
    {
        public string PageId { get; }

        public GetPageFieldMetadataRequest(string pageId)
        {
            this.PageId = pageId;
        }
    }
}
