/*
 * Writes a form page's success-message text to success.html in its template folder and returns the
 * same text; the file is replaced on every call.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers
{
    public class SetSuccessMessageContentHandler : IRequestHandler<SetSuccessMessageContentRequest, SetSuccessMessageContentResponse>
    {
        private readonly IFileSystem _filesystem;
        private readonly IPageLocator<IFormsPage> _pageLocator;

        public SetSuccessMessageContentHandler
        (
            IFileSystem filesystem,
            IPageLocator<IFormsPage> pageLocator
        )
        {
            _filesystem = filesystem;
            _pageLocator = pageLocator;
        }

        public async Task<SetSuccessMessageContentResponse> Handle(SetSuccessMessageContentRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);
            // Builds a file handle first so that its Directory can be created; for a page id of
            // abc, the path is ~/App_Data/Templates/Forms/abc/success.html.
            var fileInfo = _filesystem.FileInfo.FromFileName("~/App_Data/Templates/Forms/" + page.Id + "/success.html");
            // This must run before CreateText, which needs the parent folder to exist.
            fileInfo.Directory.CreateIfNotExists();

            // CreateText truncates any existing file, and the await using block flushes and closes
            // it before the response is built.
            await using (StreamWriter sw = fileInfo.CreateText())
            {
                await sw.WriteAsync(request.MessageContent);
            }

            return new SetSuccessMessageContentResponse
            {
                Content = request.MessageContent
            };
        }

        private IFormsPage getPage(string pageId)
        {
            var page = _pageLocator.GetPage(pageId);
            return page;
        }

    }
}
