/*
 * MediatR update command: Id names the page as currently stored, and Page holds the new values,
 * possibly under another id.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.CustomBarcodes;

internal class UpdateCustomBarcodesPageRequest : IRequest
{
    public string Id { get; }
    public CustomBarcodesPage Page { get; }

    public UpdateCustomBarcodesPageRequest(string id, CustomBarcodesPage page)
    {
        Id = id;
        Page = page;
    }
}
