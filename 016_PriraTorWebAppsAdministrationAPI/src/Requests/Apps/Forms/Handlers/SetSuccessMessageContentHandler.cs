/*
 * Stores the success message HTML for a forms page as success.html in the page's template folder,
 * which is the file the success message reader returns, and echoes the given text.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers;

public class SetSuccessMessageContentHandler : IRequestHandler<SetSuccessMessageContentRequest, SetSuccessMessageContentResponse>
{
    private readonly IFileSystem _filesystem;
    private readonly IPageLocator<IFormsPage> _pageLocator;

    public SetSuccessMessageContentHandler(IFileSystem filesystem, IPageLocator<IFormsPage> pageLocator)
    {
        _filesystem = filesystem;
        _pageLocator = pageLocator;
    }

    public async Task<SetSuccessMessageContentResponse> Handle(SetSuccessMessageContentRequest request, CancellationToken cancellationToken)
    {
        // The page is located before any path is built, and its Id, not the raw request id, names
        // the folder.
        var page = getPage(request.PageId);
        var pageTemplatePath = $"~/App_Data/Templates/Forms/{page.Id}";

        var fileInfo = _filesystem.FileInfo.FromFileName(_filesystem.Path.Combine(pageTemplatePath, "success.html"));
        fileInfo.Directory.CreateIfNotExists();
        // FileMode.Create replaces any earlier content. The writer inside is disposed first, so
        // its buffer is flushed into the stream.
        await using (var stream = fileInfo.Open(FileMode.Create))
        {
            await using var sw = new StreamWriter(stream);
            await sw.WriteAsync(request.MessageContent);
        }
        // The response echoes the request text, not the file's contents after writing.
        return new SetSuccessMessageContentResponse{ Content = request.MessageContent };
    }

    private IFormsPage getPage(string pageId)
    {
        return _pageLocator.GetPage(pageId);
    }
}
