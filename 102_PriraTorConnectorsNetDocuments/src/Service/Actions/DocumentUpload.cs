/*
 * Implements an upload action that sends a local file to a document store through a client made by
 * the connector. It can create a document, replace an existing document's contents, or add a new
 * version. The host first gets one setting from SettingDefinitions, a fixed list of fields from
 * GetBuiltinUploadFieldsAsync, and extra fields from GetCustomUploadFieldsAsync, which reads
 * custom attribute definitions from the cabinet behind the chosen container. UploadDocumentAsync
 * then reads those values through LoadSettings and LoadFields and branches on the upload mode. In
 * CreateNew, profile values are keyed by attribute id and the target folder is found or created by
 * ResolveFolderIdAsync. Failures are returned as ActionResult status codes, and exceptions are
 * caught, logged and turned into Error results.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.ApiClients.Models;
using PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;
using PriraTor.Connectors.NetDocuments.Common;
using PriraTor.Connectors.NetDocuments.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.NetDocuments.ApiClients.Models.Responses;
using PriraTor.Connectors.Sdk.Service.Actions;
using Microsoft.Extensions.Logging;
using System.IO;
using CommonFunctions = PriraTor.Connectors.NetDocuments.Common.CommonFunctions;

namespace PriraTor.Connectors.NetDocuments.Service.Actions
{
	public class DocumentUpload : IUpload
	{
		/// <summary>
		/// Single-entry allowed-type lists passed to AddField for each built-in field. These use
		/// const names declared further down, which is valid because consts are compile-time
		/// values, so moving the declarations does not change these arrays.
		/// </summary>
		private static readonly string[] STRING_FIELD_TYPES = [FIELD_TYPE_STRING];
		private static readonly string[] GUID_FIELD_TYPES = [FIELD_TYPE_GUID];
		private static readonly string[] BOOLEAN_FIELD_TYPES = [FIELD_TYPE_BOOLEAN];
		private static readonly string[] DATE_FIELD_TYPES = [FIELD_TYPE_DATE];
		private static readonly string[] NUMBER_FIELD_TYPES = [FIELD_TYPE_INTEGER];

		/// <summary>
		/// Assigned to AvailableFieldTypes on the field set, so it controls which types the host
		/// offers for fields added beyond the built-in ones.
		/// </summary>
		private static readonly string[] CUSTOM_FIELD_TYPES =
		[
			FIELD_TYPE_STRING,
			FIELD_TYPE_BOOLEAN,
			FIELD_TYPE_DATE,
			FIELD_TYPE_GUID
		];

		/// <summary>
		/// Used only to build a fresh API client at the start of each public async call; no client
		/// is kept between calls.
		/// </summary>
		private readonly Connector _connector;
		/// <summary>
		/// Each field-name constant below is used both when the field is defined and when
		/// LoadFields reads it, so renaming a constant keeps both sides in step. Changing a
		/// literal, though, changes the name stored in existing field sets.
		/// </summary>
		private const string UPLOAD_MODE = "Upload Mode";
		private const string PARENT_DOCUMENT = "Parent Document";
		private const string CHECKOUT_COMMENT = "Checkout Comment";
		private const string ACL = "Acl";
		private const string ACL_STATUS = "Acl Status";
		private const string ADD_TO_RECENT = "Add to Recent";
		private const string ADD_TO_RECENT_LOCATIONS = "Add To Recent Locations";
		private const string ALLOW_CLOSED = "Allow Closed";
		private const string EMAIL = "Email";
		private const string EXTENSION = "Extension";
		private const string FAIL_ON_ERROR = "Fail On Error";
		private const string IGNORE_IUG = "Ignore Iug";
		private const string MODIFIED = "Modified";
		private const string NAME = "Name";
		private const string PARENT_CONTAINER = "Parent Container";
		private const string PARTIAL_PROFILING = "Partial Profiling";
		/// <summary>
		/// Name of a nested field set holding the custom attribute values. It is not added as a
		/// field here; LoadCustomAttributes reads it from the incoming field set.
		/// </summary>
		private const string PROFILE = "Profile";
		private const string RETURN_VALUE = "Return Value";
		private const string SANITISE_NAME = "Sanitise Name";
		private const string SENT = "Sent";
		private const string UPDATE_RECENT_ATTRIBUTES = "Update Recent Attributes";
		private const string VER_NAME = "Ver Name";
		private const string FOLDER_NAME = "Folder Name";
		private const string FIELD_TYPE_STRING = "String";
		private const string FIELD_TYPE_DATE = "Date";
		private const string FIELD_TYPE_GUID = "Guid";
		private const string FIELD_TYPE_BOOLEAN = "Boolean";
		private const string FIELD_TYPE_INTEGER = "Integer";
		/// <summary>
		/// Setting key, not a field name. SettingDefinitions registers it and LoadSettings reads
		/// its Checked state.
		/// </summary>
		private const string CREATE_MISSING_FOLDERS = "CreateMissingFolders";

		public DocumentUpload(Connector connector)
		{
			_connector = connector;
		}

		/// <summary>
		/// Registers the one setting this action uses and returns true in every case. The setting
		/// decides whether ResolveFolderIdAsync may create sub folders that are missing from the
		/// Folder Name path.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			upload_settings.AddCheckBoxSetting(
				CREATE_MISSING_FOLDERS,
				"Create Missing Folders",
				"Check this option to automatically create missing sub folders, or leave unchecked to force the upload to fail when a sub folder is missing",
				"true",
				"false",
				false);

			return true;
		}

		/// <summary>
		/// Indexes the settings by key directly, so it relies on SettingDefinitions having
		/// registered CREATE_MISSING_FOLDERS on the same settings object.
		/// </summary>
		private static DocumentUploadSettings LoadSettings(ISettings action_settings)
		{
			return new DocumentUploadSettings
			{
				CreateMissingFolders = action_settings[CREATE_MISSING_FOLDERS].Checked
			};
		}

		/// <summary>
		/// Defines every field that LoadFields later looks up by name. Removing a field here leaves
		/// a lookup in LoadFields or GetFieldValue with no matching field. The method does no I/O,
		/// so it returns a completed task with OK.
		/// </summary>
		public Task<ActionResult> GetBuiltinUploadFieldsAsync(
			IContext context,
			ISettings connection_settings,
			ClientAuthorisation client_authorisation,
			ISettings upload_settings,
			IFieldSetDefinition upload_field_set,
			CancellationToken cancellation_token)
		{
			upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;

			// LoadFields parses this value with Enum.TryParse, which accepts enum member names or
			// numeric strings. Any value it cannot parse, including an empty one, falls back to
			// CreateNew.
			var uploadMode = UploadMode.CreateNew.GetDisplayName();
			upload_field_set.AddField(UPLOAD_MODE, uploadMode, true, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(ACL, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(ACL_STATUS, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(ADD_TO_RECENT, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN);
			upload_field_set.AddField(ADD_TO_RECENT_LOCATIONS, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN);
			upload_field_set.AddField(ALLOW_CLOSED, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN);
			upload_field_set.AddField(CHECKOUT_COMMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(EMAIL, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(EXTENSION, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			// The only built-in field given a non-empty default and marked Required. LoadFields
			// turns "true" or "false" into a bool and leaves anything else null.
			upload_field_set.AddField(FAIL_ON_ERROR, "true", true, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN, 0, 0, ValueRequiredTypes.Required);
			upload_field_set.AddField(IGNORE_IUG, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN);
			upload_field_set.AddField(MODIFIED, "", false, DATE_FIELD_TYPES, FIELD_TYPE_DATE);
			upload_field_set.AddField(NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(PARENT_CONTAINER, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(PARENT_DOCUMENT, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(PARTIAL_PROFILING, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN);
			upload_field_set.AddField(RETURN_VALUE, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			// Defined as a String field, but LoadFields parses it with bool.TryParse. Only text
			// that parses as true or false reaches the request; any other text gives null.
			upload_field_set.AddField(SANITISE_NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			upload_field_set.AddField(SENT, "", false, DATE_FIELD_TYPES, FIELD_TYPE_DATE);
			upload_field_set.AddField(UPDATE_RECENT_ATTRIBUTES, "", false, BOOLEAN_FIELD_TYPES, FIELD_TYPE_BOOLEAN);
			upload_field_set.AddField(VER_NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);
			// Backslash-separated sub-folder path under Parent Container. ResolveFolderIdAsync
			// walks it one segment at a time.
			upload_field_set.AddField(FOLDER_NAME, "", false, STRING_FIELD_TYPES, FIELD_TYPE_STRING);

			return Task.FromResult(new ActionResult(StatusCodes.OK));
		}

		/// <summary>
		/// Adds custom attribute fields only when Parent Container is present and not ignored;
		/// otherwise it returns OK and adds nothing. A folder-style id is resolved to the cabinets
		/// that hold it, and attributes from each cabinet are added. Any other id is treated as a
		/// cabinet id, and its attributes are added directly. The first failed API call ends the
		/// method with that call's status and message.
		/// </summary>
		public async Task<ActionResult> GetCustomUploadFieldsAsync(
			IContext context,
			ISettings connection_settings,
			ClientAuthorisation client_authorisation,
			ISettings upload_settings,
			IFieldSet current_field_set,
			ICustomFields custom_fields,
			CancellationToken cancellation_token)
		{
			try
			{
				// CreateClient reports failure through its status code and message. The client is
				// used only after OK.
				var status_code = _connector.CreateClient(context, connection_settings, client_authorisation, out var client, out var msg);

				if (status_code != StatusCodes.OK)
				{
					return new ActionResult(status_code, msg);
				}

				if (current_field_set.Fields.Contains(PARENT_CONTAINER) && !current_field_set.Fields[PARENT_CONTAINER].IsIgnored)
				{
					var parent_container = current_field_set.Fields[PARENT_CONTAINER].Value;

					// An empty container value is an error rather than a reason to skip, because
					// there is no cabinet to read attributes from.
					if (string.IsNullOrEmpty(parent_container))
					{
						return new ActionResult(StatusCodes.Error, "A valid Container ID is required to perform this operation");
					}

					// This test chooses between a container lookup and a direct cabinet lookup,
					// and the same choice is made in UploadDocumentAsync and ResolveFolderIdAsync.
					if (CommonFunctions.IsFolderIdOrEnvId(parent_container))
					{
						// Get the container definition
						// When a folder then get the environment Id and look up attributes in the cabinet
						var container_info_result = await client.ContainerGetInfoAsync(parent_container,
								cancellationToken: cancellation_token)
							.ConfigureAwait(false);

						if (!container_info_result.Success)
						{
							return new ActionResult(container_info_result.ToStatusCode(), container_info_result.ErrorMessage);
						}

						// When the container reports no cabinet locations, no attributes are added
						// and the method still returns OK.
						if (container_info_result.Value?.Locations?.Cabinets != null)
						{
							foreach (var cabinet in container_info_result.Value.Locations.Cabinets)
							{
								// Called once per cabinet. A folder listed in several cabinets
								// makes one attribute request per cabinet, and each attribute is
								// passed to ConfigureCustomAttribute.
								var customAttributes = await client.CabinetCustomAttributesGetAsync(cabinet.Guid, cancellation_token).ConfigureAwait(false);

								if (!customAttributes.Success)
								{
									return new ActionResult(customAttributes.ToStatusCode(), customAttributes.ErrorMessage);
								}

								foreach (var attribute in customAttributes.Value)
								{
									ConfigureCustomAttribute(attribute, ref custom_fields, context);
								}
							}
						}
					}
					else
					{
						// Get the cabinet definition

						var cabinet_info_result = await client.CabinetInfoGetAsync(parent_container, cancellation_token)
							.ConfigureAwait(false);

						// The cabinet info value is not read here. Its failure stops the method
						// before the attributes are requested.
						if (!cabinet_info_result.Success)
						{
							return new ActionResult(cabinet_info_result.ToStatusCode(), cabinet_info_result.ErrorMessage);
						}

						var customAttributes = await client.CabinetCustomAttributesGetAsync(parent_container,
								cancellation_token)
							.ConfigureAwait(false);

						if (!customAttributes.Success)
						{
							return new ActionResult(customAttributes.ToStatusCode(), customAttributes.ErrorMessage);
						}

						foreach (var attribute in customAttributes.Value)
						{
							ConfigureCustomAttribute(attribute, ref custom_fields, context);
						}
					}
				}

				return new ActionResult(StatusCodes.OK);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.Message);
				return new ActionResult(StatusCodes.Error, $"GetCustomUploadFieldsAsync Ex: {ex.Message}");
			}
		}

		/// <summary>
		/// Maps the attribute's data type to a host field type name. Integer, Date and Boolean map
		/// to the matching constant; any other value, including null, becomes String.
		/// </summary>
		private static string ResolveType(CustomAttributeDefinition.TypeEnum? type) =>
			type switch
			{
				CustomAttributeDefinition.TypeEnum.Integer => FIELD_TYPE_INTEGER,
				CustomAttributeDefinition.TypeEnum.Date => FIELD_TYPE_DATE,
				CustomAttributeDefinition.TypeEnum.Boolean => FIELD_TYPE_BOOLEAN,
				_ => FIELD_TYPE_STRING
			};

		/// <summary>
		/// Builds the upload options from the field set. Boolean options stay null unless their
		/// text parses with bool.TryParse: "True" gives true, while "yes" or an empty value gives
		/// null. Text options default to null when empty, except Upload Mode, which defaults to
		/// CreateNew, and Extension, which defaults to the file's own extension. Profile is not set
		/// here.
		/// </summary>
		private static DocumentUploadFields LoadFields(IFieldSet action_field_set, string file_type)
		{
			// GetFieldValue is called without a default, so an empty Upload Mode becomes "" here.
			// Enum.TryParse rejects that, and the mode becomes CreateNew.
			if (!Enum.TryParse(GetFieldValue(UPLOAD_MODE, action_field_set), out UploadMode upload_mode))
			{
				upload_mode = UploadMode.CreateNew;
			}

			bool? add_to_recent = null;
			if (bool.TryParse(GetFieldValue(ADD_TO_RECENT, action_field_set, null), out var b_add_to_recent))
			{
				add_to_recent = b_add_to_recent;
			}

			bool? add_to_recent_locations = null;
			if (bool.TryParse(GetFieldValue(ADD_TO_RECENT_LOCATIONS, action_field_set, null), out var b_add_to_recent_locations))
			{
				add_to_recent_locations = b_add_to_recent_locations;
			}

			bool? allow_closed = null;
			if (bool.TryParse(GetFieldValue(ALLOW_CLOSED, action_field_set, null), out var b_allow_closed))
			{
				allow_closed = b_allow_closed;
			}

			bool? fail_on_error = null;
			if (bool.TryParse(GetFieldValue(FAIL_ON_ERROR, action_field_set, null), out var b_fail_on_error))
			{
				fail_on_error = b_fail_on_error;
			}

			bool? ignore_iug = null;
			if (bool.TryParse(GetFieldValue(IGNORE_IUG, action_field_set, null), out var b_ignore_iug))
			{
				ignore_iug = b_ignore_iug;
			}

			bool? partial_profiling = null;
			if (bool.TryParse(GetFieldValue(PARTIAL_PROFILING, action_field_set, null), out var b_partial_profiling))
			{
				partial_profiling = b_partial_profiling;
			}

			bool? update_recent_attributes = null;
			if (bool.TryParse(GetFieldValue(UPDATE_RECENT_ATTRIBUTES, action_field_set, null), out var b_update_recent_attributes))
			{
				update_recent_attributes = b_update_recent_attributes;
			}

			bool? sanitise_name = null;
			if (bool.TryParse(GetFieldValue(SANITISE_NAME, action_field_set, null), out var b_sanitise_name))
			{
				sanitise_name = b_sanitise_name;
			}

			// Profile is left unset. UploadDocumentAsync fills it in the CreateNew branch with a
			// record "with" copy.
			var document_upload_fields =
				new DocumentUploadFields
				{
                    UploadMode = upload_mode,
                    AddToRecent = add_to_recent,
                    AddToRecentLocations = add_to_recent_locations,
                    AllowClosed = allow_closed,
                    Acl = GetFieldValue(ACL, action_field_set, null),
					AclStatus = GetFieldValue(ACL_STATUS, action_field_set, null),
                    CheckoutComment = GetFieldValue(CHECKOUT_COMMENT, action_field_set, null),
                    Email = GetFieldValue(EMAIL, action_field_set, null),
                    Extension = GetFieldValue(EXTENSION, action_field_set, file_type),
                    FailOnError = fail_on_error,
                    IgnoreIug = ignore_iug,
                    Modified = GetFieldValue(MODIFIED, action_field_set, null),
					ParentContainer = GetFieldValue(PARENT_CONTAINER, action_field_set, null),
                    ParentDocument = GetFieldValue(PARENT_DOCUMENT, action_field_set, null),
                    PartialProfiling = partial_profiling,
					Name = GetFieldValue(NAME, action_field_set, null),
                    ReturnValue = GetFieldValue(RETURN_VALUE, action_field_set, null),
                    SanitiseName = sanitise_name,
                    Sent = GetFieldValue(SENT, action_field_set, null),
                    VerName = GetFieldValue(VER_NAME, action_field_set, null),
					FolderName = GetFieldValue(FOLDER_NAME, action_field_set, null),
					UpdateRecentAttributes = update_recent_attributes
				};

			return document_upload_fields;
		}

		/// <summary>
		/// Treats a null or empty value as missing and returns the given default. With no default
		/// argument the result is "" rather than null. The field is read through the indexer, so
		/// the name must exist in the set.
		/// </summary>
		private static string GetFieldValue(string field_name, IFieldSet action_field_set, string default_value = "")
		{
			var value = action_field_set.Fields[field_name].Value;

			if (string.IsNullOrEmpty(value))
			{
				value = default_value;
			}

			return value;
		}

		/// <summary>
		/// Copies the options into a create request. Destination and Cabinet are left for the
		/// caller, which sets one of them after folder resolution. Profile entries become id/value
		/// pairs, and only when the Profile dictionary has at least one entry.
		/// </summary>
		private static DocumentCreate LoadDocument(DocumentUploadFields document_upload_fields)
		{
			var documentCreate = new DocumentCreate
			{
				Acl = document_upload_fields.Acl,
				AclStatus = document_upload_fields.AclStatus,
				AddToRecent = document_upload_fields.AddToRecent,
				AddToRecentLocations = document_upload_fields.AddToRecentLocations,
				AllowClosed = document_upload_fields.AllowClosed,
				Email = document_upload_fields.Email,
				Extension = document_upload_fields.Extension,
				FailOnError = document_upload_fields.FailOnError,
				IgnoreIug = document_upload_fields.IgnoreIug,
				Modified = document_upload_fields.Modified,
				Name = document_upload_fields.Name,
				PartialProfiling = document_upload_fields.PartialProfiling,
				ReturnValue = document_upload_fields.ReturnValue,
				SanitiseName = document_upload_fields.SanitiseName,
				Sent = document_upload_fields.Sent,
				UpdateRecentAttributes = document_upload_fields.UpdateRecentAttributes,
				VerName = document_upload_fields.VerName
			};

			if (document_upload_fields.Profile?.Any() == true)
			{
				documentCreate.Profile = [];

				foreach (var custom_attribute in document_upload_fields.Profile)
				{
					var customAttributeInfoModel = new CustomAttributeInfoModel
					{
						Id = custom_attribute.Key,
						Value = custom_attribute.Value
                    };

                    documentCreate.Profile.Add(customAttributeInfoModel);
				}
			}

            return documentCreate;
        }

		/// <summary>
		/// Matches each field in the Profile sub-set to an attribute definition with the same Name,
		/// compared exactly, and keys the result by the attribute's Id as a string. Fields with no
		/// matching definition are dropped. Without a Profile set or definitions, the result is
		/// empty. Two fields that match the same attribute make Dictionary.Add throw, and the
		/// caller's catch turns that into an Error result.
		/// </summary>
		private static Dictionary<string, string> LoadCustomAttributes(IFieldSet action_field_set,
			List<CustomAttributeDefinition> custom_attributes)
		{
			var result = new Dictionary<string, string>();

			if (action_field_set.FieldSets?.Contains(PROFILE) == true && custom_attributes != null)
			{
				foreach (var field in action_field_set.FieldSets[PROFILE].Fields)
				{
					var attribute =
						custom_attributes?.FirstOrDefault(x => x.Name == field.Name);

					if (attribute != null)
					{
						result.Add($"{attribute.Id}", field.Value);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Builds the metadata update used after a replace or a new version. The body carries Name
		/// and Modified, and the query carries AllowClosed and UpdateRecentAttributes. Modified is
		/// read with DateTime.Parse, so unparseable text throws FormatException, and the caller's
		/// catch handles it.
		/// </summary>
		private static (DocumentInfoBodyModel document_body, DocumentInfoQueryModel document_query) LoadDocumentInfo(
			DocumentUploadFields document_upload_fields)
		{
			var documentInfoBodyModel = new DocumentInfoBodyModel
			{
				Attributes =
					new StandardAttributes
					{
						Name = document_upload_fields.Name,
						Modified = !string.IsNullOrEmpty(document_upload_fields.Modified)
							? DateTime.Parse(document_upload_fields.Modified)
							: null
					}
			};

			if (document_upload_fields.Profile?.Any() == true)
			{
				documentInfoBodyModel.CustomAttributes = [];

				foreach (var custom_attribute in document_upload_fields.Profile)
				{
					var customAttributeInfoModel = new CustomAttributeInfoModel
					{
						Id = custom_attribute.Key,
						Value = custom_attribute.Value
					};

					documentInfoBodyModel.CustomAttributes.Add(customAttributeInfoModel);
				}
			}

			var documentInfoQueryModel = new DocumentInfoQueryModel
			{
                AllowClosed = document_upload_fields.AllowClosed,
                UpdateRecentAttributes = document_upload_fields.UpdateRecentAttributes
			};

			return (documentInfoBodyModel, documentInfoQueryModel);
		}

		public async Task<ActionResult> UploadDocumentAsync(
			IContext context,
			ISettings connection_settings,
			ClientAuthorisation client_authorisation,
			ISettings upload_settings,
			IFieldSet upload_field_set,
			string document_path,
			string index_file_path,
			IDocumentReferenceCollection document_references,
			CancellationToken cancellation_token)
		{
			NetDocumentsClient client = null;

			try
			{
				var status_code = _connector.CreateClient(context, connection_settings, client_authorisation, out client, out var msg);

				if (status_code != StatusCodes.OK)
				{
					return new ActionResult(status_code, msg);
				}

				// Path.GetExtension returns ".pdf" for "a.pdf", and trimming the dot gives "pdf".
				// LoadFields uses this as the default Extension. A path with no extension gives
				// "", so Extension becomes "" rather than null.
				var file_type = Path.GetExtension(document_path).TrimStart('.');
				var document_upload_settings = LoadSettings(upload_settings);
				var document_upload_fields = LoadFields(upload_field_set, file_type);

				switch (document_upload_fields.UploadMode)
				{
					case UploadMode.CreateNew:
						if (upload_field_set.Contains(PARENT_CONTAINER) && !upload_field_set.Fields[PARENT_CONTAINER].IsIgnored)
						{
							var parent_container = upload_field_set.Fields[PARENT_CONTAINER].Value;
							if (string.IsNullOrEmpty(parent_container))
							{
								return new ActionResult(StatusCodes.Error, "A valid Container ID is required to perform this operation");
							}

							// Set to the first cabinet's Guid for a folder-style id, or to the
							// cabinet's Id otherwise. The attribute definitions are then read from
							// that cabinet.
							string environment_id = null;

							if (CommonFunctions.IsFolderIdOrEnvId(parent_container))
							{
								// When a folder then get the environment Id and look up attributes in the cabinet
								var container_info_result = await client.ContainerGetInfoAsync(parent_container, cancellationToken: cancellation_token)
									.ConfigureAwait(false);
								
								if (!container_info_result.Success)
								{
									context.Logger.LogWarning(container_info_result.ErrorMessage);
									return new ActionResult(container_info_result.ToStatusCode(), container_info_result.ErrorMessage);
								}

								environment_id = container_info_result.Value?.Locations?.Cabinets?.FirstOrDefault()?.Guid;
							}
							else
							{
								// Get the cabinet definition
								var cabinet_info_result = await client.CabinetInfoGetAsync(parent_container, cancellation_token).ConfigureAwait(false);

								if (!cabinet_info_result.Success)
								{
									context.Logger.LogWarning(cabinet_info_result.ErrorMessage);
									return new ActionResult(cabinet_info_result.ToStatusCode(), cabinet_info_result.ErrorMessage);
								}

								environment_id = cabinet_info_result.Value?.Id;
							}

                            var custom_attributes_result = await client.CabinetCustomAttributesGetAsync(environment_id, cancellation_token)
								.ConfigureAwait(false);

							if (!custom_attributes_result.Success)
							{
								context.Logger.LogWarning(custom_attributes_result.ErrorMessage);
								return new ActionResult(custom_attributes_result.ToStatusCode(), custom_attributes_result.ErrorMessage);
							}

							// Attribute names from the Profile field set are converted to
							// attribute ids here, and "with" produces a modified copy of the
							// fields record that carries them.
							var custom_attributes = LoadCustomAttributes(upload_field_set, custom_attributes_result.Value);
							document_upload_fields = document_upload_fields with { Profile = custom_attributes };
						}

						// With an empty Folder Name this returns Parent Container unchanged.
						// Otherwise it returns the id of the last folder in the path, or null if a
						// folder was missing and creation is off.
						var get_folder_id_result = await ResolveFolderIdAsync(
								context,
								client,
								document_upload_fields.ParentContainer,
								document_upload_fields.FolderName,
								document_upload_settings.CreateMissingFolders)
							.ConfigureAwait(false);

						if (!get_folder_id_result.Success)
						{
							context.Logger.LogWarning(get_folder_id_result.ErrorMessage);
							return new ActionResult(get_folder_id_result.ToStatusCode(), get_folder_id_result.ErrorMessage ?? "");
						}

						// ResolveFolderIdAsync reports a missing folder as success with a null id.
						// This check turns that case into an error naming the requested path.
						if (get_folder_id_result.Value == null && !string.IsNullOrEmpty(document_upload_fields.FolderName) && !document_upload_settings.CreateMissingFolders)
						{
							context.Logger.LogWarning($"Sub folder not found: {document_upload_fields.FolderName}");
							return new ActionResult(StatusCodes.Error, $"Sub folder not found: {document_upload_fields.FolderName}");
						}
						
						var documentCreate = LoadDocument(document_upload_fields);

                        // The same id test decides whether the new document is filed into a folder
                        // (Destination) or into a cabinet (Cabinet). For example, a cabinet id as
                        // Parent Container with no Folder Name leads to Cabinet.
                        if (CommonFunctions.IsFolderIdOrEnvId(get_folder_id_result.Value))
						{
							documentCreate.Destination = get_folder_id_result.Value;
						}
						else
						{
							documentCreate.Cabinet = get_folder_id_result.Value;
						}

						var document_new_result = await client.DocumentPostAsync(documentCreate, document_path, cancellation_token).ConfigureAwait(false);

						if (!document_new_result.Success)
						{
							context.Logger.LogWarning(document_new_result.ErrorMessage);
							return new ActionResult(document_new_result.ToStatusCode(), document_new_result.ErrorMessage);
						}

						// A null DocId is recorded as an empty string rather than failing the
						// upload.
						var d_id = document_new_result.Value.DocId ?? "";

                        context.Logger.LogDebug($"Adding document reference: DocumentId={d_id}");
                        // The new document id is used as the reference's value and both of its
                        // display forms.
                        document_references.Add("DOCID", "Document ID", d_id, d_id, d_id, DocumentReferenceTypes.Document);

						return new ActionResult(StatusCodes.OK);

					// Replaces the contents of the document named by Parent Document, then updates
					// metadata only when a Name was supplied or custom attributes were built. The
					// document reference is added before the metadata update, so it is already
					// recorded if that update fails.
					case UploadMode.Replace:
						if (string.IsNullOrEmpty(document_upload_fields.ParentDocument))
						{
							context.Logger.LogWarning("A valid Parent Document is required to replace a Document");
							return new ActionResult(StatusCodes.Error, "A valid Parent Document is required to replace a Document");
						}

						// An empty change query is sent, so the content replacement carries no
						// extra options.
						var document_version_result = await client.DocumentContentsPutAsync(document_upload_fields.ParentDocument, new DocumentContentChangedQuery(), document_path, cancellation_token).ConfigureAwait(false);

						if (!document_version_result.Success)
						{
							context.Logger.LogWarning(document_version_result.ErrorMessage);
							return new ActionResult(document_version_result.ToStatusCode(), document_version_result.ErrorMessage);
						}

						var id1 = document_upload_fields.ParentDocument;
                        context.Logger.LogDebug($"Adding document reference: DocumentId={id1}");
                        document_references.Add("DOCID", "Document ID", id1, id1, id1, DocumentReferenceTypes.Document);

						var (documentInfo, infoQuery) = LoadDocumentInfo(document_upload_fields);

						if (documentInfo?.Attributes?.Name != null || documentInfo?.CustomAttributes != null)
						{
                            context.Logger.LogDebug($"Updating metadata: DocumentId={id1}");
                            var documentInfoResult = await client.DocumentPutInfoAsync(document_upload_fields.ParentDocument, infoQuery, documentInfo, cancellation_token).ConfigureAwait(false);

							if (!documentInfoResult.Success)
							{
								context.Logger.LogWarning(documentInfoResult.ErrorMessage);
								return new ActionResult(documentInfoResult.ToStatusCode(), documentInfoResult.ErrorMessage);
							}
						}

						return new ActionResult(StatusCodes.OK);

					// Checks out Parent Document, uploads the file as an official new version,
					// updates metadata if needed, then checks the document back in. Any failure
					// after the checkout returns before the check-in call is reached.
					case UploadMode.CreateNewVersion:
						if (string.IsNullOrEmpty(document_upload_fields.ParentDocument))
						{
							context.Logger.LogWarning("A valid Parent Document is required to create a New Document Version");
							return new ActionResult(StatusCodes.Error, "A valid Parent Document is required to create a New Document Version");
						}


						var documentCheckout = new DocumentCheckout
						{
							Id = document_upload_fields.ParentDocument,
							Comment = document_upload_fields.CheckoutComment
						};

						var checkout_result = await client.DocumentPostCheckoutAsync(documentCheckout, cancellation_token).ConfigureAwait(false);

						if (!checkout_result.Success)
						{
							context.Logger.LogWarning(checkout_result.ErrorMessage);
							return new ActionResult(checkout_result.ToStatusCode(), checkout_result.ErrorMessage);
						}

						var documentNewVersionQuery = new DocumentNewVersionQuery
						{
							Official = true,
							CheckoutRequired = true
						};

						// The version name is one above the latest version reported by the
						// checkout. For example, a LatestVersionNumber of 3 gives "V4". The
						// checkout comment also serves as the version description.
						var documentNewVersionBody = new DocumentNewVersionBody
						{
							VersionDescription = document_upload_fields.CheckoutComment,
							VersionName = $"V{checkout_result.Value.LatestVersionNumber + 1}"
						};

						var new_version_result = await client.DocumentNewVersionPutAsync(document_upload_fields.ParentDocument, documentNewVersionQuery, documentNewVersionBody,
							document_path, cancellation_token).ConfigureAwait(false);

						if (!new_version_result.Success)
						{
							context.Logger.LogWarning(new_version_result.ErrorMessage);
							return new ActionResult(new_version_result.ToStatusCode(), new_version_result.ErrorMessage);
						}

						var (documentInfo1, infoQuery1) = LoadDocumentInfo(document_upload_fields);

						if (documentInfo1?.Attributes?.Name != null || documentInfo1?.CustomAttributes != null)
						{
                            context.Logger.LogDebug($"Updating metadata: DocumentId={document_upload_fields.ParentDocument}");
                            var documentInfoResult = await client.DocumentPutInfoAsync(document_upload_fields.ParentDocument, infoQuery1, documentInfo1, cancellation_token).ConfigureAwait(false);

							if (!documentInfoResult.Success)
							{
								context.Logger.LogWarning(documentInfoResult.ErrorMessage);
								return new ActionResult(documentInfoResult.ToStatusCode(), documentInfoResult.ErrorMessage);
							}
						}

						var documentCheckInModel = new DocumentCheckin
						{
							Id = document_upload_fields.ParentDocument,
						};

						var checkIn_result = await client.DocumentPostCheckinAsync(documentCheckInModel, cancellationToken: cancellation_token).ConfigureAwait(false);

						if (!checkIn_result.Success)
						{
							context.Logger.LogWarning(checkIn_result.ErrorMessage);
							return new ActionResult(checkIn_result.ToStatusCode(), checkIn_result.ErrorMessage);
						}
						
						var id2 = document_upload_fields.ParentDocument;

                        context.Logger.LogDebug($"Adding document reference: DocumentId={id2}");
                        document_references.Add("DOCID", "Document ID", id2, id2, id2, DocumentReferenceTypes.Document);

						return new ActionResult(StatusCodes.OK);
				}

				// Reached only for UploadMode values that none of the cases handle, and it reports
				// OK without uploading.
				return new ActionResult(StatusCodes.OK);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.Message);
				return new ActionResult(StatusCodes.Error, $"UploadDocumentAsync Ex: {ex.Message}");
			}
		}

		/// <summary>
		/// Walks a backslash path down from container_id and returns the id of the last segment's
		/// folder. Trimming first makes "\Clients\Acme\" yield the segments Clients and Acme. At
		/// each level the children are listed: folder contents for a folder-style id, or top-level
		/// folders of the cabinet otherwise. Only items with extension "ndfld" are kept, and the
		/// first whose name matches the segment, ignoring case under the current culture, is
		/// chosen. A missing segment either stops the walk with a null result or creates that
		/// folder, depending on create_missing_folders.
		/// </summary>
		private async Task<ClientResult<string>> ResolveFolderIdAsync(IContext context, NetDocumentsClient client, string container_id, string sub_folder_path, bool create_missing_folders)
		{
			string output_id = container_id;

			if (!string.IsNullOrEmpty(sub_folder_path))
			{
				var folders = new Queue<string>((sub_folder_path?.Trim('\\') ?? "").Split('\\'));

				while (folders.Any())
				{
					var current_folder_name = folders.Dequeue();
					context.Logger.LogInformation($"Looking for sub folder: {current_folder_name}");

					List<DocumentModel> results = null;

					if (CommonFunctions.IsFolderIdOrEnvId(output_id))
					{
						// The contents arrive as an async sequence of results. Every successful
						// one is added to the list, and the first failure ends the method with
						// that failure's error.
						await foreach (var content_result in client.ContainerContentsGetAsync(output_id).ConfigureAwait(false))
						{
							if (content_result.Success)
							{
								results ??= [];
								results.AddRange(content_result.Value.Where(x => x.Attributes?.Ext == "ndfld"));
							}
							else
							{
								return content_result.AsType<string>();
							}
						}
					}
					else
					{
						// The cabinet's own Id from its info is used to list top-level folders,
						// rather than the id passed in.
						var cabinet_result = await client.CabinetInfoGetAsync(output_id).ConfigureAwait(false);

						if (!cabinet_result.Success)
						{
							return cabinet_result.AsType<string>();
						}

						await foreach (var content_result in client.CabinetTopLevelFolderGetAsync(cabinet_result.Value.Id).ConfigureAwait(false))
						{
							if (content_result.Success)
							{
								results ??= [];
								results.AddRange(content_result.Value.Where(x => x.Attributes?.Ext == "ndfld"));
							}
							else
							{
								return content_result.AsType<string>();
							}
						}
					}

					// Kept so that a missing folder can be created under the level that was just
					// searched.
					var parent_id = output_id;

					// Becomes null when nothing matched, or when no listing result arrived and
					// results is still null.
					output_id = results?.Where(x => string.Equals(x?.Attributes?.Name, current_folder_name, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault()?.DocId;

					if (output_id == null && !create_missing_folders)
					{
						// Leaves the loop with output_id null. The method then returns success
						// with a null value, and the caller decides whether that is an error.
						break;
					}

					if (output_id == null && create_missing_folders)
					{
						var folderCreateModel = new FolderCreate
						{
							Name = current_folder_name
						};

						// A folder created under a folder-style id gets Parent; otherwise the id
						// is taken as a cabinet. This is the same split used for lookups above.
						if (CommonFunctions.IsFolderIdOrEnvId(parent_id))
						{
							folderCreateModel.Parent = parent_id;
						}
						else
						{
							folderCreateModel.Cabinet = parent_id;
						}

						var create_folder_result = await client.FolderPostAsync(folderCreateModel).ConfigureAwait(false);
						
						if (!create_folder_result.Success)
						{
							return create_folder_result.AsType<string>();
						}

						// The created folder's id becomes the parent for the next segment, so the
						// remaining path is created beneath it.
						output_id = create_folder_result.Value?.Attributes?.Id;
					}
				}
			}

			return ClientResult.Ok(output_id);
		}
		
		/// <summary>
		/// Adds one host field for an attribute definition. Its allowed types are always the String
		/// list, while its field type comes from ResolveType. A null MaxLength becomes 0. The field
		/// is Required only when IsRequired is explicitly true, so null counts as not required.
		/// </summary>
		private static void ConfigureCustomAttribute(CustomAttributeDefinition attribute, ref ICustomFields custom_fields, IContext context)
		{
			var api_type = ResolveType(attribute.Type);

			var field_value_type = attribute.IsRequired == true ? ValueRequiredTypes.Required : ValueRequiredTypes.NotRequired;
			custom_fields.AddField(attribute.Name, "", false, STRING_FIELD_TYPES, api_type, attribute.MaxLength ?? 0, 0, field_value_type);

			context.Logger.LogInformation($"Added custom field: {attribute.Name}");
		}
	}
}
