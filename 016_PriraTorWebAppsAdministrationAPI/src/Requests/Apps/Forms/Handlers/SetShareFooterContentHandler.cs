/*
 * Writes footer.html for one share link into a subfolder named by the link id under the page's
 * template folder, overwriting any earlier file, and echoes the text back. The target path is
 * resolved and checked first. An id that leads outside the page folder raises ArgumentException
 * before any folder or file is touched.
 */
using System.IO.Abstractions;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers;

public class SetShareFooterContentHandler : IRequestHandler<SetShareFooterContentRequest, SetShareFooterContentResponse>
{
    private readonly IFileSystem _filesystem;
    private readonly IPageLocator<IFormsPage> _pageLocator;

    public SetShareFooterContentHandler(IFileSystem filesystem, IPageLocator<IFormsPage> pageLocator)
    {
        _filesystem = filesystem;
        _pageLocator = pageLocator;
    }

    public async Task<SetShareFooterContentResponse> Handle(SetShareFooterContentRequest request, CancellationToken cancellationToken)
    {
        var page = getPage(request.PageId);
        var pageTemplatePath = $"~/App_Data/Templates/Forms/{page.Id}";

        var fileInfo = _filesystem.FileInfo.FromFileName(resolveShareLinkFile(pageTemplatePath, request.ShareLinkId, "footer.html"));
        fileInfo.Directory.CreateIfNotExists();
        await using (var stream = fileInfo.Open(FileMode.Create))
        {
            await using var sw = new StreamWriter(stream);
            await sw.WriteAsync(request.MessageContent);
        }
        return new SetShareFooterContentResponse{ Content = request.MessageContent };
    }

    private IFormsPage getPage(string pageId)
    {
        return _pageLocator.GetPage(pageId);
    }

    private string resolveShareLinkFile(string pageTemplatePath, string shareLinkId, string fileName)
    {
        // The root is the page folder as a full path with exactly one trailing separator, so a
        // sibling such as p10 cannot pass a prefix test meant for p1.
        var root = _filesystem.Path.GetFullPath(pageTemplatePath)
            .TrimEnd(_filesystem.Path.DirectorySeparatorChar, _filesystem.Path.AltDirectorySeparatorChar)
            + _filesystem.Path.DirectorySeparatorChar;
        // GetFullPath collapses dot segments. Id abc gives p1/abc/footer.html and passes; ../p2
        // gives p2/footer.html and fails the case-sensitive ordinal check. A null id puts the file
        // straight into the page folder.
        var fullPath = _filesystem.Path.GetFullPath(_filesystem.Path.Combine(pageTemplatePath, shareLinkId ?? "", fileName));
        if (!fullPath.StartsWith(root, StringComparison.Ordinal))
        {
            throw new ArgumentException("The share link id does not name a folder of the page.", nameof(shareLinkId));
        }
        return fullPath;
    }
}
