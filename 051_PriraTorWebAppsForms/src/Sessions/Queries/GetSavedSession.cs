/*
 * MediatR request for a saved session by page and saved id, answered with a nullable Guid.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Sessions.Queries;

public class GetSavedSession : IRequest<System.Guid?>
{
    public string SavedId {get; }
    public string PageId {get; }

    /// <summary>
    /// Takes pageId before savedId.
    /// </summary>
    public GetSavedSession(string pageId, string savedId)
    {
        SavedId = savedId;
        PageId = pageId;
    }
}
