/*
 * Updates the properties of an existing matter instead of sending the file. The document, index
 * file and references passed to UploadDocumentAsync are not used. At design time it declares one
 * built-in field, MatterId, typed as a Guid. It also lets the user add custom fields under any
 * name, typed as String or Guid. At upload time LoadFields parses MatterId and gathers every
 * non-ignored custom field into a name/value dictionary. BuildCreateMatterData wraps that
 * dictionary as MatterData, and MatterPutAsync sends it for that matter id. Parse failures,
 * duplicate names, unsuccessful results and other exceptions all end as ActionResult.Error with
 * the message written to the user log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.IxmeVex.ApiClients.Models;
using PriraTor.Connectors.IxmeVex.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxmeVex.Client.Actions
{
    public class MatterUpdatePropertiesUpload : IAsyncUploadDocument, IActionProvider
    {
        /// <summary>
        /// Name of the built-in field, used both when it is declared and when its value is read in
        /// LoadFields.
        /// </summary>
        private const string MATTER_ID = "MatterId";

        private const string FIELD_TYPE_STRING = "String";
        private const string FIELD_TYPE_GUID = "Guid";

        /// <summary>
        /// GUID_FIELD_TYPES limits MatterId to the Guid type, while CUSTOM_FIELD_TYPES is the list
        /// offered for user-added fields.
        /// </summary>
        private static readonly string[] GUID_FIELD_TYPES = new string[] { FIELD_TYPE_GUID };
        private static readonly string[] CUSTOM_FIELD_TYPES = new string[] { FIELD_TYPE_STRING, FIELD_TYPE_GUID };

        private readonly Connector _connector;

        public MatterUpdatePropertiesUpload(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            return true;
        }

        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
            // Any field name can be typed in, and each such custom field name becomes a property
            // key sent to the matter.
            upload_field_set.AllowArbitraryFieldNameEntry = true;

            // MatterId starts with an empty value and has Guid as both its only allowed type and
            // its default type.
            upload_field_set.AddField(MATTER_ID, string.Empty, true, GUID_FIELD_TYPES, FIELD_TYPE_GUID, 0, 0, ValueRequiredTypes.RequiredAlphabetic, false);

            return ActionResult.Success;
        }

        public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, System.Threading.CancellationToken cancellation_token)
        {
            return Task.FromResult(ActionResult.None);
        }

        /// <summary>
        /// Respond to a request to browse an upload field static value
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            return ActionResult.None;
        }

        /// <summary>
        /// An empty or null value falls back to default_value, so with the default "" the result is
        /// never null.
        /// </summary>
        private static string GetBuiltinFieldsValue(IFieldSet action_field_set, string field_name, string default_value = "")
        {
            var result = action_field_set.BuiltinFields[field_name].Value;
            if (string.IsNullOrEmpty(result))
            {
                result = default_value;
            }

            return result;
        }

        private static MatterUpdateFields LoadFields(IContext context, IFieldSet action_field_set)
        {
            var matter_id_string = GetBuiltinFieldsValue(action_field_set, MATTER_ID);
            Guid? matter_id;
            // Text that is not a Guid, for example "" or "123", throws here, and the catch in
            // UploadDocumentAsync turns that into ActionResult.Error.
            if (Guid.TryParse(matter_id_string, out var matter_id_result))
            {
                matter_id = matter_id_result;
            }
            else
            {
                throw new System.Exception("Matter Id could not be parsed");
            }

            // Dictionary.Add throws on a repeated field name, which aborts the upload. The default
            // comparer is case-sensitive, so "Status" and "status" are two separate keys.
            var properties = new Dictionary<string, string>();
            foreach (var custom_field in action_field_set.CustomFields)
            {
                // Ignored custom fields are left out of the request entirely, so they are not sent
                // at all.
                if (custom_field.IsIgnored)
                {
                    continue;
                }

                // Every field's name and value is logged at information level before it is added.
                context.Logger.LogInformation($"Setting custom property field '{custom_field.Name}' to value '{custom_field.Value}'");

                properties.Add(custom_field.Name, custom_field.Value);
            }

            return new MatterUpdateFields
            {
                MatterId = matter_id,
                Properties = properties,
            };
        }

        private static MatterData BuildCreateMatterData(MatterUpdateFields matter_update_fields)
        {
            var request_object = new MatterData
            {
                Properties = matter_update_fields.Properties.ToDictionary(x => x.Key, x => (object)x.Value),
            };
            return request_object;
        }

        /// <summary>
        /// Upload the index file and the document associated with the index file
        /// </summary>
        /// <remarks>
        /// *** context should not be captured or referenced outside of this method.
        /// </remarks>
        public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                // Get connection
                if (!_connector.CreateClient(context, connection_settings, out var rest_client, 200))
                {
                    return ActionResult.Error;
                }

                var update_fields = LoadFields(context, upload_field_set);

                var request_object = BuildCreateMatterData(update_fields);

                // The id is the Guid parsed in LoadFields, and the body carries only the collected
                // properties.
                var result = await rest_client.MatterPutAsync(update_fields.MatterId, request_object).ConfigureAwait(false);

                if (result.Success)
                {
                    return ActionResult.Success;
                }
                else
                {
                    // The service's message goes to the debug log and is also shown to the user.
                    context.Logger.LogDebug(result.ErrorMessage);
                    context.LogUserErrorMessage(result.ErrorMessage);
                    return ActionResult.Error;
                }
            }
            catch (Exception exception)
            {
                // The full exception text, including a Matter Id parse failure, is logged as a
                // warning and shown to the user.
                context.Logger.LogWarning(exception, exception.ToString());
                context.LogUserErrorMessage(exception.ToString());

                return ActionResult.Error;
            }
        }
    }
}
