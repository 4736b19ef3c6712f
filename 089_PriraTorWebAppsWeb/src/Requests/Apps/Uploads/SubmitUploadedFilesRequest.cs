/*
 * An immutable MediatR message carrying the posted form plus the page and session ids. Its handler
 * turns the form into metadata and commits the session.
 */
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class SubmitUploadedFilesRequest: IRequest<SubmitUploadedFilesResponse>
{
    public SubmitUploadedFilesRequest(IFormCollection formCollection, string pageId, string sessionId)
    {
        FormCollection = formCollection;
        PageId = pageId;
        SessionId = sessionId;
    }

    public IFormCollection FormCollection { get; }

    public string PageId { get; }

    public string SessionId { get; }
}
