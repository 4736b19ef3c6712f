/*
 * MediatR request that carries one uploaded IFormFile and is answered with a bool. The file can
 * still be replaced after construction.
 */
using Microsoft.AspNetCore.Http;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.General;

public class UploadIconRequest : IRequest<bool>
{
    public UploadIconRequest(IFormFile iconFile)
    {
        IconFile = iconFile;
    }

    public IFormFile IconFile { get; set; }
}
