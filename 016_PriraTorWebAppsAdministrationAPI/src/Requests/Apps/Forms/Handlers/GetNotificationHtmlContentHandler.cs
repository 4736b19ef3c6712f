/*
 * Returns the text of a page's notification template, DFA-Dispatch.html, kept in a folder named
 * after the page id under the forms template root. The file is read only when the formatted path
 * resolves to a location under that root and the file exists. Otherwise the response carries an
 * empty string rather than null. Errors from opening or reading the file reach the caller.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    public class GetNotificationHtmlContentHandler : IRequestHandler<GetNotificationHtmlContentRequest, GetNotificationHtmlContentResponse>
    {
        private readonly IFileSystem _filesystem;
        private readonly IPathResolverHelper _resolver;

        public GetNotificationHtmlContentHandler(IFileSystem filesystem, IPathResolverHelper resolver)
        {
            _filesystem = filesystem;
            _resolver = resolver;
        }

        public async Task<GetNotificationHtmlContentResponse> Handle(GetNotificationHtmlContentRequest request, CancellationToken cancellationToken)
        {
            const string contentPath = "~/App_Data/Templates/Forms/{0}/DFA-Dispatch.html";
            var templatePath = string.Format(contentPath, request.PageId);
            var response = new GetNotificationHtmlContentResponse { Content = "" };
            // A page id such as "../other" would resolve outside the root, so it gets empty
            // content instead of a read.
            if (isUnderTemplateRoot(templatePath) && _filesystem.File.Exists(templatePath))
            {
                try
                {
                    using (var fs = _filesystem.File.OpenRead(templatePath))
                    using (var streamReader = new StreamReader(fs))
                    {
                        response.Content = await streamReader.ReadToEndAsync();
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            return response;
        }

        private bool isUnderTemplateRoot(string path)
        {
            var root = _filesystem.Path.GetFullPath("~/App_Data/Templates/Forms/");
            var full = _filesystem.Path.GetFullPath(path);
            // This is an ordinal, case-sensitive prefix match on the two resolved full paths.
            return full.StartsWith(root, StringComparison.Ordinal);
        }
    }
}
