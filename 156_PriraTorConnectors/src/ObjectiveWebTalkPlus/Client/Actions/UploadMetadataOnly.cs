/*
 * Implements an upload action that never reads the file at document_path and instead writes
 * catalogue metadata onto an existing document named by the built-in Document ID field.
 * GetBuiltinUploadFields declares that field and an optional Catalogue ID. BrowseStaticFieldValue
 * lets the user pick a catalogue for Catalogue ID, GetCustomUploadFieldsAsync reads that catalogue
 * to add custom fields, and UploadDocumentAsync turns the custom field values into catalogue
 * updates and applies them. Each method that builds a client returns the factory's result early if
 * that fails, and catches exceptions, logs them and reports Error instead of throwing.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.BrowseObjectDefinitions;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Upload;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions
{
    internal class UploadMetadataOnly : IAsyncUploadDocument
    {
        /// <summary>
        /// These names are both declared as built-in fields and used as keys into BuiltinFields, so
        /// a change here alters which value is read later.
        /// </summary>
        private const string DOCUMENT_ID = "Document ID";
        private const string CATALOGUE_ID = "Catalogue ID";

        private readonly IApiClientFactory _clientFactory;

        public UploadMetadataOnly(IApiClientFactory client_factory)
        {
            _clientFactory = client_factory;
        }

        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            try
            {
                ActionResult result = _clientFactory.CreateApiClient(context, connection_settings, out var client, out _);

                if (result != ActionResult.Success)
                {
                    return result;
                }

                // Only Catalogue ID has a browser; for any other field name, including Document
                // ID, the method returns Success and leaves field_value unchanged.
                if (field_name == CATALOGUE_ID)
                {
                    Type[] type_filter = { typeof(ResponseCatalogue) };
                    bool? dialog_result = BrowseObjectDefinitionsView.ShowDialog(context.Logger, client, type_filter, "Select Catalogue", context.OwnerWindowHandle, out object selected_item);
                    // The dialog result is a nullable bool, so only an explicit true changes
                    // field_value; false or null leaves the field as it was.
                    if (dialog_result == true)
                    {
                        // The type filter limits the choice to catalogues, and the selection is
                        // read as a ResponseRef to take its Id as the field value.
                        field_value = ((ResponseRef)(selected_item as ResponseCatalogue)).Id;
                    }
                }

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Failures are reported twice: a short message for the user and the full exception
                // text in the log.
                context.LogUserErrorMessage("Browse static field value failed. Ex=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Error;
            }
        }

        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Document ID is mandatory because it names the document to update; Catalogue ID is
            // optional here, but GetCustomUploadFieldsAsync cancels without it.
            upload_field_set.AddField(DOCUMENT_ID, "", true, UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Mandatory, false);
            upload_field_set.AddField(CATALOGUE_ID, "", true, UploadFieldTypes.StringOnly, "String", 0, 0, ValueRequiredTypes.Optional, false);
            // Besides the two built-in fields, users may type any field name and pick any field
            // type.
            upload_field_set.AllowArbitraryFieldNameEntry = true;
            upload_field_set.AvailableFieldTypes = UploadFieldTypes.All;
            return ActionResult.Success;
        }

        public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, 
            ICustomFields custom_fields, CancellationToken cancellation_token)
        {
            try
            {
                ActionResult result = _clientFactory.CreateApiClient(context, connection_settings, out var objective_client, out _);

                if (result != ActionResult.Success)
                {
                    return result;
                }
                
                string catalogue_id = current_field_set.BuiltinFields[CATALOGUE_ID].Value;

                // A null or empty Catalogue ID ends the call with Cancel rather than Error, after
                // telling the user why.
                if (string.IsNullOrEmpty(catalogue_id))
                {
                    context.LogUserErrorMessage("A valid Catalogue ID is required to auto populate fields");
                    context.Logger.LogWarning("A valid Catalogue ID is required to auto populate fields");
                    return ActionResult.Cancel;
                }

                // Repository, manager and appender are built per call around the new client; the
                // appender wraps custom_fields so the manager can add the catalogue's fields to
                // it.
                var catalogue_repository = new CatalogueRepository(objective_client);
                var document_catalogue_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);
                var custom_fields_appender = new CustomFieldsAppender(custom_fields);
                
                await document_catalogue_manager.PopulateCustomFieldsFromCatalogue(catalogue_id, custom_fields_appender).ConfigureAwait(false);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.LogUserErrorMessage("Get custom upload fields failed. Ex=" + ex.Message);
                context.Logger.LogWarning(ex, ex.ToString());
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Touches no setting definitions and reports success on every call.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, 
            IFieldSet upload_field_set, string document_path, string index_file_path, 
            IDocumentReferenceCollection document_references, IDocumentInfo document_info, 
            CancellationToken cancellation_token)
        {
            try
            {
                ActionResult result = _clientFactory.CreateApiClient(context, connection_settings, out var objective_client, out _);

                if (result != ActionResult.Success)
                {
                    return result; 
                }
                
                // The target document comes from the mandatory Document ID field and is used for
                // reading current values, writing updates and the returned reference.
                string document_id = upload_field_set.BuiltinFields[DOCUMENT_ID].Value;
                var catalogue_repository = new CatalogueRepository(objective_client);
                var document_catalogue_manager = new DocumentCatalogueFieldsManager(context.Logger, catalogue_repository);

                // The values provider is bound to this document ID and combined with the
                // repository in the resolver; the formatter goes alongside so the manager can turn
                // each custom field into an update.
                var existing_document_values_provider = new ObjectCatalogueValuesProvider(context.Logger, objective_client, document_id);
                var fields_resolver = new ExistingDocumentCatalogueFieldResolver(context.Logger, catalogue_repository, existing_document_values_provider);
                var field_value_formatter = new CatalogueFieldValueFormatter(context.Logger);

                // Map fields over to the custom fields adapter
                var custom_field_adaptor = upload_field_set.CustomFields.Select(f => new ReadOnlyCustomFieldAdapter(f)).ToArray();
                // All updates are built before anything is written, so an exception while
                // resolving or formatting a field leaves the document unchanged.
                var catalogue_updates = await document_catalogue_manager.BuildCatalogueUpdatesFromCustomFields(custom_field_adaptor, fields_resolver, true, field_value_formatter).ConfigureAwait(false);
                
                context.Logger.LogInformation("Applying catalogue values to document " + document_id);
                
                await objective_client.UpdateDocumentCatalogueValues(document_id, true, catalogue_updates).ConfigureAwait(false);
                // The reference is added only after the update call returns, so a failed update
                // records none; the document ID fills each of its value slots.
                document_references.Add("DocumentId", DOCUMENT_ID, document_id, document_id, document_id, DocumentReferenceTypes.Document);
                
                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // The full exception goes to the log before the user sees the short message; the
                // result is Error as in the other handlers.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("Update document metadata failed. Error=" + ex.Message);
                return ActionResult.Error;
            }
        }
    }
}
