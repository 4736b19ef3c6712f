/*
 * Internal MediatR request carrying the BarcodesPage model to create;
 * CreateBarcodesPageRequestHandler consumes it and returns nothing.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet;

internal class CreateBarcodesPageRequest : IRequest
{
    public CreateBarcodesPageRequest(BarcodesPage page)
    {
        Page = page;
    }

    public BarcodesPage Page { get; }
}
