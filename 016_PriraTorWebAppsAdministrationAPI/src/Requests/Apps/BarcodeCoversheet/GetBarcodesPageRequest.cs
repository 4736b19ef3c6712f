/*
 * Internal MediatR request naming a barcode page by id; its handler returns that page as a
 * BarcodesPage.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet;

internal class GetBarcodesPageRequest : IRequest<BarcodesPage>
{
    public GetBarcodesPageRequest(string id)
    {
        Id = id;
    }

    public string Id { get; }
}
