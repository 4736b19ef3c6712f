/*
 * Stores token-error message text for a form page in tokenError.html under the page's template
 * folder, creating the folder as needed, and echoes the text back. GetTokenErrorMessageHandler
 * later tests for this file and filters its contents. That handler builds its path from the id
 * returned by GetBasePage, while this handler uses the page's own Id.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Submissions;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.AspNetCore.Mvc.Routing;

namespace PriraTor.WebApps.App.Forms.API.CustomFormMessages.Requests.Handlers
{
    public class SetTokenErrorMessageContentHandler : IRequestHandler<SetTokenErrorMessageContentRequest, SetTokenErrorMessageContentResponse>
    {
        private readonly SettingsManager _settings;
        private readonly IFileSystem _filesystem;
        private readonly UrlHelper _urlHelper;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly ISubmissionService _submissionService;

        public SetTokenErrorMessageContentHandler
        (
            SettingsManager settings,
            IFileSystem filesystem,
            UrlHelper urlHelper,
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

        public async Task<SetTokenErrorMessageContentResponse> Handle(SetTokenErrorMessageContentRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request.PageId);

            // For a page id of abc, the file is ~/App_Data/Templates/Forms/abc/tokenError.html.
            var fileInfo = _filesystem.FileInfo.FromFileName("~/App_Data/Templates/Forms/" + page.Id + "/tokenError.html");
            // The folder is created first because CreateText does not create missing directories.
            fileInfo.Directory.CreateIfNotExists();

            // Set the default token error html file content here
            await using (StreamWriter sw = fileInfo.CreateText())
            {
                // The text is written as given and replaces any earlier file content.
                await sw.WriteAsync(request.MessageContent);
            }

            // Echoes the request text rather than reading the file back.
            return new SetTokenErrorMessageContentResponse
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
