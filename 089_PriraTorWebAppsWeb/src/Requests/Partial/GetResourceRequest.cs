/*
 * MediatR request for a LocalFileResponse, identified only by the FileName given at construction.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Partial;

public class GetResourceRequest : IRequest<LocalFileResponse>
{
    public string FileName { get; set; }

    public GetResourceRequest(string fileName)
    {
        FileName = fileName;
    }
}
