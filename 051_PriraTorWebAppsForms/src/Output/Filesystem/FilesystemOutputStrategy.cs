/*
 * Writes a bundle's output items into a directory on the file system. Run first resolves the
 * configured path, replacing placeholders from the bundle metadata, the form, the global settings,
 * the submission and the submitting user. It creates the directory when it is missing, then passes
 * that directory to the item runner once for each configured item, in order.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Forms.Output.Items;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;
using PriraTor.WebApps.Bundle;
using System.Threading;

namespace PriraTor.WebApps.Forms.Output.Filesystem;

public class FilesystemOutputStrategy : IOutputStrategy<IFilesystemOutput>
{
    private readonly IFileSystem _filesystem;
    private readonly FilterContextBuilderFactory _filterFactory;
    private readonly ILogger<FilesystemOutputStrategy> _logger;
    private readonly IOutputItemRunner _runnerFactory;
    private readonly SettingsModel _settingsModel;
    private readonly IProfileService _profileService;
        
    public FilesystemOutputStrategy(IFileSystem filesystem,
        IOutputItemRunner runnerFactory,
        SettingsModel settingsModel,
        IProfileService profileService,
        ILogger<FilesystemOutputStrategy> logger)
    { 
        _filesystem = filesystem;
        _filterFactory = new FilterContextBuilderFactory();
        _runnerFactory = runnerFactory;
        _settingsModel = settingsModel;
        _profileService = profileService;
        _logger = logger;
    }
        
    public async Task Run(IFilesystemOutput configuration, OutputStrategyContext context)
    {
        var directory = await createDirectory(configuration, context.Bundle, context);
        await outputFiles(directory, configuration, context.Bundle);
    }

    private async Task outputFiles(IDirectoryInfo directory, IFilesystemOutput output, IBundle submission)
    {
        _logger.LogDebug("Outputting files to {0}", [directory.FullName]);

        // Items run one at a time and cannot be cancelled, and an exception from one item stops
        // the remaining items.
        foreach (var item in output.Items)
        {
            _logger.LogDebug("Creating runner for {item}", item);
            await _runnerFactory.Run(directory, item, submission, CancellationToken.None);
        }
            
        _logger.LogDebug("Finished outputs");
    }
        
    private async Task<IDirectoryInfo> createDirectory(IFilesystemOutput output, IBundle submission,
        OutputStrategyContext context)
    {
        // The profile is looked up for context.UserId without an empty check, and the result is
        // added to the filter context as it is.
        var user = await _profileService.GetSummary(context.UserId);
        var filterContext = _filterFactory.Default()
            .AddMetadata(submission.Metadata)
            .AddForm(context.Form)
            .AddGlobalPlaceholders(_settingsModel)
            .AddBundleSubmission(submission)
            .AddUser(user)
            .Build();
            
        string temp = output.Path;
            
        // Placeholder processing runs only when the path contains filters; a plain path is used
        // unchanged.
        if (FilterHelper.ContainsFilters(temp))
        {
            var filterHelper = new FilterHelper(filterContext);

            temp = (string)await filterHelper.Process(temp);
        }
            
        _logger.LogDebug("Output path: {0}", temp);

        // An existing directory is reused as it is. Otherwise CreateDirectory creates the full
        // path, including any missing parent folders.
        return !_filesystem.Directory.Exists(temp) ? _filesystem.Directory.CreateDirectory(temp) : _filesystem.DirectoryInfo.FromDirectoryName(temp);
    }
}
