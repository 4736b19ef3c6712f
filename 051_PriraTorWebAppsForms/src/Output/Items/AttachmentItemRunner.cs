/*
 * Copies a form submission's attachments into an output directory, optionally with an XML metadata
 * file beside each one. Run picks one of two paths: every attachment under one shared name
 * template, or only the attachments reached through configured metadata ids, each under its own
 * template. Both paths end in outputAttachment. That method resolves the file name through
 * processFilter, which evaluates the template against the submission, its form token and the
 * current attachment. It then streams the content to disk.
 */
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Metadata;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.FileManagement.Bundle.Forms;
using PriraTor.WebApps.Forms.Filters;

namespace PriraTor.WebApps.Forms.Output.Items
{
    public class AttachmentItemRunner: IOutputItemRunner<IAttachmentOutputItem>
    {
        private readonly ILogger<AttachmentItemRunner> _logger;
        /// <summary>
        /// Shared by every call on this runner; it serialises the whole submission's metadata next
        /// to an attachment when that is requested.
        /// </summary>
        private readonly XmlBundleMetadataStrategy _xmlStrategy = new XmlBundleMetadataStrategy();

        public AttachmentItemRunner(ILogger<AttachmentItemRunner> logger)
        {
            _logger = logger;
        }
            
        public async Task Run(IDirectoryInfo outputDirectory, IAttachmentOutputItem itemType, IBundle submission, CancellationToken ct)
        {

            _logger.LogDebug("Starting attachment output");

            // The flag decides whether the per-attachment configuration in itemType.Attachments is
            // used at all; when it is set, only the shared name and metadata settings apply.
            if (itemType.AllAttachments)
            {
                await outputAll(outputDirectory, itemType, submission);
            }
            else
            {
                await outputSelected(outputDirectory, itemType, submission);
            }
                
            _logger.LogDebug("Attachments successfully output");

        }

        private async Task outputAll(IDirectoryInfo outputDirectory, IAttachmentOutputItem itemType, IBundle submission)
        {

            _logger.LogDebug("Outputting all attachments");

            var subjectAttachmentId = submission.Subject.AttachmentId;

            // Every attachment gets the same name template, so distinct file names depend on the
            // template resolving differently per attachment, for example through attachment fields
            // added in processFilter.
            foreach (var attachment in submission.Attachments)
            {
                await outputAttachment(attachment, outputDirectory, submission, itemType.AllAttachmentsName,
                    itemType.AllAttachmentsMetadata);
            }

        }

        private async Task outputSelected(IDirectoryInfo outputDirectory, IAttachmentOutputItem itemType, IBundle submission)
        {

            _logger.LogDebug("Outputting selected artefacts as configured (where found)");

            // Configured entries refer to metadata items, not to attachments directly; an entry
            // with no matching metadata is skipped with only a debug log.
            foreach (var selectedAttachment in itemType.Attachments)
            {

                _logger.LogDebug("Attempting to find matching metadata for id: " + selectedAttachment.AttachmentId);
                var metadata =
                    MetadataHelpers.FindAttachmentMetadataItemWithId(submission.Metadata, selectedAttachment.AttachmentId, _logger);
                if (metadata == null)
                {
                    _logger.LogDebug("Attachment id did not match any metadata on the submission");
                    continue;
                }

                // One metadata item can reference several attachments, so a single configured
                // entry may write several files, all under the same template.
                var attachmentIds = MetadataHelpers.GetAttachmentIdsFromMetadata(metadata, _logger);

                foreach (var attachmentId in attachmentIds)
                {

                    // Ids named in metadata but absent from the submission payload are skipped
                    // rather than treated as errors.
                    var attachment = submission.Attachments.FirstOrDefault(a => a.Info.Id == attachmentId);

                    if (attachment == null)
                    {
                        _logger.LogDebug("Attachment not found in submission payload");
                        continue;
                    }
                    
                    await outputAttachment(attachment, outputDirectory, submission, selectedAttachment.AttachmentName, selectedAttachment.AttachmentMetadata);
                    
                }
                
            }


        }
        
        private async Task outputAttachment(IAttachment attachment, IDirectoryInfo outputDirectory, IBundle submission, string attachmentName, bool attachmentMetadata)
        {

            _logger.LogDebug("Processing attachment: " + attachment.Info.Name);

            try
            {

                // Without a name template the file is named by the attachment id plus the original
                // extension, e.g. Id "a1" and Name "scan.pdf" give "a1.pdf".
                var fileName = attachment.Info.Id;
                var fileExtension = Path.GetExtension(attachment.Info.Name);
                
                if (!string.IsNullOrEmpty(attachmentName))
                {
                    fileName = attachmentName;
                    var processedFileName = await processFilter(fileName, submission, attachment);
                    // An empty filter result falls back to the attachment's original name so that
                    // the file never gets a blank base name.
                    if(!string.IsNullOrEmpty(processedFileName))
                        fileName = processedFileName;
                    else
                        fileName = attachment.Info.Name;
                    // Any extension produced by the template is dropped and the original one
                    // re-appended, e.g. a result of "Invoice.docx" for "scan.pdf" yields
                    // "Invoice.pdf".
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                }
                
                var outputFile = outputDirectory.CreateFile(fileName + fileExtension);

                _logger.LogDebug("Outputting attachment to " + outputFile.FullName);

                _logger.LogDebug($"Opening attachment with size {attachment.Info.Length}");
                await using (var artefactStream = attachment.Open())
                    {
                        await using (var fileStream = outputFile.OpenWrite())
                        {

                            _logger.LogDebug("Copy to destination file");
                            await artefactStream.CopyToAsync(fileStream);
                            _logger.LogDebug("Attachment copied to destination file");
                        }
                    }

                if (attachmentMetadata)
                {

                    // The metadata file shares the attachment's base name, e.g. "a1.pdf" gets
                    // "a1.xml", and holds the whole submission's metadata, not only this
                    // attachment's.
                    var metadataFile = outputDirectory.CreateFile(fileName + ".xml");

                    _logger.LogDebug("Outputting metadata to " + metadataFile.FullName);

                     await using (var metaDataStream = metadataFile.OpenWrite())
                     {
                         _xmlStrategy.Write(submission, metaDataStream, fileName + ".xml");
                     }
                    
                    _logger.LogDebug("Metadata output complete");
                    
                }

            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to output attachment");
                throw;
            }
        }
        
        private async Task<string> processFilter(string input, IBundle submission, IAttachment attachment = null)
        {
            // The context exposes the bundle and its metadata to the template; the members added
            // below extend it only when they are available.
            FilterContextBuilder filterContextBuilder = new FilterContextBuilderFactory().Default().AddBundle(submission)
                .AddMetadata(submission.Metadata);

            // Only form bundles carry a token, published to templates as the "token" member of a
            // "form" object.
            if (submission is FormBundle formBundle)
            {
                var form = new FilterObjectData("form", null, null);
                form.Add(new FilterPrimitive<string>("token", formBundle.Info.Token));
                filterContextBuilder.AddMember(form);
            }
            
            if(attachment != null)
                filterContextBuilder.AddAttachment(attachment);
            
            FilterHelper filterContext = new FilterHelper(filterContextBuilder.Build());

            // The explicit cast throws if the filter returns a non-string value; a null result
            // passes through and triggers the fallback in outputAttachment.
            return (string)await filterContext.Process(input, false);

        }

    }
}
