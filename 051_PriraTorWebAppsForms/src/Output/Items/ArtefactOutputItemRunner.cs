/*
 * Copies a submission's subject file and, when enabled, its attachments into an output directory,
 * naming each file from a filter template when one is configured. Run hands straight to the
 * private loop. That loop first writes the subject as a PDF, then walks the attachments, skipping
 * the one that is the subject and optionally writing an XML metadata file beside each. Template
 * names are resolved by processFilter, which evaluates the template against the bundle, its
 * metadata, the form token and, for attachments, the attachment itself.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement.Bundle.Forms;
using PriraTor.WebApps.FileManagement.Core;
using PriraTor.WebApps.Forms.Filters;
using PriraTor.WebApps.Util.FileSystem;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;
using Serilog;

// ReSharper disable ArrangeNamespaceBody

namespace PriraTor.WebApps.Forms.Output.Items;

#nullable enable

public class ArtefactOutputItemRunner : IOutputItemRunner<IArtefactOutputItem>
{
    private readonly ILogger _logger = Log.ForContext<ArtefactOutputItemRunner>();
    /// <summary>
    /// One metadata writer instance serves every attachment's metadata file.
    /// </summary>
    private readonly XmlBundleMetadataStrategy _xmlStrategy = new();
        
    private async Task outputItems(IDirectoryInfo outputDirectory, IArtefactOutputItem artefactItem, IBundle submission, CancellationToken cancellationToken)
    {
        // The entry itself only appears in the log message; every pass writes the same subject
        // stream to the same computed name.
        foreach (var f in artefactItem.Artefacts)
        {
            _logger.Debug("Running output for artefact: " + f);
            var subjectFile = submission.Subject;
            if (subjectFile is not null)
            {
                var submissionFileName = submission.Info.Id;
                const string fileExtension = ".pdf";
                // Without a SubjectName template the bundle id is used as is; with one, an empty
                // filter result falls back to the id.
                if (!string.IsNullOrEmpty(artefactItem.SubjectName))
                {
                    submissionFileName = artefactItem.SubjectName;
                    var fileName = await processFilter(submissionFileName, submission);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        submissionFileName = fileName;
                    }
                    else
                    {
                        submissionFileName = submission.Info.Id;
                    }
                    // Stripping the extension lets ".pdf" replace whatever the template produced,
                    // so "Invoice-42.txt" becomes "Invoice-42.pdf".
                    submissionFileName = Path.GetFileNameWithoutExtension(submissionFileName);
                }
                var destinationFile = outputDirectory.CreateFile(submissionFileName + fileExtension);
                _logger.Debug("Outputting to file: " + destinationFile.FullName);
                // Both streams are disposed at the end of the block, with the write stream closed
                // first, before the completion is logged.
                await using (var artefactStream = subjectFile.Open())
                await using (var fileStream = destinationFile.OpenWrite())
                {
                    await artefactStream.CopyToAsync(fileStream);
                }
                _logger.Debug("Output complete");
            }
        }

        if (artefactItem.Attachments)
        {
            _logger.Debug($"Outputting {submission.Attachments.Count} attachments");
            // If there is no subject, this is null and the comparison below matches no attachment
            // that has an id, so all attachments are written.
            var subjectAttachmentId = submission.Subject?.AttachmentId;
            foreach (var attachment in submission.Attachments)
            {
                var attachmentId = attachment.Info.Id;
                // Ids are compared as strings, ignoring case, so the subject's own attachment is
                // not written a second time.
                if (!string.Equals(attachmentId, subjectAttachmentId?.ToString(),
                        StringComparison.InvariantCultureIgnoreCase))
                {
                    _logger.Debug("Processing attachment: " + attachment.Info.Name);
                    
                    const string fileExtension = ".xml";
                    string attachmentFilename = attachment.Info.Id;
                    // Unlike the subject, an attachment keeps the extension of its original name.
                    var attExt = Path.GetExtension(attachment.Info.Name);
                    
                    if (!string.IsNullOrEmpty(artefactItem.AttachmentName))
                    {
                        attachmentFilename = artefactItem.AttachmentName;
                        var filename = await processFilter(attachmentFilename, submission, attachment);
                        if (!string.IsNullOrEmpty(filename))
                        {
                            attachmentFilename = filename;
                        }
                        else
                        {
                            // The fallback here is the attachment's name, not its id; its
                            // extension is stripped below and then re-added from attExt.
                            attachmentFilename = attachment.Info.Name;
                        }

                        attachmentFilename = Path.GetFileNameWithoutExtension(attachmentFilename);
                    }

                    // Without an AttachmentName template this gives the attachment id plus the
                    // original extension.
                    var destinationFile = outputDirectory.CreateFile(attachmentFilename + attExt);
                    _logger.Debug("Outputting attachment to " + destinationFile.FullName);

                    _logger.Debug($"Opening attachment with size {attachment.Info.Length}");
                    await using (var artefactStream = attachment.Open())
                    await using (var fileStream = destinationFile.OpenWrite())
                    {
                        _logger.Debug("Copy to destination file");
                        await artefactStream.CopyToAsync(fileStream);
                        _logger.Debug("Attachment copied to destination file");
                    }

                    if (artefactItem.AttachmentMetadata)
                    {
                        // The metadata file shares the attachment's base name, with ".xml"
                        // appended.
                        var metadataFile = outputDirectory.CreateFile(attachmentFilename + fileExtension);
                        _logger.Debug("Outputting metadata to " + metadataFile.FullName);
                        using (var metadataStream = metadataFile.OpenWrite())
                        {
                            // The writer receives the submission rather than the attachment, along
                            // with the metadata file's own name.
                            _xmlStrategy.Write(submission, metadataStream, attachmentFilename + fileExtension);
                        }
                        _logger.Debug("Metadata output complete");
                    }
                }
            }
            _logger.Debug("Attachments output complete");
        }
           
    }

    /// <summary>
    /// The submission must be a FormBundle: for any other bundle the as-cast yields null and
    /// reading its Info throws.
    /// </summary>
    private async Task<string> processFilter(string input, IBundle submission, IAttachment? attachment = null)
    {
        var builder = new FilterContextBuilderFactory().Default().AddBundle(submission).AddMetadata(submission.Metadata);
        // Exposes the bundle's token to templates as the "token" member of a "form" object.
        var form = new FilterObjectData("form", null);
        form.Add(new FilterPrimitive<string>("token", (submission as FormBundle)!.Info.Token));
        builder.AddMember(form);

        if (attachment is not null)
        {
            builder.AddAttachment(attachment);
        }

        var processor = new FilterHelper(builder.Build(), null);

        var b = await processor.Process(input);

        // A null or empty result is passed back unchanged; callers treat it as a signal to use
        // their default name.
        return (string)b;
    }

    /// <summary>
    /// Entry point for the output pipeline; it returns the copy task without awaiting it here.
    /// </summary>
    public Task Run(IDirectoryInfo outputDirectory, IArtefactOutputItem itemType, IBundle submission,
        CancellationToken cancellationToken)
    {
        return outputItems(outputDirectory, itemType, submission, cancellationToken);
    }
}
