/*
 * Returns the raw text of a page's save.html template from the page's folder under the forms
 * template root, with no placeholder processing. A missing file, or a path that resolves outside
 * that root, gives an empty string rather than null. Read errors reach the caller.
 * GetSaveMessageHandler fetches this content through the mediator before filling its placeholders.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages.Forms;
using MediatR;
using Microsoft.AspNetCore.Http.Features;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    public class GetSaveMessageContentHandler : IRequestHandler<GetSaveMessageContentRequest, GetSaveMessageContentResponse>
    {
        private readonly IFileSystem _filesystem;

        public GetSaveMessageContentHandler(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }

        public async Task<GetSaveMessageContentResponse> Handle(GetSaveMessageContentRequest request, CancellationToken cancellationToken)
        {
            var templatePath = "~/App_Data/Templates/Forms/{0}/save.html";
            var path = string.Format(templatePath, request.PageId);
            var response = new GetSaveMessageContentResponse { Content = "" };

            // If either check fails, the request ends early with the empty content set above.
            if (isUnderTemplateRoot(path) == false || _filesystem.File.Exists(path) == false)
            {
                return response;
            }

            try
            {
                using (var fs = _filesystem.File.OpenRead(path))
                using (var streamReader = new StreamReader(fs))
                {
                    response.Content = await streamReader.ReadToEndAsync();
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return response;
        }

        private bool isUnderTemplateRoot(string path)
        {
            // Both paths are resolved the same way, so a page id like "x/../../y" fails the prefix
            // test.
            var root = _filesystem.Path.GetFullPath("~/App_Data/Templates/Forms/");
            var full = _filesystem.Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.Ordinal);
        }
    }
}
