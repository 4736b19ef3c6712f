// Written for the build: the form output requests that AdministrationFormsController sends (not shipped), as
// the forms app's own (021).
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Forms;

/// <summary>The log of one output of a submitted form, as text.</summary>
public class GetFormOutputLogRequest : IRequest<GetFormOutputLogResponse>
{
    public GetFormOutputLogRequest(string pageId, Guid formId, Guid formOutputId)
    {
        PageId = pageId;
        FormId = formId;
        FormOutputId = formOutputId;
    }

    public string PageId { get; }
    public Guid FormId { get; }
    public Guid FormOutputId { get; }
}

public class GetFormOutputLogResponse
{
    public byte[] Data { get; set; } = [];
}

/// <summary>Sends one output of a submitted form again.</summary>
public class RetryFormOutputRequest : IRequest
{
    public RetryFormOutputRequest(string pageId, Guid formId, Guid formOutputId)
    {
        PageId = pageId;
        FormId = formId;
        FormOutputId = formOutputId;
    }

    public string PageId { get; }
    public Guid FormId { get; }
    public Guid FormOutputId { get; }
}
