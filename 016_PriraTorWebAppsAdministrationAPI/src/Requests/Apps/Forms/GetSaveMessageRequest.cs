/*
 * MediatR request for a page's rendered save message, naming the page, the save token and the
 * saved form's id; the response adds a HasMessage flag and a SaveId.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class GetSaveMessageRequest : IRequest<GetSaveMessageResponse>
{
    public string PageId { get; }
    public string SaveToken { get; }
    public Guid SaveId { get; }

    public GetSaveMessageRequest(string pageId, string token, Guid saveId)
    {
        PageId = pageId;
        SaveToken = token;
        SaveId = saveId;
    }
}

public class GetSaveMessageResponse
{
    public string Content { get; set; }
    public bool HasMessage { get; set; }
    public string SaveId { get; set; }
}
