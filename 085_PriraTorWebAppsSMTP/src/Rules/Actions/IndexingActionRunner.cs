// The runner 089's SmtpModule registers for a rule's indexing action: the message's selected files (as the Azure blob
// runner beside it selects them) are imported as one file, as the indexing imports import theirs (049's
// DefaultFileImporter, with the message's metadata), and queued as a new item in the queue that the action's page,
// queue type and queue (id or name, created when missing) name (056's queue locator).
using System.IO.Abstractions;
using Aspose.Pdf;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using MimeKit;
using AsposeMessage = Aspose.Email.MailMessage;
using AsposeSaveOptions = Aspose.Email.SaveOptions;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public class IndexingActionRunner : ActionRunnerBase<IndexingAction>
{
    private readonly IQueueLocator _queueLocator;
    private readonly DefaultFileImporter.Create _importerFactory;
    private readonly IMediator _mediator;
    private readonly IFileSystem _fileSystem;

    public IndexingActionRunner(IQueueLocator queueLocator, DefaultFileImporter.Create importerFactory, IMediator mediator, IFileSystem fileSystem)
    {
        _queueLocator = queueLocator;
        _importerFactory = importerFactory;
        _mediator = mediator;
        _fileSystem = fileSystem;
    }

    public override async Task<IActionResult> Run(IndexingAction action, IActionContext context, CancellationToken cancellationToken)
    {
        // The queue is resolved before any file is written, so an unmatched lookup throws without
        // touching the disk. The Queue target is left null only when neither an id nor a name is
        // set.
        var queueId = await _queueLocator.Locate(new QueueLookup
        {
            Page = new PageTarget { Id = action.PageId },
            QueueType = new QueueTypeTarget { Id = action.QueueTypeId },
            Queue = action.QueueId == null && string.IsNullOrEmpty(action.QueueName) ? null : new QueueTarget { Id = action.QueueId, Lookup = action.QueueName }
        }, true) ?? throw new InvalidOperationException("Queue could not be matched");

        // Each run gets its own temporary directory, named by a GUID in "N" form (32 hex digits,
        // no hyphens), so concurrent runs never share files.
        var directory = _fileSystem.DirectoryInfo.FromDirectoryName(_fileSystem.Path.Combine(_fileSystem.Path.GetTempPath(), Guid.NewGuid().ToString("N")));
        directory.Create();
        try
        {
            var message = context.Mime;
            var files = new List<IFileInfo>();
            // Raw saves the whole message as mail.eml. Attachments, or BodyOnFail on a message
            // with at least one attachment, saves each attachment. Every other case, including
            // BodyOnFail with no attachments, renders the body to PDF.
            if (action.FileSelection == SmtpAttachmentFileSelection.Raw)
                files.Add(await write(directory, "mail.eml", stream => message.WriteToAsync(stream, cancellationToken)));
            else if (action.FileSelection == SmtpAttachmentFileSelection.Attachments || (action.FileSelection == SmtpAttachmentFileSelection.BodyOnFail && message.Attachments.Any()))
            {
                foreach (var attachment in message.Attachments)
                {
                    // The name comes from the disposition, then the content type, then
                    // "attachment_" plus the files written so far. Backslashes become slashes so
                    // GetFileName keeps only the last segment: "a\b\c.pdf" becomes "c.pdf". Two
                    // attachments with the same name write the same path, so the later content
                    // replaces the earlier one and the list holds that path twice.
                    var name = Path.GetFileName((attachment.ContentDisposition?.FileName ?? attachment.ContentType.Name ?? $"attachment_{files.Count}").Replace('\\', '/'));
                    // Attached messages are written as full MIME. Other parts have their transfer
                    // encoding decoded. Attachments of any other type are skipped.
                    if (attachment is MessagePart part)
                        files.Add(await write(directory, name, stream => part.Message.WriteToAsync(stream, cancellationToken)));
                    else if (attachment is MimePart mimePart)
                        files.Add(await write(directory, name, stream => mimePart.Content.DecodeToAsync(stream, cancellationToken)));
                }
            }
            else
                files.Add(await write(directory, "EmailBody.pdf", async stream =>
                {
                    // The body becomes a PDF in stages: MIME, then an Aspose MailMessage, then
                    // MHTML, then an Aspose.Pdf Document. Each stream is rewound before the next
                    // stage loads it.
                    await using var mimeStream = new MemoryStream();
                    await message.WriteToAsync(mimeStream, cancellationToken);
                    mimeStream.Position = 0;
                    await using var mhtStream = new MemoryStream();
                    AsposeMessage.Load(mimeStream).Save(mhtStream, AsposeSaveOptions.DefaultMhtml);
                    mhtStream.Position = 0;
                    new Document(mhtStream, new MhtLoadOptions()).Save(stream, SaveFormat.Pdf);
                }));

            // No metadata file is expected; the message's context metadata is passed to the import
            // instead.
            var file = await _importerFactory(new DefaultFileImporterConfiguration { MetadataPath = null, RequireMetadataFile = false })
                .Import(files, context.Metadata);
            if (file == null)
                throw new InvalidOperationException("The message had no file to import");
            // The new item records the queue, the imported file's id, and the file's name and
            // length.
            await _mediator.Send(new CreateItemCommand(null, queueId, file.Id, file.Subject.Name, file.Subject.Length), cancellationToken);
            return ActionResult.Success(true);
        }
        finally
        {
            // The directory and everything written into it are deleted recursively, whether or not
            // the import succeeded.
            directory.Delete(true);
        }
    }

    /// <summary>
    /// Creates a file in the directory through that directory's own file system and fills it with
    /// the given writer. The stream is disposed before the file info is returned, so the content is
    /// complete before the importer reads it.
    /// </summary>
    private static async Task<IFileInfo> write(IDirectoryInfo directory, string name, Func<Stream, Task> content)
    {
        var file = directory.FileSystem.FileInfo.FromFileName(directory.FileSystem.Path.Combine(directory.FullName, name));
        await using (var stream = file.Create())
            await content(stream);
        return file;
    }

    /// <summary>
    /// An indexing capture would count against the quota.
    /// </summary>
    public override Task<bool> ConsumesQuota(IAction ruleAction) => Task.FromResult(true);
}
