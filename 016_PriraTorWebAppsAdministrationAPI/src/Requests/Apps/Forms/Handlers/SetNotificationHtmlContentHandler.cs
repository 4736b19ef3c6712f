/*
 * Saves the notification HTML for a forms page as DFA-Dispatch.html in the page's template folder,
 * replacing any earlier file, and echoes the submitted text back.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers;

public class SetNotificationHtmlContentHandler : IRequestHandler<SetNotificationHtmlContentRequest, SetNotificationHtmlContentResponse>
{
    private readonly IFileSystem _filesystem;
    private readonly IPageLocator<IFormsPage> _pageLocator;

    public SetNotificationHtmlContentHandler(IFileSystem filesystem, IPageLocator<IFormsPage> pageLocator)
    {
        _filesystem = filesystem;
        _pageLocator = pageLocator;
    }
    public async Task<SetNotificationHtmlContentResponse> Handle(SetNotificationHtmlContentRequest request, CancellationToken cancellationToken)
    {
        var page = getPage(request.PageId);
        // The folder name uses page.Id from the located page, not the request string, so the file
        // lands under the id the locator returns.
        var pageTemplatePath = $"~/App_Data/Templates/Forms/{page.Id}";

        var fileInfo = _filesystem.FileInfo.FromFileName(_filesystem.Path.Combine(pageTemplatePath, "DFA-Dispatch.html"));
        fileInfo.Directory.CreateIfNotExists();
        // FileMode.Create truncates an existing file. The writer is disposed at the end of the
        // inner block, so its buffered text is flushed before the stream closes.
        await using (var stream = fileInfo.Open(FileMode.Create))
        {
            await using var sw = new StreamWriter(stream);
            await sw.WriteAsync(request.MessageContent);
        }
        return new SetNotificationHtmlContentResponse{ Content = request.MessageContent };
    }

    private IFormsPage getPage(string pageId)
    {
        return _pageLocator.GetPage(pageId);
    }
}
