/*
 * Writes a submission's output items into an Azure Blob Storage container through a file-system
 * abstraction. Run first builds a placeholder filter that includes decrypted connection passwords.
 * That filter resolves the external connection and the container name, and the blob client is
 * wrapped in a ManualAzureBlobFilesystem whose paths go through BlobPathResolverHelper. A second
 * filter, without user or passwords, resolves the output path into a directory on that file
 * system. Each configured item is then handed to the item runner with that directory. The file
 * system must exist before the directory is created, because the directory comes from its
 * DirectoryInfo factory.
 */
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Forms.Output.Items;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Microsoft.Extensions.Logging;
using System.IO.Abstractions;

namespace PriraTor.WebApps.Forms.Output.Azure
{
    public class AzureBlobStorageOutputStrategy : IOutputStrategy<IAzureBlobStorageOutput>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly AzureStorageConnectionFactory _azureStorageConnectionFactory;
        private readonly ILogger<AzureBlobStorageOutputStrategy> _logger;
        private readonly IOutputItemRunner _runnerFactory;
        private readonly IProfileService _profileService;
        /// <summary>
        /// One factory serves every call; each call starts a fresh builder from Default(), so no
        /// filter state carries over between runs.
        /// </summary>
        private readonly FilterContextBuilderFactory _filterFactory = new FilterContextBuilderFactory();

        public AzureBlobStorageOutputStrategy(IOutputItemRunner runnerFactory, SettingsManager settingsManager, IEncryptionHelper encryptionHelper, AzureStorageConnectionFactory azureStorageConnectionFactory,
            IProfileService profileService, ILogger<AzureBlobStorageOutputStrategy> logger)
        {
            _runnerFactory = runnerFactory;
            _settingsManager = settingsManager;
            _encryptionHelper = encryptionHelper;
            _azureStorageConnectionFactory = azureStorageConnectionFactory;
            _profileService = profileService;
            _logger = logger;
        }

        public async Task Run(IAzureBlobStorageOutput configuration, OutputStrategyContext context)
        {
            // The blob file system is built first because createDirectory takes its DirectoryInfo
            // from it; outputFiles then writes through that directory.
            var azureFileSystem = await CreateFileSystem(context, configuration);

            var directory = await createDirectory(configuration, context.Bundle, context, azureFileSystem);
            await outputFiles(directory, configuration, context.Bundle);
        }

        private async Task<IFileSystem> CreateFileSystem(OutputStrategyContext context, IAzureBlobStorageOutput outputSettings)
        {
            // Only this filter gets the stored passwords, so the connection lookup and the
            // container template can refer to them by name; the path filter in createDirectory
            // never sees them.
            var filterContext = await buildFilter(context, outputSettings, includePasswords: true);

            var account = await _azureStorageConnectionFactory.GetBlobServiceClient(
                outputSettings.ExternalConnectionId, outputSettings.Container, filterContext);

			// The container is resolved a second time with the same filter, and the resolved name
			// becomes the prefix that BlobPathResolverHelper puts on relative paths.
			return new ManualAzureBlobFilesystem(await getPathResolver(outputSettings, filterContext), account);
        }

        /// <summary>
        /// Stores with a null or empty value are dropped before Decrypt is called, and each kept
        /// store becomes a string primitive named after the store.
        /// </summary>
        private List<FilterPrimitive<string>> getPasswords()
        {
            return _settingsManager.Cached.ConnectionPasswordStores
                .Where(p => !string.IsNullOrEmpty(p.Value))
                .Select(y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value)))
                .ToList();
        }

        private async Task<FilterHelper> buildFilter(OutputStrategyContext context, IAzureBlobStorageOutput outputSettings, FilterPrimitive<string>? additionalFilter = null, bool includePasswords = false)
        {
            IProfile? profile = null;
            // A profile is looked up only when the contact has a user id; a null summary simply
            // leaves the user out of the filter.
            if (!string.IsNullOrEmpty(context.Form.Contact?.UserId))
            {
	            profile = await _profileService.GetSummary(context.Form.Contact.UserId);
            }

            var filterContext = _filterFactory.Default()
                .AddGlobalPlaceholders(_settingsManager)
                .AddBundleSubmission(context.Bundle)
                .AddForm(context.Form)
                .AddMetadata(context.Bundle.Metadata);

			if (profile != null)
                filterContext.AddUser(profile);

			if (additionalFilter != null) filterContext.AddMember(additionalFilter);
            // Passwords are added last, after any extra member, and only when the caller asks for
            // them.
            if (includePasswords) filterContext.AddPasswords(getPasswords());

			return new FilterHelper(filterContext.Build());
        }

		private async Task<IPathResolverHelper> getPathResolver(IAzureBlobStorageOutput configuration, FilterHelper filterContext)
		{
			// Process returns an object that is cast to string; a null or empty result throws, and
			// the message shows the unresolved template next to the result.
			var container = await filterContext.Process(configuration.Container);
			if (string.IsNullOrEmpty((string)container))
			{
				throw new Exception($"Unable to resolve container '{configuration.Container}', result: '{container}'");
			}

			return new BlobPathResolverHelper((string)container);
		}

		private async Task outputFiles(IDirectoryInfo directory, IAzureBlobStorageOutput output, IBundle submission)
        {
            _logger.LogDebug("Outputting files to {path}", directory.FullName);
            // Items run one at a time, each awaited before the next, so an exception from one item
            // stops the rest.
            foreach (var item in output.Items)
            {
                _logger.LogDebug("Creating runner for {item}", item);
                await _runnerFactory.Run(directory, item, submission);
            }

            _logger.LogDebug("Finished outputs");
        }

        private async Task<IDirectoryInfo> createDirectory(IAzureBlobStorageOutput output, IBundle submission, OutputStrategyContext context, IFileSystem azureFileSystem)
        {
            // This context has no user profile and no passwords, so the output path can only draw
            // on metadata, form, global and bundle values.
            var filterContext = _filterFactory.Default()
                .AddMetadata(submission.Metadata)
                .AddForm(context.Form)
                .AddGlobalPlaceholders(_settingsManager)
                .AddBundleSubmission(submission)
                .Build();

            var path = output.Path;
            if (FilterHelper.ContainsFilters(path)) //Need to use IFilterContext otherwise invalid path characters aren't handled correctly
            {
                path = (string)await new FilterHelper(filterContext).Process(path);
            }
            _logger.LogDebug("Output path: {path}", path);

            // An empty, whitespace-only or "/" path falls back to the container-relative root,
            // so files land at the container root.
            if (string.IsNullOrEmpty(path) || path == "/" || string.IsNullOrWhiteSpace(path))
            {
                // The resolver strips the leading "~/", so for container "exports" this ends up as
                // Path.Combine("exports/", ""), which is "exports/".
                path = "~/";
            }

            // The directory comes from the blob file system, so files the runners create in it
            // become blobs in the container.
            return azureFileSystem.DirectoryInfo.FromDirectoryName(path);
        }

		private class BlobPathResolverHelper : IPathResolverHelper
		{
            public BlobPathResolverHelper(string container)
			{
				Container = container;
			}

            public string Container { get; }

			public string Resolve(string path)
			{
				// If Container is null, relative paths are resolved against the process's current
				// directory instead of a container.
				if (Container != null)
				{
					//If absolute path
					if (Path.IsPathRooted(path))
						return path;
                    
					// This keeps an already-prefixed path such as "exports/a.csv" from becoming
					// "exports/exports/a.csv".
					if(path.StartsWith(Container + "/"))
						return path;

					// Every leading '~' and '/' is trimmed, so "~/reports/a.csv" with container
					// "exports" becomes "exports/reports/a.csv".
					return Path.Combine(Container + "/", path.TrimStart(['~', '/']));
				}

				//If relative path
				if (!Path.IsPathRooted(path))
					return Path.Combine(Directory.GetCurrentDirectory(), path.TrimStart(['~', '/']));

				return path;
			}
		}
	}
}
