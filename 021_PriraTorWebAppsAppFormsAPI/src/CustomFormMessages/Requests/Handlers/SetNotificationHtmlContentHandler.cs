/*
 * Saves notification HTML for a form page as DFA-Dispatch.html in that page's template folder,
 * creating the folder first, and returns the content it received. The page is looked up by the
 * request's id, and its own Id names the folder. Each call replaces any earlier file.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Submissions;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers
{
    public class SetNotificationHtmlContentHandler : IRequestHandler<SetNotificationHtmlContentRequest, SetNotificationHtmlContentResponse>
    {
        private readonly SettingsManager _settings;
        private readonly IFileSystem _filesystem;
        private readonly IUrlHelper _urlHelper;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly ISubmissionService _submissionService;

        public SetNotificationHtmlContentHandler
        (
            SettingsManager settings,
            IFileSystem filesystem,
            IUrlHelper urlHelper,
            IPageLocator<IFormsPage> pageLocator,
            ISubmissionService submissionService
        )
        {
            _settings = settings;
            _filesystem = filesystem;
            _urlHelper = urlHelper;
            _pageLocator = pageLocator;
            _submissionService = submissionService;
        }

        public async Task<SetNotificationHtmlContentResponse> Handle(SetNotificationHtmlContentRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);
            // For a page id of abc, the file is ~/App_Data/Templates/Forms/abc/DFA-Dispatch.html.
            var directory = "~/App_Data/Templates/Forms/" + page.Id;
            var filename = $"{directory}/DFA-Dispatch.html";
            // The folder must exist before CreateText runs, because CreateText does not create
            // missing directories.
            _filesystem.DirectoryInfo.FromDirectoryName(directory).CreateIfNotExists();

            // CreateText truncates an existing file, so each call overwrites rather than appends;
            // await using flushes and closes the writer before the method returns.
            await using (StreamWriter sw = _filesystem.File.CreateText(filename))
            {
                await sw.WriteAsync(request.MessageContent);
            }

            // The response echoes the request text rather than re-reading the file.
            return new SetNotificationHtmlContentResponse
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
