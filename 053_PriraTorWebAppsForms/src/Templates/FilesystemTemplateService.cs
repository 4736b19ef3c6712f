/*
 * Form templates are kept on disk as one folder per template, named by the template's Guid, inside
 * a folder per page under the root directory. getTemplateDirectory resolves the page through the
 * locator and combines the root with the page's Id; it does not create the folder. Delete removes
 * one template folder together with its contents. GetAll walks the Guid-named subfolders and loads
 * each one through Get. addFiles copies every attachment of a bundle into a folder as one file per
 * attachment id, and it logs and skips any that fail.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Core.Pages.Forms;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.Util.FileSystem;
using Serilog;

namespace PriraTor.WebApps.Forms.Templates;

public partial class FilesystemTemplateService : ITemplateService
{
    private readonly IFileSystem _filesystem;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly ITypeReader<ITemplateMetadata> _reader;
    private readonly string _rootDir;
    private readonly ILogger _logger = Log.ForContext<FilesystemTemplateService>();

    public FilesystemTemplateService(string rootDir, IFileSystem filesystem, IPageLocator<IFormsPage> pageLocator,
        ITypeReader<ITemplateMetadata> reader)
    {
        _filesystem = filesystem;
        _pageLocator = pageLocator;
        _reader = reader;
        _rootDir = rootDir;
    }

    private async Task<IDirectoryInfo> getTemplateDirectory(string pageId)
    {

        var page = await getPage(pageId);

        // Uses the page's own Id, whereas submissions are grouped by the base page's id.
        var templatePath = _filesystem.Path.Combine(_rootDir, page.Id);

        return _filesystem.DirectoryInfo.FromDirectoryName(templatePath);
    }

    private Task<IFormsPage> getPage(string pageId)
    {
        return Task.FromResult(_pageLocator.GetPage(pageId));
    }

    public async Task Delete(string pageId, Guid id)
    {
        var templatePathRoot = await getTemplateDirectory(pageId);


        _logger.Debug("Deleting template in {path}", templatePathRoot);


        // The id is used as an exact-name pattern, so there is at most one matching folder.
        var templateFolder = templatePathRoot.EnumerateDirectories(id.ToString()).FirstOrDefault();
        if (templateFolder == null)
        {
            throw new InvalidOperationException("Could not find existing template");
        }
        // The recursive delete also removes the template's files.
        templateFolder.Delete(true);
    }

    private async Task addFiles(IBundle bundle, IDirectoryInfo dir)
    {

        foreach (var attachment in bundle.Attachments)
        {
            try
            {
                // Each file is named after the attachment id, so an attachment with a repeated id
                // reuses that file name.
                var newFile = dir.CreateFile(attachment.Info.Id.ToString());

                using (var fs = newFile.OpenWrite())
                using (var attStream = attachment.Open())
                {
                    await attStream.CopyToAsync(fs);
                }

                _logger.Debug("Duplicated attachment {attachmentId} to {path}", attachment.Info.Id, newFile.FullName);
            }
            catch (Exception e)
            {
                // The exception is not rethrown, so the remaining attachments are still copied and
                // the caller is not told about the failure.
                _logger.Warning(e, "Failed to create attachment {attachmentId}", attachment.Info.Id);
            }
        }
    }

    public async Task<IEnumerable<ITemplate>> GetAll(string pageId, CancellationToken cancellationToken)
    {
        var templates = new List<ITemplate>();
        foreach (var subdir in (await getTemplateDirectory(pageId)).EnumerateDirectories())
        {
            // Subfolders whose names are not Guids are ignored.
            if (Guid.TryParse(subdir.Name, out var id))
            {
                // Templates are loaded one at a time, in the order EnumerateDirectories returns
                // them.
                templates.Add(await Get(pageId, id, cancellationToken));
            }
        }

        return templates;
    }
}
