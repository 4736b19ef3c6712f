/*
 * Reads a page's custom notification template from the templates folder and returns its text. It
 * returns an empty string when the path leaves the folder or the file does not exist. The page id
 * and template name from the request are joined into a path, checked twice with isWithin, and read
 * only if both checks pass. Read failures are logged and rethrown.
 */
using System.IO.Abstractions;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;

public class GetNotificationTemplateRequestHandler : IRequestHandler<GetNotificationTemplateRequest, string>
{
    private readonly IFileSystem _filesystem;
    private readonly ILogger<GetNotificationTemplateRequestHandler> _logger;
 
    public GetNotificationTemplateRequestHandler(IFileSystem filesystem, ILogger<GetNotificationTemplateRequestHandler> logger)
    {
        _filesystem = filesystem;
        _logger = logger;
    }

    public async Task<string> Handle(GetNotificationTemplateRequest request, CancellationToken cancellationToken)
    {
        var templatesFolder = "~/App_Data/Templates/Notifications/Custom/";
        var pageFolder = $"{templatesFolder}{request.PageId}/";
        var notificationTemplatePath = 
            $"{pageFolder}{request.Template}";

        var notificationTemplate = "";
        
        if (isWithin(templatesFolder, pageFolder)
            && isWithin(pageFolder, notificationTemplatePath)
            && _filesystem.File.Exists(notificationTemplatePath))
        {
            try
            {
                await using var fs = _filesystem.File.OpenRead(notificationTemplatePath);
                using var streamReader = new StreamReader(fs);
                notificationTemplate = await streamReader.ReadToEndAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Failed to retrieve template {request.Template}");
                throw;
            }
        }

        return notificationTemplate;
    }

    private bool isWithin(string baseFolder, string path)
    {
        var fullBase = _filesystem.Path.GetFullPath(baseFolder);
        // The trailing separator stops a sibling folder with the same prefix from passing: base
        // "Custom/12" becomes "Custom/12/", so "Custom/123/a" is rejected.
        if (!fullBase.EndsWith(_filesystem.Path.DirectorySeparatorChar))
        {
            fullBase += _filesystem.Path.DirectorySeparatorChar;
        }

        var fullPath = _filesystem.Path.GetFullPath(path);
        // Both sides are full paths, so ".." segments are resolved before the prefix test; the
        // comparison ignores case.
        return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
    }
}
