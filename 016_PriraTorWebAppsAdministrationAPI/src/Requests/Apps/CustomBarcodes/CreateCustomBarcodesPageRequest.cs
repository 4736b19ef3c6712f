/*
 * MediatR command carrying a custom barcodes page model to create; its handler returns no value.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.CustomBarcodes;

internal class CreateCustomBarcodesPageRequest : IRequest
{
    public CustomBarcodesPage Page { get; }

    public CreateCustomBarcodesPageRequest(CustomBarcodesPage page)
    {
        Page = page;
    }
}
