/*
 * Sends an email for one processing stage and reports the stage result. Execute loads the user's
 * profile and the file, then builds a placeholder filter context from the user, page, settings,
 * metadata, frontends, action, stages and indexing item. sendMessage then builds the message
 * through that filter, can attach output written to a temporary directory, and sends it through
 * the SMTP service. The HTML view embeds a logo referenced by content id LogoImage. An exception
 * raised while building or sending the message is logged and returned as an error result rather
 * than thrown.
 */
using System.IO.Abstractions;
using System.Net.Mail;
using System.Text;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Logging;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Shared;
using PriraTor.WebApps.Common.Util.Filesystem;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Templates.Email;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using PriraTor.WebApps.Account;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class SmtpProcessorStageV2Executor : StageExecutorBase<SmtpProcessorStage>
{
    /// <summary>
    /// Relative to Environment.CurrentDirectory; getLogo uses it only when no file exists at
    /// CustomLogoPath.
    /// </summary>
    public const string LogoPath = "wwwroot/content/logo.png";
    
    /// <summary>
    /// getLogo checks this first on the injected file system, and when present it replaces the
    /// default logo.
    /// </summary>
    public const string CustomLogoPath = "~/App_Data/Customisation/logo.png";
    
    private readonly IProfileService _profileService;

    private readonly IActionLocator _actionLocator;

    private readonly IFileStorageService _fileService;

    private readonly SettingsModel _settings;

    private readonly IOutputFileGenerator _outputGenerator;

    private readonly IFileSystem _filesystem;
    
    private readonly IPageManagementService _pageManagementService;

    private readonly IndexingReadContext _indexingReadModel;

    private readonly ISmtpService _smtpService;
    /// <summary>
    /// Receives its own constructor argument: buildFilter reads global placeholders and item data
    /// from it, while buildMessage reads notification settings from _settings.
    /// </summary>
    private readonly SettingsModel _settingsModel;
    private readonly IEmailTemplateService _emailTemplateService;
    private readonly ILogger<SmtpProcessorStageV2Executor> _logger;

    public SmtpProcessorStageV2Executor(IProfileService profileService,
        IActionLocator actionLocator, IFileStorageService fileService,
        SettingsModel settings, IOutputFileGenerator outputGenerator, IFileSystem filesystem,
        IPageManagementService pageManagementService,
        IndexingReadContext indexingReadModel,
        ISmtpService smtpService, SettingsModel settingsModel, ILogger<SmtpProcessorStageV2Executor> logger, IEmailTemplateService emailTemplateService)
    {
        _profileService = profileService;
        _actionLocator = actionLocator;
        _fileService = fileService;
        _settings = settings;
        _outputGenerator = outputGenerator;
        _filesystem = filesystem;
        _pageManagementService = pageManagementService;
        _indexingReadModel = indexingReadModel;
        _smtpService = smtpService;
        _settingsModel = settingsModel;
        _logger = logger;
        _emailTemplateService = emailTemplateService;
    }

    /// <summary>
    /// The steps run in this order because the filter needs the profile and the file's metadata,
    /// and the message needs the filter. Failures while getting the profile, file or filter reach
    /// the caller; only failures inside sendMessage's try become an error result.
    /// </summary>
    public override async Task<ProcessorStageV2Result> Execute(SmtpProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Getting profile for user: " + context.UserId);
        var profile = await _profileService.GetSummary(context.UserId);
        
        _logger.LogInformation($"Getting file with id: {context.FileId}");
        var file = await _fileService.Get(context.FileId, cancellationToken);
        
        _logger.LogInformation("Building filter for email");
        var filter = await buildFilter(context, file, profile);
        
        _logger.LogInformation("Created filter for email");
        
        return await sendMessage(configuration, filter, file, cancellationToken, context);
    }

    /// <summary>
    /// Null when no action is found for the id, because the null-conditional access yields null
    /// instead of throwing.
    /// </summary>
    private IEnumerable<IFrontEnd>? getActionFrontends(ProcessorStageV2Context context)
    {
        return _actionLocator.For(context.ActionId)?.Frontends;
    }

    private async Task<ProcessorStageV2Result> sendMessage(SmtpProcessorStage configuration, IFilterContext filter, IFile file, CancellationToken cancellationToken,
        ProcessorStageV2Context context)
    {
        // Resolved before the try, so a failure here reaches the caller instead of becoming an
        // error result.
        var page = getPage(context.PageId);
        try
        {
            IMetadataCollection metadata = null;
            using (var message = await buildMessage(configuration, file, filter))
            {
                // The finally below disposes the message, releasing attachment streams, before
                // this inner using disposes the handle and deletes the temporary directory. When
                // attachments are skipped the handle is null, and using does nothing with null.
                using(await addAttachments(message, cancellationToken, context, configuration.Selection.OutputFormat, file, page, configuration.Naming, configuration.Selection, true, configuration.IncludeMetadata, configuration.IncludeAttachments))
                {
                    try
                    {
                        _logger.LogDebug("Sending email");
                        await _smtpService.SendEmail(message, "RIA Smtp Stage", context.StageId.ToString());
                        _logger.LogInformation("Email successfully sent");
                    
                        metadata = buildMetadata(message);
                    }
                    catch(Exception e)
                    {
                        _logger.LogError(e, "An error occurred");
                        // Rethrown so the outer catch turns the failure into an error result that
                        // carries the stage alias.
                        throw;
                    }
                    finally
                    {
                        message.Dispose();
                    }
                }
            }
            
            // Index decides the flow, as in every other stage: true ends processing with the item
            // sent for indexing once the email is sent, false lets later stages run.
            return new ProcessorStageV2Result
            {
                Status = configuration.Index ? ResultStatus.Halt : ResultStatus.Continue,
                Metadata = metadata,
                StageName = configuration.Alias
            };
        }
        catch(Exception e)
        {
            _logger.LogError(e, "Failed to send message");
            return ProcessorStageV2Result.Error(configuration.Alias, "Failed to send message", e);
        }
    }

    /// <summary>
    /// Returns an empty collection whatever the message holds, so a successful send adds no
    /// metadata to the result.
    /// </summary>
    private IMetadataCollection buildMetadata(MailMessage message)
    {
        return MetadataCollection.Empty;
    }

    private IIndexingPage getPage(string? pageId)
    {
        return _pageManagementService.GetPage<IIndexingPage>(pageId);
    }

    /// <summary>
    /// Every address, the subject and the body pass through the filter, so configured values may
    /// contain placeholders. To is always added, while Cc, Bcc and ReplyTo are added only when the
    /// raw setting is non-blank and its resolved value is non-empty.
    /// </summary>
    private async Task<MailMessage> buildMessage(SmtpProcessorStage configuration, IFile file, IFilterContext filterContext)
    {
        var filter = new FilterHelper(filterContext);
        var settings = _settings.NotificationSettings;

        // The address and the display name are resolved separately and then combined by the
        // notification settings.
        var from = settings.GetMailAddress((string)(await filter.Process(configuration.From)),
            (string)(await filter.Process(configuration.FromName)));
        
        var to = await filter.Process(configuration.To);
        _logger.LogDebug("From: {0}, to: {1}", from.Address, to);
        var mailMessage = new MailMessage();
        mailMessage.From = from;

        // MailAddressCollection.Add parses a comma-separated list, so a resolved value holding two
        // comma-separated addresses adds two recipients.
        mailMessage.To.Add((string)to);

        if (!configuration.Cc.IsNullOrWhitespace())
        {
            var cc = await filter.Process(configuration.Cc);
            // Empty resolved values are skipped because MailAddressCollection.Add rejects an empty
            // string.
            if (!string.IsNullOrEmpty((string)cc))
            {
                mailMessage.CC.Add((string)cc);
                _logger.LogDebug("Cc: {0}", cc);
            }        
        }

        if (!configuration.Bcc.IsNullOrWhitespace())
        {
            var bcc = await filter.Process(configuration.Bcc);
            if (!string.IsNullOrEmpty((string)bcc))
            {
                mailMessage.Bcc.Add((string)bcc);
                _logger.LogDebug("Bcc: {0}", bcc);
            }
        }

        if (!configuration.ReplyTo.IsNullOrWhitespace())
        {
            var replyTo = await filter.Process(configuration.ReplyTo);
            if (!string.IsNullOrEmpty((string)replyTo))
            {
                mailMessage.ReplyToList.Add((string)replyTo);
                _logger.LogDebug("ReplyTo: {0}", replyTo);
            }
        }

        // A null subject is treated as empty so the filter always receives a string.
        mailMessage.Subject = (string)(await filter.Process(configuration.Subject ?? string.Empty));
        
        var body = configuration.Body ?? string.Empty;
        
        // Only Template replaces the body; every other body type keeps the configured text.
        switch (configuration.BodyType)
        {
            // If it's a template load the content
            case (EmailBodyType.Template):
                // Thrown inside sendMessage's try, so a template body type with no template id
                // ends as an error result.
                if (!configuration.EmailTemplateId.HasValue)
                {
                    throw new Exception("No email template selected");
                }
                var template = await _emailTemplateService.LoadTemplate(configuration.EmailTemplateId.Value);
                // A missing template or null content produces an empty body rather than a failure.
                body = template?.Content ?? string.Empty;
                break;
        }
        
        // Repeated because a resolved value can itself contain placeholders, for example template
        // text that expands into text holding another placeholder. The loop stops only when no
        // placeholders remain.
        while (PlaceholderHelpers.ContainsPlaceholders(body))
        {
            body = (string)(await filter.Process(body));
        }

        mailMessage.Body = body;
        // Line breaks become <br/> because the body is sent as HTML; only the exact
        // Environment.NewLine sequence is matched.
        mailMessage.Body = mailMessage.Body.Replace(Environment.NewLine, "<br/>");
        
        // The HTML view carries the same body plus the linked logo, so the cid:LogoImage reference
        // in siteLogo can display inline.
        AlternateView htmlView = AlternateView.CreateAlternateViewFromString(mailMessage.Body, Encoding.Default, "text/html");
        addLogo(htmlView);
        mailMessage.AlternateViews.Add(htmlView);
        
        return mailMessage;
    }

    /// <summary>
    /// Returns a handle whose disposal deletes the temporary directory, or null when attachments
    /// are disabled. The caller must keep the handle until sending is done, because the attachments
    /// refer to files in that directory.
    /// </summary>
    private async Task<IDisposable> addAttachments(MailMessage mailMessage, CancellationToken cancellationToken,
        ProcessorStageV2Context context, DirectoryOutputFormat outputFormat, IFile file, IIndexingPage page,
        UploadNamingSettings naming, OutputSelection selection, bool uniqueName, bool includeMetadata, bool includeAttachments = true )
    {
        if (!includeAttachments)
        {
            _logger.LogDebug("Skipping attachments");
            return null;
        }
        
        _logger.LogDebug("Adding attachments"); 
        var directory = await generateAttachments(context, outputFormat, file, page, cancellationToken, naming,
            selection, uniqueName, includeMetadata);

        foreach (var f in directory.EnumerateFiles())
        {
            _logger.LogDebug("Adding attachment: {0}", f.Name);                
            await using var stream = f.OpenRead();
            // Takes the first MIME type known for the file name's extension, or null when none is
            // known.
            var mimeType = MimeTypeMap.List.MimeTypeMap.GetMimeType(f.Name).FirstOrDefault();
            mailMessage.Attachments.Add(new Attachment(f.FullName, mimeType));
        }
        
        return new DirectoryDisposeHandle(directory);
    }

    /// <summary>
    /// Each call gets a new temporary directory from the injected file system, and the output
    /// generator writes the selected output for the file into it.
    /// </summary>
    private async Task<IDirectoryInfo> generateAttachments(ProcessorStageV2Context context, DirectoryOutputFormat outputFormat, IFile file,
        IIndexingPage page, CancellationToken cancellationToken, UploadNamingSettings naming,
        OutputSelection selection, bool uniqueName, bool includeMetadata)
    {
        var directory = _filesystem.GetTemporaryDirectory();

        await _outputGenerator.Output(context, _logger, outputFormat, directory.FullName, file, page,
            cancellationToken, naming,
            selection, uniqueName, includeMetadata);
        return directory;
    }

    private async Task<IFilterContext> buildFilter(ProcessorStageV2Context context, IFile file,
        IProfile profile)
    {
        // Inline image markup that templates can reach as the siteLogo member; its cid matches the
        // ContentId set in addLogo.
        var siteLogo = "<img alt=\"NORVETRALogo\" src=\"cid:LogoImage\" id=\"NORVETRALogo\" width=\"327\" style=\"width: 100 %; max-width: 327px;\"> ";
        
        // Combines every data source that templates can reference into one filter context. GetItem
        // is awaited inline, so if no item matches the id, AddItem receives null.
        var filter = new FilterContextBuilderFactory().Default()
            .AddUser(profile)
            .AddPage(_pageManagementService.GetPage(context.PageId)) 
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(context.Metadata)
            .AddFileMetadata(file.Metadata)
            .AddFrontends(context.Frontends, getActionFrontends(context))
            .AddAction(_actionLocator.For(context.ActionId))
            .AddStages(context.Stages)
            .AddItem(await GetItem(context.ItemId), _settingsModel)
            .AddMember("siteLogo", siteLogo)
            .Build();

        return filter;
    }

    /// <summary>
    /// The parameter is the HTML view, not the message; the logo stream opened here is handed to
    /// the linked resource.
    /// </summary>
    private void addLogo(AlternateView mailMessage)
    {
        LinkedResource imageContent = new LinkedResource(getLogo().OpenRead())
        {
            ContentId = "LogoImage",
            ContentType =
            {
                MediaType = "image/png"
            }
        };
        mailMessage.LinkedResources.Add(imageContent);
    }    
    
    private IFileInfo getLogo()
    {
        // Falls back to the logo under the working directory when no custom logo exists.
        return _filesystem.File.Exists(CustomLogoPath) ? _filesystem.FileInfo.FromFileName(CustomLogoPath) : _filesystem.FileInfo.FromFileName(Path.Combine(Environment.CurrentDirectory, LogoPath));
    }

    private async Task<ItemDto> GetItem(Guid itemId)
    {
        // Reads the item with its queue and file loaded and without change tracking; returns null
        // when no item has the id.
        var item = await _indexingReadModel.Items.AsNoTracking()
            .Include(i => i.Queue)
            .Include(i => i.File)
            .FirstOrDefaultAsync(y => y.Id == itemId);
        return item;
    }
}

/// <summary>
/// Ties the temporary attachment directory's lifetime to a using block; Dispose deletes the
/// directory with all its files.
/// </summary>
internal class DirectoryDisposeHandle(IDirectoryInfo directory) : IDisposable
{
    private readonly IDirectoryInfo _directory = directory;

    public void Dispose()
    {
        _directory.Delete(true);
    }
}
