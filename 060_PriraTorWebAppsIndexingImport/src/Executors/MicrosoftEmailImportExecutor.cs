/*
 * Imports messages from a Microsoft 365 mailbox folder through Microsoft Graph into indexing
 * queues. Execute builds a Graph client from the OAuth provider of the configured external
 * connection and lists the folder's messages with attachments expanded. For each message it
 * resolves a destination queue through a filter built from the email and the page. Depending on
 * the import mode, it writes the raw .eml, a PDF rendering and/or the non-inline file attachments
 * into a temporary directory, either as one item or split into numbered subdirectories. It hands
 * those files to the file importer, enqueues the resulting files via MediatR, and only then
 * deletes or moves the email in the mailbox.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports.Cleanups;
using PriraTor.WebApps.Administration.Pages.Indexing.Helpers;
using PriraTor.WebApps.Common.Util.Filesystem;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using Aspose.Email;
using Aspose.Words;
using Aspose.Words.Loading;
using PriraTor.WebApps.Administration.Infrastructure.Models.OAuth;
using PriraTor.WebApps.Feature.OAuth;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item;
using Microsoft.Graph.Users.Item.MailFolders.Item;
using Microsoft.Graph.Users.Item.MailFolders.Item.Messages.Item.Move;
using Microsoft.Kiota.Abstractions.Authentication;
using Attachment = Microsoft.Graph.Models.Attachment;
using System.IO.Abstractions;
using MediatR;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.Import.Executors;

/// <summary>
/// The fields hold only injected services and a filter builder factory. All per-email state, such
/// as the Graph client, temporary directories and queue id, lives in locals of Execute.
/// </summary>
public class MicrosoftEmailImportExecutor : IndexingImportExecutorBase<MicrosoftEmailImport>
{
    private readonly ILogger<MicrosoftEmailImportExecutor> _logger;
    /// <summary>
    /// Created here rather than injected. getFilter calls Default() on it for every email, so no
    /// filter context is carried from one email to the next.
    /// </summary>
    private readonly FilterContextBuilderFactory _filterBuilder = new();
    private readonly SettingsManager _settingsManager;
    private readonly IQueueLocator _queueLocator;
    /// <summary>
    /// A delegate that produces a fresh DefaultFileImporter. Both createFile overloads call it once
    /// per import and configure it with no metadata path and no required metadata file.
    /// </summary>
    private readonly DefaultFileImporter.Create _importerFactory;
    private readonly IMediator _mediator;
    private readonly IOAuthService _oAuthService;
    private readonly IFileSystem _fileSystem;

    public MicrosoftEmailImportExecutor(SettingsManager settingsManager, IQueueLocator queueLocator,
        DefaultFileImporter.Create importerFactory, IMediator mediator, IOAuthService oAuthService,
        IFileSystem fileSystem, ILogger<MicrosoftEmailImportExecutor> logger)
    {
        _settingsManager = settingsManager;
        _queueLocator = queueLocator;
        _importerFactory = importerFactory;
        _mediator = mediator;
        _oAuthService = oAuthService;
        _fileSystem = fileSystem;
        _logger = logger;
    }

    /// <summary>
    /// Processes the emails one at a time. A failure inside one email's import is logged and the
    /// loop moves on, so one bad message does not stop the rest. Only failures before the loop, or
    /// in queue filtering, end the whole run.
    /// </summary>
    public override async Task Execute(IIndexingPage page, MicrosoftEmailImport importConfig, CancellationToken cancellationToken)
    {
        _logger.LogInformation($"Attempting to import email for import configuration [{importConfig.Name}]");
        // A missing connection id returns quietly, while an unresolvable Graph client throws
        // below. Only the second case surfaces as a failure to the caller.
        if (importConfig.ExternalConnectionId == null)
        {
            _logger.LogWarning("Unable to find corresponding external connection.");
            return;
        }

        var client = await guardProvider(importConfig.ExternalConnectionId.Value);
        if (client == null)
        {
            _logger.LogWarning("Unable to generate a microsoft graph client");
            throw new Exception("Unable to generate a microsoft graph client");
        }

        var mailboxClient = getImportMailbox(client, importConfig);
        var mailboxFolderClient = getImportMailboxFolder(client, importConfig);
        // Expanding Attachments fills email.Attachments for the log line and for the metadata
        // counts. The attachment files themselves are fetched again through a separate paged
        // request in DownloadAttachments.
        var messages = await mailboxFolderClient.Messages.GetAsync(y => { y.QueryParameters.Expand = new[] { "Attachments" }; }, cancellationToken);
        if (messages == null)
        {
            throw new Exception("Unable to query mailbox");
        }
        var emails = messages.Value;
        if (emails == null)
        {
            throw new Exception("Email query returned null");
        }
        _logger.LogInformation($"Found {emails.Count} to import in folder with id [{importConfig.SourceFolder}]");
        foreach (var email in emails)
        {
            // IndexOf is zero-based, so the first of three emails logs "Processing email 0 of 3".
            _logger.LogInformation($"Processing email {emails.IndexOf(email)} of {emails.Count}");
            _logger.LogInformation($"Subject: [{email.Subject}]");
            _logger.LogInformation($"From: [{email.Sender.EmailAddress.Address}-{email.Sender.EmailAddress.Name}] ");
            _logger.LogInformation(
                $"To: [{string.Join(';', email.ToRecipients.Select(y => y.EmailAddress?.Address + "-" + y.EmailAddress?.Name))}]");
            _logger.LogInformation($"Attachments: [{email.Attachments.Count}]");
            _logger.LogDebug($"Email Id: [{email.Id}]");
            var filter = getFilter(page, email, importConfig);
            // The queue is resolved per email and before anything is downloaded. The skip below
            // happens outside the try, so the imported flag is never set, cleanup does not run,
            // and the email stays in the folder.
            var queue = await getQueue(filter, importConfig.TargetConfiguration);
            if (queue == null)
            {
                _logger.LogWarning("Unable to locate destination queue for email, skipping.");
                continue;
            }

            // Set only after every file for this email has been created and enqueued. It is the
            // sole gate for the mailbox cleanup in the finally block.
            var imported = false;
            try
            {
                var isMultipleEmailMode = false;
                // Disposed at the end of the try block, which deletes the whole temporary
                // directory recursively. The directory is therefore gone before the catch and
                // finally run, on success and failure alike.
                using var tempDir = getTempDirectory();
                _logger.LogInformation($"EmailImportHandling: {importConfig.EmailImportMode}");
                // A mode not listed here writes nothing, leaving the directory empty before it is
                // passed to createFile.
                switch (importConfig.EmailImportMode)
                {
                    case EmailImportModes.SingleWithSubjectAndAttachments:
                    {
                        await WriteSubjectFromEmail(email, tempDir, mailboxClient);
                        await DownloadAttachments(email, tempDir, mailboxFolderClient, client);
                        break;
                    }
                    case EmailImportModes.SingleWithSubject:
                    {
                        await WriteSubjectFromEmail(email, tempDir, mailboxClient);
                        break;
                    }
                    case EmailImportModes.SingleWithAttachments:
                    {
                        await DownloadAttachments(email, tempDir, mailboxFolderClient, client);
                        break;
                    }
                    case EmailImportModes.Single:
                    {
                        await DownloadEmail(email, tempDir, mailboxClient);
                        break;
                    }
                    case EmailImportModes.MultipleWithAttachments:
                    case EmailImportModes.MultipleWithEmailAndAttachments:
                    case EmailImportModes.MultipleWithEmailAndSubjectAndAttachments:
                    {
                        // In these modes the files end up in numbered subdirectories, so the
                        // import below walks those instead of the root.
                        isMultipleEmailMode = true;
                        await HandleMultipleItems(email, tempDir, mailboxFolderClient, client, mailboxClient, importConfig);
                        break;
                    }
                }

                if (isMultipleEmailMode)
                {
                    _logger.LogInformation("Importing multiple files");
                    // Only subdirectories are imported. A .eml or PDF written to the root by
                    // HandleMultipleItems is imported only through its copies. An email with no
                    // file attachments has no subdirectories, so nothing is enqueued, yet imported
                    // still becomes true and the email is cleaned up.
                    foreach (var directory in tempDir._directory.GetDirectories())
                    {
                        _logger.LogInformation("Importing directory: {0}", directory.Name);
                       // Resolves to the IDirectoryInfo overload, which passes a match criterion.
                       // Each subdirectory becomes its own file, and all of them go into the
                       // single queue resolved for this email.
                       var mf = await createFile(directory, importConfig, email);
                        if (mf == null)
                        {
                            throw new Exception("Unable to create file");
                        }

                        if (mf != null)
                        {
                            if (queue != null)
                            {
                                _logger.LogInformation($"Enqueueing email into queue with id [{queue}]");
                                await enqueueFile(mf.Id, queue.Value, mf.Subject.Name, mf.Subject.Length, cancellationToken);
                            }
                        }
                    }
                }
                else
                {
                    // Resolves to the DirectoryDisposeHandle overload, so every file written for
                    // this email is imported together as one file.
                    var me = await createFile(tempDir, importConfig, email);
                    if (me == null)
                    {
                        throw new Exception("Unable to create file");
                    }
                    if (me != null)
                    {
                        if (queue != null)
                        {
                            _logger.LogInformation($"Enqueueing email into queue with id [{queue}]");
                            await enqueueFile(me.Id, queue.Value, me.Subject.Name, me.Subject.Length, cancellationToken);
                        }
                    }
                }

                imported = true;
            }
            catch (Exception exeption)
            {
                // The email stays in the mailbox because imported is still false, so a later run
                // will pick it up again.
                _logger.LogError(exeption, "An error occurred while importing email with id: {0}", email.Id);
            }
            finally
            {
                if (imported)
                {
                    await handleCleanup(email, importConfig, mailboxFolderClient);
                }

                _logger.LogInformation("Import completed");
            }
        }
    }

    /// <summary>
    /// Splits one email into several items. The attachments are downloaded into the root, then each
    /// one is moved into its own numbered subdirectory. Depending on the mode, a copy of the raw
    /// email or its PDF is then added to every subdirectory.
    /// </summary>
    private async Task HandleMultipleItems(Message email, DirectoryDisposeHandle directory, MailFolderItemRequestBuilder mailboxRequest,
        GraphServiceClient client, UserItemRequestBuilder mailboxClient, MicrosoftEmailImport importConfig)
    {
        _logger.LogInformation("Downloading and splitting attachments for multi items");
        var itemDirCount = 1;


        await DownloadAttachments(email, directory, mailboxRequest, client);
        foreach (var file in directory._directory.EnumerateFiles())
        {
            // Subdirectories are named from 1 upward in the order EnumerateFiles returns the
            // files, so three attachments end up in folders 1, 2 and 3.
            var subDirectory = directory._directory.CreateSubdirectory(itemDirCount.ToString());
            var fileDest = Path.Combine(subDirectory.FullName, file.Name);
            file.MoveTo(fileDest);
            itemDirCount++;
        }

        // The counter starts at 1 and is incremented after each move. With three attachments the
        // logged count is therefore 4.
        _logger.LogInformation("Setting up multiple directories for multi item import. Count: {0}", itemDirCount);
        switch (importConfig.EmailImportMode)
        {
            case EmailImportModes.MultipleWithAttachments:
                return;
            case EmailImportModes.MultipleWithEmailAndAttachments:
            {
                // The .eml is written once into the root, then copied into each subdirectory under
                // a name made unique within that folder, in case it clashes with the attachment
                // there.
                var email2 = await DownloadEmail(email, directory, mailboxClient);
                foreach (var directoryInfo in directory._directory.GetDirectories())
                {
                    var outFile = Path.Combine(directoryInfo.FullName, directoryInfo.GetUniqueFile(email2.Name));
                    email2.CopyTo(outFile);
                }

                break;
            }
            case EmailImportModes.MultipleWithEmailAndSubjectAndAttachments:
            {
                // Attachments are cleared from the rendering because each subdirectory already
                // holds its attachment as a separate file.
                var emailMultiSubject = await WriteSubjectFromEmail(email, directory, mailboxClient, false);
                foreach (var directoryInfo in directory._directory.GetDirectories())
                {
                    var outFile = Path.Combine(directoryInfo.FullName, directoryInfo.GetUniqueFile(emailMultiSubject.Name));
                    emailMultiSubject.CopyTo(outFile);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Writes the message's raw MIME content, fetched by id from the mailbox, to a .eml file named
    /// after the sanitised subject and returns that file.
    /// </summary>
    private async Task<IFileInfo> DownloadEmail(Message email, DirectoryDisposeHandle directory, UserItemRequestBuilder mailboxClient)
    {
        //download email
        await using var emailStream = await mailboxClient.Messages[email.Id].Content.GetAsync();

        var emailOutFile = directory._directory.CreateFile(sanitiseFileName(email.Subject) + ".eml");

        await using (var outStream = emailOutFile.OpenWrite())
        {
            emailStream.CopyTo(outStream);
        }

        return emailOutFile;
    }

    /// <summary>
    /// Splits on the platform's invalid file-name characters, drops the empty pieces, joins the
    /// rest with underscores and trims trailing dots. For example, "Q3//Report." splits into "Q3"
    /// and "Report." and becomes "Q3_Report". An empty subject yields an empty name, so the
    /// caller's file is just ".eml" or ".pdf".
    /// </summary>
    private string sanitiseFileName(string fileName)
    {
        var fileNamePart = string.Join("_", fileName.Split(Path.GetInvalidFileNameChars(), StringSplitOptions.RemoveEmptyEntries));
        var validFileName = fileNamePart.TrimEnd('.');
        return validFileName;
    }

    /// <summary>
    /// Built only when SaveEmailMetadata is set. The recipient lists are joined with semicolons.
    /// </summary>
    private IMetadataCollection getEmailMetadata(Message email)
    {
        var metadataCollection = new MetadataCollection();
        metadataCollection.Add(new SingleMetadataItem("email.id", email.Id));
        metadataCollection.Add(new SingleMetadataItem("email.subject", email.Subject));
        metadataCollection.Add(new SingleMetadataItem("email.to", string.Join(";", email.ToRecipients.Select(y => y.EmailAddress.Address))));
        metadataCollection.Add(new SingleMetadataItem("email.from", email.From.EmailAddress.Address));
        metadataCollection.Add(new SingleMetadataItem("email.fromName", email.From.EmailAddress.Name));
        metadataCollection.Add(new SingleMetadataItem("email.cc",
            string.Join(";", email.CcRecipients.Select(y => y.EmailAddress.Address))));
        // Uses the round-trip "O" format. A missing received time gives a null value.
        metadataCollection.Add(new SingleMetadataItem("email.receivedDateTime", email.ReceivedDateTime?.ToString("O")));
        // Counts only file attachments. A null IsInline counts as not inline, so this count
        // matches the set that DownloadAttachments writes to disk.
        metadataCollection.Add(new SingleMetadataItem("email.attachmentCount", email.Attachments.OfType<FileAttachment>().Where(y => !y.IsInline.GetValueOrDefault()).Count().ToString()));
        metadataCollection.Add(new SingleMetadataItem("email.inlineAttachmentCount", email.Attachments.OfType<FileAttachment>().Where(y => y.IsInline.GetValueOrDefault()).Count().ToString()));
        metadataCollection.Add(new SingleMetadataItem("email.replyTo", string.Join(";", email.ReplyTo.Select(y => y.EmailAddress.Address))));
        return metadataCollection;
    }

    private MailFolderItemRequestBuilder getImportMailboxFolder(GraphServiceClient client, MicrosoftEmailImport importConfig)
    {
        // Addresses the folder by the configured mailbox and source folder values. Nothing is
        // requested until a method on the builder is awaited.
        var requestFolder = client.Users[importConfig.MailBox].MailFolders[importConfig.SourceFolder];
        return requestFolder;
    }

    private UserItemRequestBuilder getImportMailbox(GraphServiceClient client, MicrosoftEmailImport importConfig)
    {
        var requestFolder = client.Users[importConfig.MailBox];

        return requestFolder;
    }

    /// <summary>
    /// Creates a queue item for an imported file by sending CreateItemCommand through MediatR. A
    /// cancellation is logged and rethrown, so Execute's per-email catch records it.
    /// </summary>
    private async Task<Guid> enqueueFile(Guid fileId, Guid queueId, string fileName, long size, CancellationToken ct = default)
    {
        try
        {
            _logger.LogDebug("Enqueuing file {fileId} to {queueId}", fileId, queueId);
            return await _mediator.Send(new CreateItemCommand(null, queueId, fileId, fileName, size), ct);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Queue scanning cancelled");
            throw;
        }
    }

    /// <summary>
    /// Imports every file in the temporary directory as one file. The isMultipleItemMode parameter
    /// is not read.
    /// </summary>
    private async Task<IFile?> createFile(DirectoryDisposeHandle directory, MicrosoftEmailImport importConfig, Message email, bool isMultipleItemMode = false)
    {
        _logger.LogDebug("Running file importer on file collection");
        var emailFileWriter = _importerFactory(new DefaultFileImporterConfiguration { MetadataPath = null, RequireMetadataFile = false });
        IMetadataCollection? metadata = null;
        if (importConfig.SaveEmailMetadata)
        {
            metadata = getEmailMetadata(email);
        }


        // Files are ordered by creation time, so the order in which they were written carries
        // through. In SingleWithSubjectAndAttachments the PDF comes before the attachments.
        var fileId = await emailFileWriter.Import(directory._directory.GetFiles().OrderBy(y => y.CreationTime), metadata);

        if (fileId == null)
        {
            _logger.LogDebug("No file returned from import");
            return null;
        }

        _logger.LogDebug("Imported new file {fileId}", fileId.Id);
        return fileId;
    }

    /// <summary>
    /// Used for the numbered subdirectories in multiple mode. It differs from the other overload
    /// only in the match criterion passed to the importer.
    /// </summary>
    private async Task<IFile?> createFile(IDirectoryInfo directory, MicrosoftEmailImport importConfig, Message email)
    {
        _logger.LogDebug("Running file importer on file collection");
        var emailFileWriter = _importerFactory(new DefaultFileImporterConfiguration { MetadataPath = null, RequireMetadataFile = false });
        IMetadataCollection? metadata = null;
        if (importConfig.SaveEmailMetadata)
        {
            metadata = getEmailMetadata(email);
        }


        var firstItem = directory.GetFiles().OrderBy(y => y.CreationTime).FirstOrDefault();
        // The predicate is true for files whose creation time equals that of the earliest file in
        // the directory.
        var matchCriteria = new List<Func<IFileInfo, bool>> { info => info.CreationTime == firstItem.CreationTime };
        var fileId = await emailFileWriter.Import(directory.GetFiles().OrderBy(y => y.CreationTime), metadata, matchCriteria);

        if (fileId == null)
        {
            _logger.LogDebug("No file returned from import");
            return null;
        }

        _logger.LogDebug("Imported new file {fileId}", fileId.Id);
        return fileId;
    }

    /// <summary>
    /// Applies the filter to the configured target to get queue details, then locates, or
    /// optionally creates, the queue. A null or empty Guid and any exception from Locate both come
    /// back as null, which makes Execute skip the email.
    /// </summary>
    private async Task<Guid?> getQueue(FilterHelper filter, TargetConfiguration targetConfig)
    {
        // This call is outside the try, so an exception here propagates out of Execute and ends
        // the whole run rather than skipping one email.
        var queueDetails = await QueueLookupExtensions.ApplyFilter(targetConfig.Target, filter);
        try
        {
            var queueId = await _queueLocator.Locate(queueDetails, targetConfig.CreateQueues);
            if (queueId == null || queueId == Guid.Empty)
            {
                return null;
            }

            return queueId.Value;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Unable to find queue");
            return null;
        }
    }


    private async Task<IFileInfo> WriteSubjectFromEmail(Message email, DirectoryDisposeHandle directory, UserItemRequestBuilder mailboxClient, bool includeAttachments = true)
    {
        // download email, generate subject file

        await using var messageContentStream = await mailboxClient.Messages[email.Id].Content.GetAsync();
        // The Graph content stream is copied into memory so it can be rewound to position 0 and
        // read by Aspose.Email.
        await using var msgCopy = new MemoryStream();
        messageContentStream.CopyTo(msgCopy);
        msgCopy.Position = 0;

        var subjectFile = directory._directory.CreateFile($"{sanitiseFileName(email.Subject)}.pdf");
        await using (var outStream = subjectFile.OpenWrite())
        {
            await using var ms = new MemoryStream();
            // The EML is converted to MHTML with Aspose.Email. Aspose.Words then loads that MHTML
            // and saves it as PDF into the file named after the sanitised subject.
            var mailMessage = MailMessage.Load(msgCopy, new EmlLoadOptions());
            if (!includeAttachments)
            {
                mailMessage.Attachments.Clear();
            }
            mailMessage.Save(ms, SaveOptions.DefaultMhtml);
            ms.Position = 0;
            var wordDocument = new Document(ms, new Aspose.Words.Loading.LoadOptions { LoadFormat = LoadFormat.Mhtml });
            wordDocument.Save(outStream, SaveFormat.Pdf);
        }

        return subjectFile;
    }

    private async Task DownloadAttachments(Message email, DirectoryDisposeHandle directory, MailFolderItemRequestBuilder mailboxRequest,
        GraphServiceClient client)
    {
        // Attachments are fetched again and paged with PageIterator so that every page is
        // collected. Returning true from the callback keeps the iteration going.
        var attachments = await mailboxRequest.Messages[email.Id].Attachments.GetAsync();
        var attachmentList = new List<Attachment>();
        await PageIterator<Attachment, AttachmentCollectionResponse>
            .CreatePageIterator(client, attachments,
                attachment =>
                {
                    attachmentList.Add(attachment);
                    return true;
                }).IterateAsync();


        // resolve all the attachments
        var fileAttachments = attachmentList.OfType<FileAttachment>().Where(y => !y.IsInline.GetValueOrDefault());

        foreach (var attachment in fileAttachments)
        {
            // Names are sanitised and made unique, so two attachments whose names sanitise to the
            // same value, or one named like the subject PDF, each keep a file of their own.
            var attachmentOutFile = directory._directory.CreateFile(sanitiseFileName(attachment.Name), true);
            await using var outStream = attachmentOutFile.OpenWrite();
            await outStream.WriteAsync(attachment.ContentBytes);
        }
    }

    /// <summary>
    /// Wraps a fresh temporary directory so that disposing the handle removes it along with
    /// everything written inside.
    /// </summary>
    private DirectoryDisposeHandle getTempDirectory()
    {
        var dir = _fileSystem.GetTemporaryDirectory();
        return new DirectoryDisposeHandle(dir);
    }

    /// <summary>
    /// Exposes the directory as a public field because the executor's methods create, move and
    /// enumerate files through it directly.
    /// </summary>
    private class DirectoryDisposeHandle : IDisposable
    {
        public readonly IDirectoryInfo _directory;

        public DirectoryDisposeHandle(IDirectoryInfo directory)
        {
            _directory = directory;
        }

        public void Dispose()
        {
            // A recursive delete, which also removes the numbered subdirectories and all
            // downloaded or copied files.
            _directory.Delete(true);
        }
    }

    /// <summary>
    /// Cleanup runs from the per-email finally block once the import went through, even when
    /// nothing was enqueued. An email that failed to import stays in the folder for the next run.
    /// Any cleanup type other than delete or move falls through to delete.
    /// </summary>
    private async Task handleCleanup(Message email, MicrosoftEmailImport importConfig, MailFolderItemRequestBuilder mailbox)
    {
        // If the delete or move fails, the catch falls back to deleting the email, even when a
        // move was configured.
        try
        {
            switch (importConfig.Cleanup)
            {
                case DeleteCleanup:
                    _logger.LogInformation("Cleanup is deleting email after import");
                    await mailbox.Messages[email.Id].DeleteAsync();
                    break;
                case MoveEmailCleanup cleanup:
                    _logger.LogInformation("Cleanup is moving email after import");
                    var moveOptions = new MovePostRequestBody
                    {
                        DestinationId = cleanup.MoveDestinationFolder
                    };
                    // The destination is the folder id from the move cleanup configuration. The
                    // Graph move request sends the message there.
                    await mailbox.Messages[email.Id].Move.PostAsync(moveOptions);
                    break;
                default:
                    _logger.LogInformation("No cleanup specified. Deleting email");
                    await mailbox.Messages[email.Id].DeleteAsync();
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "An error occurred while cleaning up email. Attempting to cleanup");
            // Retries the delete up to six times, waiting 500, 1000 and so on up to 3000 ms, about
            // 10.5 seconds in total. It stops at the first success, and failures are only logged,
            // so the import itself still counts as done.
            for (var i = 1; i < 7; i++)
            {
                try
                {
                    await Task.Delay(i * 500);
                    await mailbox.Messages[email.Id].DeleteAsync();
                }
                catch (Exception exception)
                {
                    _logger.LogError(exception, "Unable to delete attempt {0} email with id: {1}", i, email.Id);
                    continue;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Builds the context from defaults, the cached global placeholders, the email's fields and the
    /// page, then adds the configured mailbox as "mailbox". getQueue applies this context to the
    /// target configuration.
    /// </summary>
    private FilterHelper getFilter(IIndexingPage page, Message email, MicrosoftEmailImport importConfig)
    {
        var context = _filterBuilder
            .Default()
            .AddGlobalPlaceholders(_settingsManager.Cached)
            .AddMicrosoftEmail(email)
            .AddPage(page);
        context.AddMember("mailbox", importConfig.MailBox);
        return new FilterHelper(context.Build());
    }

    /// <summary>
    /// Supplies Graph with a bearer token by asking the OAuth service for the provider on every
    /// token request. The token reflects whatever the service currently holds, and the request URI
    /// is not looked at. AllowedHostsValidator is never assigned.
    /// </summary>
    private class MicrosoftTokenprovider : IAccessTokenProvider
    {
        private readonly IOAuthService _oAuthService;
        private readonly Guid providerId;

        public MicrosoftTokenprovider(IOAuthService oAuthService, Guid ProviderId)
        {
            _oAuthService = oAuthService;
            providerId = ProviderId;
        }

        public AllowedHostsValidator? AllowedHostsValidator { get; }

        public async Task<string> GetAuthorizationTokenAsync(Uri uri, Dictionary<string, object>? additionalAuthenticationContext = null,
            CancellationToken cancellationToken = default)
        {
            var provider = await _oAuthService.QueryProvider(providerId);
            return provider.AccessToken;
        }
    }

    /// <summary>
    /// Returns null when the connection id is not in the cached settings, is not a Microsoft Graph
    /// connection, has no OAuth provider id, or its provider cannot be found. Execute throws in all
    /// of these cases.
    /// </summary>
    private async Task<GraphServiceClient?> guardProvider(Guid externalConnectionId)
    {
        var connection = _settingsManager.Cached.ExternalConnections
            .FirstOrDefault(y => y.Id == externalConnectionId);

        if (connection == null)
        {
            return null;
        }

        if (connection is not MicrosoftGraphExternalConnection microsoftGraphExternalConnection)
        {
            return null;
        }

        if (microsoftGraphExternalConnection.OAuthProviderId == null)
        {
            return null;
        }

        var provider = await _oAuthService.QueryProvider(microsoftGraphExternalConnection.OAuthProviderId.Value);

        if (provider == null)
        {
            return null;
        }

        // The client holds only the provider id. Tokens are fetched lazily by
        // MicrosoftTokenprovider when Graph requests are sent.
        var graphClient = new GraphServiceClient(
            new BaseBearerTokenAuthenticationProvider(new MicrosoftTokenprovider(_oAuthService, provider.Id)));


        return graphClient;
    }
}
