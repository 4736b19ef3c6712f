/*
 * Sends the files of an upload session to a PriraTor Server target through
 * IPriraTorServerUploadFacade. Execute stages the work in a fresh temporary directory: each
 * session file is copied there together with an XML metadata file of the same base name. Every
 * file in that directory is then handed to the facade with the configured target and route. Any
 * exception is logged and rethrown, and the temporary directory is deleted with its contents
 * whether the upload succeeded or not.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Upload.Outputs;
using PriraTor.WebApps.Administration.Pages.Upload;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Integrations.PriraTor;
using PriraTor.WebApps.Util.Filter;
using Serilog;

namespace PriraTor.WebApps.App.Upload.Outputs.Executors
{
    public class PriraTorUploadExecutor : UploadOutputExecutorBase<PriraTorUploadOutput>
    {
        private readonly IFileSystem _fileSystem;
        private readonly IPriraTorServerUploadFacade _uploadFacade;
        private readonly FilterContextBuilderFactory _filterContextBuilderFactory = new FilterContextBuilderFactory();

        public PriraTorUploadExecutor(IFileSystem fileSystem, IPriraTorServerUploadFacade uploadFacade)
        {
            _fileSystem = fileSystem;
            _uploadFacade = uploadFacade;
        }

        public override async Task Execute(IUploadPage page, PriraTorUploadOutput outputSettings,
            UploadOutputContext context, ILogger logger, CancellationToken cancellationToken)
        {
            // Declared outside the try so finally can see it; it stays null if creating the
            // directory throws, and the cleanup then skips.
            IDirectoryInfo tempDir = null;

            try
            {
                // create a temp directory
                tempDir = createTemporaryDirectory(logger);

                // export session directory to temp directory
                await exportFiles(tempDir, context);

                // upload files to PriraTor Server
                await uploadFiles(tempDir, cancellationToken, logger, outputSettings);

                logger.Debug("Upload successful. Returning success result");
            }
            catch (Exception e)
            {
                logger.Error(e, "Error encountered outputting to PriraTor Server");

                throw;
            }
            finally
            {
                logger.Debug("Cleaning up temp directory");
                // remove temp directory and all files within it
                if (tempDir != null && tempDir.Exists)
                {
                    // The recursive delete removes the staged copies and their metadata files.
                    tempDir.Delete(true);
                }
            }
        }

        private async Task exportFiles(IDirectoryInfo tempDir, UploadOutputContext context)
        {
            foreach (var file in context.SessionDirectory.GetFiles())
            {
                var outputFile = Path.Combine(tempDir.FullName, file.Name);

                using (Stream writer = _fileSystem.File.OpenWrite(outputFile))
                using (Stream reader = file.OpenRead())
                {
                    reader.CopyTo(writer);
                }

                // generate file metadata
                var metadata = new UploadFileMetadata(file, context.Metadata, context.User);

                // The metadata file sits beside the copy with its extension changed to xml.
                // CreateNew throws if that path exists, so session files "a.pdf" and "a.doc" both
                // mapping to "a.xml" stop the export, and Execute logs, rethrows and cleans up.
                using (Stream stream = _fileSystem.FileStream.Create(_fileSystem.Path.ChangeExtension(outputFile, "xml"), FileMode.CreateNew))
                {
                    new XmlUploadFileMetadataTypeReader().Write(metadata, stream);
                }
            }
        }

        private IDirectoryInfo createTemporaryDirectory(ILogger logger)
        {
            logger.Debug("Creating temporary directory for accumulating files for upload to PriraTor Server");

            // A GUID in "D" format under the system temp path gives each run its own directory.
            var path = _fileSystem.Path.Combine(_fileSystem.Path.GetTempPath(), Guid.NewGuid().ToString("D"));
            var tempDir = _fileSystem.DirectoryInfo.FromDirectoryName(path);
            tempDir.Create();

            logger.Debug("Created temporary directory {path}", tempDir.FullName);

            return tempDir;
        }

        private async Task uploadFiles(IDirectoryInfo tempDir, CancellationToken cancellationToken, 
            ILogger logger, PriraTorUploadOutput outputSettings)
        {
            logger.Debug("Attempting to upload files in directory {path}", tempDir);
            // The count includes the metadata files, so three session files report six.
            logger.Debug("Number of files to upload {count}", tempDir.GetFiles().Count());

            // All files in the directory, copies and metadata alike, go in one call with target
            // id, route id and route name from the configuration; only this step receives the
            // cancellation token.
            await _uploadFacade.Upload(outputSettings.Configuration.TargetId,
                new TargetRoute
                {
                    Id = outputSettings.Configuration.RouteId,
                    Name = outputSettings.Configuration.RouteName
                },
                tempDir.GetFiles(), cancellationToken);
        }
    }
}
