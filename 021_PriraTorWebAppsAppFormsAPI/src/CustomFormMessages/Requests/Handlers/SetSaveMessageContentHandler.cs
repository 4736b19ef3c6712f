/*
 * Saves a form page's save-message text, as given, to save.html in the page's template folder,
 * creating the folder if needed, and echoes the text back.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Submissions;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers
{
    public class SetSaveMessageContentHandler : IRequestHandler<SetSaveMessageContentRequest, SetSaveMessageContentResponse>
    {
        private readonly IFileSystem _filesystem;
        private readonly IPageLocator<IFormsPage> _pageLocator;

        public SetSaveMessageContentHandler
        (
            IFileSystem filesystem,
            IPageLocator<IFormsPage> pageLocator,
            ISubmissionService submissionService
        )
        {
            _filesystem = filesystem;
            _pageLocator = pageLocator;
        }

        public async Task<SetSaveMessageContentResponse> Handle(SetSaveMessageContentRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);
            // The folder is keyed by the page's own Id; for example, id abc gives
            // ~/App_Data/Templates/Forms/abc/save.html.
            var directory = "~/App_Data/Templates/Forms/" + page.Id;
            var filename = $"{directory}/save.html";
            // Ensures the folder exists so that CreateText below does not fail on a missing
            // directory.
            _filesystem.DirectoryInfo.FromDirectoryName(directory).CreateIfNotExists();

            // CreateText overwrites any existing save.html, and disposing the writer at the end of
            // the block flushes the text.
            await using (StreamWriter sw = _filesystem.File.CreateText(filename))
            {
                await sw.WriteAsync(request.MessageContent);
            }

            // Returns the request's text rather than re-reading the file.
            return new SetSaveMessageContentResponse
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
