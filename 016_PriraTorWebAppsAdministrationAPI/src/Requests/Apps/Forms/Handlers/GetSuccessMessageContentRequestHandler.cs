/*
 * Reads the stored success.html for a forms page and returns its raw text, without any filtering.
 */
using System.IO.Abstractions;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    public class GetSuccessMessageContentRequestHandler : IRequestHandler<GetSuccessMessageContentRequest, GetSuccessMessageContentResponse>
    {
        private readonly IFileSystem _filesystem;

        public GetSuccessMessageContentRequestHandler(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }

        public async Task<GetSuccessMessageContentResponse> Handle(GetSuccessMessageContentRequest request, CancellationToken cancellationToken)
        {
            var fileInfo = _filesystem.FileInfo.FromFileName("~/App_Data/Templates/Forms/" + request.PageId + "/success.html");

            // A missing file yields a null response rather than empty content, so callers must
            // check for null before reading Content.
            if (!fileInfo.Exists)
            {
                return null;
            }

            // Both usings close the reader and the file when the method returns, after
            // ReadToEndAsync has finished.
            using var fs = fileInfo.OpenRead();
            using var sr = new StreamReader(fs);

            return new GetSuccessMessageContentResponse
            {
                Content = await sr.ReadToEndAsync()
            };
        }
    }
}
