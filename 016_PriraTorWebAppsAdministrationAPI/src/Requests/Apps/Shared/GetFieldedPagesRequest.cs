/*
 * MediatR request with no parameters whose handler returns an array of page models.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Shared;

public class GetFieldedPagesRequest : IRequest<AppPageModel[]>
{
    public GetFieldedPagesRequest() { }
}
