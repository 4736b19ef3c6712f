/*
 * Writes or removes a per-page custom notification template file. The template path is resolved
 * under the page's folder inside the custom templates root, and it is rejected unless it stays
 * inside both. Empty content removes an existing file; otherwise the content replaces the file's
 * contents.
 */
using PriraTor.WebApps.Util.FileSystem;
using MediatR;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers
{
    /// <summary>
    /// Set a templated notification
    /// </summary>
    public class SetNotificationTemplateRequestHandler : IRequestHandler<SetNotificationTemplateRequest>
    {
        private readonly IFileSystem _filesystem;

        public SetNotificationTemplateRequestHandler(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }

        public async Task Handle(SetNotificationTemplateRequest request, CancellationToken cancellationToken)
        {
            const string customRoot = "~/App_Data/Templates/Notifications/Custom/";
            var baseLocation = $"{customRoot}{request.PageId}/";
            var targetPath = _filesystem.Path.Combine(baseLocation, request.Template);
            // Template and page id both come from the request, so parent segments or a rooted
            // template could resolve outside the folders; checking the custom root as well covers
            // a page id that climbs out of it.
            if (!isInside(customRoot, targetPath) || !isInside(baseLocation, targetPath))
            {
                throw new ArgumentException("Invalid notification template location.");
            }
            var target = _filesystem.FileInfo.FromFileName(targetPath);
            target.Directory.CreateIfNotExists();
            // Empty content with no existing file is not returned here and falls through to create
            // an empty file.
            if (string.IsNullOrEmpty(request.Content) && target.Exists)
            {
                target.Delete();
                return;
            }
            // FileMode.Create truncates an existing file, so old content never survives past the
            // new text.
            await using (var stream = target.Open(FileMode.Create))
            await using (var sw = new StreamWriter(stream))
            {
                await sw.WriteAsync(request.Content);
            }
        }

        private bool isInside(string folder, string path)
        {
            var path_ = _filesystem.Path;
            // The trailing separator stops a sibling such as "Custom/ab" from matching the prefix
            // "Custom/a".
            var root = path_.GetFullPath(folder)
                .TrimEnd(path_.DirectorySeparatorChar, path_.AltDirectorySeparatorChar) + path_.DirectorySeparatorChar;
            return path_.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }
    }
}
