/*
 * Uploads parts of an incoming SMTP message to Azure Blob Storage as a rule action runner. Run
 * uses the action's file selection to choose what to upload: the decoded attachments, the body
 * rendered to PDF through an MHTML conversion, or the whole message re-saved by Aspose.Email. Each
 * produced stream is rewound and passed to OutputFileToAzure. That method builds a blob file
 * system from the action's external connection and container, resolves the output directory
 * through placeholder filters, and copies the stream into a named file. Filter contexts carry
 * message and global placeholders, and only the connection step adds decrypted stored passwords.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Abstractions;
using System.Linq;
using Aspose.Pdf;
using Azure.Storage.Blobs;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.Administration.Infrastructure.SmtpRules.Actions;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.IO.StreamCopy;
using MediatR;
using MimeKit;
using Polly;
using AsposeMessage = Aspose.Email.MailMessage;
using AsposeSaveOptions = Aspose.Email.SaveOptions;
using PriraTor.WebApps.Encryption;
using Serilog;

namespace PriraTor.WebApps.SMTP.Rules.Actions;

public class AzureBlobActionRunner : IActionRunner<AzureBlobAction>
{
    private readonly ILogger _logger = Log.ForContext<AzureBlobActionRunner>();
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper  _encryptionHelper;
    private readonly IMediator _mediator;
    private readonly AzureStorageConnectionFactory _azureStorageConnectionFactory;

    public AzureBlobActionRunner( 
        IMediator mediator, 
        SettingsManager settingsManager, 
        IEncryptionHelper encryptionHelper, 
        AzureStorageConnectionFactory azureStorageConnectionFactory
    )
    {
        _mediator = mediator;
        _settingsManager = settingsManager;
        _encryptionHelper = encryptionHelper;
        _azureStorageConnectionFactory = azureStorageConnectionFactory;
    }


    /// <summary>
    /// Dispatches on FileSelection. A value not listed here uploads nothing, and every run that
    /// completes reports success, so failures surface only as exceptions thrown by the handlers.
    /// </summary>
    public async Task<IActionResult> Run(AzureBlobAction action, IActionContext context,
        CancellationToken cancellationToken)
    {
        var message = context.Mime;
        
        
        switch (action.FileSelection)
        {
            case SmtpAttachmentFileSelection.Attachments:
                await handleAttachments(context, message, action, cancellationToken);
                break;
            case SmtpAttachmentFileSelection.Body:
                await handleEmailBody(context, message, action, cancellationToken);
                break;
            case SmtpAttachmentFileSelection.Raw:
                await handleRawEmail(context, message, action, cancellationToken);
                break;
            // Uploads the attachments when the message has any, and otherwise falls back to the
            // rendered body PDF.
            case SmtpAttachmentFileSelection.BodyOnFail:
            {
                if (message.Attachments.Any())
                {
                    await handleAttachments(context, message, action, cancellationToken);
                }
                else
                {
                    await handleEmailBody(context, message, action, cancellationToken);
                }
                break;
                
            }
        }

        return ActionResult.Success(true);
    }

    private async Task handleRawEmail(IActionContext context, MimeMessage message, AzureBlobAction action,
        CancellationToken cancellationToken)
    {
        await using var mimeStream = new MemoryStream();
        message.WriteTo(mimeStream, cancellationToken);
        // The MIME form is rewound so Aspose loads it from the start.
        mimeStream.Position = 0;
        var asposeMessage = AsposeMessage.Load(mimeStream);
        await using var emlStream = new MemoryStream();
        asposeMessage.Save(emlStream, AsposeSaveOptions.DefaultEmlx);
        // Rewound because the upload copies from the stream's current position.
        emlStream.Position = 0;
        // The name is made unique per call by the current UTC tick count.
        var fileName = $"mail_{DateTimeOffset.UtcNow.Ticks}.eml";
        await OutputFileToAzure(context, action, emlStream, fileName);
    }

        /// <summary>
        /// Renders the body to PDF in three steps: MIME becomes an Aspose.Email message, that
        /// message is saved as MHTML, and the MHTML is loaded by Aspose.Pdf and saved as PDF. Each
        /// intermediate stream is rewound before the next reader consumes it.
        /// </summary>
        private async Task handleEmailBody(IActionContext context, MimeMessage message, AzureBlobAction action, CancellationToken cancellationToken)
    {
        await using var mimeStream = new MemoryStream();
        message.WriteTo(mimeStream, cancellationToken);
        mimeStream.Position = 0;
        var asposeMessage = AsposeMessage.Load(mimeStream);
        await using var pdfStream = new MemoryStream();
        asposeMessage.Save(pdfStream, AsposeSaveOptions.DefaultMhtml);
        pdfStream.Position = 0;
        var asposeDocument = new Document(pdfStream, new MhtLoadOptions());
        await using var ms = new MemoryStream();
        asposeDocument.Save(ms, SaveFormat.Pdf);
        addMessageMetadata(context, context.Summary);
        ms.Position = 0;
        var fileName = $"EmailBody_{DateTimeOffset.UtcNow.Ticks}.pdf";

        await OutputFileToAzure(context, action, ms, fileName);
    }


    /// <summary>
    /// Uploads every attachment as its own blob. An embedded message is written in MIME form, a
    /// regular part is decoded from its transfer encoding, and any other entity type is logged and
    /// skipped.
    /// </summary>
    private async Task handleAttachments(IActionContext context, MimeMessage message, AzureBlobAction action,
        CancellationToken cancellationToken)
    {
        foreach (var attachment in message.Attachments)
        {
            if (!attachment.IsAttachment)
                _logger.Debug("Content is not an attachment. Skipping");
            using var ms = new MemoryStream();
            switch (attachment)
            {
                case MessagePart part:
                    await part.Message.WriteToAsync(ms, cancellationToken);
                    break;

                case MimePart part:
                    await part.Content.DecodeToAsync(ms, cancellationToken);
                    break;
                default:
                    _logger.Warning("Attachment {attachment} unsupported", attachment);

                    continue;
            }


            //Add metadata to context
            addMessageMetadata(context, context.Summary);
            ms.Position = 0;

            // Prefers the Content-Disposition file name, then the Content-Type name. When both are
            // null the helper returns null, and a tick-based name such as attachment_<ticks> is
            // used.
            var fileName = getAttachmentFileName(attachment.ContentDisposition.FileName ?? attachment.ContentType.Name)
                ?? $"attachment_{DateTimeOffset.UtcNow.Ticks}";

            await OutputFileToAzure(context, action, ms, fileName);
        }
    }

    /// <summary>
    /// Keeps only the final path segment. Backslashes become slashes so both separators are
    /// stripped on any OS, e.g. "docs\\a.pdf" becomes "a.pdf". Empty, "." and ".." results are
    /// replaced by a tick-based name.
    /// </summary>
    private static string getAttachmentFileName(string name)
    {
        if (name == null)
            return name;
        var baseName = Path.GetFileName(name.Replace('\\', '/'));
        if (string.IsNullOrWhiteSpace(baseName) || baseName == "." || baseName == "..")
            return $"attachment_{DateTimeOffset.UtcNow.Ticks}";
        return baseName;
    }

    /// <summary>
    /// Creates a new blob file system and resolves the directory on every call, so each file
    /// repeats the connection lookup and password decryption. The caller must rewind fileStream,
    /// since CopyTo starts at its current position.
    /// </summary>
    private async Task OutputFileToAzure(IActionContext context, AzureBlobAction action , Stream fileStream,
        string fileName)
    {
        var azureFileSystem = await CreateFileSystem(context, action);

        var directoryInfo = await createDirectory(context, action, azureFileSystem);
        
        using var outputStream = directoryInfo.CreateFile(fileName, true).OpenWrite();
        fileStream.CopyTo(outputStream);
    }

    /// <summary>
    /// Expands placeholders in OutputDirectory using message and global values only, without
    /// passwords. The path resolver then places the resulting directory under the container.
    /// </summary>
    private async Task<IDirectoryInfo> createDirectory(IActionContext context, AzureBlobAction action,
        IFileSystem azureFileSystem)
    {
        var filterContext = new FilterHelper(buildFilter(context), null);
        var container = action.OutputDirectory;
        container = (string) await filterContext.Process(action.OutputDirectory);
        _logger.Debug("Output path: {path}", container);

        // An empty, whitespace-only or bare "/" result falls back to the action's raw Container
        // text rather than to its expanded value.
        if (string.IsNullOrEmpty(container) || container == "/" || string.IsNullOrWhiteSpace(container))
        {
            container = action.Container;
        }

        return azureFileSystem.DirectoryInfo.FromDirectoryName(container);
    }

    /// <summary>
    /// Adds a nested "message" object and flat message* keys with the same values. If the context
    /// has no collection, a new one is filled and returned.
    /// </summary>
    private IMetadataCollection addMessageMetadata(IActionContext context, MessageSummary message)
    {
        var metadata = context.Metadata ?? new MetadataCollection();

        var addressTo = message.To.Select(t => new SingleMetadataItem("value", t));

        var messageItem = new ObjectMetadataItem("message");
        messageItem.Add(new SingleMetadataItem("address.from", message.From));
        messageItem.Add(new CollectionMetadataItem("address.to", addressTo));
        messageItem.Add(new SingleMetadataItem("subject", message.Subject));
        messageItem.Add(new SingleMetadataItem("timestamp", context.Mime.Date.ToString()));
        messageItem.Add(new SingleMetadataItem("host", message.Host));
        metadata.Add(messageItem);

        // The To list must hold at least one address, because First throws on an empty sequence.
        // Only the first recipient is kept in the flat key.
        metadata.Add(new SingleMetadataItem("messageAddressTo", message.To.First()));
        metadata.Add(new SingleMetadataItem("messageAddressFrom", message.From));
        metadata.Add(new SingleMetadataItem("messageSubject", message.Subject));
        metadata.Add(new SingleMetadataItem("messageTimeStamp", context.Mime.Date.ToString()));
        metadata.Add(new SingleMetadataItem("messageHost", message.Host));

        return metadata;
    }

    [SuppressMessage("Major Code Smell", "S4457:Parameter validation in \"async\"/\"await\" methods should be wrapped", Justification = "false positive")]
    public async Task<IActionResult> Run(IAction action, IActionContext context, CancellationToken cancellationToken)
    {
        if (action is not AzureBlobAction azureBlobAction)
            throw new InvalidOperationException("Action is not supported for this runner");
        return await Run(azureBlobAction, context, cancellationToken);
    }

    /// <summary>
    /// Every Azure upload counts against quota, whatever the action settings are.
    /// </summary>
    public Task<bool> ConsumesQuota(IAction ruleAction) => Task.FromResult(true);

    /// <summary>
    /// Builds placeholder values from the message summary and global settings. Decrypted passwords
    /// are added only when includePasswords is set, which CreateFileSystem does.
    /// </summary>
    private IFilterContext buildFilter(IActionContext context, bool includePasswords = false)
    {
        var b = new FilterContextBuilderFactory().Default()
            .AddMessage(context.Summary)
            .AddGlobalPlaceholders(_settingsManager);
        if (includePasswords)
            b.AddPasswords(getPasswords());
        return b.Build();
    }

    /// <summary>
    /// Skips stores with empty values and decrypts each remaining one under its store name.
    /// </summary>
    private List<FilterPrimitive<string>> getPasswords()
    {
        return _settingsManager.Cached.ConnectionPasswordStores.Where(p=> !string.IsNullOrEmpty(p.Value))
            .Select(y =>
                new FilterPrimitive<string>(
                    y.Name,
                    _encryptionHelper.Decrypt(y.Value),
                    null,
                    null
                ))
            .ToList();
    }

    /// <summary>
    /// Passes the password-bearing filter to the connection factory, then reuses the same filter to
    /// expand the container name for the path resolver.
    /// </summary>
    private async Task<IFileSystem> CreateFileSystem(IActionContext context, AzureBlobAction action)
    {
        var filterContext = new FilterHelper(buildFilter(context, true), null);
        var account = await _azureStorageConnectionFactory.GetBlobServiceClient(
            action.ExternalConnectionId,
            action.Container,
            filterContext);
        return new ManualAzureBlobFilesystem(await getPathResolver(action, filterContext), account);
    }

    /// <summary>
    /// Throws when Container expands to null or empty, because blob paths would have no container
    /// to sit under.
    /// </summary>
    private async Task<IPathResolverHelper> getPathResolver(AzureBlobAction action, FilterHelper filterContext)
    {
        var result = await filterContext.Process(action.Container);

        if (string.IsNullOrEmpty((string?) result))
        {
            throw new Exception($"Unable to resolve container '{action.Container}', result: '{result}'");
        }

        var pathResolver = new BlobPathResolverHelper((string) result);
        return pathResolver;
    }

    private class BlobPathResolverHelper : IPathResolverHelper
    {
        public BlobPathResolverHelper(string container)
        {
            Container = container;
        }

        public string Container { get; }

        /// <summary>
        /// With container "inbox", the path "reports/a.pdf" becomes "inbox/reports/a.pdf" and "~/x"
        /// becomes "inbox/x". Rooted paths and paths already starting with "inbox/" are returned
        /// unchanged.
        /// </summary>
        public string Resolve(string path)
        {
            if (Container != null)
            {
                if (Path.IsPathRooted(path)) return path;
                if (path.StartsWith(Container + "/")) return path;
                return Path.Combine(Container + "/", path.TrimStart('~', '/'));
            }

            if (Path.IsPathRooted(path)) return path;
            // Without a container, relative paths resolve against the process working directory.
            return Path.Combine(Directory.GetCurrentDirectory(), path.TrimStart('~', '/'));
        }
    }
}
