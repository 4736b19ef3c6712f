/*
 * Imports one document from the Objective repository into a local folder. ImportDocument creates
 * an API client, shows a search dialog limited to the root document type, and downloads the latest
 * openable version of the first selected item. It then writes the document's metadata to an XML
 * file beside it and records document references. SettingDefinitions registers the hidden settings
 * that hold the dialog position and the last saved search, which ImportDocument reads back through
 * the same keys.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Connectors.Shared.UI;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Import;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Objective;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using Microsoft.Extensions.Logging;
using System.Security.AccessControl;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;

internal class JobImportDocumentProvider(IApiClientFactory client_factory) : IJobImportDocument
{
    /// <summary>
    /// These keys tie the settings registered in SettingDefinitions to the values ImportDocument
    /// reads.
    /// </summary>
    private const string SEARCH_FORM_POSITION = "SearchFormPosition";
    private const string LAST_SAVED_SEARCH = "LastSavedSearch";

    public ActionResult ImportDocument(IContext context, ISettings connection_settings, ISettings import_document_settings,
        IEnumerable<string> files_to_import, IEnumerable<string> files_to_delete, string target_folder, out string returned_document_path,
        IDocumentReferenceCollection document_references)
    {
        // The out value must be assigned on every path, so it starts empty and is only filled once
        // the download has succeeded.
        returned_document_path = "";

        try
        {
            var status = _clientFactory.CreateApiClient(context, connection_settings, out var client, out var msg);
            if (status != ActionResult.Success)
            {
                // Other non-success results, such as a cancel, are returned without logging a user
                // error.
                if (status == ActionResult.Error)
                {
                    context.Logger.LogWarning("Get or create session failed");
                    context.LogUserErrorMessage("Get or create session failed - " + msg);
                }
                return status;
            }

            // The async API calls are blocked on synchronously because the action interface is
            // synchronous. The root type's name is both the only searchable type and the default.
            var rootObject = TypeDefinitions.GetRootDocumentTypeDefinition(client).GetAwaiter().GetResult();
            var savedSearch = new SettingBackedSavedSearchStore(import_document_settings[LAST_SAVED_SEARCH], context.Logger);
            
            var windowManager = context.GetService<IWindowManager>();
            var positioner = new SettingBackedWindowPositioner(import_document_settings[SEARCH_FORM_POSITION], windowManager, context.OwnerWindowHandle);
            var searchForm = new SearchObjectsPresenter(new SearchObjectsDialogOptions { SearchableObjectTypes = new[] {rootObject.Name}, DefaultObjectType = rootObject.Name}, client, savedSearch, positioner, context.Logger);

            var searchFormResult = searchForm.ShowDialog();
            // The result may be true, false or null, and only an explicit true continues; false
            // and null fall through to Cancel.
            if (searchFormResult is true)
            {
                // Only the first selected item is imported. An empty selection or an item of
                // another type throws here and is caught by the outer handler.
                var objectId = ((ResponseEDocument)searchForm.SelectedItems.First()).Id;

                var opts = new GetDocumentOptions { Expand = new[] { "LatestOpenableVersion", "Fields" } };
                context.Logger.LogInformation("Fetching document info: Id=" + objectId);
                var document = client.GetDocument(objectId, opts).GetAwaiter().GetResult();
                var latestVersion = (ResponseDocumentVersion)document.LatestOpenableVersion;
                // For example, document "D1" with version "V2" and extension ".docx" becomes
                // "D1_V2.docx". TrimStart keeps the name the same whether or not the extension has
                // a leading dot.
                var fileName = $"{document.Id}_{latestVersion.Id}.{latestVersion.Extension.TrimStart(['.'])}";

                // find an available location to save the downloaded docs
                var uniqueFilePathGen = new UniqueFilePathGenerator(context.Logger);
                var uniqueFilePath = uniqueFilePathGen.GenerateVersionedFilePath(Path.Combine(target_folder, fileName));

                context.Logger.LogInformation($"Creating file stream '{uniqueFilePath}'");
                // CreateNew throws if the path already exists. That throw happens outside the
                // inner try, so the outer handler reports it. FileShare.None keeps other processes
                // out while the download writes.
                using (var fs = new FileInfo(uniqueFilePath).Create(FileMode.CreateNew, FileSystemRights.AppendData | FileSystemRights.CreateFiles | FileSystemRights.Delete | FileSystemRights.ListDirectory | FileSystemRights.ReadAttributes | FileSystemRights.ReadExtendedAttributes | FileSystemRights.ReadPermissions | FileSystemRights.WriteAttributes | FileSystemRights.WriteExtendedAttributes, FileShare.None))
                {
                    try
                    {
                        client.DownloadDocument(document.Id, fs).GetAwaiter().GetResult();

                        // The path is set before the metadata is written, so it stays set even if
                        // the XML step then returns Error.
                        returned_document_path = uniqueFilePath;

                        // write the document metadata to an XML file next to the downloaded document
                        var metadataXmlFilePath = Path.ChangeExtension(uniqueFilePath, ".xml");

                        // FileMode.Create overwrites any existing XML with the same name. The
                        // using declaration disposes this stream when the enclosing try block
                        // exits, including after the inner catch.
                        using var metadataFs = new FileInfo(metadataXmlFilePath).Create(FileMode.Create, FileSystemRights.AppendData | FileSystemRights.CreateFiles | FileSystemRights.Delete | FileSystemRights.ListDirectory | FileSystemRights.ReadAttributes | FileSystemRights.ReadExtendedAttributes | FileSystemRights.ReadPermissions | FileSystemRights.WriteAttributes | FileSystemRights.WriteExtendedAttributes, FileShare.None);
                        try
                        {
                            context.Logger.LogInformation($"Writing document metadata to XML '{metadataXmlFilePath}'");
                            var metadataXmlSer = new MetadataXmlSerialiser(context.Logger);
                            metadataXmlSer.Serialise(document, metadataFs);

                            // Only the document id is added with the Reference type; the version
                            // entries use the overload's default type.
                            document_references.Add("DocumentId", "Document Id", document.Id, document.Id, "", DocumentReferenceTypes.Reference);
                            document_references.Add("VersionId", "Version Id", latestVersion.Id, latestVersion.Id, "");
                            document_references.Add("VersionNumber", "VersionNumber", latestVersion.Revision.ToString(), latestVersion.Revision.ToString(), "");

                            return ActionResult.Success;
                        }
                        catch (Exception ex)
                        {
                            context.Logger.LogWarning(ex, ex.ToString());
                            context.LogUserErrorMessage($"Unable to write XML info for document '{objectId}' (Version {latestVersion.VersionLabel})");
                            // The stream is handed over while it is still open, before the using
                            // declaration closes it.
                            new StreamHelper(context.Logger).SetStreamToBeDeletedOnClose(metadataFs);
                            return ActionResult.Error;
                        }
                    }
                    catch (Exception ex)
                    {
                        context.Logger.LogWarning(ex, ex.ToString());
                        context.LogUserErrorMessage($"Unable to download document '{objectId}' (version {latestVersion.VersionLabel})");
                        // This catch also receives nothing from the XML step, because that step
                        // returns from its own catch.
                        new StreamHelper(context.Logger).SetStreamToBeDeletedOnClose(fs);
                        return ActionResult.Error;
                    }
                }
                }
            // This path is reached when the search dialog is closed without a confirmed selection.
            return ActionResult.Cancel;
        }
        catch (Exception ex)
        {
            // This catch handles failures outside the two inner handlers, such as client creation
            // exceptions, the type lookup, the search, the document fetch and the file-name
            // collision.
            context.Logger.LogWarning("Import document failed. Ex={ex}", ex);
            context.LogUserErrorMessage("Import document error - " + ex.Message);
            return ActionResult.Error;
        }
    }

    public bool SettingDefinitions(IContext context, ISettings import_document_settings)
    {
        import_document_settings.AddTextSetting(SEARCH_FORM_POSITION, "Search Form - Position", "");
        // Both settings are hidden because ImportDocument fills and reads them itself rather than
        // the user.
        import_document_settings[SEARCH_FORM_POSITION]!.Visible = false;

        import_document_settings.AddTextSetting(LAST_SAVED_SEARCH, "Last Saved Search", "Last Saved Search");
        import_document_settings[LAST_SAVED_SEARCH]!.Visible = false;

        return true;
    }

    /// <summary>
    /// The factory is supplied through the primary constructor and used once for each import to
    /// obtain a client.
    /// </summary>
    private readonly IApiClientFactory _clientFactory = client_factory;
}
