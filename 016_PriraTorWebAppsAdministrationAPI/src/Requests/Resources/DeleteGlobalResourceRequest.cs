/*
 * Carries the name of a global resource file to delete through MediatR; the handler answers with a
 * bool.
 */
using PriraTor.WebApps.Administration.API.Models.Resources;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Resources;

public class DeleteGlobalResourceRequest : IRequest<bool>
{
    public string FileName { get; set; }

    public DeleteGlobalResourceRequest(string fileName)
    {
        FileName = fileName;
    }
}
