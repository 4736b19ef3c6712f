/*
 * Immutable MediatR request holding a page id, the zero-based position of the field to replace,
 * and the replacement field model; its handler returns whether the update happened.
 */
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Shared;

internal class UpdateFieldedPageFieldRequest : IRequest<bool>
{
    public string PageId { get; }
    public int FieldIndex { get; }

    public Field Field { get; }

    public UpdateFieldedPageFieldRequest(string pageId, int fieldIndex, Field field)
    {
        PageId = pageId;
        FieldIndex = fieldIndex;
        Field = field;
    }
}
