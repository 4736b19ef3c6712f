/*
 * A MediatR request pairing an item id with a PDF edit payload; its handler answers with a
 * HookActionResponse.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.EditPdf;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.EditPdf;

public class EditPdfRequest : IRequest<HookActionResponse>
{
    public Guid ItemId { get; set; }

    public EditPdfPayload Payload { get; set; }

    /// <summary>
    /// Stores both values unchanged; no validation happens here.
    /// </summary>
    public EditPdfRequest(Guid itemId, EditPdfPayload payload)
    {
        Payload = payload;
        ItemId = itemId;

    }

}
