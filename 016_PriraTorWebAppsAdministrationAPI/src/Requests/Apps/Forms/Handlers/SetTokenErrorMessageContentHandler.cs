/*
 * Stores the token error HTML for a forms page as tokenError.html in the page's template folder,
 * the file that both token error readers open, and returns the given text.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    public class SetTokenErrorMessageContentHandler : IRequestHandler<SetTokenErrorMessageContentRequest, SetTokenErrorMessageContentResponse>
    {
        private readonly IFileSystem _filesystem;
        private readonly IPageLocator<IFormsPage> _pageLocator;

        public SetTokenErrorMessageContentHandler(IFileSystem filesystem, IPageLocator<IFormsPage> pageLocator)
        {
            _filesystem = filesystem;
            _pageLocator = pageLocator;
        }

        public async Task<SetTokenErrorMessageContentResponse> Handle(SetTokenErrorMessageContentRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);
            var pageTemplatePath = $"~/App_Data/Templates/Forms/{page.Id}";

            var fileInfo = _filesystem.FileInfo.FromFileName(_filesystem.Path.Combine(pageTemplatePath, "tokenError.html"));
            // This call must run before Open, which throws when the parent folder does not exist.
            fileInfo.Directory.CreateIfNotExists();
            await using (var fs = fileInfo.Open(FileMode.Create))
            {
                // The nested blocks dispose the writer before the stream, so the written text is
                // flushed by the time the file closes; the writer encodes it as UTF-8.
                await using (var sw = new StreamWriter(fs))
                {
                    await sw.WriteAsync(request.MessageContent);
                }
            }
            // An empty message still leaves a tokenError.html, so existence checks elsewhere will
            // find the file even though it holds no text.
            return new SetTokenErrorMessageContentResponse{ Content = request.MessageContent };
        }

        private IFormsPage getPage(string pageId)
        {
            return _pageLocator.GetPage(pageId);
        }
    }
}
