/*
 * Bundles an upload payload, the file content stream and the calling principal for the handler
 * that returns an upload response; the class is internal to its assembly.
 */
using System;
using System.IO;
using System.Security.Principal;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    internal class UploadFileRequest: IRequest<UploadItemResponseModel>
    {
        public UploadFileRequest(PostCreateUploadRequestModel request, Stream stream, IPrincipal user)
        {
            // Only the payload is checked: a null payload throws ArgumentNullException at once,
            // while stream and user are stored without any check.
            Payload = request ?? throw new ArgumentNullException(nameof(request));
            Stream = stream;
            User = user;
        }

        public PostCreateUploadRequestModel Payload { get; }

        public Stream Stream { get; }

        public IPrincipal User { get; }
    }
}
