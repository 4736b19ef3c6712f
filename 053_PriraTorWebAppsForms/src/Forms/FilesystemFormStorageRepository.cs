/*
 * Stores forms on disk under a base folder, with one subfolder per page id and one per form id,
 * each holding metadata.xml and one file per attachment named by its id. Create, update, delete
 * and attachment calls are not written at once; they record a StagedForm in a shared dictionary,
 * and uploaded bytes go to a temporary folder named by this instance's context id. Reads merge the
 * stored file with any staged changes. Commit writes every staged form and empties the dictionary,
 * while Rollback and Dispose drop staged changes and delete the temporary folder.
 */
using System.Collections.Concurrent;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Xml;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.SDK.FileManagement;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.Util.FileSystem;
using Serilog;
using System.IO.Abstractions;
using System.Xml;
using System.Xml.Linq;

namespace PriraTor.WebApps.Forms.Forms;


public class FilesystemFormStorageRepository : IFormStorageRepository, IDisposable
{
    private readonly IFileSystem _filesystem;

    private readonly ILogger _logger = Log.ForContext<FilesystemFormStorageRepository>();
    private readonly string _basePath;
    /// <summary>
    /// Random per instance and used only to name the temporary upload folder, so two instances on
    /// one base path keep separate uploads.
    /// </summary>
    private readonly Guid _contextId;

    /// <summary>
    /// Despite its name it is used both to read and to write metadata.xml.
    /// </summary>
    private readonly ITypeReader<StoredForm> _storedWriter = new XmlStoredFormReader();

    /// <summary>
    /// Keyed by form id alone, not by page id, and shared by all calls until Commit or Rollback
    /// clears it.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, StagedForm> _staged = new();
    public FilesystemFormStorageRepository(IFileSystem filesystem,  string basePath)
    {
        _filesystem = filesystem;
        _basePath = basePath;
        _contextId = Guid.NewGuid();
        // The temporary folder is created up front; createTemporaryFile creates it again if
        // Rollback has deleted it.
        getContextDirectory().Create();
    }

    /// <summary>
    /// Staged metadata wins over stored metadata. Stored file times are used when present,
    /// otherwise the current time. Returns null only when the form is neither stored nor staged.
    /// </summary>
    public async Task<IForm?> GetForm(Guid formId, string pageId, CancellationToken cancellationToken)
    {
        // CreateSubdirectory returns the form folder and creates it if it is missing.
        var existingDirectory = getBaseDirectory( pageId).CreateSubdirectory(formId.ToString("D"));

        StoredForm? stored = null;
        StagedForm? staged = null;

        if (existingDirectory != null)
        {
            _logger.Debug("Stored form is present");
            stored = await loadStored(formId, pageId);
        }

        if (_staged.TryGetValue(formId, out staged))
        {
            _logger.Debug("Staged form is present");
        }

        if (stored == null && staged == null)
        {
            _logger.Warning("No form with id {formId} is available", formId);
            return null;
        }

        return new Form
        {
            Id = formId,
            PageId = pageId,
            Metadata = staged?.Metadata ?? stored?.Metadata ?? MetadataCollection.Empty,
            Created = stored?.Created ?? DateTimeOffset.UtcNow,
            Modified = stored?.LastUpdated ?? DateTimeOffset.UtcNow,
            Attachments = getAttachmentSnapshot(stored, staged)
        };
    }

    /// <summary>
    /// Builds the attachment list that readers see. Stored attachments come first, then each staged
    /// create, and then each staged delete removes every entry with its id. Deletes are applied
    /// after all creates, whatever order they were staged in. Example: stored {A} with staged
    /// "create B" and "delete A" gives {B}.
    /// </summary>
    private FormAttachmentCollection getAttachmentSnapshot(StoredForm? stored, StagedForm? staged)
    {
        var attachments = stored?.Attachments.Select(a =>
                new FormAttachment
                {
                    Id = a.Id,
                    Length = a.Length,
                    Name = a.Name
                })
            .ToList() ?? [];

        if (staged != null)
        {
            attachments.AddRange(staged.Attachments.OfType<CreateAttachmentAction>()
                .Select(add => new
                {
                    add,
                    storedFile = getTempAttachmentInfo(add.TemporaryFileId)
                })
                .Select(t => new FormAttachment
                {
                    Id = t.add.AttachmentId,
                    Name = t.add.Name, Length = t.storedFile?.Length ?? 0
                }));

            foreach (var remove in staged.Attachments.OfType<DeleteAttachmentAction>())
            {
                attachments.RemoveAll(a => a.Id == remove.AttachmentId);
            }
        }

        return new FormAttachmentCollection(attachments);
    }

    /// <summary>
    /// Temporary files sit in the context folder and are named by the D-format id; the result is
    /// null when no such file exists.
    /// </summary>
    private IFileInfo? getTempAttachmentInfo(Guid id)
    {
        return getContextDirectory()
            .EnumerateFiles(id.ToString("D"))
            .FirstOrDefault();
    }

    /// <summary>
    /// Created and LastUpdated come from the metadata file's creation and last write times, not
    /// from the XML. The read runs synchronously, and the result is wrapped in a completed task.
    /// </summary>
    private Task<StoredForm?> loadStored(Guid formId, string pageId)
    {
        var existingDirectory = getBaseDirectory(pageId).CreateSubdirectory(formId.ToString());
        if (existingDirectory == null)
            return null;

        var metadataFile = existingDirectory.EnumerateFiles("metadata.xml").FirstOrDefault();

        if (metadataFile == null)
        {
            return Task.FromResult<StoredForm?>(null);
        }

        using var stream = metadataFile.OpenRead();
        var stored = _storedWriter.Read(stream);
        stored.Created = metadataFile.CreationTimeUtc;
        stored.LastUpdated = metadataFile.LastWriteTimeUtc;

        return Task.FromResult<StoredForm?>(stored);
    }

    /// <summary>
    /// Only replaces the staged metadata; nothing reaches disk until Commit.
    /// </summary>
    public async Task UpdateForm(IForm form, CancellationToken cancellationToken)
    {
        var staged = getOrLoadStaged(form.Id, form.PageId);

        staged.Metadata = form.Metadata;
    }

    /// <summary>
    /// The staged entry is checked first; the disk lookup runs only when it is missing. If neither
    /// finds the form, InvalidOperationException is thrown.
    /// </summary>
    private StagedForm getOrLoadStaged(Guid formId, string pageId)
    {
        if (!_staged.TryGetValue(formId, out var staged) && !tryLoadExistingAsStaged(formId, pageId, out staged))
        {
            throw new InvalidOperationException("Could not find, or load staged entry");
        }

        return staged;
    }

    /// <summary>
    /// GetForm sees the new staged entry, so the returned form has empty metadata, no attachments
    /// and the current time for both dates.
    /// </summary>
    public async Task<IForm?> CreateForm(Guid formId, string pageId, CancellationToken cancellationToken)
    {
        var createId = Guid.NewGuid();
        
        var staged = StagedForm.Create(formId, pageId);

        // TryAdd fails when an entry for the same form id is already staged, which leads to the
        // exception below.
        if (_staged.TryAdd(staged.Id, staged))
        {
            return await GetForm(formId, pageId, cancellationToken);
        }

        _logger.Error("Failed to add context");
        throw new Exception("Failed to create context");
    }

    /// <summary>
    /// Only marks the form; its folder is removed at Commit.
    /// </summary>
    public async Task DeleteForm(Guid formId, string pageId, CancellationToken cancellationToken)
    {
        var staged = getOrLoadStaged(formId, pageId);

        staged.Delete();
    }

    /// <summary>
    /// Reads from the committed form folder only, so an attachment that is staged but not committed
    /// is reported as missing. Bytes are copied into target from its current position, and target
    /// is not rewound or disposed.
    /// </summary>
    public async Task GetAttachmentData(Guid formId, Guid attachmentId, Stream target, string pageId,
        CancellationToken cancellationToken)
    {
        var existingDirectory = getBaseDirectory(pageId).CreateSubdirectory(formId.ToString("D"));

        if (existingDirectory == null)
            throw new InvalidOperationException($"Form {formId} does not exist");

        var file = existingDirectory.EnumerateFiles(attachmentId.ToString("D")).FirstOrDefault();

        if (file == null)
            throw new InvalidOperationException($"Attachment {attachmentId} for {formId} does not exist");

        await using (var fs = file.OpenRead())
        {
            await fs.CopyToAsync(target)
                .ConfigureAwait(false);
        }
    }

    public async Task DeleteAttachment(Guid formId, Guid attachmentId, string pageId, CancellationToken cancellationToken)
    {
        var staged = getOrLoadStaged(formId, pageId);
        // Records the removal; the file is deleted at Commit, and reads hide the attachment at
        // once.
        staged.Attachments.Add(new DeleteAttachmentAction(attachmentId));
    }

    /// <summary>
    /// Uses EnumerateDirectories so the form folder is not created, which means only a form with an
    /// existing folder is tracked. Also returns false when another entry for the same id was added
    /// in between.
    /// </summary>
    private bool tryLoadExistingAsStaged(Guid formId, string pageId,out StagedForm? form)
    {
        form = null;
        var existingDirectory = getBaseDirectory(pageId).EnumerateDirectories(formId.ToString("D")).FirstOrDefault();

        if (existingDirectory != null)
        {
            form = StagedForm.Track(formId, pageId);
            return _staged.TryAdd(form.Id, form);
        }

        _logger.Debug("Existing form {formId} could not be found", formId);
        return false;
    }

    /// <summary>
    /// Both the base folder and the page folder are created when missing. The page id must resolve
    /// to a folder strictly inside the base folder.
    /// </summary>
    private IDirectoryInfo getBaseDirectory(string pageId)
    {
        var baseDirectory = _filesystem.DirectoryInfo.FromDirectoryName(_basePath);

        if (!baseDirectory.Exists)
            baseDirectory.Create();

        // Ends with exactly one separator, so a base of "/data" gives the prefix "/data/". This
        // accepts "/data/p1" but rejects the sibling "/data2/p1".
        var basePrefix = baseDirectory.FullName
            .TrimEnd(_filesystem.Path.DirectorySeparatorChar, _filesystem.Path.AltDirectorySeparatorChar)
            + _filesystem.Path.DirectorySeparatorChar;
        var pagePath = _filesystem.Path.GetFullPath(_filesystem.Path.Combine(baseDirectory.FullName, pageId));

        // With the prefix "/data/", page id ".." resolves to "/" and fails the prefix test. Page
        // id "." resolves to "/data", whose length of 5 is not above 6, so it fails too.
        if (!pagePath.StartsWith(basePrefix, StringComparison.Ordinal) || pagePath.Length <= basePrefix.Length)
        {
            _logger.Warning("Page id {pageId} does not resolve to a directory inside the storage folder", pageId);
            throw new ArgumentException($"Invalid page id {pageId}", nameof(pageId));
        }

        return baseDirectory.CreateSubdirectory(pageId);
    }
    public async Task<Guid> CreateAttachment(Guid formId, string name, Stream source, string pageId, CancellationToken cancellationToken)
    {
        var newAttachmentId = Guid.NewGuid();
        return await AddAttachment(newAttachmentId, formId, name, source, pageId, cancellationToken);
    }

    /// <summary>
    /// getOrLoadStaged runs first, so an unknown form fails before any bytes are copied. The data
    /// is copied to a temporary file right away, and only the action is staged.
    /// </summary>
    public async Task<Guid> AddAttachment(Guid attachmentId, Guid formId, string name, Stream source,
        string pageId, CancellationToken cancellationToken = default)
    {
        var staged = getOrLoadStaged(formId, pageId);

        var tempFileDetails = await createTemporaryFile(source);
        staged.Attachments.Add(new CreateAttachmentAction(attachmentId, tempFileDetails, name));

        return attachmentId;
    }

    /// <summary>
    /// If one form fails to commit, the exception leaves the later forms unwritten and every staged
    /// entry in place. Temporary files stay until Rollback or Dispose.
    /// </summary>
    public async Task Commit()
    {
        // Works on a snapshot of the values, so forms staged during the commit are not included.
        var stagedForms = _staged.Values.ToArray();

        foreach (var staged in stagedForms)
        {
            await commitStaged(staged);
        }

        // The staged changes are stored now; kept, they would be applied a second time over the
        // stored form by later reads (each attachment listed twice).
        _staged.Clear();
    }

    private async Task commitStaged(StagedForm staged)
    {
        // A new form is written only when it has not also been marked for deletion; otherwise it
        // is removed like any other deleted form.
        if(staged.IsNew && !staged.ShouldDelete)
        {
            await createForm(staged);
        }
        else if (staged.ShouldDelete)
        {
            deleteForm(staged);
        }
        else
        {
            await updateForm(staged);
        }
    }

    /// <summary>
    /// getFormDirectory creates the folder if it is missing, so the recursive delete always has a
    /// folder to remove.
    /// </summary>
    private void deleteForm(StagedForm staged)
    {
        var existingDirectory = getFormDirectory(staged.Id, staged.PageId);

        existingDirectory.Delete(true);
    }

    /// <summary>
    /// Runs in order: it copies created attachments from their temporary files, deletes the files
    /// of removed attachments, then rewrites metadata.xml. When no metadata.xml exists yet, it
    /// starts from an empty StoredForm.
    /// </summary>
    private async Task updateForm(StagedForm staged)
    {
        var stored = await loadStored(staged.Id, staged.PageId) ?? new StoredForm { Id = staged.Id, PageId = staged.PageId };

        var formDirectory = getFormDirectory(staged.Id, staged.PageId);

        foreach (var attachmentAction in staged.Attachments.OfType<CreateAttachmentAction>())
        {
            // FileMode.Create overwrites an earlier file with the same attachment id.
            await using var fs = _filesystem.FileStream.Create(_filesystem.Path.Combine(formDirectory.FullName,
                attachmentAction.AttachmentId.ToString()), FileMode.Create);

            await using (var temp = getTempAttachmentInfo(attachmentAction.TemporaryFileId).OpenRead())
            {
                await temp.CopyToAsync(fs);
            }
        }

        foreach (var detachmentAction in staged.Attachments.OfType<DeleteAttachmentAction>())
        {
            // Attachments without a file are skipped.
            formDirectory.EnumerateFiles(detachmentAction.AttachmentId.ToString())
                .FirstOrDefault()
                ?.Delete();
        }

        // A null staged metadata means it was never updated, so the stored metadata is kept.
        stored.Metadata = staged.Metadata ?? stored.Metadata;
        // Uses the same merge as GetForm, so the saved list matches what readers saw before the
        // commit. Lengths of new attachments come from their temporary files.
        stored.Attachments = getAttachmentSnapshot(stored, staged)
            .Select(attachment => new StoredAttachment
            {
                Id = attachment.Id,
                Name = attachment.Name,
                Length = attachment.Length
            })
            .ToList();

        // The whole file is replaced, and its new last write time becomes the form's Modified
        // value on later reads.
        await using var storedFile = _filesystem.FileStream.Create(_filesystem.Path.Combine(formDirectory.FullName, "metadata.xml"), FileMode.Create);

        _storedWriter.Write(stored, storedFile);
    }

    /// <summary>
    /// ToString() uses the same D format as the other lookups, so this is the same folder GetForm
    /// uses.
    /// </summary>
    private IDirectoryInfo getFormDirectory(Guid id, string pageId)
    {
        return getBaseDirectory(pageId)
            .CreateSubdirectory(id.ToString());
    }

    /// <summary>
    /// Makes sure the folder exists, then writes the form like an update. updateForm finds no
    /// metadata.xml and starts from an empty StoredForm.
    /// </summary>
    private async Task createForm(StagedForm staged)
    {
        var formDirectory = getBaseDirectory(staged.PageId).CreateSubdirectory(staged.Id.ToString("D"));

        await updateForm(staged);
    }

    /// <summary>
    /// Discards all staged entries and deletes every uploaded temporary file with the context
    /// folder.
    /// </summary>
    public Task Rollback()
    {
        _staged.Clear();
        var contextDirectory = getContextDirectory();
        if (contextDirectory.Exists)
            contextDirectory.Delete(true);

        return Task.CompletedTask;
    }
    /// <summary>
    /// Copies the stream from its current position into a new file in the context folder. Returns
    /// that file's id, which CreateAttachmentAction keeps. Failures are logged and rethrown.
    /// </summary>
    private async Task<Guid> createTemporaryFile(Stream stream)
    {
        var directory = getContextDirectory();

        if (!directory.Exists)
        {
            directory.Create();
        }

        var id = Guid.NewGuid();
        IFileInfo file;
        try
        {
            file = directory.CreateFile(id.ToString("D"), false);
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to create temporary file {guid} in directory {contextDirectory}", id,
                directory.FullName);
            throw;
        }

        try
        {
            // The file was just created, so Truncate opens it empty before the copy.
            await using (var fs = file.Open(FileMode.Truncate))
            {
                await stream.CopyToAsync(fs);
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, "Failed to copy file contents for {guid} to directory {contextDirectory}", id, directory.FullName);
            throw;
        }

        return id;
    }

    /// <summary>
    /// Sits beside the page folders under the same base path.
    /// </summary>
    private IDirectoryInfo getContextDirectory()
    {
        return _filesystem.DirectoryInfo.FromDirectoryName(_filesystem.Path.Combine(_basePath, _contextId.ToString("D")));
    }

    /// <summary>
    /// Rolls back synchronously, so any change not committed before disposal is lost.
    /// </summary>
    public void Dispose()
    {
        Rollback().GetAwaiter().GetResult();
    }
}

/// <summary>
/// The snapshot returned by GetForm. The explicit interface member exposes the concrete attachment
/// collection.
/// </summary>
internal class Form : IForm
{
    public Guid Id { get; set; }
    public string PageId { get; set; }
    public IMetadataCollection Metadata { get; set; }
    IFormAttachmentCollection IForm.Attachments => Attachments;
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset Modified { get; set; }
    public FormAttachmentCollection Attachments { get; set; } = new();
}

internal class FormAttachment : IFormAttachment
{
    public Guid Id { get; set; }
    public bool Existing { get; set; }
    public string Name { get; set; }
    public long Length { get; set; }
}

/// <summary>
/// Base for a staged attachment change, identified only by the attachment id it adds or removes.
/// </summary>
internal abstract class FormAttachmentAction
{
    protected FormAttachmentAction(Guid attachmentId)
    {
        AttachmentId = attachmentId;
    }

    public Guid AttachmentId { get; }
}

/// <summary>
/// Enumerable view only; the constructor copies the input into its own list, so later changes to
/// the source are not seen.
/// </summary>
internal class FormAttachmentCollection : IFormAttachmentCollection
{
    private readonly List<FormAttachment> _attachments = [];

    public FormAttachmentCollection(IEnumerable<FormAttachment>? attachments = null)
    {
        _attachments = attachments?.ToList() ?? [];
    }

    IEnumerator<IFormAttachment> IEnumerable<IFormAttachment>.GetEnumerator()
    {
        return _attachments.GetEnumerator();
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return _attachments.GetEnumerator();
    }
}

/// <summary>
/// Pending changes for one form. Create marks the form as new, while Track marks one whose folder
/// already exists. Null Metadata means unchanged, and Attachments keeps actions in the order they
/// were staged.
/// </summary>
internal class StagedForm
{
    private StagedForm(Guid id, string pageId, bool isNew = false)
    {
        Id = id;
        IsNew = isNew;
        PageId = pageId;
    }

    public static StagedForm Create(Guid id, string pageId) => new(id, pageId, isNew: true);

    public static StagedForm Track(Guid id, string pageId) => new(id, pageId);

    public Guid Id { get; }
    public string PageId { get; }
    public bool IsNew { get; private set; }
    public IMetadataCollection? Metadata { get; set; }

    public List<FormAttachmentAction> Attachments { get; set; } = new();

    public void Delete()
    {
        ShouldDelete = true;
    }

    public bool ShouldDelete { get; private set; }
}

public class StoredAttachment
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public long Length { get; set; }
}

/// <summary>
/// The content of metadata.xml. Created and LastUpdated are not written to the XML; loadStored sets
/// them from file times.
/// </summary>
public class StoredForm
{
    public Guid Id { get; set; }
    public string PageId { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
    public IMetadataCollection Metadata { get; set; } = MetadataCollection.Empty;
    public List<StoredAttachment> Attachments { get; set; } = new();
}

/// <summary>
/// Layout is a StoredForm root with Id, PageId, Metadata and Attachments child elements, where each
/// Attachment element holds Id, Name and Length.
/// </summary>
internal class XmlStoredFormReader : ITypeReader<StoredForm>
{
    private readonly XmlMetadataReader _metadataReader = new();
    public StoredForm Read(Stream stream)
    {
        // A missing or malformed Id element throws.
        var root = XDocument.Load(stream).Root;

        return new StoredForm
        {
            Id = Guid.Parse(root.Element("Id")?.Value),
            PageId = root.Element("PageId")?.Value,
            Metadata = readMetadata(root.Element("Metadata")),
            Attachments = readAttachmnets(root.Element("Attachments"))
        };

    }

    private List<StoredAttachment> readAttachmnets(XElement element)
    {
        return element.Elements("Attachment")
            .Select(e => new StoredAttachment
            {
                Id = new Guid(e.Element("Id").Value),
                Length = long.Parse(e.Element("Length").Value),
                Name = e.Element("Name").Value
            }).ToList();
    }

    public void Write(StoredForm input, Stream stream)
    {
        var root = new XElement("StoredForm");

        root.Add(new XElement("Id", input.Id.ToString()));
        root.Add(new XElement("PageId", input.PageId));

        root.Add(createMetadataNode(input.Metadata));

        root.Add(createAttachmentsNode(input.Attachments));

        var doc = new XDocument(root);

        // XmlWriter.Create leaves the stream open by default, and Flush pushes the buffered XML
        // into it before the writer is disposed.
        using var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true });
        doc.WriteTo(writer);
        writer.Flush();
    }

    private XElement createAttachmentsNode(List<StoredAttachment> attachments)
    {
        var attachNode = new XElement("Attachments");
        attachNode.Add(attachments.Select(a =>
            new XElement("Attachment",
                new XElement("Id", a.Id.ToString()),
                new XElement("Name", a.Name),
                new XElement("Length", a.Length))));
        
        return attachNode;
    }

    /// <summary>
    /// The element is copied into a MemoryStream because the metadata reader works on streams. A
    /// missing Metadata element gives a collection built from null.
    /// </summary>
    private IMetadataCollection readMetadata(XElement element)
    {
        if (element == null)
        {
            return new MetadataCollection(null);
        }
        
        using var ms = new MemoryStream();
        element.Save(ms);
        ms.Position = 0;

        return  _metadataReader.Read(ms);
    }

    /// <summary>
    /// Serialises with the metadata writer, parses the result back into an element and renames its
    /// root, so readMetadata finds it under "Metadata".
    /// </summary>
    private XElement createMetadataNode(IMetadataCollection inputMetadata)
    {
        XElement element;
        using (var ms = new MemoryStream())
        {
            _metadataReader.Write(inputMetadata, ms);
            ms.Position = 0;
            element = XElement.Load(ms);
        }
    
        element.Name = "Metadata";

        return element;
    }
}
