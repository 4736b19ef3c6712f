/*
 * Wraps an MwMiddlewareRequest payload and a page id into a request answered with an
 * MwMiddlewareGetSessionResponse. Both values can still be set after construction.
 */
using PriraTor.WebApps.Web.Models.Fields;
using PriraTor.WebApps.Web.Models.Fields.Payments;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class GetMerchantSessionRequest : IRequest<MwMiddlewareGetSessionResponse>
{
    public MwMiddlewareRequest Payload { get; set; }

    public string PageId { get; set; }
    
    public GetMerchantSessionRequest(MwMiddlewareRequest payload, string pageId)
    {
        Payload = payload;
        PageId = pageId;
    }

}
