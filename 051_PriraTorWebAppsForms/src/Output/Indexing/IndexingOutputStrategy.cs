/*
 * Packages a submitted form bundle into a new temporary form bundle and imports it as a file. The
 * file is then enqueued on an indexing queue through a mediator command. Run first resolves the
 * target queue, then copies the configured artefacts, attachments and generated metadata into the
 * output bundle, followed by the submission's metadata and history. It then promotes the first
 * configured item to the bundle subject and hands the temporary file to the importer. The metadata
 * tool-name convention ties outputMetadata to populateSubject, since the subject lookup finds a
 * generated metadata artefact only by that tag. Filter contexts built from the submission, form,
 * settings and user profile drive the queue lookup and every output file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure.Filters;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Metadata.Formats;
using PriraTor.WebApps.Administration.Metadata.Formats.Csv;
using PriraTor.WebApps.Administration.Metadata.Formats.Json;
using PriraTor.WebApps.Administration.Metadata.Formats.Xml;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Bundle.Forms;
using PriraTor.WebApps.Forms.Core.Exhibits;
using PriraTor.WebApps.Forms.Filters;
using PriraTor.WebApps.Forms.Output.Items;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Helpers;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Bundle;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Runtime;
using PriraTor.WebApps.Util.Metadata;

using MediatR;

using Microsoft.Extensions.Logging;

using System.IO.Abstractions;
using IArtefactOutputItem = PriraTor.WebApps.Administration.Pages.Forms.OutputItems.IArtefactOutputItem;
using IAttachmentOutputItem = PriraTor.WebApps.Administration.Pages.Forms.OutputItems.IAttachmentOutputItem;
using IBundleOutputItem = PriraTor.WebApps.Administration.Pages.Forms.OutputItems.IBundleOutputItem;
using IMetadataOutputItem = PriraTor.WebApps.Administration.Pages.Forms.OutputItems.IMetadataOutputItem;
using IFile = PriraTor.WebApps.FileManagement.IFile;

namespace PriraTor.WebApps.Forms.Output.Indexing;

/// <summary>
/// Output strategy for indexing configurations; one instance keeps the metadata writers and
/// injected services and builds a fresh output bundle on every Run call.
/// </summary>
internal class IndexingOutputStrategy : IOutputStrategy<IIndexingOutput>
{
    private readonly IMediator _mediator;
    private readonly IQueueLocator _queueLocator;
    /// <summary>
    /// Factory delegate called with a new default importer configuration each time a file is
    /// imported.
    /// </summary>
    private readonly DefaultFileImporter.Create _importerFactory;
    private readonly IFileSystem _fileSystem;
    private readonly IOutputItemRunner _runnerFactory;
    private readonly SettingsModel _settingsModel;
    private readonly IProfileService _profileService;
    private readonly ILogger<IndexingOutputStrategy> _logger;
    /// <summary>
    /// The three metadata writers are created once per strategy instance and reused for every Run
    /// and every item.
    /// </summary>
    private readonly XmlBundleMetadataStrategy _xmlStrategy = new();
    private readonly JsonBundleMetadataStrategy _jsonStrategy = new();
    private readonly CsvBundleMetadataStrategy _csvStrategy = new();

    public IndexingOutputStrategy(
        IQueueLocator queueLocator,
        IMediator mediator,
        DefaultFileImporter.Create importerFactory,
        IFileSystem fileSystem,
        IOutputItemRunner runnerFactory,
        SettingsModel settingsModel,
        IProfileService profileService,
        ILogger<IndexingOutputStrategy> logger
    )
    {
        _queueLocator = queueLocator;
        _mediator = mediator;
        _importerFactory = importerFactory;
        _fileSystem = fileSystem;
        _runnerFactory = runnerFactory;
        _settingsModel = settingsModel;
        _profileService = profileService;
        _logger = logger;
    }

    /// <summary>
    /// Steps run in a fixed order: queue resolution, item output, metadata and history copy,
    /// subject selection, then import and enqueue. The queue is resolved before the try block, so a
    /// queue that can't be matched throws before any temporary file exists. Any exception inside
    /// the try is logged and rethrown, and the finally block deletes the temporary bundle file on
    /// both paths.
    /// </summary>
    public async Task Run(IIndexingOutput configuration, OutputStrategyContext context)
    {
        // buildFilter returns a builder, so Build is called here to get the context used for the
        // queue target lookup.
        IFilterContext filterContext = (await buildFilter(context)).Build();

        // Throws when no queue matches, which stops Run before anything is written.
        Guid queueId = await getQueueId(configuration, filterContext);

        // Declared outside the try so the finally block can still delete the file when a later
        // step throws.
        IFileInfo? outputBundlePath = null;

        try
        {
            // A fresh GUID-named path in the temp directory, so concurrent runs don't write to the
            // same bundle file.
            outputBundlePath = await GetBundleLocation(context, configuration);

            IFile? outputFile;
            // Everything added to the bundle happens inside this using block, and the importer
            // reads the file only after the bundle object has been disposed.
            using (var outputBundle = new FormBundle(outputBundlePath.FullName))
            {
                // Add the form info
                outputBundle.Metadata.Add(new SingleMetadataItem("formId", context.Form.Id.ToString()));
                // formId and formToken are added before the submission metadata is merged in
                // further down.
                outputBundle.Metadata.Add(new SingleMetadataItem("formToken", context.Form.Token));

                // Items are handled in configuration order, and each one can add several artefacts
                // or attachments to the output bundle.
                foreach (IOutputItem outputItem in configuration.Items)
                {
                    // A type with no matching case falls through and adds nothing to the bundle.
                    switch (outputItem)
                    {
                        case IArtefactOutputItem artefactOutputItem:
                            {
                                // Firstly get the artefact and if we need metadata
                                if (artefactOutputItem.AllArtefacts)
                                {
                                    await outputAllArtefacts(context, outputBundle, artefactOutputItem);
                                }
                                else
                                {
                                    await outputSelectedArtefacts(context, outputBundle, artefactOutputItem);
                                }
                                break;
                            }
                        case IAttachmentOutputItem attachmentOutputItem:
                            {
                                // Firstly get the attachment and if we need metadata
                                if (attachmentOutputItem.AllAttachments)
                                {
                                    await outputAllAttachments(context, outputBundle, attachmentOutputItem);
                                }
                                else
                                {
                                    await outputSelectedAttachments(context, outputBundle, attachmentOutputItem);
                                }
                                break;
                            }
                        // Bundle items are logged as errors and skipped, and the loop moves on to
                        // the next configured item.
                        case IBundleOutputItem:
                            _logger.LogError("Bundle output is unsupported");
                            continue;
                        case IMetadataOutputItem metadataOutputItem:
                            //meta data generation
                            await outputMetadata(context, outputBundle, metadataOutputItem);
                            break;
                    }

                }
                // Transfer across bundle metadata and history
                _logger.LogInformation("Copying bundle metadata");
                // The merge happens after all items are written, so the metadata writers above
                // serialise the submission bundle, not this output bundle.
                outputBundle.Metadata.Merge(context.Bundle.Metadata);
                _logger.LogInformation("Copying bundle history");
                // Every history event of the submission is appended in its original order.
                foreach (IHistoryEvent historyEvent in context.Bundle.History)
                {
                    outputBundle.History.Add(historyEvent);
                }

                // Configure the subject as the first item output
                _logger.LogInformation("Configuring subject file");
                // Runs last so the subject can be chosen from what the items just produced. It
                // removes the chosen entry from the artefact or attachment list, and it throws
                // when the first configured item can't supply a subject.
                await populateSubject(outputBundle, configuration, context);
            }

            // Create file from importer
            outputFile = await createFile(new List<IFileInfo> { outputBundlePath });

            // A null result from the importer ends the run without enqueuing anything, and the
            // temp file is still deleted in finally.
            if (outputFile == null)
            {
                return;
            }

            // The imported file's subject name and length become the queue item's name and size.
            // The Guid returned by enqueueFile is not used here.
            await enqueueFile(outputFile.Id, queueId, outputFile.Subject.Name, outputFile.Subject.Length);
        }
        catch (Exception e)
        {
            // Logs at this level and rethrows the original exception, so callers still see the
            // failure.
            _logger.LogError(e, "An error occured while exporting the file to indexing");
            throw;
        }
        finally
        {
            // Remove output file
            outputBundlePath?.Delete();
        }
    }

    /// <summary>
    /// Serialises the submission bundle in the configured format into memory, then copies it into a
    /// new artefact tagged with getToolName(format) so populateSubject can find it later. The
    /// stream is rewound before the copy because writing leaves its position at the end, and
    /// CopyToAsync copies from the current position; without the rewind an empty artefact would be
    /// written.
    /// </summary>
    private async Task outputMetadata(OutputStrategyContext context, FormBundle outputBundle, IMetadataOutputItem config)
    {
        // Setup the memory stream to write output to when getting the metadata
        using (var outputMetadataStream = new MemoryStream())
        {
            _logger.LogDebug("Outputting metadata to MemoryStream");

            // Get the filename
            string outputMetadataFileName = await getMetadataFilename(context, context.Bundle, config);

            // The XML and JSON writers take the file name. The CSV writer instead takes the
            // configured table rows and a filter builder, and it is the only awaited writer.
            switch (config.Format)
            {
                case XmlMetadataFormat:
                    _xmlStrategy.Write(context.Bundle, outputMetadataStream, outputMetadataFileName);
                    break;
                case JsonMetadataFormat:
                    _jsonStrategy.Write(context.Bundle, outputMetadataStream, outputMetadataFileName);
                    break;
                // A new filter builder is built here for the CSV row values; it is left unbuilt
                // and passed as the builder itself.
                case CsvMetadataFormat csvMetaDateFormat:
                    var filterContext = await buildFilter(context);
                    await _csvStrategy.Write(context.Bundle, outputMetadataStream, csvMetaDateFormat.CsvMetadataTableRows, filterContext);

                    break;
                default:
                    // Any format other than these three stops the whole Run through the rethrow
                    // there.
                    throw new ArgumentOutOfRangeException();
            }
            // Seek to the beginning of the stream
            outputMetadataStream.Seek(0, SeekOrigin.Begin);

            // The artefact's tool is set to getToolName(config.Format), for example
            // "IndexingOutputStrategy-" followed by the format's string form. populateSubject
            // searches for exactly that value when a metadata item comes first in the
            // configuration.
            _logger.LogDebug("Metadata output complete");


            // Append new artefact to bundle which holds metadata for submission
            IArtefact metadataArtefact = outputBundle.Artefacts.Create(outputMetadataFileName);

            //update tool info so exception data can be passed along
            metadataArtefact.Info.Tool = getToolName(config.Format);

            // Copy metadata to new artefact
            await using (Stream metadataOutputStream = metadataArtefact.Open())
            {
                // The memory stream is still open here because the using block around it ends
                // after this copy.
                await outputMetadataStream.CopyToAsync(metadataOutputStream);
            }
        }
    }

    /// <summary>
    /// Copies every submission artefact, all under the same name template and metadata flag taken
    /// from the item.
    /// </summary>
    private async Task outputAllArtefacts(OutputStrategyContext context, FormBundle outputBundle, IArtefactOutputItem config)
    {
        // Output all the found artefacts
        foreach (IArtefact artefact in context.Bundle.Artefacts)
        {
            // Uniqueness of the resulting names is handled per artefact inside
            // writeArtefactToOutput.
            await writeArtefactToOutput(context, outputBundle, artefact, config.AllArtefactsName, config.AllArtefactsMetadata);
        }
    }

    /// <summary>
    /// Iterates the submission's artefacts rather than the configuration, so every artefact whose
    /// tool matches a configured id is output. Two artefacts from the same tool produce two outputs
    /// with the same settings.
    /// </summary>
    private async Task outputSelectedArtefacts(OutputStrategyContext context, FormBundle outputBundle, IArtefactOutputItem config)
    {
        // Loop through the artefacts in the bundle submission
        foreach (IArtefact artefact in context.Bundle.Artefacts)
        {
            // Matching is by the artefact's Info.Tool against the configured ArtefactId. If
            // several configurations share an id, FirstOrDefault picks the first one's name and
            // metadata settings.
            ArtefactOutputItemConfiguration? selectedArtefactToOutput = config.Artefacts.FirstOrDefault(a => a.ArtefactId == artefact.Info.Tool);

            // Check that there is a valid ID
            if (selectedArtefactToOutput == null)
            {
                // The whole artefact object is passed for the {type} placeholder.
                _logger.LogDebug("Artefact type {type} did not match any on the submission, skipping", artefact);
            }
            else
            {
                // Output this artefact
                await writeArtefactToOutput(context, outputBundle, artefact, selectedArtefactToOutput.ArtefactName,
                    selectedArtefactToOutput.ArtefactMetadata);
            }
        }

    }

    /// <summary>
    /// Resolves the name through the filter, then makes it unique within the output bundle. Copies
    /// the bytes and keeps Info.Tool, which populateSubject matches against configured ids. When
    /// artefactMetadata is set, it also writes an XML metadata sidecar next to the artefact. For
    /// example, "scan.pdf" gets a sidecar named "scan.xml" built from the name without its
    /// extension.
    /// </summary>
    private async Task writeArtefactToOutput(OutputStrategyContext context, FormBundle outputBundle, IArtefact artefact,
            string? artefactName, bool artefactMetadata)
    {
        // Get the filename for the artefact
        string outputArtefactFileName = await getArtefactFileName(context, context.Bundle, artefact, artefactName);

        // Check we don't already have an artefact with this filename in our output bundle
        outputArtefactFileName = outputBundle.GetUniqueArtefactFileName(outputArtefactFileName);

        // Trim the extension off
        string artefactOutputFileNameNoExtension = Path.GetFileNameWithoutExtension(outputArtefactFileName);

        // Setup and create our new artefact in our output bundle
        IArtefact newArtefact = outputBundle.Artefacts.Create(outputArtefactFileName);

        //set tool as we need to keep these custom exceptions, in place
        newArtefact.Info.Tool = artefact.Info.Tool;

        // Open the new artefact stream
        await using (Stream newArtefactStream = newArtefact.Open())
        {
            // Open the current artefact
            await using (Stream artefactStream = artefact.Open())
            {
                // Copy it to our new artefact
                await artefactStream.CopyToAsync(newArtefactStream);
            }
        }

        // Check we want the metadata for this
        if (artefactMetadata)
        {
            // Setup the memory stream to write output to when getting the metadata
            using (var outputMetadataStream = new MemoryStream())
            {
                // Only XML is written for per-artefact metadata, whatever format a metadata item
                // elsewhere in the configuration uses.
                _logger.LogDebug("Outputting metadata to MemoryStream");

                // When outputting metadata on artefacts only we want just the xml
                _xmlStrategy.Write(context.Bundle, outputMetadataStream, artefactOutputFileNameNoExtension + ".xml");

                // Seek to the beginning of the stream
                outputMetadataStream.Seek(0, SeekOrigin.Begin);

                // The sidecar artefact is created with no Info.Tool set, so populateSubject's
                // tool-based lookups don't select it.
                _logger.LogDebug("Metadata output complete");

                // Create a new artefact in our output bundle
                IArtefact newMetadataArtefact = outputBundle.Artefacts.Create(artefactOutputFileNameNoExtension + ".xml");

                // Open that artefact and write out our metadata to it
                await using (Stream newMetadataArtefactStream = newMetadataArtefact.Open())
                {
                    // Copies from position zero because the stream was rewound after the XML
                    // write.
                    await outputMetadataStream.CopyToAsync(newMetadataArtefactStream);
                }
            }
        }
    }


    /// <summary>
    /// Copies every submission attachment using the item's shared name template and metadata flag.
    /// </summary>
    private async Task outputAllAttachments(OutputStrategyContext context, FormBundle outputBundle, IAttachmentOutputItem config)
    {
        // Output all the found attachments
        foreach (IAttachment attachment in context.Bundle.Attachments)
        {
            // Duplicate names among attachments are resolved by GetUniqueAttachmentFileName inside
            // the write.
            await writeAttachmentToOutput(context, outputBundle, attachment, config.AllAttachmentsName,
                config.AllAttachmentsMetadata);
        }
    }

    /// <summary>
    /// Iterates the configured selections rather than the attachments. Each selection's
    /// AttachmentId is resolved through the submission metadata to a list of attachment ids, and
    /// every listed attachment found in the bundle is written. An attachment listed by two
    /// selections is written twice.
    /// </summary>
    private async Task outputSelectedAttachments(OutputStrategyContext context, FormBundle outputBundle, IAttachmentOutputItem config)
    {
        _logger.LogDebug("Outputting selected artefacts as configured (where found)");

        // Loop through the selected pages that we want to output
        foreach (AttachmentOutputItemConfiguration selectedAttachment in config.Attachments)
        {
            // String concatenation puts the id straight into the message instead of a structured
            // property.
            _logger.LogDebug("Attempting to find matching metadata for id: " + selectedAttachment.AttachmentId);

            // A selection without a metadata entry is skipped, with no error raised.
            IMetaDataItem? foundMetadata = context.Bundle.Metadata.FindAttachmentMetadataItemWithId(selectedAttachment.AttachmentId, _logger);

            if (foundMetadata == null)
            {
                _logger.LogDebug("Attachment id did not match any metadata on the submission");
                continue;
            }

            // One metadata item can name several attachments, and all of them are written with the
            // same name template and metadata setting.
            List<string> attachmentIds = foundMetadata.GetAttachmentIdsFromMetadata(_logger);

            // Loop through the pages of that type and output images for them that we want to output
            foreach (string attachmentId in attachmentIds)
            {
                // Check that there is a valid ID
                IAttachment? foundAttachment = context.Bundle.Attachments.FirstOrDefault(a => a.Info.Id == attachmentId);

                // Ids listed in metadata that have no matching attachment in the payload are
                // skipped one at a time.
                if (foundAttachment == null)
                {
                    _logger.LogDebug("Attachment not found in submission payload");
                    continue;
                }

                // Each selection's own name template and metadata flag are applied to every
                // attachment it names.
                await writeAttachmentToOutput(context, outputBundle, foundAttachment,
                    selectedAttachment.AttachmentName, selectedAttachment.AttachmentMetadata);
            }
        }
    }

    /// <summary>
    /// Works like writeArtefactToOutput but for attachments. The source attachment's Info.Id is
    /// parsed with Guid.Parse and passed to Create, so an id that isn't a valid GUID throws a
    /// FormatException and fails the Run. The XML sidecar attachment is created without passing an
    /// id.
    /// </summary>
    private async Task writeAttachmentToOutput(OutputStrategyContext context, FormBundle outputBundle, IAttachment attachment,
        string? attachmentName, bool attachmentMetadata)
    {
        // Get the filename for the attachment
        string outputAttachmentFileName = await getAttachmentFileName(context, context.Bundle, attachment, attachmentName);

        // Check we don't already have an attachment with this filename in our output bundle
        outputAttachmentFileName = outputBundle.GetUniqueAttachmentFileName(outputAttachmentFileName);

        // Trim the extension off
        string attachmentOutputFileNameNoExtension = Path.GetFileNameWithoutExtension(outputAttachmentFileName);

        // Setup and create our new attachment in our output bundle
        IAttachment newAttachment = outputBundle.Attachments.Create(outputAttachmentFileName, Guid.Parse(attachment.Info.Id));

        // Open the new attachment stream
        await using (Stream newAttachmentStream = newAttachment.Open())
        {
            // Open the current attachment
            await using (Stream attachmentStream = attachment.Open())
            {
                // Copy it to our new attachment
                await attachmentStream.CopyToAsync(newAttachmentStream);
            }
        }

        // Check we want the metadata for this
        if (attachmentMetadata)
        {
            // Setup the memory stream to write output to when getting the metadata
            using (var outputMetadataStream = new MemoryStream())
            {
                // As with artefacts, attachment metadata is always written as XML.
                _logger.LogDebug("Outputting metadata to MemoryStream");

                // When outputting metadata on attachments only we want just the xml
                _xmlStrategy.Write(context.Bundle, outputMetadataStream, attachmentOutputFileNameNoExtension + ".xml");

                // Seek to the beginning of the stream
                outputMetadataStream.Seek(0, SeekOrigin.Begin);

                _logger.LogDebug("Metadata output complete");

                // Create a new attachment in our output bundle
                IAttachment newMetadataAttachment = outputBundle.Attachments.Create(attachmentOutputFileNameNoExtension + ".xml");

                // Open that attachment and write out our metadata to it
                await using (Stream newMetadataAttachmentStream = newMetadataAttachment.Open())
                {
                    // The memory stream was rewound before this copy, so the full XML is written.
                    await outputMetadataStream.CopyToAsync(newMetadataAttachmentStream);
                }
            }
        }
    }

    /// <summary>
    /// Only the first configured item decides the subject. It is matched against the concrete types
    /// ArtefactItem, AttachmentItem and MetadataOutput, and every lookup runs against the output
    /// bundle built in Run. Each branch throws when its candidate can't be found, and the exception
    /// stops the import.
    /// </summary>
    private async Task populateSubject(FormBundle formBundle, IIndexingOutput configuration, OutputStrategyContext context)
    {
        // Retrieve the first item
        if (!configuration.Items.Any())
        {
            // An empty configuration fails here, after the temp bundle was written, and the
            // finally block in Run removes that file.
            throw new Exception("Unable to find any configured outputs for bundle");
        }

        // Later items never supply the subject, even when the first one yields nothing.
        IOutputItem outputItem = configuration.Items.First();
        switch (outputItem)
        {
            // An ArtefactItem listed first makes the subject an artefact from the output bundle.
            case ArtefactItem artefactItem:
                {
                    // Firstly get the artefact and if we need metadata
                    if (artefactItem.AllArtefacts)
                    {
                        // With AllArtefacts set, the first artefact in the output bundle's own
                        // order is used, which may be a metadata sidecar created earlier.
                        IArtefact? firstArtefact = formBundle.Artefacts.FirstOrDefault();
                        if (firstArtefact == null)
                        {
                            throw new Exception("Unable to find any artefacts in the bundle");
                        }

                        await convertArtefactToSubject(formBundle, firstArtefact);
                    }
                    else
                    {
                        // Only the first selection is considered; it is used only for its
                        // ArtefactId.
                        var firstArtifact = artefactItem.Artefacts.FirstOrDefault();
                        if (firstArtifact == null)
                        {
                            throw new Exception("No artefacts selected for output");
                        }

                        // This works because writeArtefactToOutput copied Info.Tool from the
                        // source artefact onto each output artefact.
                        IArtefact? artefact = formBundle.Artefacts.FirstOrDefault(a => a.Info.Tool == firstArtifact.ArtefactId);

                        if (artefact == null)
                        {
                            throw new Exception("Selected artefact not present in bundle");
                        }

                        await convertArtefactToSubject(formBundle, artefact);
                    }
                    break;

                }
            // An AttachmentItem listed first makes the subject an attachment, resolved the same
            // way as in outputSelectedAttachments.
            case AttachmentItem attachmentItem:
                {
                    // Firstly get the attachment and if we need metadata
                    if (attachmentItem.AllAttachments)
                    {
                        // The first attachment in the output bundle is used as it stands, without
                        // any metadata lookup.
                        IAttachment? firstAttachment = formBundle.Attachments.FirstOrDefault();
                        if (firstAttachment == null)
                        {
                            throw new Exception("Unable to find any attachments in the bundle");
                        }

                        await convertAttachmentToSubject(formBundle, firstAttachment);
                    }
                    else
                    {
                        // Only the first selection is used, and only its first metadata-listed id
                        // decides the subject.
                        AttachmentOutputItemConfiguration? firstAttachment = attachmentItem.Attachments.FirstOrDefault();
                        if (firstAttachment == null)
                        {
                            throw new Exception("No attachments selected for output");
                        }

                        // The metadata is read from the submission bundle, but the attachment
                        // itself is looked up in the output bundle.
                        IMetaDataItem? foundMetadata = context.Bundle.Metadata.FindAttachmentMetadataItemWithId(firstAttachment.AttachmentId, _logger);
                        if (foundMetadata == null)
                        {
                            throw new Exception("No attachment data for selected output present in metadata");
                        }

                        // An empty id list is rejected before First() is called on it, which would
                        // otherwise throw its own exception.
                        List<string> attachmentIds = foundMetadata.GetAttachmentIdsFromMetadata(_logger);

                        if (!attachmentIds.Any())
                        {
                            throw new Exception("No valid attachments found");
                        }

                        // Compares the output attachment's Info.Id string with the first id taken
                        // from the metadata.
                        IAttachment? attachment = formBundle.Attachments.FirstOrDefault(a => a.Info.Id == attachmentIds.First());

                        if (attachment == null)
                        {
                            throw new Exception("Selected attachment not present in bundle");
                        }

                        await convertAttachmentToSubject(formBundle, attachment);
                    }
                    break;

                }
            // A metadata item listed first makes its generated artefact the subject, found through
            // the tool tag set in outputMetadata.
            case MetadataOutput metadataOutput:
                {
                    // Must produce the same string as in outputMetadata; the two calls share one
                    // format instance, so the value is identical.
                    string expectedToolName = getToolName(metadataOutput.Format);
                    IArtefact? firstArtefact = formBundle.Artefacts.FirstOrDefault(a => a.Info.Tool == expectedToolName);

                    if (firstArtefact == null)
                    {
                        throw new Exception("No metadata artefact exists for output");
                    }

                    await convertArtefactToSubject(formBundle, firstArtefact);
                    break;
                }
            default:
                // Any other first item type, including bundle items, stops the subject setup.
                throw new Exception("Unsupported bundle subject item is listed as primary");
        }
    }

    /// <summary>
    /// Creates the subject under the artefact's own name and copies the artefact's bytes into it.
    /// It then removes the artefact so the same content isn't also listed as an artefact. Removal
    /// happens while both streams are still open, after the copy has finished.
    /// </summary>
    private static async Task convertArtefactToSubject(FormBundle formBundle, IArtefact firstArtefact)
    {
        // Create the subject stream
        await formBundle.Subject.Create(firstArtefact.Info.Name);

        // Open the artefact stream
        await using (Stream artefactStream = firstArtefact.Open())
        {
            // Open the subject stream
            await using (Stream subjectStream = formBundle.Subject.Open())
            {
                // Write the artefact to the subject stream
                await artefactStream.CopyToAsync(subjectStream);

                // Remove artefact
                formBundle.Artefacts.Remove(firstArtefact);
            }
        }
    }


    /// <summary>
    /// Does for attachments what convertArtefactToSubject does for artefacts: the subject takes the
    /// attachment's name and bytes, and the attachment is removed from the bundle.
    /// </summary>
    private static async Task convertAttachmentToSubject(FormBundle formBundle, IAttachment firstAttachment)
    {
        // Create the subject stream
        await formBundle.Subject.Create(firstAttachment.Info.Name);

        // Open the attachment stream
        await using (Stream artefactStream = firstAttachment.Open())
        {
            // Open the subject stream
            await using (Stream subjectStream = formBundle.Subject.Open())
            {
                // Write the attachment to the subject stream
                await artefactStream.CopyToAsync(subjectStream);

                // Remove attachment
                formBundle.Attachments.Remove(firstAttachment);
            }
        }
    }

    // Helpers
    private async Task<IFileInfo> GetBundleLocation(OutputStrategyContext context, IIndexingOutput configuration)
    {
        // The result is not used afterwards; the path below is built from GetTempPath directly.
        IDirectoryInfo workingTempDirectory = _fileSystem.DirectoryInfo.FromDirectoryName(_fileSystem.Path.GetTempPath());

        // A new GUID per call gives each run its own file name.
        string fileName = Guid.NewGuid().ToString();

        // Only a path is returned here, and the file itself is written by FormBundle under the
        // ".ewb" extension.
        return _fileSystem.FileInfo.FromFileName(Path.Combine(_fileSystem.Path.GetTempPath(), $"{fileName}.ewb"));
    }

    /// <summary>
    /// Imports the given files through a newly configured default importer and deletes them only
    /// after a successful import. A null import leaves them on disk and returns null to Run.
    /// </summary>
    private async Task<IFile?> createFile(List<IFileInfo> fileToImport)
    {
        // Run the importer
        _logger.LogDebug("Running file importer on file collection");

        // Run import with default configuration
        IFile? file = await _importerFactory(new DefaultFileImporterConfiguration()).Import(fileToImport);

        // The input files are kept when no file comes back, so their deletion is left to the
        // finally block in Run.
        if (file == null)
        {
            _logger.LogDebug("No file returned from import");
            return null;
        }

        // Remove the input file
        fileToImport.ForEach(f => f.Delete());

        // The imported file's id is logged as a structured property.
        _logger.LogDebug("Imported new file {fileId}", file.Id);

        return file;
    }

    /// <summary>
    /// Sends a CreateItemCommand with a null first argument and the queue, file, name and size. It
    /// returns the Guid result of the mediator send.
    /// </summary>
    private async Task<Guid> enqueueFile(Guid fileId, Guid queueId, string fileName, long size)
    {
        try
        {
            // Both ids are logged as structured properties before the command is built.
            _logger.LogDebug("Enqueueing file {fileId} to {queueId}", fileId, queueId);

            // Create command
            var command = new CreateItemCommand(
                null,
                queueId,
                fileId,
                fileName,
                size);

            // Enqueue to indexing
            return await _mediator.Send(command);
        }
        catch (OperationCanceledException)
        {
            // A cancellation is logged at information level rather than as an error, then rethrown
            // unchanged.
            _logger.LogInformation("Operation cancelled");
            throw;
        }
        catch (Exception)
        {
            // Other exceptions propagate unchanged, and Run's catch block logs them.
            throw;
        }
    }

    /// <summary>
    /// Tag linking metadata artefacts to their format, e.g. "IndexingOutputStrategy-" plus the
    /// format's ToString output. It is written by outputMetadata and searched for by
    /// populateSubject.
    /// </summary>
    private string getToolName(IMetadataFormat format) => $"IndexingOutputStrategy-{format}";

    /// <summary>
    /// Resolves the configured target through the filter context. The locator is asked for a
    /// matching queue and is passed the CreateQueue flag.
    /// </summary>
    private async Task<Guid> getQueueId(IIndexingOutput configuration, IFilterContext filter)
    {
        // The target is filtered first, so placeholders in it can be filled from metadata,
        // settings, form or user.
        QueueLookup queue = await configuration.Target.ApplyFilter(filter);

        // A null result means no queue was found or created, and it is turned into an exception
        // below.
        Guid? queueId = await _queueLocator.Locate(queue, configuration.CreateQueue);

        // Throws before Run creates its temporary file.
        if (!queueId.HasValue)
        {
            throw new Exception("Queue could not be matched");
        }

        return queueId.Value;
    }

    /// <summary>
    /// Combines default filters with the submission metadata, global placeholders from settings,
    /// the form and the current user's profile summary. It returns the builder unbuilt, so callers
    /// either Build it (Run) or pass it on (the CSV writer).
    /// </summary>
    private async Task<FilterContextBuilder> buildFilter(OutputStrategyContext context)
    {
        FilterContextBuilder filterContext = new FilterContextBuilderFactory()
            .Default()
            .AddMetadata(context.Bundle.Metadata)
            .AddGlobalPlaceholders(_settingsModel)
            .AddForm(context.Form);

        // Fetches a profile summary for context.UserId on every call, so a CSV metadata item
        // causes a second fetch within the same Run.
        var profile = await _profileService.GetSummary(context.UserId);

        filterContext.AddUser(profile);

        return filterContext;
    }

    /// <summary>
    /// Builds a filter context from the submission and this artefact, then processes the configured
    /// name template. An empty or null result falls back to the artefact's own name, for example
    /// "scan.pdf". The chosen name and the original name both go to MaintainFileExtension.
    /// </summary>
    private async Task<string> getArtefactFileName(OutputStrategyContext outputContext, IBundle submission, IArtefact artefact, string? fileName)
    {
        FilterHelper filterHelper = new(
            new FilterContextBuilderFactory()
            .Default()
            .AddMetadata(submission.Metadata)
            .AddBundleSubmission(submission)
            .AddArtefact(artefact)
            .AddForm(outputContext.Form)
            .Build()
        );

        // A null template is passed through to Process as is, and its result is checked for
        // emptiness below.
        FilterResult fileResult = await filterHelper.Process(fileName);

        // The artefact name is used both as the fallback name and as the source given to
        // MaintainFileExtension.
        return FilterHelper.MaintainFileExtension(string.IsNullOrEmpty((string)fileResult) ? artefact.Info.Name : (string)fileResult, artefact.Info.Name);
    }

    /// <summary>
    /// Same naming flow as getArtefactFileName, with the attachment in the filter context and its
    /// name as the fallback.
    /// </summary>
    private async Task<string> getAttachmentFileName(OutputStrategyContext outputContext, IBundle submission, IAttachment attachment, string? fileName)
    {
        FilterHelper filterHelper = new FilterHelper(
            new FilterContextBuilderFactory()
            .Default()
            .AddMetadata(submission.Metadata)
            .AddBundleSubmission(submission)
            .AddAttachment(attachment)
            .AddForm(outputContext.Form)
            .Build()
        );

        FilterResult fileResult = await filterHelper.Process(fileName);

        // An empty filter result falls back to the attachment's own name before
        // MaintainFileExtension is applied.
        return FilterHelper.MaintainFileExtension(string.IsNullOrEmpty((string)fileResult) ? attachment.Info.Name : (string)fileResult, attachment.Info.Name);
    }

    /// <summary>
    /// Picks the extension from the format, then builds the base name from the filtered Name
    /// template or, failing that, from the submission id. For example, a Name that filters to
    /// "report.txt" with the JSON format gives "report.json". An empty Name or empty filter result
    /// gives the submission id plus ".json".
    /// </summary>
    private async Task<string> getMetadataFilename(OutputStrategyContext outputContext, IBundle submission, IMetadataOutputItem itemType)
    {
        FilterHelper filterHelper = new(
            new FilterContextBuilderFactory()
                .Default()
                .AddMetadata(submission.Metadata)
                .AddBundleSubmission(submission)
                .AddForm(outputContext.Form)
                .Build()
        );

        // Formats other than the three listed keep "xml", although outputMetadata throws for them
        // before writing anything.
        string fileExtension = "xml";
        switch (itemType.Format)
        {
            case XmlMetadataFormat:
                fileExtension = "xml";
                break;
            case JsonMetadataFormat:
                fileExtension = "json";
                break;
            case CsvMetadataFormat:
                fileExtension = "csv";
                break;

        }

        // The null-conditional only guards the Name read; itemType.Format was already dereferenced
        // above.
        if (!string.IsNullOrEmpty(itemType?.Name))
        {
            // The submission id is the default base name whenever the filtered name comes out
            // empty.
            var fileName = submission.Info.Id;
            // Output the metadata file name
            FilterResult fileResult = await filterHelper.Process(itemType.Name);
            // An empty filter result, for example when the placeholders resolve to nothing, falls
            // back to the submission id.
            if (!string.IsNullOrEmpty((string)fileResult))
            {
                //filter name
                fileName = (string)fileResult;
            }
            else
            {
                //forced back to guid as filter computed as empty string
                fileName = submission.Info.Id;
            }
            // Strips any extension the filtered name carries, so the format's extension isn't
            // doubled; "report.txt" becomes "report".
            fileName = Path.GetFileNameWithoutExtension(fileName);
            // The format's extension is always appended, so a CSV item named "data.xml" is written
            // as "data.csv".
            return $"{fileName}.{fileExtension}";
        }

        //if no name supplied use guid
        return $"{submission.Info.Id}.{fileExtension}";
    }
}
