/*
 * Updates the properties of an existing matter instead of sending a file, so document_path,
 * index_file_path and the document references go unused. GetBuiltinUploadFieldsAsync declares a
 * required, fixed MatterId field of Guid type and lets users add custom fields with any name and a
 * String or Guid type. UploadDocumentAsync first builds a client. LoadFields then parses the
 * matter id and collects the custom fields that are not ignored, BuildCreateMatterData wraps them
 * in a MatterData, and MatterPutAsync sends it. Parse failures and service errors come back as an
 * ActionResult.
 */
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.IxmeVex.ApiClients.Models;
using PriraTor.Connectors.IxmeVex.Common;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.IxmeVex.Service.Actions
{
	public class MatterUpdatePropertiesUpload : IUpload
	{
		private const string MATTER_ID = "MatterId";
		/// <summary>
		/// FIELD_TYPE_GUID is a const, so using it before its declaration works; a static readonly
		/// field declared below would still be null at this point.
		/// </summary>
		private static readonly string[] GUID_FIELD_TYPES = new []{ FIELD_TYPE_GUID };
		private const string FIELD_TYPE_STRING = "String";
		private const string FIELD_TYPE_GUID = "Guid";
		/// <summary>
		/// Type names offered for user-added custom fields; the MatterId field itself is limited to
		/// GUID_FIELD_TYPES.
		/// </summary>
		private static readonly string[] CUSTOM_FIELD_TYPES = new []{ FIELD_TYPE_STRING, FIELD_TYPE_GUID };

		private readonly Connector _connector;

		public MatterUpdatePropertiesUpload(Connector connector)
		{
			_connector = connector;
		}

		/// <inheritdocs />
		public bool SettingDefinitions(IContext context, ISettings setting_definitions)
		{
			return true;
		}

		/// <inheritdocs />
		public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
		{
			upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
			// Custom field names are typed freely and become matter property names exactly as
			// entered, since LoadFields uses each name as a dictionary key.
			upload_field_set.AllowArbitraryFieldNameEntry = true;
			upload_field_set.AddField(MATTER_ID, "", true, GUID_FIELD_TYPES, FIELD_TYPE_GUID, 0, 0, ValueRequiredTypes.RequiredAndFixed);
			return Task.FromResult(new ActionResult(StatusCodes.Success));
		}

		/// <inheritdocs />
		public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
		{
			return Task.FromResult(new ActionResult(StatusCodes.Success));
		}

		private static MatterData BuildCreateMatterData(MatterUpdateFields matter_update_fields)
		{
			// Values are cast to object only to build a Dictionary<string, object>; keys and
			// string values carry over as they are, and no key can repeat because the source is
			// already a dictionary.
			var matter_data = new MatterData
			{
				Properties = matter_update_fields.Properties.ToDictionary(x => x.Key, x => x.Value as object)
			};

			return matter_data;
		}

		/// <summary>
		/// A null or empty field value is replaced by default_value, so a caller passing null gets
		/// null in both cases.
		/// </summary>
		private static string GetBuiltinFieldsValue(IFieldSet action_field_set, string field_name, string default_value = "")
		{
			var value = action_field_set.BuiltinFields[field_name].Value;
			if (string.IsNullOrEmpty(value))
			{
				value = default_value;
            }

			return value;
		}

		private static MatterUpdateFields LoadFields(IContext context, IFieldSet action_field_set)
		{
			Guid? matter_id;
			// MatterId is read with a null default, so a blank field reaches TryParse as null and
			// fails; a well-formed value such as "3f2504e0-4f89-11d3-9a0c-0305e82c3301" succeeds.
			if (Guid.TryParse(GetBuiltinFieldsValue(action_field_set, MATTER_ID, null), out var matter_id_guid))
			{
				matter_id = matter_id_guid;
			}
			else
            {
				// Caught by the general handler in UploadDocumentAsync, which returns ServiceError
				// with this message behind its "UploadDocumentAsync Ex: " prefix.
				throw new Exception("Matter Id could not be parsed");
			}

			var fields = new Dictionary<string, string>();
			foreach (var custom_field in action_field_set.CustomFields)
			{
				if (custom_field.IsIgnored)
				{
					// Ignore this, it should be ignored for IxmeVex
					continue;
                }
				
				context.Logger.LogInformation($"Setting custom property field '{custom_field.Name}' to value '{custom_field.Value}'");
				// Dictionary.Add throws on a repeated name, so two custom fields with the same
				// name fail the whole update through the general handler.
				fields.Add(custom_field.Name, custom_field.Value);
            }

			var matter_update_fields = new MatterUpdateFields
			{
				MatterId = matter_id,
				Properties = fields
			};

			return matter_update_fields;
		}

		/// <inheritdocs />
		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
		{
			try
			{
				// Prepare for the document to be uploaded
				var ret = _connector.CreateClient(context, connection_settings, out var client, out var error_message);
				if (ret != StatusCodes.Success)
				{
					return new ActionResult(ret, error_message);
				}

				// Map the fields
				var matter_update_fields = LoadFields(context, upload_field_set);
				// LoadFields either sets MatterId or throws, so the .Value read in the
				// MatterPutAsync call below always has a value.
				var matter_data = BuildCreateMatterData(matter_update_fields);

				// Send the update fields to the server
				var result = await client.MatterPutAsync(matter_update_fields.MatterId.Value, matter_data).ConfigureAwait(false);

				if (result.Success)
				{
					return new ActionResult(StatusCodes.Success, (string)null);
				}
				else
				{
					context.Logger.LogWarning(result.ErrorMessage);
					return new ActionResult(StatusCodes.ServiceError, result.ErrorMessage);
				}
			}
			catch (ApiException ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				var messages = new List<string>(1)
				{
					ex.Message
				};
				return new ActionResult(ex.GetServiceStatusCode(), messages);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return new ActionResult(StatusCodes.ServiceError, "UploadDocumentAsync Ex: " + ex.Message);
			}
		}
	}
}
