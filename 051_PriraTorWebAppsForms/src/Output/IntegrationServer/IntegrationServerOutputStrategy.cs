/*
 * Resolves an integration instance from the output settings and builds two filter contexts, a
 * plain one and one that also carries stored passwords and the session's integration password. It
 * then maps the configured settings onto the upload action's default properties template. Output
 * items are run into a fresh temporary directory, and every top-level file found there is then
 * uploaded in turn through the action provider, each under a five-minute pessimistic timeout. The
 * directory exists only for the duration of Run and is deleted recursively in the finally block
 * whether export and upload succeeded or not, and any exception is logged and rethrown to the
 * caller.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Forms.Configuration;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Output.Items;
using PriraTor.WebApps.Indexing.Processing;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Authentication;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Query;
using MassTransit.Internals;
using MediatR.Pipeline;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Timeout;
using IProfile = PriraTor.WebApps.Account.IProfile;

namespace PriraTor.WebApps.Forms.Output.IntegrationServer;

/// <summary>
/// Exports the configured output items and uploads them to the integration given in the output settings.
/// </summary>
internal class IntegrationServerOutputStrategy : IOutputStrategy<IIntegrationServerOutput>
{
    private readonly ILogger<IntegrationServerOutputStrategy> _logger;
    private readonly IntegrationProviderResolver _integrationProviderResolver;
    private readonly IProfileService _profileService;
    private readonly ISessionService _session;
    private readonly FormsReadContext _readContext;
    /// <summary>
    /// Supplies the global placeholders added to both filter contexts.
    /// </summary>
    private readonly SettingsModel _settingsModel;
    private readonly IFileSystem _filesystem;
    /// <summary>
    /// Runs a single output item into a directory; exportFiles calls it once for each configured
    /// item, in order.
    /// </summary>
    private readonly IOutputItemRunner _runnerFactory;
    /// <summary>
    /// Source of the password list, which is added only to the password filter context and never to
    /// the plain one.
    /// </summary>
    private readonly IConnectionStringService _connectionStringService;

    public IntegrationServerOutputStrategy(
        IntegrationProviderResolver integrationProviderResolver, 
        IProfileService          profileService, 
        ISessionService          session, 
        FormsReadContext         readContext,
        SettingsModel    settingsModel,
        IFileSystem      filesystem,
        IOutputItemRunner           runnerFactory, 
        IConnectionStringService connectionStringService,
        ILogger<IntegrationServerOutputStrategy> logger)
    {
        _integrationProviderResolver = integrationProviderResolver;
        _profileService           = profileService;
        _session                  = session;
        _readContext              = readContext;
        _settingsModel            = settingsModel;
        _filesystem               = filesystem;
        _runnerFactory            = runnerFactory;
        _connectionStringService  = connectionStringService;
        _logger                   = logger;
    }

    /// <summary>
    /// The steps depend on each other in sequence: the integration options need both filter
    /// contexts, the upload provider needs those options, and the settings projection needs the
    /// template fetched from that provider. Export must finish before upload, because uploadFiles
    /// sends whatever files are in the directory at that moment.
    /// </summary>
    public async Task Run(IIntegrationServerOutput configuration, OutputStrategyContext context)
    {
        // A default-constructed CancellationToken can never be cancelled, so the integration
        // lookup, the template fetch and the uploads here run until they finish or the upload
        // timeout fires.
        var cancellationToken = new CancellationToken();
        
        // Checked before any database, session or profile work, so an unconfigured output fails
        // fast.
        if (configuration.Settings.InstanceId == null)
        {
            throw new InvalidOperationException("Integration is not configured");
        }
        var  instanceId = configuration.Settings.InstanceId.GetValueOrDefault();
        // The result may be null. buildPasswordFilter then falls back to an empty integration
        // password, and the null session is handed on to ClientAuthorisationFactory as it is.
        var session = await getSession(context);
        
        //Generate a filterbuilder that can be used to output pathurls etc
        //Should not allow outputting contents of the file - will cause a major memory block
        var filterContext = await buildFilter(context);
        //Gets password store
        var filterPasswordContext = await buildPasswordFilter(context, session);
        var  clientAuth = ClientAuthorisationFactory.FromSessionOrDefault(session, instanceId, _logger);
        // The plain filter context goes in first and the password-bearing one last; the third
        // argument is passed as null.
        var integrationOptions = new IntegrationOptions(filterContext, clientAuth,null,filterPasswordContext);

        var integration = await _integrationProviderResolver.ForInstance(instanceId, cancellationToken);
        var uploadProvider  = integration.UploadActions.CreateActionProvider(configuration.Settings.ActionId,integrationOptions);
        var template        = await uploadProvider.GetUploadDefaultPropertiesTemplate(cancellationToken);
        
        // Hydrate the field names to the id's
        var translator = new IntegrationUploadSettingsProjector(_logger, filterContext);
        // Uses the plain filter context, and the same template instance is then passed to every
        // uploadFile call for this run.
        translator.ProjectTo(configuration.Settings, template);
      
        // Declared outside the try so the finally block can reach it; it stays null if
        // createTemporaryDirectory throws, which the null check below covers.
        IDirectoryInfo? tempDir = null;

        try
        {
            // Operate on this internally implying that all the functions depending on it are limited to operating on multiple files in a singular directory only
            tempDir = createTemporaryDirectory();
            await exportFiles(tempDir, context, configuration);
            await uploadFiles(tempDir, configuration, template, uploadProvider, cancellationToken);
            _logger.LogDebug("Upload successful. Returning success result");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error encountered outputting to PriraTor Server");
            // A bare throw rethrows the same exception with its original stack trace after
            // logging.
            throw;
        }
        finally
        {
            _logger.LogDebug("Cleaning up temp directory");

            // The Exists check avoids a delete error when the directory is already gone.
            if (tempDir != null && tempDir.Exists)
            {
                tempDir.Delete(recursive: true);
            }
        }
    }

    /// <summary>
    /// The user id takes precedence: when context.UserId is set, the submission's session id is
    /// never consulted. The boolean result of each TryGet call is not checked, so the method
    /// returns whatever the out argument was set to.
    /// </summary>
    private async Task<ISession?> getSession(OutputStrategyContext context)
    {
        // The form and its submission are loaded untracked because they are only read; the load
        // happens even when the user id alone decides the result.
        var form = await _readContext
            .Forms
            .Include(dto => dto.Submission)
            .AsNoTracking()
            .FirstOrDefaultAsync(y => y.Id == context.Form.Id);

        if (!string.IsNullOrEmpty(context.UserId))
        {
            ISession session;
            _session.TryGetFromUser(context.UserId, out session);
            return session;
        }

        if (!string.IsNullOrEmpty(form.Submission.SessionId))
        {
            ISession session;
            _session.TryGet(form.Submission.SessionId, out session, true);
            return session;
        }

        return null;
    }

    /// <summary>
    /// The builder chain adds defaults, global placeholders, bundle metadata, the form and then the
    /// profile summary for context.UserId. Run calls this without a filePath, so AddFilePath is
    /// skipped here.
    /// </summary>
    private async Task<IFilterContext> buildFilter(OutputStrategyContext context, string? filePath = null)
    {
        var injectorBuilder = new FilterContextBuilderFactory().Default()
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(context.Bundle.Metadata)
            .AddForm(context.Form);
        
        var profile = await _profileService.GetSummary(context.UserId);
        
        injectorBuilder.AddUser(profile);

        if (!string.IsNullOrEmpty(filePath))
        {
            injectorBuilder.AddFilePath(filePath);
        }

        return injectorBuilder.Build();
    }
    
    /// <summary>
    /// Same chain as buildFilter, plus the connection-string passwords and the session's credential
    /// password. A null session or null credentials yields an empty string instead.
    /// </summary>
    private async Task<IFilterContext> buildPasswordFilter(OutputStrategyContext context, ISession session, string? filePath = null)
    {
        var injectorBuilder = new FilterContextBuilderFactory().Default()
            .AddGlobalPlaceholders(_settingsModel)
            .AddMetadata(context.Bundle.Metadata)
            .AddPasswords(_connectionStringService.GetPasswords() )
            .AddIntegrationCredentials(session?.Credentials?.Password ?? string.Empty)
            .AddForm(context.Form);
        
        var profile = await _profileService.GetSummary(context.UserId);
        
        injectorBuilder.AddUser(profile);

        if (!string.IsNullOrEmpty(filePath))
        {
            injectorBuilder.AddFilePath(filePath);
        }

        return injectorBuilder.Build();
    }

    private async Task uploadFile(IIntegrationUploadActionProvider uploadProvider,
        UploadDefaultPropertiesTemplate template,
        UploadFileInfo fileInfo,
        CancellationToken cancellationToken)
    {
        // With TimeoutStrategy.Pessimistic, Polly stops waiting after five minutes even if the
        // delegate ignores its token, and throws TimeoutRejectedException. The delegate receives a
        // token that also observes the outer cancellationToken.
        var timeoutPolicy = Policy.TimeoutAsync(TimeSpan.FromMinutes(5), TimeoutStrategy.Pessimistic);
       

        var task = await timeoutPolicy.ExecuteAsync(async timeoutCancellation => 
            await uploadProvider.UploadDocument(template, fileInfo, timeoutCancellation), cancellationToken);

        // A null result becomes a generic exception, which stops the remaining uploads and reaches
        // Run's catch block.
        if (task == null)
        {
            _logger.LogError("Upload failed to return in a timely manner");
            throw new Exception("An error occured while uploading");
        }

        // Failed and Cancelled both throw with the upload id and message, while Succeeded only
        // logs. Any other status matches no case, so the caller simply moves on to the next file.
        switch (task.StatusCode)
        {
            case UploadTaskStatus.Failed:
            case UploadTaskStatus.Cancelled:
                _logger.LogError("Upload {uploadId} failed. {message}", task.Id, task.StatusMessage);
                _logger.LogDebug("{@task}", task);
                throw new Exception(
                    $"An error occured while uploading to integration. uploadId: {task.Id} - message: {task.StatusMessage}");

            case UploadTaskStatus.Succeeded:
                _logger.LogInformation("Upload {uploadId} succeeded. {message}", task.Id, task.StatusMessage);
              
                break;
       }

    }

    /// <summary>
    /// Items run one after another with CancellationToken.None; an exception from one item skips
    /// the rest and propagates to Run, which still deletes the directory.
    /// </summary>
    private async Task exportFiles(IDirectoryInfo tempDir,
        OutputStrategyContext context,
        IIntegrationServerOutput configuration)
    {
        _logger.LogDebug("Outputting files to {path}", tempDir.FullName);
        foreach (var item in configuration.Items)
        {
            _logger.LogDebug("Creating runner for {item}", item);
            
            await _runnerFactory.Run(tempDir, item, context.Bundle, CancellationToken.None);
        }

        _logger.LogDebug("Finished outputs");
    }

    /// <summary>
    /// Only files directly inside the directory are listed, and they upload sequentially, so the
    /// first failure leaves later files unsent.
    /// </summary>
    private async Task uploadFiles(IDirectoryInfo tempDir, 
        IIntegrationServerOutput configuration, 
        UploadDefaultPropertiesTemplate template, 
        IIntegrationUploadActionProvider uploadProvider,
        CancellationToken cancellationToken)
    {
        _logger.LogDebug("Attempting to upload files in directory {path}", tempDir);
        _logger.LogDebug("Number of files to upload {count}", tempDir.GetFiles().Count());
        
        foreach (var file in tempDir.GetFiles())
        {
            // Each file is copied fully into memory, which gives the provider a stream with a
            // known Length. The file handle is closed before the upload starts, and the memory
            // stream is disposed at the end of each iteration.
            using var memStream = new MemoryStream();

            await using (var stream = file.Open(FileMode.Open))
            {
                await stream.CopyToAsync(memStream, cancellationToken);
            }

            // Rewinding after the copy matters: without it the provider would read from the end of
            // the stream and see zero bytes.
            memStream.Position = 0;
            
            var fileInfo = new UploadFileInfo()
                               {
                                   Name   = file.Name,
                                   Length = memStream.Length,
                                   Stream = memStream
                               };
            
           await uploadFile(uploadProvider, template, fileInfo, cancellationToken);
        }
    }

    private IDirectoryInfo createTemporaryDirectory()
    {
        _logger.LogDebug("Creating temporary directory for accumulating files for upload to PriraTor Server");

        // A new GUID folder under the system temp path keeps concurrent runs from sharing files.
        var guid    = Guid.NewGuid().ToString("D");
        var tempDir = _filesystem.Path.Combine(_filesystem.Path.GetTempPath(), guid);

        var result = _filesystem.DirectoryInfo.FromDirectoryName(tempDir);
            result.Create();

        _logger.LogDebug("Created temporary directory {path}", result.FullName);
        return result;
    }
}
