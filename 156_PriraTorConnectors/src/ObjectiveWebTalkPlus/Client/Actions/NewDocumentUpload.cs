/*
 * Creates new documents on an Objective ECM server and supplies the upload fields and pickers that
 * feed that upload. GetBuiltinUploadFields declares the fixed fields. BrowseStaticFieldValue fills
 * Document Type or Catalogue ID from a picker dialog, and GetCustomUploadFieldsAsync adds the
 * catalogue's fields as custom fields. UploadDocumentAsync maps the built-in values into a
 * RequestDocument, turns custom fields into catalogue updates, streams the file to CreateDocument
 * and records the returned id. Each action builds its own API client from the shared factory, and
 * each catches exceptions, logs them and returns ActionResult.Error.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Models.Requests;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    /// <summary>
    /// IAsyncUploadDocument implementation for simple upload of new documents to Objective.
    /// </summary>
    internal class NewDocumentUpload : IAsyncUploadDocument, IActionProvider
    {
        /// <summary>
        /// The only state kept between calls; every action asks it for a new EcmHttpClient, so no
        /// connection or session is held by this object.
        /// </summary>
        private readonly IApiClientFactory _clientFactory;

        #region Built-in Fields

        /// <summary>
        /// These strings are both the field names registered in GetBuiltinUploadFields and the
        /// switch keys read in the other methods, so changing one must keep all of them in step.
        /// </summary>
        private const string CATALOGUE_ID = "Catalogue ID";
        private const string CLASSIFICATION = "Classification";
        private const string COMMENT = "Comment";
        private const string CORPORATE_VALUE = "Corporate Value";
        private const string DOCUMENT_TYPE = "Document Type";
        private const string NAME = "Name";
        private const string PARENT_ID = "Parent ID";
        private const string STATUS = "Status";

        #endregion Built-in Fields

        public NewDocumentUpload(IApiClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        /// <summary>
        /// Only Document Type and Catalogue ID open a dialog; any other field name returns Success
        /// with field_value untouched. A cancelled dialog (false or null, folded by ?? false) also
        /// leaves the value as it was.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                // A non-success result from the factory is passed straight back; error_text is not
                // used here.
                var result = _clientFactory.CreateApiClient(context, connection_settings, out EcmHttpClient objective_client, out string error_text);
                if (result != ActionResult.Success)
                    return result;

                switch (field_name)
                {
                    case DOCUMENT_TYPE:
                        var allowed_types1 = new[] { typeof(ResponseObjectType) };
                        if (BrowseObjectDefinitionsView.ShowDialog(context.Logger, objective_client, allowed_types1, "Select Document Type", context.OwnerWindowHandle, out var o1) ?? false)
                        {
                            // The type's Name, not its id, is stored; UploadDocumentAsync later
                            // resolves this name back to a definition id with GetDefinitionByName.
                            field_value = ((ResponseObjectType) o1).Name;
                        }
                        break;

                    case CATALOGUE_ID:
                        var allowed_types2 = new[] { typeof(ResponseCatalogue) };
                        if (BrowseObjectDefinitionsView.ShowDialog(context.Logger, objective_client, allowed_types2, "Select Catalogue", context.OwnerWindowHandle, out var o2) ?? false)
                        {
                            // The catalogue's Id is stored, which GetCustomUploadFieldsAsync reads
                            // directly as catalogue_id.
                            field_value = ((ResponseCatalogue)o2).Id;
                        }
                        break;
                }

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage("Browse static field value failed. Ex=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Name, Parent ID and Document Type are always required, with Document Type defaulting to
        /// "document"; the final argument is true only for Document Type and Catalogue ID, the two
        /// fields BrowseStaticFieldValue handles.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AddField(NAME, string.Empty, true,
                UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Always, false);
            upload_field_set.AddField(PARENT_ID, string.Empty, true,
                UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Always, false);
            upload_field_set.AddField(DOCUMENT_TYPE, "document", true,
                UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Always, true);

            upload_field_set.AddField(CATALOGUE_ID, string.Empty, false,
                UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.NotRequired, true);
            upload_field_set.AddField(CLASSIFICATION, string.Empty, false,
                UploadFieldTypes.NumberOnly, "Number", 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(COMMENT, string.Empty, false,
                UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(CORPORATE_VALUE, string.Empty, false,
                UploadFieldTypes.BooleanOnly, "Boolean", 0, 0, ValueRequiredTypes.NotRequired, false);
            upload_field_set.AddField(STATUS, string.Empty, false,
                UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.NotRequired, false);

            // Users may add fields beyond the built-ins here, and of any upload field type.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.All;

            return ActionResult.Success;
        }

        /// <summary>
        /// Needs Catalogue ID to be set first, normally through BrowseStaticFieldValue; the lookup
        /// by name relies on GetBuiltinUploadFields having registered that field.
        /// </summary>
        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                var result = _clientFactory.CreateApiClient(context, connection_settings, out EcmHttpClient objective_client, out string error_text);
                if (result != ActionResult.Success)
                    return result;

                string catalogue_id = current_field_set.BuiltinFields[CATALOGUE_ID].Value;
                if (string.IsNullOrEmpty(catalogue_id))
                {
                    context.LogUserErrorMessage("A valid Catalogue ID is required to auto populate fields");
                    context.Logger.LogWarning("A valid Catalogue ID is required to auto populate fields");
                    // Returns None rather than Error, so a missing catalogue is reported to the
                    // user without counting as a failed action.
                    return ActionResult.None;
                }

                var catalogue_repository = new CatalogueRepository(objective_client);
                var custom_fields_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);
                // The appender wraps the SDK's custom_fields, so fields found in the catalogue are
                // written straight into the caller's collection.
                var custom_fields_appender = new CustomFieldsAppender(custom_fields);

                // Get catalogue fields and their data types from Objective server
                await custom_fields_manager.PopulateCustomFieldsFromCatalogue(
                    catalogue_id,
                    custom_fields_appender
                ).ConfigureAwait(false);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage("Get custom upload fields failed. Ex=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Error;
            }
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // No setting definitions available for this action
            return true;
        }

        /// <summary>
        /// Steps run in a fixed order: built-in fields, then catalogue updates from custom fields,
        /// then the file is opened and sent. A failure in an earlier step returns before the file
        /// is opened.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
        {
            try
            {
                var result = _clientFactory.CreateApiClient(context, connection_settings, out EcmHttpClient objective_client, out string error_text);
                if (result != ActionResult.Success)
                    return result;

                var catalogue_repository = new CatalogueRepository(objective_client);
                var type_definition_repository = new TypeDefinitionRepository(objective_client);
                var create_document_request = new RequestDocument();

                foreach (var field in upload_field_set.BuiltinFields)
                {
                    // Empty values are skipped, so optional fields keep the request's defaults;
                    // field names that match no case are ignored.
                    if (string.IsNullOrEmpty(field.Value)) continue;

                    context.Logger.LogInformation($"Setting '{field.Name}' = '{field.Value}'");

                    switch (field.Name)
                    {
                        case CLASSIFICATION:
                            // For example "3" sets Classification to 3, while "abc" or "3.5" ends
                            // the whole upload with Error before anything is sent.
                            if (!int.TryParse(field.Value, out int classification))
                            {
                                context.Logger.LogWarning("Classification '" + field.Value + "' is not a valid number");
                                context.LogUserErrorMessage("Classification '" + field.Value + "' is not a valid number");
                                return ActionResult.Error;
                            }
                            create_document_request.Classification = classification;
                            break;

                        case COMMENT:
                            create_document_request.Comment = field.Value;
                            break;

                        case CORPORATE_VALUE:
                            // Converted by ConvertToBoolean; the field is declared BooleanOnly in
                            // GetBuiltinUploadFields.
                            create_document_request.CorporateValue = field.Value.ConvertToBoolean();
                            break;

                        case DOCUMENT_TYPE:
                            context.Logger.LogInformation("Finding type definition by name '" + field.Value + "'");
                            // One server lookup per upload; the name stored by the picker, or
                            // typed by the user, must match a type definition's name.
                            var type_definition = await type_definition_repository.GetDefinitionByName(field.Value)
                                .ConfigureAwait(false);
                            create_document_request.DefinitionId = type_definition.Id;
                            break;

                        case NAME:
                            create_document_request.Name = field.Value;
                            break;

                        case PARENT_ID:
                            create_document_request.ParentId = field.Value;
                            break;

                        case STATUS:
                            // "Published" gives true and "Draft" gives false; any other text
                            // throws ArgumentException, which the outer catch turns into Error.
                            create_document_request.Publish = ShouldPublishDocument(field.Value);
                            break;
                    }
                }

                // Initialize manager + resolver + formatter
                var document_catalogue_fields_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);
                // The resolver and formatter are passed into BuildCatalogueUpdatesFromCustomFields
                // below, which also uses the catalogue repository held by the manager.
                var catalogue_field_resolver = new CatalogueFieldResolver(context.Logger, catalogue_repository);
                var catalogue_field_value_formatter = new CatalogueFieldValueFormatter(context.Logger);

                // Convert custom fields once
                var sdk_fields = upload_field_set.CustomFields
                    .Select((ITargetField f) => new ReadOnlyCustomFieldAdapter(f))
                    .ToArray();

                // No sparse indexing
                create_document_request.Catalogues = await document_catalogue_fields_manager.BuildCatalogueUpdatesFromCustomFields(
                    sdk_fields,
                    catalogue_field_resolver,
                    false,  // sparse_indexing = false
                    catalogue_field_value_formatter
                ).ConfigureAwait(false);

                context.Logger.LogInformation("Opening read-only file stream '" + document_path + "'");

                // CreateDocument is awaited inside the using block, so the stream stays open until
                // the server call ends and is disposed afterwards, even on failure.
                using (var stream = File.OpenRead(document_path))
                {
                    // Only the file name part is sent, e.g. a document_path ending in "report.pdf"
                    // sends "report.pdf".
                    create_document_request.FileName = Path.GetFileName(document_path);
                    create_document_request.Content = stream;

                    // The length is used only for this log line, formatted by ByteFormatter.
                    context.Logger.LogInformation("Creating new document. FileLength=" + ByteFormatter.FormatValue((int)stream.Length, ByteFormats.Auto, "#,##0", "#,##0.0"));

                    var response = await objective_client.CreateDocument(create_document_request)
                        .ConfigureAwait(false);

                    // The new document's id is recorded under the key "DocumentId" and used for
                    // all three reference values.
                    document_references.Add("DocumentId", "Document ID",
                        response.Id, response.Id, response.Id, DocumentReferenceTypes.Document);

                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                // Failures from file access, lookups or CreateDocument all end here and are logged
                // both for the user and as a warning.
                context.LogUserErrorMessage("Upload new version failed. Error=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Matches only the first letter, case-insensitively in the current culture, so
        /// "published", "Pending" or "P" give true, and "draft" or "D" give false. Callers pass
        /// only non-empty values, since empty fields are skipped before the switch.
        /// </summary>
        bool ShouldPublishDocument(string document_state)
        {
            if (document_state.StartsWith("P", StringComparison.CurrentCultureIgnoreCase)) return true;

            if (document_state.StartsWith("D", StringComparison.CurrentCultureIgnoreCase)) return false;

            throw new ArgumentException($"Document state '{document_state}' is not supported", nameof(document_state));
        }
    }
}
