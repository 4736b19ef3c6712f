/*
 * Uploads a finished document to Azure Blob Storage and records the resulting blob URI as a
 * document reference. SettingDefinitions declares the container and output folder settings. The
 * job and routing output entry points both forward to one shared core and drop the document info
 * argument. The core resolves placeholders in the settings, gets a container client from the
 * injected factory using the connection settings, uploads the file with a BlobUploader and adds
 * the returned URI. Any failure is logged and reported to the user, and the action returns Error
 * instead of throwing.
 */
using System.IO;

using Azure.Storage.Blobs;

using PriraTor.Connectors.AzureBlobStorage.Extensions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Core.Constants;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.AzureBlobStorage.Actions;

/// <summary>
/// Represents the Output Document action.
/// Uploads the document to a folder within the storage container and adds a reference to its URI.
/// </summary>
internal class OutputDocument(IBlobContainerClientFactory container_client_factory) : IJobOutputDocument, IRoutingOutputDocument
{
    private readonly IBlobContainerClientFactory _containerClientFactory = container_client_factory;

    /// <summary>
    /// The same text is both the setting key and its displayed label; OutputDocumentCore reads the
    /// value back by this key, so renaming it changes which stored setting is found.
    /// </summary>
    private const string CONTAINER = "Container";
    private const string OUTPUT_FOLDER = "OutputFolder";

    /// <summary>
    /// Registers the two text settings that the core reads, and always returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(
            CONTAINER,
            CONTAINER,
            "Name of the storage container. Not required when using Blob service SAS URL for authentication"
        );
        setting_definitions.AddTextSetting(
            OUTPUT_FOLDER,
            "Output Folder",
            "Output the document to this folder within the storage container. Use forward slash (/) as directory separator"
        );

        return true;
    }

    /// <summary>
    /// Job output needs no document info, so only the remaining arguments reach the shared core.
    /// </summary>
    ActionResult IJobOutputDocument.OutputDocument(IContext context,
                                                   ISettings connection_settings,
                                                   ISettings output_settings,
                                                   string document_path,
                                                   IDocumentReferenceCollection document_references,
                                                   IDocumentInfo document_info)
    {
        return OutputDocumentCore(context,
                                  connection_settings,
                                  output_settings,
                                  document_path,
                                  document_references);
    }

    /// <summary>
    /// Routing output behaves exactly like job output, through the same core.
    /// </summary>
    ActionResult IRoutingOutputDocument.OutputDocument(IContext context,
                                                       ISettings connection_settings,
                                                       ISettings output_settings,
                                                       string document_path,
                                                       IDocumentReferenceCollection document_references,
                                                       IDocumentInfo document_info)
    {
        return OutputDocumentCore(context,
                                  connection_settings,
                                  output_settings,
                                  document_path,
                                  document_references);
    }

    private ActionResult OutputDocumentCore(IContext context,
                                            ISettings connection_settings,
                                            ISettings output_settings,
                                            string document_path,
                                            IDocumentReferenceCollection document_references)
    {
        // The outer try covers reading settings and creating the container client, where the raw
        // exception message is shown to the user. The inner try covers the upload itself and
        // prefixes its message so the user can tell that the upload step failed.
        try
        {
            // Placeholders are replaced before use, so both values may be templates filled from
            // the current context. Per the setting description, the container may be left blank
            // when the connection settings already identify it.
            string container = context.ReplacePlaceholders(output_settings[CONTAINER].Value);
            string output_folder = context.ReplacePlaceholders(output_settings[OUTPUT_FOLDER].Value);

            BlobContainerClient container_client = _containerClientFactory.Create(context.Logger, connection_settings, container);

            BlobUploader uploader = new(context.Logger, container_client);

            try
            {
                FileInfo document_file = new(document_path);

                // The URI returned by the upload is what gets attached, so later steps point at
                // the stored blob rather than at the local file path.
                Uri uri = uploader.UploadFile(document_file, output_folder);

                // Add a reference to the document
                document_references.AddDocumentUri(uri);

                return ActionResult.Accept;
            }
            catch (Exception ex)
            {
                context.Logger.LogError(ex, "{ExceptionString}", ex);

                context.LogUserErrorMessage($"Output to Azure Blob Storage failed. Error={ex.Message}");
                return ActionResult.Error;
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogError(ex, "{ExceptionString}", ex);

            context.LogUserErrorMessage(ex.Message);
            return ActionResult.Error;
        }
    }
}
