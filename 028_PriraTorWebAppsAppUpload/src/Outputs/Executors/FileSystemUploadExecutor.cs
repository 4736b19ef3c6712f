/*
 * Copies every file of an upload session into a folder on the file system and writes an XML
 * metadata file beside each copy. Execute walks the session directory and handles the files one at
 * a time. For each file, the output folder comes from the configured OutputDirectory, run through
 * placeholder filters built from the user, global settings and metadata. The output name comes
 * from the page's OutputFileName pattern or the original name, and a copy and its metadata file
 * share a base name picked so that no XML file of that base already exists.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.FileSystem;
using Serilog;

namespace PriraTor.WebApps.App.Upload.Outputs.Executors
{
    public class FileSystemUploadExecutor : UploadOutputExecutorBase<FileSystemUploadOutput>
    {
        private readonly IFileSystem _fileSystem;
        private readonly SettingsModel _settingsModel;
        /// <summary>
        /// Shared across calls for the per-file filter context; getOutputDirectory builds its own
        /// factory instead.
        /// </summary>
        private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();

        public FileSystemUploadExecutor(IFileSystem fileSystem, SettingsModel settingsModel)
        {
            _fileSystem = fileSystem;
            _settingsModel = settingsModel;
        }

        public override async Task Execute(IUploadPage page, FileSystemUploadOutput outputSettings, 
            UploadOutputContext context, ILogger logger, CancellationToken cancellationToken)
        {
            // iterate over each file in the session directory
            foreach (var file in context.SessionDirectory.GetFiles())
            {
                // Each file is awaited before the next starts, and every file resolves the output
                // directory anew, so the folder pattern is evaluated once per file.
                await writeFileToOutput(page, file, context, outputSettings, logger);
            }
        }

        private static FilterPrimitive<string> fileTypePlaceholder(string type)
        {
            // Exposes the given value to filters under the member name "fileType";
            // writeFileToOutput passes "subject".
            return new FilterPrimitive<string>("fileType", type, null, null);
        }

        private async Task<IDirectoryInfo> getOutputDirectory(IUploadPage page, UploadOutputContext context, FileSystemUploadOutput outputSettings, ILogger logger)
        {
            // Unlike the per-file context, this one is built without the file path, so the folder
            // pattern sees only user, global placeholders and metadata.
            var baseFilterContext = new FilterContextBuilderFactory().Default()
                .AddUser(context.User)
                .AddGlobalPlaceholders(_settingsModel)
                .AddMetadata(context.Metadata)
                .Build();

            var subfolder = outputSettings.OutputDirectory;

            // Patterns without filters are used as they are; otherwise the processed result is
            // cast to string, which throws InvalidCastException if it is not one.
            if (FilterHelper.ContainsFilters(subfolder))
            {
                subfolder = (string) await new FilterHelper(baseFilterContext)
                    .Process(subfolder);
            }

            logger.Debug("Output path: {path}", subfolder);

            return _fileSystem.DirectoryInfo.FromDirectoryName(subfolder);
        }

        private async Task writeFileToOutput(IUploadPage page, IFileInfo file, 
            UploadOutputContext context, FileSystemUploadOutput outputSettings, ILogger logger)
        {
            var filterContext = _filterContextBuilderFactory.Default()
                .AddMetadata(context.Metadata)
                .AddGlobalPlaceholders(_settingsModel)
                .AddUser(context.User)
                .AddFilePath(file.Name)
                .AddMember(fileTypePlaceholder("subject"))
                .Build();

            // create file metadata
            var fileMetadata = new UploadFileMetadata(file, context.Metadata, context.User);

            var outputDirectory = await getOutputDirectory(page, context, outputSettings, logger);
            // The folder must exist before unique names are picked in it and the file is copied
            // there.
            outputDirectory.CreateIfNotExists();
            
            // Example: source "scan.pdf" with a blank OutputFileName gives "scan.pdf", and a
            // pattern resolving to "report" gives "report.pdf", because the next step forces the
            // source file's extension.
            var outputFileName = page.OutputFileName.IsNullOrWhitespace()
                ? file.Name
                : (string) await new FilterHelper(filterContext).Process(page.OutputFileName);
            
            var fileName = outputDirectory.GetUniqueFile(_fileSystem.Path.ChangeExtension(outputFileName, file.Extension));
            // The metadata file takes the copy's base name, so a name whose metadata file already
            // exists is passed over.
            while (_fileSystem.File.Exists(_fileSystem.Path.Combine(outputDirectory.FullName, _fileSystem.Path.ChangeExtension(fileName, "xml"))))
            {
                // Picks a free XML name first, turns that base back into the copy's extension and
                // makes it unique again, repeating until the XML name for the base is free.
                fileName = outputDirectory.GetUniqueFile(_fileSystem.Path.ChangeExtension(
                    outputDirectory.GetUniqueFile(_fileSystem.Path.ChangeExtension(fileName, "xml")), file.Extension));
            }
            var outputFilePath = _fileSystem.Path.Combine(outputDirectory.FullName, fileName);

            // copy file to output directory
            file.CopyTo(outputFilePath);

            // export file metadata; only a copy that is itself an XML file gets a metadata file of
            // another name
            var metadataFileName = outputDirectory.GetUniqueFile(_fileSystem.Path.ChangeExtension(fileName, "xml"));
            var metadataFilePath = _fileSystem.Path.Combine(outputDirectory.FullName, metadataFileName);
            // FileMode.CreateNew throws IOException if the path already exists, so an existing
            // file is never overwritten; the copy made above stays in place in that case.
            using (Stream stream = _fileSystem.FileStream.Create(metadataFilePath, FileMode.CreateNew))
            {
                new XmlUploadFileMetadataTypeReader().Write(fileMetadata, stream);
            }
        }
    }
}
