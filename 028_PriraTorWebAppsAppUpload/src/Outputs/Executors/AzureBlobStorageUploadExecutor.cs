/*
 * Copies every file of an upload session into an Azure blob container and writes an XML metadata
 * record beside each copied file. Execute builds one blob-backed file system first.
 * CreateFileSystem creates a filter helper that carries global placeholders, metadata, the user
 * and decrypted connection passwords. It uses that helper to get a blob service client and to
 * resolve the container name into a BlobPathResolverHelper. Then, for each file, writeFileToOutput
 * resolves the output directory and the target name, streams the content across, and writes the
 * record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Azure.Storage.Blobs;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Web;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.App.Upload;
using PriraTor.WebApps.App.Upload.Outputs;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.Adapters;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.AzureBlob;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.Providers.Web.WebStage;
using PriraTor.WebApps.Integrations.PriraTor.Models;
using PriraTor.WebApps.Integrations.PriraTor.Models.Requests;
using PriraTor.WebApps.Serialization.Readers;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.Http;
using Serilog;

namespace PriraTor.WebApps.App.Upload.Outputs.Executors
{
    public class AzureBlobStorageUploadExecutor : UploadOutputExecutorBase<AzureBlobStorageUploadOutput>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly IProfileService _profileService;
        private readonly SettingsManager _settingsManager;
        private readonly IEncryptionHelper _encryptionHelper;
        private readonly AzureStorageConnectionFactory _azureStorageConnectionFactory;
        /// <summary>
        /// Shared by writeFileToOutput and buildFilter, whereas getOutputDirectory creates its own
        /// factory instance.
        /// </summary>
        private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();

        public AzureBlobStorageUploadExecutor(IPageManagementService pageManagement, IProfileService profileService,
            SettingsManager settingsManager, IEncryptionHelper encryptionHelper,
            AzureStorageConnectionFactory azureStorageConnectionFactory)
        {
            _pageManagement = pageManagement;
            _profileService = profileService;
            _settingsManager = settingsManager;
            _encryptionHelper = encryptionHelper;
            _azureStorageConnectionFactory = azureStorageConnectionFactory;
        }

        public override async Task Execute(IUploadPage page, AzureBlobStorageUploadOutput outputSettings,
            UploadOutputContext context, ILogger logger, CancellationToken cancellationToken)
        {
            // The file system is built once and reused for every file of the session. A container
            // that resolves to an empty string throws here, before any file is written.
            var outputFileSystem = await CreateFileSystem(context, outputSettings, logger);

            // GetFiles lists only the top level of the session directory. Files are written one
            // after another, so an exception on one file stops the remaining files.
            foreach (var file in context.SessionDirectory.GetFiles())
            {
                await writeFileToOutput(outputFileSystem, page, file, context, outputSettings, logger);
            }
        }

        /// <summary>
        /// Called once per file, so the directory setting is evaluated again for each file from the
        /// same user, metadata and global placeholders.
        /// </summary>
        private async Task<IDirectoryInfo> getOutputDirectory(IFileSystem fileSystem,
            AzureBlobStorageUploadOutput outputSettings, UploadOutputContext context, ILogger logger)
        {
            var filterContext = new FilterContextBuilderFactory().Default()
                .AddUser(context.User)
                .AddGlobalPlaceholders(_settingsManager)
                .AddMetadata(context.Metadata)
                .Build();

            var directory = outputSettings.Directory;

            // Only a setting that contains filters goes through FilterHelper; a plain path is used
            // exactly as configured.
            if (FilterHelper.ContainsFilters(directory))
            {
                directory = await new FilterHelper(filterContext).Process(directory, false).ConfigureAwait(false);
            }

            logger.Debug("Output path: {path}", directory);

            // A blank, whitespace-only or "/" result becomes "~/". The resolver trims the leading
            // "~" and "/" from it, so with container "uploads" the directory becomes "uploads/",
            // the container root.
            if (string.IsNullOrEmpty(directory) || directory == "/" || string.IsNullOrWhiteSpace(directory))
            {
                directory = "~/";
            }

            return fileSystem.DirectoryInfo.FromDirectoryName(directory);
        }

        private async Task writeFileToOutput(IFileSystem fileSystem, IUploadPage page, IFileInfo file,
            UploadOutputContext context, AzureBlobStorageUploadOutput outputSettings, ILogger logger)
        {
            // filter data
            var filterContext = _filterContextBuilderFactory.Default()
                .AddMetadata(context.Metadata)
                .AddGlobalPlaceholders(_settingsManager)
                .AddUser(context.User)
                .AddFilePath(file.Name)
                .AddMember(new FilterPrimitive<string>("fileType", "subject"))
                .Build();

            // The record's Created time is taken here, before the copy starts.
            var fileMetadata = new UploadFileMetadata(file, context.Metadata, context.User);

            var outputDirectory = await getOutputDirectory(fileSystem, outputSettings, context, logger);
            outputDirectory.CreateIfNotExists();
            
            string filename;
            // With no output-name template the session file keeps its own name; otherwise the
            // template is processed per file.
            if (page.OutputFileName.IsNullOrWhitespace())
            {
                filename = file.Name;
            }
            else
            {
                filename = await new FilterHelper(filterContext).Process(page.OutputFileName, false).ConfigureAwait(false);
            }
            
            // The source file's extension is always forced onto the chosen name. For example, a
            // template result of "report" for "scan.pdf" becomes "report.pdf", because Extension
            // includes the dot.
            var targetName = outputDirectory.GetUniqueFile(fileSystem.Path.ChangeExtension(filename, file.Extension));
            // The record takes the data file's base name, so a name whose record already exists is
            // passed over.
            while (fileSystem.File.Exists(Path.Combine(outputDirectory.FullName, fileSystem.Path.ChangeExtension(targetName, "xml"))))
            {
                // Each pass derives a new candidate from an xml-named variant of the current name
                // and then restores the data file's extension. The loop repeats until no record
                // exists for the candidate's base name.
                targetName = outputDirectory.GetUniqueFile(fileSystem.Path.ChangeExtension(
                    outputDirectory.GetUniqueFile(fileSystem.Path.ChangeExtension(targetName, "xml")), file.Extension));
            }
            var targetPath = fileSystem.FileInfo.FromFileName(Path.Combine(outputDirectory.FullName, targetName));

            // Both data streams are closed before the record file is created.
            using (var target = targetPath.OpenWrite())
            {
                using (var source = file.OpenRead())
                {
                    await azureSafeCopyTo(source, target);
                }
            }

            // The record takes the data file's name with the extension changed to "xml"; only a data
            // file that is itself XML gets a record of another name. Because of CreateNew, an
            // existing record is never overwritten.
            using (var fs = fileSystem.FileStream.Create(Path.Combine(outputDirectory.FullName,
                       outputDirectory.GetUniqueFile(fileSystem.Path.ChangeExtension(targetName, "xml"))), FileMode.CreateNew))
            {
                new XmlUploadFileMetadataTypeReader().Write(fileMetadata, fs);
            }
        }

        /// <summary>
        /// Reads at most 32768 bytes per pass and writes only the count actually read, so the last
        /// partial chunk is not padded. The loop ends when ReadAsync returns 0. No cancellation
        /// token reaches either call.
        /// </summary>
        private async Task azureSafeCopyTo(Stream input, Stream output)
        {
            byte[] buffer = new byte[1024 * 32];
            int read;
            while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                await output.WriteAsync(buffer, 0, read);
            }
        }

        /// <summary>
        /// The same helper, built with passwords included, goes both to the connection factory and
        /// to the container resolution.
        /// </summary>
        private async Task<IFileSystem> CreateFileSystem(UploadOutputContext context,
            AzureBlobStorageUploadOutput outputSettings, ILogger logger)
        {
            // build resolver
            var filterContext = await buildFilter(context, outputSettings, null, true);


            var account = await _azureStorageConnectionFactory.GetBlobServiceClient(outputSettings.ExternalConnectionId,
                outputSettings.Container, filterContext);


            return new ManualAzureBlobFilesystem(await getPathResolver(outputSettings, filterContext), account);
        }

        /// <summary>
        /// Store entries with a null or empty value are skipped. Each remaining value is decrypted
        /// and exposed under its store Name.
        /// </summary>
        private List<FilterPrimitive<string>> getPasswords()
        {
            return _settingsManager.Cached.ConnectionPasswordStores.Where(p => !string.IsNullOrEmpty(p.Value)).Select(
                y => new FilterPrimitive<string>(y.Name, _encryptionHelper.Decrypt(y.Value))).ToList();
        }

        /// <summary>
        /// Always includes global placeholders, metadata and user. The optional extra member and
        /// the decrypted passwords are added only on request; CreateFileSystem asks for passwords
        /// and no extra member.
        /// </summary>
        private async Task<FilterHelper> buildFilter(UploadOutputContext context,
            AzureBlobStorageUploadOutput outputSettings, FilterPrimitive<string> additionalFilter = null,
            bool includePasswords = false)
        {
            var builder = _filterContextBuilderFactory.Default()
                .AddGlobalPlaceholders(_settingsManager)
                .AddMetadata(context.Metadata)
                .AddUser(context.User);

            if (additionalFilter != null)
            {
                builder.AddMember(additionalFilter);
            }

            if (includePasswords)
            {
                builder.AddPasswords(getPasswords());
            }

            return new FilterHelper(builder.Build());
        }

        private async Task<IPathResolverHelper> getPathResolver(AzureBlobStorageUploadOutput configuration,
            FilterHelper filterContext)
        {
            // The container setting is processed without the ContainsFilters check used for the
            // directory, so a plain name also passes through the helper.
            var containerResult =
                await filterContext.Process(configuration.Container).WithoutSync();

            if (string.IsNullOrEmpty(containerResult))
            {
                // The message quotes the unprocessed container setting so that the failing
                // template can be identified.
                throw new Exception($"Unable to resolve container '{configuration.Container}', result: '{containerResult}'");
            }

            return new BlobPathResolverHelper(containerResult);
        }

        /// <summary>
        /// Maps the file-system paths used by the executor onto blob paths that begin with the
        /// container name.
        /// </summary>
        private class BlobPathResolverHelper : IPathResolverHelper
        {
            public BlobPathResolverHelper(string container)
            {
                this.Container = container;
            }

            public string Container { get; }

            /// <summary>
            /// With a container, rooted paths and paths already beginning with "container/" pass
            /// through unchanged. Anything else loses its leading "~" and "/" characters and is
            /// joined under the container, so "~/in/a.pdf" with container "uploads" gives
            /// "uploads/in/a.pdf".
            /// </summary>
            public string Resolve(string path)
            {
                if (this.Container != null)
                {
                    if (Path.IsPathRooted(path))
                    {
                        return path;
                    }
                    
                    if (path.StartsWith(this.Container + '/'))
                    {
                        return path;
                    }

                    return Path.Combine(this.Container + '/', path.TrimStart('~', '/'));
                }

                // Without a container, relative paths are anchored at the process's current
                // working directory.
                if (!Path.IsPathRooted(path))
                {
                    return Path.Combine(Directory.GetCurrentDirectory(), path.TrimStart('~', '/'));
                }

                return path;
            }
        }
    }
}
