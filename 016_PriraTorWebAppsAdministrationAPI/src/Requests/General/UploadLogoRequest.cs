/*
 * MediatR request that carries a whole IFormFileCollection rather than a single file and is
 * answered with a bool. The collection is get-only.
 */
using Microsoft.AspNetCore.Http;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General;

public class UploadLogoRequest : IRequest<bool>
{
    public UploadLogoRequest(IFormFileCollection fileCollection)
    {
        FileCollection = fileCollection;
    }

    public IFormFileCollection FileCollection { get; }
}
