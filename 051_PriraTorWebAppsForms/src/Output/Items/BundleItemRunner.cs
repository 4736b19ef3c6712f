/*
 * Packages a submission as a new bundle file, named by the configured name or the submission id,
 * in the output directory. Run first builds the bundle in a temporary file: it imports the
 * submission, then promotes one generated document or attachment to be the bundle's subject. Only
 * after that does it copy the temporary file to the final location. The temporary file is deleted
 * in every case. If the copy fails, a partly written output file is removed where possible before
 * the error is rethrown.
 */
using Autofac.Core;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Bundle.Forms;
using PriraTor.WebApps.Serialization;
using PriraTor.WebApps.Util.Extensions;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.Filter;
using MassTransit;
using Serilog;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Bundle.Forms;

namespace PriraTor.WebApps.Forms.Output.Items
{
    public class BundleItemRunner: IOutputItemRunner<IBundleOutputItem>
    {
        private readonly IFileSystem _filesystem;
        private readonly ILogger _logger = Log.ForContext<BundleItemRunner>();
        
        public BundleItemRunner(IFileSystem filesystem)
        {
            _filesystem = filesystem;
        }
        
        public async Task Run(IDirectoryInfo outputDirectory, IBundleOutputItem itemType, IBundle submission, CancellationToken cancellationToken)
        {

            // The temporary path comes from the output directory's file system, but the finally
            // block deletes it through the injected _filesystem, so both are expected to refer to
            // the same storage.
            var tempFile = outputDirectory.FileSystem.Path.GetTempFileName();

            _logger.Debug("Creating temporary output at {path}", tempFile);

            try
            {
                
                // Building completes, and the FormBundle is disposed, before copyToOutput reads
                // the temporary file.
                await generateBundle(tempFile, submission, itemType, cancellationToken);
                
                await copyToOutput(outputDirectory, itemType, submission, tempFile);
                
            }
            finally
            {

                _filesystem.File.Delete(tempFile);
                
            }

        }

        private async Task copyToOutput(IDirectoryInfo outputDirectory, IBundleOutputItem itemType, IBundle submission, string tempFile)
        {

            IFileInfo outputFile = null;

            try
            {

                outputFile = outputDirectory.CreateFile(getName(itemType, submission));
                
                _logger.Debug("Copying {path} to output {output}", tempFile, outputFile.FullName); 
                
                // Truncate opens an existing file and empties it, so the file that CreateFile
                // returned must already exist at this point.
                using (var outStream = outputFile.Open(FileMode.Truncate, FileAccess.Write))
                {
                    using (var inStream = _filesystem.FileStream.Create(tempFile, FileMode.Open, FileAccess.Read))
                    {
                        await inStream.CopyToAsync(outStream);
                    }
                }

            }
            catch (Exception ex)
            {
                
                _logger.Error(ex, "Failed to copy temporary bundle to output {path}", outputFile?.FullName);

                // Cleanup runs when the file was never obtained or still exists; a null file only
                // logs, and a cleanup failure is logged as a warning so the original exception is
                // the one rethrown.
                if (outputFile == null || outputFile.Exists)
                {
                    try
                    {

                        _logger.Debug("Removing incomplete output file");
                    
                        if(outputFile != null)
                        {
                            outputFile.Delete();
                            _logger.Debug("Incomplete output file removed");   
                        }
                        else
                        {
                            _logger.Debug("Incomplete output file is null, skipping");
                        }
                        
                    }
                    catch (Exception removeException)
                    {
                        _logger.Warning(removeException, "Failed to remove incomplete output file");
                    }
                }
                        
                throw;
                
            }
        }

        private async Task generateBundle(string tempFile, IBundle submission, IBundleOutputItem itemType, CancellationToken cancellationToken)
        {


            try
            {
                
                // The using block disposes the bundle on both success and failure, before the
                // temporary file is copied or deleted.
                using (var bundle = new FormBundle(tempFile))
                {

                    await bundle.Import(submission, cancellationToken);
                        
                    // Subject promotion happens after the import because it picks from the
                    // artefacts and attachments the import just brought in.
                    await populateSubject(bundle);

                }
            }
            catch (Exception ex)
            {
                _logger.Warning(ex, "Failed to write temporary bundle {path}", tempFile);
                throw;
            }
        }

        private string getName(IBundleOutputItem itemType, IBundle submission)
        {
            // An empty or null configured name falls back to the submission id, e.g. Id "123"
            // yields "123.ewb".
            return (string.IsNullOrEmpty(itemType.Name) ? submission.Info.Id : itemType.Name) + ".ewb";
           }

        private async Task populateSubject(FormBundle formBundle)
        {
            // A bundle with neither generated documents nor attachments has nothing to use as its
            // subject, so bundle generation fails here.
            if (!formBundle.Artefacts.Any() && !formBundle.Attachments.Any())
            {
                throw new Exception(
                    "Unable to find any configured outputs for subject of bundle, must be at least one generated document or attachment.");
            }

            var firstArtefact = formBundle.Artefacts.FirstOrDefault();
            var firstAttachment = formBundle.Attachments.FirstOrDefault();

            // Generated documents take priority; an attachment becomes the subject only when no
            // artefact exists.
            if (firstArtefact != null)
            {
                await convertArtefactToSubject(formBundle, firstArtefact);
            }
            else if (firstAttachment != null)
            {
               await convertAttachmentToSubject(formBundle, firstAttachment);
            }
        }

        private static async Task convertArtefactToSubject(FormBundle formBundle, IArtefact firstArtefact)
        {
            await formBundle.Subject.Create(firstArtefact.Info.Name);
            await using (var artefactStream = firstArtefact.Open())
            {
                await using (var subjectStream = formBundle.Subject.Open())
                {
                    await artefactStream.CopyToAsync(subjectStream);
                    // The promoted artefact is removed from the list so its content appears once,
                    // as the subject, instead of twice in the bundle.
                    formBundle.Artefacts.Remove(firstArtefact);
                }
            }
        }
        
        private static async Task convertAttachmentToSubject(FormBundle formBundle, IAttachment firstAttachment)
        {
            await formBundle.Subject.Create(firstAttachment.Info.Name);
            await using (var attachmentStream = firstAttachment.Open())
            {
                await using (var subjectStream = formBundle.Subject.Open())
                {
                    await attachmentStream.CopyToAsync(subjectStream);
                    // Like the artefact case, the promoted attachment is removed so it is not also
                    // kept as an ordinary attachment.
                    formBundle.Attachments.Remove(firstAttachment);
                }
            }
        }
        
    }
}
