/*
 * Carries the uploaded form files through MediatR; the collection is set once in the constructor
 * and the handler answers with a bool.
 */
using MediatR;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Administration.API.Requests.Resources;

public class CreateGlobalResourceRequest : IRequest<bool>
{
    public IFormFileCollection FileCollection { get; }

    public CreateGlobalResourceRequest(IFormFileCollection fileCollection)
    {
        FileCollection = fileCollection;
    }
}
