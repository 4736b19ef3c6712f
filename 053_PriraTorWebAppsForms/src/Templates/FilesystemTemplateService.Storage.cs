// Written for the build: the rest of FilesystemTemplateService (its shipped half holds Delete, GetAll and the
// folder helpers). A template is a folder named by its id under the page's folder in the root; it holds
// "template.xml" (the reader's info, metadata and file list) and one file per attachment, named by its id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.FileSystem;
using NodaTime;

namespace PriraTor.WebApps.Forms.Templates;

public partial class FilesystemTemplateService
{
    private const string TemplateFileName = "template.xml";

    /// <summary>
    /// Null when the page has no template folder of that id, or the folder holds no template file.
    /// </summary>
    public async Task<ITemplate?> Get(string pageId, Guid templateId, CancellationToken cancellationToken)
    {
        var dir = await getTemplateFolder(pageId, templateId);
        var file = _filesystem.FileInfo.FromFileName(_filesystem.Path.Combine(dir.FullName, TemplateFileName));
        if (!file.Exists)
        {
            return null;
        }

        ITemplateMetadata info;
        using (var stream = file.OpenRead())
        {
            info = _reader.Read(stream);
        }

        return new FilesystemTemplate(info, dir, file);
    }

    public async Task<ITemplate> Create(string pageId, IBundle bundle, CancellationToken cancellationToken,
        string? name = null)
    {
        var page = await getPage(pageId);
        var id = Guid.NewGuid();
        var dir = await getTemplateFolder(pageId, id);
        dir.Create();

        _logger.Debug("Creating template {templateId} in {path}", id, dir.FullName);
        await write(dir, new TemplateInfo { Id = id, Name = name, PageId = page.Id }, bundle);

        return await Get(pageId, id, cancellationToken);
    }

    /// <summary>
    /// Keeps the template's name, user and page; its metadata and files become the bundle's.
    /// </summary>
    public async Task<ITemplate> Save(string pageId, Guid id, IBundle bundle, CancellationToken cancellationToken)
    {
        var existing = await Get(pageId, id, cancellationToken);
        if (existing == null)
        {
            throw new InvalidOperationException("Could not find existing template");
        }

        var dir = await getTemplateFolder(pageId, id);
        var kept = bundle.Attachments.Select(a => a.Info.Id).ToHashSet();
        foreach (var file in dir.GetFiles().Where(f => f.Name != TemplateFileName && !kept.Contains(f.Name)))
        {
            file.Delete();
        }

        await write(dir, new TemplateInfo { Id = id, Name = existing.Name, PageId = ((FilesystemTemplate)existing).PageId,
            UserId = existing.Info.CreatedBy }, bundle);

        return await Get(pageId, id, cancellationToken);
    }

    private async Task<IDirectoryInfo> getTemplateFolder(string pageId, Guid id)
    {
        var root = await getTemplateDirectory(pageId);
        return _filesystem.DirectoryInfo.FromDirectoryName(_filesystem.Path.Combine(root.FullName, id.ToString()));
    }

    /// <summary>
    /// The file list holds the attachments that were stored (addFiles skips one that fails).
    /// </summary>
    private async Task write(IDirectoryInfo dir, TemplateInfo info, IBundle bundle)
    {
        await addFiles(bundle, dir);

        info.Metadata = bundle.Metadata;
        info.Files = bundle.Attachments
            .Where(a => _filesystem.File.Exists(_filesystem.Path.Combine(dir.FullName, a.Info.Id)))
            .Select(a => (ISessionAttachment)new DirectSessionService.SessionAttachment(Guid.Parse(a.Info.Id), a.Info.Name, a.Info.Length))
            .ToList();

        using var stream = dir.CreateFile(TemplateFileName).OpenWrite();
        _reader.Write(info, stream);
    }

    /// <summary>
    /// A stored template read back: its metadata and the attachment files in its folder.
    /// </summary>
    private sealed class FilesystemTemplate : ITemplate
    {
        public FilesystemTemplate(ITemplateMetadata info, IDirectoryInfo dir, IFileInfo templateFile)
        {
            Id = info.Id;
            Name = info.Name;
            PageId = info.PageId;
            Metadata = info.Metadata;
            Attachments = new TemplateAttachmentCollection(info.Files
                .Select(f => new TemplateAttachment(dir.FileSystem.FileInfo.FromFileName(dir.FileSystem.Path.Combine(dir.FullName, f.Id.ToString())),
                    f.Id.ToString(), f.Name))
                .ToList());
            Info = new XmlBundleInfo
            {
                Id = info.Id.ToString(),
                Name = info.Name,
                CreatedBy = info.UserId,
                Created = Instant.FromDateTimeUtc(DateTime.SpecifyKind(dir.CreationTimeUtc, DateTimeKind.Utc)),
                LastWrite = Instant.FromDateTimeUtc(DateTime.SpecifyKind(templateFile.LastWriteTimeUtc, DateTimeKind.Utc))
            };
        }

        public Guid Id { get; }

        public string Name { get; }

        public string PageId { get; }

        public IAttachmentCollection Attachments { get; }

        public IArtefactCollection Artefacts => throw new NotSupportedException("A template holds no artefacts");

        public IMetadataCollection Metadata { get; }

        public IBundleInfo Info { get; }

        public IHistory History { get; } = new PriraTor.WebApps.Metadata.History();

        public ISubjectFile Subject => throw new NotSupportedException("A template has no subject file");
    }

    private sealed class TemplateAttachment(IFileInfo file, string id, string name) : IAttachment, IAttachmentInfo
    {
        public IAttachmentInfo Info => this;

        public string Name { get; set; } = name;

        public string Id { get; } = id;

        public long Length => file.Exists ? file.Length : 0;

        public Stream Open() => file.OpenRead();

        public async Task OverwriteFrom(Stream stream)
        {
            using var target = file.Create();
            await stream.CopyToAsync(target);
        }
    }

    /// <summary>
    /// A template's files are changed through Save, not through its collection.
    /// </summary>
    private sealed class TemplateAttachmentCollection(List<TemplateAttachment> attachments) : IAttachmentCollection
    {
        public int Count => attachments.Count;

        public IAttachment this[string id] => attachments.Find(a => a.Id == id);

        public IAttachment Create(string filename, Guid? id = null) =>
            throw new NotSupportedException("A stored template's files are replaced through the template service's Save");

        public bool Remove(IAttachment attachment) =>
            throw new NotSupportedException("A stored template's files are replaced through the template service's Save");

        public IEnumerator<IAttachment> GetEnumerator() => attachments.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
