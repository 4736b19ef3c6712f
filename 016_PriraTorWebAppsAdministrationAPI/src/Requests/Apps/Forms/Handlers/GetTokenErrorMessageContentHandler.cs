/*
 * Returns the raw text of a page's tokenError.html, or an empty string when the file is absent, so
 * a missing file never gives null Content.
 */
using System.IO.Abstractions;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    public class GetTokenErrorMessageContentHandler : IRequestHandler<GetTokenErrorMessageContentRequest, GetTokenErrorMessageContentResponse>
    {
        private readonly IFileSystem _filesystem;

        public GetTokenErrorMessageContentHandler(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }

        public async Task<GetTokenErrorMessageContentResponse> Handle(GetTokenErrorMessageContentRequest request, CancellationToken cancellationToken)
        {
            var file = $"~/App_Data/Templates/Forms/{request.PageId}/tokenError.html";
            var response = new GetTokenErrorMessageContentResponse
            {
                Content = ""
            };
            // The existence check and the read are separate steps. A failure while opening or
            // reading reaches the caller instead of falling back to empty content.
            if (_filesystem.File.Exists(file))
            {
                try
                {
                    using var fs = _filesystem.File.OpenRead(file);
                    using var sr = new StreamReader(fs);
                    response.Content = await sr.ReadToEndAsync();
                }catch(Exception ex)
                {
                    throw ex;
                }
            }

            // When the file was absent this is still the response built above, with its empty
            // Content.
            return response;
        }
    }
}
