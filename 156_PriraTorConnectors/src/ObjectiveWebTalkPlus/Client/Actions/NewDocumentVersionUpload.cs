/*
 * Uploads a local file as a new version of an existing document on the ECM server and carries the
 * user's field values into the document's catalogue metadata. GetBuiltinUploadFields declares the
 * fixed fields, and it allows extra custom fields. BrowseStaticFieldValue and
 * GetCustomUploadFieldsAsync help the user pick a catalogue and prefill custom fields from it.
 * UploadDocumentAsync reads the document, turns the custom fields into catalogue updates, and
 * creates a version container. It applies the updates to that container, releases the file into
 * it, and then applies the same updates to the document itself. If anything fails between creating
 * the container and releasing the file, the document is reverted. No state is kept between calls
 * apart from the client factory, which builds a fresh API client on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.ObjectiveEcmApi.Params;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    /// <summary>
    /// Upload new document version action
    /// </summary>
    internal class NewDocumentVersionUpload : IAsyncUploadDocument, IActionProvider
	{
        /// <summary>
        /// Names of the built-in upload fields; they serve both as display names and as keys into
        /// BuiltinFields, so renaming one changes every lookup, and DOCUMENT_ID is also the display
        /// name of the document reference added after upload.
        /// </summary>
        private const string DOCUMENT_ID = "Document ID";
        private const string CATALOGUE_ID = "Catalogue ID";
        private const string REASON = "Reason";
        private const string COMMENT = "Comment";
        private const string CORPORATE_VALUE = "Corporate Value";
        private const string STATUS = "Status";

        /// <summary>
        /// Used at the start of each action to create an API client; no client is cached across
        /// calls.
        /// </summary>
        private readonly IApiClientFactory _clientFactory;

        public NewDocumentVersionUpload(IApiClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        /// <summary>
        /// Show a catalogue selection dialog for certain fields
        /// </summary>
        /// <param name="context"></param>
        /// <param name="connection_settings"></param>
        /// <param name="upload_settings"></param>
        /// <param name="current_field_set"></param>
        /// <param name="field_name"></param>
        /// <param name="field_value"></param>
        /// <returns></returns>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            // Only the Catalogue ID field gets a picker; for any other field, field_value is left
            // untouched and Success is still returned.
            try
            {
                // get our client
                var result = _clientFactory.CreateApiClient(context, connection_settings, out var objective_client, out _);
                // A failed client creation passes the factory's own result straight back, so the
                // caller sees its reason rather than a generic failure.
                if (result != ActionResult.Success) return result;

                if (field_name == CATALOGUE_ID)
                {
                    // list all catalogues
                    var result_types = new[] { typeof(ResponseCatalogue) };
                    // GetValueOrDefault treats a null dialog result as false, so closing or
                    // cancelling the dialog leaves field_value unchanged.
                    if (BrowseObjectDefinitionsView.ShowDialog(context.Logger, objective_client, result_types, "Select Catalogue", context.OwnerWindowHandle, out var selected_object).GetValueOrDefault())
                    {
                        // The cast relies on result_types limiting the selectable objects to
                        // ResponseCatalogue; a true dialog result is taken to mean an object was
                        // chosen.
                        var response_catalogue = (ResponseCatalogue) selected_object!;
                        field_value = response_catalogue.Id;
                    }
                }
                // Success also covers the cases where nothing was selected or the field had no
                // picker.
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user and logged in full, and then turned into
                // Failed instead of being rethrown.
                context.LogUserErrorMessage("Browse static field value failed. Ex=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Get built in task fields
        /// </summary>
        /// <param name="context"></param>
        /// <param name="connection_settings"></param>
        /// <param name="upload_settings"></param>
        /// <param name="upload_field_set"></param>
        /// <returns></returns>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Document ID is the only field whose value is always required; Corporate Value is the
            // only boolean-only field, and the rest are optional strings.
            upload_field_set.AddField(DOCUMENT_ID, string.Empty, true, UploadFieldTypes.StringOnly, typeof(string).Name, required: ValueRequiredTypes.Always);
            upload_field_set.AddField(CATALOGUE_ID, string.Empty, true, UploadFieldTypes.StringOnly, typeof(string).Name, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(REASON, string.Empty, true, UploadFieldTypes.StringOnly, typeof(string).Name, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(COMMENT, string.Empty, true, UploadFieldTypes.StringOnly, typeof(string).Name, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(CORPORATE_VALUE, string.Empty, true, UploadFieldTypes.BooleanOnly, typeof(bool).Name, required: ValueRequiredTypes.Optional);
            upload_field_set.AddField(STATUS, string.Empty, true, UploadFieldTypes.StringOnly, typeof(string).Name, required: ValueRequiredTypes.Optional);

            // Lets the user add custom fields of any name and type; UploadDocumentAsync maps these
            // onto catalogue fields.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.All;
            return ActionResult.Success;
        }

        /// <summary>
        /// Fills custom_fields from the definition of the catalogue named in the Catalogue ID
        /// field, so the user can start from that catalogue's fields instead of typing them.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                // get our client
                var result = _clientFactory.CreateApiClient(context, connection_settings, out var objective_client, out _);
                if (result != ActionResult.Success) return result;

                // get the selected catalogue
                var catalogue_id = current_field_set.BuiltinFields[CATALOGUE_ID].Value;
                // A null or empty Catalogue ID returns NotExecuted rather than Failed, because
                // nothing was attempted.
                if (string.IsNullOrEmpty(catalogue_id))
                {
                    context.LogUserErrorMessage("A valid Catalogue ID is required to auto populate fields");
                    context.Logger.LogWarning("A valid Catalogue ID is required to auto populate fields");
                    return ActionResult.NotExecuted;
                }

                // The manager reads the catalogue through the repository and writes each field
                // through the appender into custom_fields.
                var repository = new CatalogueRepository(objective_client);
                var manager = new DocumentCatalogueFieldsManager(context.Logger, repository);
                var appender = new CustomFieldsAppender(custom_fields);
                await manager.PopulateCustomFieldsFromCatalogue(catalogue_id, appender).ConfigureAwait(false);
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage("Get custom upload fields failed. Ex=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Declares no extra settings and always reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        /// <summary>
        /// Update a single document version
        /// </summary>
        /// <param name="context"></param>
        /// <param name="connection_settings"></param>
        /// <param name="upload_settings"></param>
        /// <param name="upload_field_set"></param>
        /// <param name="document_path"></param>
        /// <param name="index_file_path"></param>
        /// <param name="document_references"></param>
        /// <param name="cancellation_token"></param>
        /// <returns></returns>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string? index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo? document_info, CancellationToken cancellation_token)
        {
            // The outer catch covers failures that occur before the version container exists and
            // after it has been released; those paths return Failed without reverting.
            try
            {
                // get our client
                var result = _clientFactory.CreateApiClient(context, connection_settings, out var objective_client, out _);
                if (result != ActionResult.Success) return result;

                // check document exists
                var document_id = upload_field_set.BuiltinFields[DOCUMENT_ID].Value;
                
                // The snapshot is read before any change is made; it is used later only when the
                // Status field starts with C, to compare version numbers.
                var get_document_options = new GetDocumentOptions();
                context.Logger.LogInformation("Getting document info " + document_id);
                var document_snapshot = await objective_client.GetDocument(document_id, get_document_options).ConfigureAwait(false);

                var repository = new CatalogueRepository(objective_client);
                var manager = new DocumentCatalogueFieldsManager(context.Logger, repository);

                // Supplies the document's current catalogue values; together with
                // supply_existing_values: true, the manager can draw on them as well as on the
                // custom fields when building updates.
                var existing_document_fields_resolver = new ObjectCatalogueValuesProvider(context.Logger, objective_client, document_id);
                var document_catalogue_field_resolver = new ExistingDocumentCatalogueFieldResolver(context.Logger, repository, existing_document_fields_resolver);

                var value_formatter = new CatalogueFieldValueFormatter(context.Logger);
                // adaptize incoming custom fields so database fields and field type resolution applies
                var custom_fields = upload_field_set.CustomFields.Select(f => new ReadOnlyCustomFieldAdapter(f)).ToArray();
                // The updates are built once and applied twice: to the new version and, after a
                // successful release, to the document.
                var update_catalogues = await manager.BuildCatalogueUpdatesFromCustomFields(custom_fields, document_catalogue_field_resolver, supply_existing_values: true, value_formatter).ConfigureAwait(false);

                // Reason is copied as entered, which may be empty because the field is optional.
                var document_version_create = new RequestDocumentVersionCreate();
                document_version_create.DocumentId = document_id;
                document_version_create.Reason = upload_field_set.BuiltinFields[REASON].Value;

                // create the new version container
                context.Logger.LogInformation("Creating new version of document " + document_id);
                // From here on a version container exists on the server, so the inner try reverts
                // the document if a later step fails.
                var document_version = await objective_client.CreateDocumentVersion(document_version_create).ConfigureAwait(false);

                // Any failure in applying catalogue values, opening the file or releasing it
                // triggers a revert and returns Failed; the document-level catalogue update below
                // never runs in that case.
                try
                {
                    // set the new version container's catalogue values
                    context.Logger.LogInformation("Applying catalogue values to document version " + document_version.Id);
                    await objective_client.UpdateDocumentVersionCatalogueValues(document_version.Id, true, update_catalogues).ConfigureAwait(false);

                    // Adding a log message for debugging
                    context.Logger.LogInformation("Opening read-only file stream '" + document_path + "'");

                    // must open in read-only because indexer opens the file for reading and fails if it can't open it exclusively
                    using FileStream stream = File.OpenRead(document_path);
                    {
                        // Only the file name, without its directory, is sent with the content.
                        var document_release = new RequestDocumentRelease();
                        document_release.FileName = Path.GetFileName(document_path);
                        document_release.Content = stream;
                        // additional fields
                        var version_comment = upload_field_set.BuiltinFields[COMMENT].Value;
                        // An empty comment leaves VersionComment unset instead of sending an empty
                        // string.
                        if (!string.IsNullOrEmpty(version_comment))
                        {
                            document_release.VersionComment = version_comment;
                            context.Logger.LogInformation("Version Comment = '" + document_release.VersionComment + "'");
                        }

                        var corporate_value = upload_field_set.BuiltinFields[CORPORATE_VALUE].Value;
                        if (!string.IsNullOrEmpty(corporate_value))
                        {
                            // Only a non-empty value is converted and sent; an empty field leaves
                            // CorporateValue unset.
                            document_release.CorporateValue = StringConverter.ConvertToBoolean(upload_field_set.BuiltinFields[CORPORATE_VALUE].Value);
                            context.Logger.LogInformation($"Corporate Value = '{document_release.CorporateValue}'");
                        }

                        var document_status = upload_field_set.BuiltinFields[STATUS].Value;
                        // An unrecognised status makes ShouldPublishDocument return null, and that
                        // null is assigned to Publish as well.
                        if (!string.IsNullOrEmpty(document_status))
                        {
                            document_release.Publish = ShouldPublishDocument(context.Logger, document_status, document_snapshot);
                            context.Logger.LogInformation($"Publish = '{document_release.Publish}'");
                        }

                        // The length is cast to int only to format it for the log message.
                        context.Logger.LogInformation("Releasing document version " + document_version.Id + ". FileLength=" + ByteFormatter.FormatValue((int)stream.Length, ByteFormats.Auto));
                        // The using declaration keeps the stream open until the inner try block
                        // ends, so the stream is still open while the release is awaited.
                        await objective_client.ReleaseDocumentVersion(document_version.Id, document_release).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    context.LogUserErrorMessage("Upload new version faild. Error=" + ex.Message);
                    context.Logger.LogWarning(ex, ex.ToString());
                    // The revert is awaited before returning, and it swallows its own errors, so
                    // the caller still gets Failed.
                    await RevertDocumentNoThrow(context, document_id, objective_client).ConfigureAwait(false);
                    return ActionResult.Failed;

                }

                // update the catalogue ready for indexing
                context.Logger.LogInformation("Applying catalogue values to document " + document_id);
                // This runs only after a successful release, so the document's catalogue changes
                // only when the new version exists.
                await objective_client.UpdateDocumentCatalogueValues(document_id, true, update_catalogues).ConfigureAwait(false);

                // generate indexing details
                document_references.Add("DocumentId", DOCUMENT_ID, document_id, document_id, document_id, DocumentReferenceTypes.GUID);
                // These references let the indexing step locate the document and the exact
                // version; the document ID is typed GUID, and the version ID and label are typed
                // STRING.
                document_references.Add("VersionId", "Version ID", document_version.Id, document_version.Id, document_version.Id, DocumentReferenceTypes.STRING);
                document_references.Add("VersionLabel", "Version Label", document_version.VersionLabel, document_version.VersionLabel, document_version.VersionLabel, DocumentReferenceTypes.STRING);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage("Upload new version failed. Error=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Failed;
            }
        }

        /// <summary>
        /// Maps the Status text to a publish flag by its first letter, ignoring case under the
        /// current culture: P gives true, D gives false, C keeps the current state, and anything
        /// else gives null. Callers pass only non-empty text.
        /// </summary>
        private bool? ShouldPublishDocument(ILogger logger, string document_state, ResponseEDocument document)
        {
            // interpret document state
            if (document_state.StartsWith("P", StringComparison.CurrentCultureIgnoreCase)) return true;
            // For example, "draft" or "Declared" both give false, because only the first letter is
            // checked.
            if (document_state.StartsWith("D", StringComparison.CurrentCultureIgnoreCase)) return false;
            // C compares the document's current version with its last published one, taken from
            // the snapshot read before the upload.
            if (document_state.StartsWith("C", StringComparison.CurrentCultureIgnoreCase))
            {
                logger.LogInformation($"Checking if current version is published: CurrentVersionId={document.CurrentVersionNumber}, LastPublishedVersionId={document.LastPublishedVersionNumber}");
                // For example, current 3 and last published 3 gives true (the document stays
                // published), while current 4 and last published 3 gives false.
                return document.CurrentVersionNumber == document.LastPublishedVersionNumber;
            }

            // Null leaves the release's publish choice unset.
            return null;
        }
        
        /// <summary>
        /// Revert the document, do not throw any exceptions
        /// </summary>
        /// <param name="context"></param>
        /// <param name="document_id"></param>
        /// <param name="objective_client"></param>
        private async Task RevertDocumentNoThrow(IContext context, string document_id, EcmHttpClient objective_client)
        {
            // Errors are logged and shown to the user but not rethrown, so a failed revert cannot
            // replace the original failure result.
            try
            {
                context.Logger.LogWarning("Reverting document " + document_id + " to previous version");
                await objective_client.RevertDocument(document_id).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Unable to revert document to previous version on server. Error=" + ex.Message);
            }
        }
    }
}
