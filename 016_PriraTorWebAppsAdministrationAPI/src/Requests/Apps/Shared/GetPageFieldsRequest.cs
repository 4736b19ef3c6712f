/*
 * MediatR request for one page's fields; only PageId is set by the constructor, and an optional
 * FieldId narrows the result to fields with that name.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Shared;

public class GetPageFieldsRequest : IRequest<Field[]>
{
    public string PageId { get; set; }

    public string FieldId { get; set; }  
    public GetPageFieldsRequest(string pageId)
    {
        PageId = pageId;
    }
}
