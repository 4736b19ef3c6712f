/*
 * MediatR request to edit a barcode page: Id is the current stored id, Page holds the new data,
 * and Page's Id may differ.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet;

internal class UpdateBarcodePageRequest : IRequest
{
    public UpdateBarcodePageRequest(string id, BarcodesPage page)
    {
        Id = id;
        Page = page;
    }

    public string Id { get; }

    public BarcodesPage Page { get; }
}
