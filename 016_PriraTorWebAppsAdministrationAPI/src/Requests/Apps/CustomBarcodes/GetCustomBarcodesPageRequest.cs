/*
 * MediatR query carrying the id of one custom barcodes page, answered with that page's model.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.CustomBarcodes;

internal class GetCustomBarcodesPageRequest : IRequest<CustomBarcodesPage>
{
    public string Id { get; }

    public GetCustomBarcodesPageRequest(string id)
    {
        Id = id;
    }
}
