/*
 * Handles uploading documents to a DocuShare server through the connector SDK's upload interface.
 * It declares a fixed set of builtin upload fields and, on request, extra custom fields read from
 * the server's class properties for the chosen object type. At upload time the field values become
 * a DocumentUploadFields record and then CreateDocumentOptions. The DocuShare Folder/File value
 * then selects the action: a trailing modifier and number pick create, append, prepend or replace
 * on an existing handle, while a backslash path is walked, with missing sub-collections created,
 * before the file is created. Each action opens its own pooled connection and disposes it in a
 * finally block.
 */
using PriraTor.Connectors.DocuShare.Common;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.DocuShare.Service.Actions
{
	internal class DocumentUpload : IUpload
	{
		// Field names
		private const string FIELD_NAME_PARENT = "DocuShare Folder/File";
		/// <summary>
		/// Field names are also the keys used to read values back out of the field set in
		/// GetFieldValue and GetCustomUploadFieldsAsync, so renaming one changes both the UI label
		/// and the lookup.
		/// </summary>
		private const string FIELD_NAME_TYPE = "Object Type";
		private const string FIELD_NAME_TITLE = "Title";
		private const string FIELD_NAME_AUTHOR = "Author";
		private const string FIELD_NAME_COMMENT = "Comment";
		private const string FIELD_NAME_DESCRIPTION = "Description";
		private const string FIELD_NAME_KEYWORDS = "Keywords";
		private const string FIELD_NAME_SUMMARY = "Summary";
		private const string FIELD_NAME_COLLECTION_TYPE = "Collection Type";

		// Field types
		private const string FIELD_TYPE_STRING = "String";
		/// <summary>
		/// These strings are both the labels offered to the user and the case labels in
		/// PropertyTypeFromString, so each one must keep a matching case there.
		/// </summary>
		private const string FIELD_TYPE_BOOLEAN = "Boolean";
		private const string FIELD_TYPE_CURRENCY = "Currency";
		private const string FIELD_TYPE_DATE = "Date";
		private const string FIELD_TYPE_EMAIL = "Email";
		private const string FIELD_TYPE_FLOAT = "Float";
		private const string FIELD_TYPE_INTEGER = "Integer";
		private const string FIELD_TYPE_MENU = "Menu";
		private const string FIELD_TYPE_URL = "URL";

		private static readonly string[] FIELD_TYPES = new string[] { FIELD_TYPE_STRING, FIELD_TYPE_BOOLEAN, FIELD_TYPE_CURRENCY, FIELD_TYPE_DATE, FIELD_TYPE_EMAIL, FIELD_TYPE_FLOAT, FIELD_TYPE_INTEGER, FIELD_TYPE_MENU, FIELD_TYPE_URL };
		/// <summary>
		/// Builtin fields may only be String, while custom fields may pick from the full
		/// FIELD_TYPES list.
		/// </summary>
		private static readonly string[] SYSTEM_FIELD_TYPES = new string[] { FIELD_TYPE_STRING };

		// Builtin values
		private const string DOCUMENT_TYPE_NAME = "Document";
		/// <summary>
		/// Used as the fallback Collection Type when the field is left empty, so created
		/// sub-collections and "cf" handles get this type by default.
		/// </summary>
		private const string COLLECTION_TYPE_NAME = "Collection";

		private readonly Connector _connector;

		public DocumentUpload(Connector connector)
		{
			_connector = connector;
		}

		#region IUpload implementation

		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			// No upload settings are declared; the method only reports success.
			return true;
		}

#pragma warning disable CS1998
		public async Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
		{
			// Setup builtin upload fields
			upload_field_set.AvailableFieldTypes = FIELD_TYPES;
			// Lets the user add fields by any name, which LoadFields later turns into custom
			// properties through the field set's CustomFields.
			upload_field_set.AllowArbitraryFieldNameEntry = true;

			// The folder path and object type are passed true as the third argument and marked
			// Required; every other builtin field is passed false.
			upload_field_set.AddField(FIELD_NAME_PARENT, "", true, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 0, ValueRequiredTypes.Required);
			// Object Type defaults to "Document", which GetCustomUploadFieldsAsync and
			// BuildObjectHandle both rewrite to "File".
			upload_field_set.AddField(FIELD_NAME_TYPE, DOCUMENT_TYPE_NAME, true, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 0, ValueRequiredTypes.Required);
			upload_field_set.AddField(FIELD_NAME_TITLE, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 256, ValueRequiredTypes.Optional);
			upload_field_set.AddField(FIELD_NAME_AUTHOR, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 128, ValueRequiredTypes.Never);
			upload_field_set.AddField(FIELD_NAME_COMMENT, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 1024, ValueRequiredTypes.Never);
			upload_field_set.AddField(FIELD_NAME_DESCRIPTION, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 0, ValueRequiredTypes.Never);
			upload_field_set.AddField(FIELD_NAME_KEYWORDS, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 0, ValueRequiredTypes.Never);
			upload_field_set.AddField(FIELD_NAME_SUMMARY, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 1024, ValueRequiredTypes.Never);
			upload_field_set.AddField(FIELD_NAME_COLLECTION_TYPE, "", false, SYSTEM_FIELD_TYPES, FIELD_TYPE_STRING, min_length: 0, max_length: 0, ValueRequiredTypes.Never);

			return new ActionResult(StatusCodes.OK);
		}
#pragma warning restore CS1998

		public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
		{
			#region Get a connection to DocuShare Server

			IPooledConnection? conn = null;

			// Reads the Object Type already chosen in the current field set; the check below runs
			// before any connection is opened, so an empty value returns an error without
			// contacting the server.
			string type = current_field_set.Fields[FIELD_NAME_TYPE].Value;

			if (string.IsNullOrEmpty(type))
			{
				context.Logger.LogWarning("A valid value for the field 'Object Type' is required to perform custom fields auto populate");
				return new ActionResult(StatusCodes.Error, message: "A valid value for the field 'Object Type' is required to perform custom fields auto populate");
			}

			if (type == DOCUMENT_TYPE_NAME)
			{
				// The server's class for documents is queried as "File", so the builtin default
				// "Document" is translated here.
				type = "File";
			}

			context.Logger.LogInformation($"Loading Class properties for type '{type}'");

			try
			{
				var status = _connector.CreateConnection(context, connection_settings, out conn);

				if (status != StatusCodes.OK)
				{
					context.Logger.LogWarning("Error logging on");
					return new ActionResult(StatusCodes.Error, message: "Error logging on");
				}

				// Only reached with a live connection; any exception from here on is logged and
				// returned as an Error result, and the finally block still disposes the
				// connection.
				var get_properties_result = conn.Instance.GetClassProperties(type);

				if (get_properties_result.Success)
				{
					// System properties are dropped, so only user-defined class properties become
					// custom fields.
					var properties = get_properties_result.Value.Where(x => !x.System).ToArray();

					context.Logger.LogInformation($"Found {properties.Length} custom {(properties.Length == 1 ? "property" : "properties")}");

					foreach (var property in properties)
					{
						var (field_type, max_length) = GetFieldTypeFromSchema(property);
						// A property the server marks required becomes Optional in the field set;
						// all others become Never.
						var required = property.Required ? ValueRequiredTypes.Optional : ValueRequiredTypes.Never;

						custom_fields.AddField(property.Name, value: "", is_locked: false, FIELD_TYPES, selected_type: field_type, min_length: 0, max_length: max_length, required: required);
						context.Logger.LogInformation("Added custom field: " + property.Name);

					}

					return new ActionResult(StatusCodes.OK);

				}
				else
				{

					// A failed property lookup is reported as NotFound rather than Error.
					return new ActionResult(StatusCodes.NotFound, message: "No Custom upload fields founds");
				}

			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return new ActionResult(StatusCodes.Error, message: ex.Message);
			}
			finally
			{
				conn?.Dispose();
			}

			#endregion
		}

		/// <summary>
		/// GetFieldValue indexes Fields by name, so every builtin field added in
		/// GetBuiltinUploadFieldsAsync must still be present in the set passed here. The folder
		/// path is trimmed so the StartsWith and regex checks in UploadDocumentAsync see no leading
		/// or trailing spaces.
		/// </summary>
		private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
		{
			return new DocumentUploadFields
			{
				ParentPath = GetFieldValue(action_field_set, FIELD_NAME_PARENT, "").Trim(),
				ObjectType = GetFieldValue(action_field_set, FIELD_NAME_TYPE, ""),
				Title = GetFieldValue(action_field_set, FIELD_NAME_TITLE, ""),
				Author = GetFieldValue(action_field_set, FIELD_NAME_AUTHOR, ""),
				Comment = GetFieldValue(action_field_set, FIELD_NAME_COMMENT, ""),
				Description = GetFieldValue(action_field_set, FIELD_NAME_DESCRIPTION, ""),
				Keywords = GetFieldValue(action_field_set, FIELD_NAME_KEYWORDS, ""),
				Summary = GetFieldValue(action_field_set, FIELD_NAME_SUMMARY, ""),
				CollectionType = GetFieldValue(action_field_set, FIELD_NAME_COLLECTION_TYPE, COLLECTION_TYPE_NAME),
				CustomProperties = action_field_set.CustomFields.Select(field => new CustomPropertyValue
				{
					PropertyName = field.Name,
					PropertyType = PropertyTypeFromString(field.SelectedType),
					PropertyValue = field.Value
				}).ToList()
			};
		}

		/// <summary>
		/// Null and empty values both fall back to default_value; whitespace-only values are
		/// returned as they are.
		/// </summary>
		private static string GetFieldValue(IFieldSet action_field_set, string field_name, string default_value = "")
		{
			string value = action_field_set.Fields[field_name].Value;

			if (string.IsNullOrEmpty(value))
			{
				value = default_value;
			}

			return value;
		}

		/// <summary>
		/// Any type name outside the nine constants throws, and in UploadDocumentAsync that
		/// exception is caught and returned as an Error result carrying the message.
		/// </summary>
		private static PropertyTypes PropertyTypeFromString(string field_type_name)
		{
			switch (field_type_name)
			{
				case FIELD_TYPE_BOOLEAN:
					return PropertyTypes.Boolean;
				case FIELD_TYPE_CURRENCY:
					return PropertyTypes.Currency;
				case FIELD_TYPE_DATE:
					return PropertyTypes.Date;
				case FIELD_TYPE_EMAIL:
					return PropertyTypes.Email;
				case FIELD_TYPE_FLOAT:
					return PropertyTypes.Float;
				case FIELD_TYPE_INTEGER:
					return PropertyTypes.Integer;
				case FIELD_TYPE_MENU:
					return PropertyTypes.Menu;
				case FIELD_TYPE_STRING:
					return PropertyTypes.String;
				case FIELD_TYPE_URL:
					return PropertyTypes.Url;
				default:
					throw new Exception("Unknown field type - " + field_type_name);
			}
		}

		/// <summary>
		/// Empty builtin values become null, and custom properties with empty values are left out,
		/// so only filled-in values are sent to the server.
		/// </summary>
		private static CreateDocumentOptions LoadUploadOptions(DocumentUploadFields document_upload_fields)
		{
			var document_options = new CreateDocumentOptions
			{
				Title = !string.IsNullOrEmpty(document_upload_fields.Title) ? document_upload_fields.Title : null,
				Author = !string.IsNullOrEmpty(document_upload_fields.Author) ? document_upload_fields.Author : null,
				Comment = !string.IsNullOrEmpty(document_upload_fields.Comment) ? document_upload_fields.Comment : null,
				Description = !string.IsNullOrEmpty(document_upload_fields.Description) ? document_upload_fields.Description : null,
				Keywords = !string.IsNullOrEmpty(document_upload_fields.Keywords) ? document_upload_fields.Keywords : null,
				Summary = !string.IsNullOrEmpty(document_upload_fields.Summary) ? document_upload_fields.Summary : null,
				CustomProperties = document_upload_fields.CustomProperties.Where(x => !string.IsNullOrEmpty(x.PropertyValue)).ToArray()
			};

			return document_options;
		}

		/// <summary>
		/// Matching is on the lower-cased schema type, so "Text" or "TEXT" both map to String;
		/// unrecognised types also fall back to String. A missing schema length becomes a max
		/// length of 0.
		/// </summary>
		internal static (string Type, int MaxLength) GetFieldTypeFromSchema(PriraTor.Connectors.DocuShare.Library.Models.PropSchema schema)
		{
			switch (schema.Type.ToLower())
			{
				case "boolean": return (Type: FIELD_TYPE_BOOLEAN, MaxLength: schema.Length ?? 0);
				case "currency": return (Type: FIELD_TYPE_CURRENCY, MaxLength: schema.Length ?? 0);
				case "date": return (Type: FIELD_TYPE_DATE, MaxLength: schema.Length ?? 0);
				case "email": return (Type: FIELD_TYPE_EMAIL, MaxLength: schema.Length ?? 0);
				case "float": return (Type: FIELD_TYPE_FLOAT, MaxLength: schema.Length ?? 0);
				case "integer": return (Type: FIELD_TYPE_INTEGER, MaxLength: schema.Length ?? 0);
				case "menu": return (Type: FIELD_TYPE_MENU, MaxLength: schema.Length ?? 0);
				case "string": return (Type: FIELD_TYPE_STRING, MaxLength: schema.Length ?? 0);
				case "text": return (Type: FIELD_TYPE_STRING, MaxLength: schema.Length ?? 0);
				case "url": return (Type: FIELD_TYPE_URL, MaxLength: schema.Length ?? 0);
				default: return (Type: FIELD_TYPE_STRING, MaxLength: schema.Length ?? 0); //default to string
			}
		}

		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
		{
			IPooledConnection? conn = null;

			try
			{
				// Default return value
				ClientResult<string> upload_result = ClientResult<string>.Error("Document Upload failed");

				#region Get Upload Document Settings

				// Field values and options are built before connecting, so a bad custom field type
				// fails before any server call.
				var doc_fields = LoadFields(upload_field_set);
				var doc_upload_options = LoadUploadOptions(doc_fields);

				#endregion


				#region Get a connection to DocuShare Server

				// On failure this returns early; conn may still be null, which is why the finally
				// block uses a null-conditional dispose.
				var status = _connector.CreateConnection(context, connection_settings, out conn);

				if (status != StatusCodes.OK)
				{
					context.Logger.LogWarning("Error logging on");
					return new ActionResult(StatusCodes.Error, message: "Error logging on");
				}

				var client = conn.Instance;

				#region Helper Methods

				#region Get Collection Handle from Path

				// Walks the path one level at a time, starting from the "Server" handle. For
				// "\Root\A\B", Root must already exist under Server, otherwise an exception is
				// thrown. A and B are then looked up under their parent and created with
				// collection_type when missing, and the handle of the last level is returned. A
				// path with no non-empty parts, such as "\", returns "Server" itself.
				string GetCollectionHandleFromPath(IWebClient client, string collection_path, string collection_type)
				{
					string parent_collection = "Server";

					// Split the path into parts and trim each part
					var path_parts = collection_path
						.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)
						.Select(sb => sb.Trim())
						.Where(su => !string.IsNullOrEmpty(su))
						.ToArray();

					foreach (var sub_collection in path_parts)
					{
						context.Logger.LogInformation($"Getting contents of  {parent_collection}");
						var children_result = client.GetCollectionChildren(parent_collection);

						if (!children_result.Success)
						{
							throw new Exception($"Failed to load children of parent collection '{parent_collection}'");
						}

						bool found = false;

						// Look for an existing collection
						foreach (var child in children_result.Value)
						{
							// Only collections count, and titles are compared case-insensitively,
							// so a document titled like the segment or a title differing only in
							// case does not cause a duplicate collection.
							if (child.IsCollection && string.Compare(sub_collection, child.Title, ignoreCase: true) == 0)
							{
								found = true;
								parent_collection = child.Handle;
								break;
							}
						}

						if (!found)
						{
							if (parent_collection == "Server")
							{
								// Root not found, this is bad (root collection must exist in DocuShare to upload a child collection)
								throw new Exception("Root collection in upload path doesn't exist!");
							}
							else
							{
								context.Logger.LogInformation($"Creating new collection '{sub_collection}'");

								var create_result = client.CreateCollection(parent_collection, sub_collection, collection_type);

								if (create_result.Success)
								{
									// The new handle becomes the parent for the next segment, so
									// deeper levels are created inside it.
									parent_collection = create_result.Value;
									context.Logger.LogInformation($"Created collection. Handle = {parent_collection}");
								}
								else
								{
									throw new Exception($"Unable to create collection '{sub_collection}'!");
								}
							}
						}
					}

					return parent_collection;
				}

				#endregion

				#region Create Document Combiner

				IDocumentCombiner CreateDocumentCombiner()
				{
					// A fresh combiner is requested from the context for each append, prepend or
					// replace call.
					return context.GetService<IDocumentCombiner>();
				}

				#endregion

				#endregion

				#region Check for a valid Document path

				// The tokens are joined unescaped into a regex alternation, so they are used as
				// regex syntax.
				var sub_path_regex = string.Join("|", UploadModifiers.Tokens);

				// The path must end with a space, a dash, a token, a space and digits. If the
				// match captures "cf" and "42" and Collection Type is left empty, the handle built
				// below is "Collection-42". The match itself is case-sensitive, while the switch
				// below lower-cases the modifier.
				var sub_path_match = Regex.Match(doc_fields.ParentPath, $".* -({sub_path_regex}) (\\d+)$");
				if (sub_path_match.Success)
				{
					var modifier = sub_path_match.Groups[1].Value;
					// The regex guarantees digits, but a number too large for an int makes
					// int.Parse throw an OverflowException, which the outer catch returns as an
					// Error result.
					int handle_num = int.Parse(sub_path_match.Groups[2].Value);

					string object_handle = "";

					// A modifier matched by the regex but not listed in these cases leaves
					// upload_result at its default error, so the action reports "Document Upload
					// failed".
					switch (modifier.ToLower())
					{
						case "cf":
						{
							context.Logger.LogInformation("Creating file on DocuShare server");

							// Create builds its target handle from Collection Type, while append,
							// prepend and replace build it from Object Type.
							object_handle = BuildObjectHandle(doc_fields.CollectionType, handle_num);

							upload_result = client.CreateFile(object_handle, document_path, doc_fields.ObjectType, doc_upload_options);

							var handle = upload_result.Value;

							context.Logger.LogInformation($"Create file success = {upload_result.Success}");
						}
						break;
						case "af":
						{
							context.Logger.LogInformation("Appending file on DocuShare server");

							// With the default Object Type "Document" and number 7,
							// BuildObjectHandle yields "File-7".
							object_handle = BuildObjectHandle(doc_fields.ObjectType, handle_num);

							upload_result = client.AppendFile(CreateDocumentCombiner(), object_handle, document_path, doc_upload_options);

							context.Logger.LogInformation($"Append file success = {upload_result.Success}");
						}
						break;
						case "pf":
						{
							context.Logger.LogInformation("Prepending file on DocuShare server");

							object_handle = BuildObjectHandle(doc_fields.ObjectType, handle_num);

							upload_result = client.PrependFile(CreateDocumentCombiner(), object_handle, document_path, doc_upload_options);

							context.Logger.LogInformation($"Prepend file success = {upload_result.Success}");
						}
						break;
						case "rf":
						{
							context.Logger.LogInformation("Replacing file on DocuShare server");

							object_handle = BuildObjectHandle(doc_fields.ObjectType, handle_num);

							upload_result = client.ReplaceFile(CreateDocumentCombiner(), object_handle, document_path, doc_upload_options);

							context.Logger.LogInformation($"Replace file success = {upload_result.Success}");
						}
						break;
					}
				}
				else if (doc_fields.ParentPath.StartsWith("\\"))
				{
					context.Logger.LogInformation("Building upload path: " + doc_fields.ParentPath);

					var collection_handle = GetCollectionHandleFromPath(client, doc_fields.ParentPath, doc_fields.CollectionType);

					context.Logger.LogInformation("Creating file on DocuShare server");

					upload_result = client.CreateFile(collection_handle, document_path, doc_fields.ObjectType, doc_upload_options);

					var handle = upload_result.Value;

					context.Logger.LogInformation($"Create file success = {upload_result.Success}");
				}
				else
				{
					throw new Exception("Invalid DocuShare Folder/File argument syntax");
				}

				#endregion

				// Every branch that reaches here has replaced or kept upload_result, and its
				// ErrorMessage is passed back to the caller on failure.
				if (upload_result.Success)
				{
					return new ActionResult(StatusCodes.OK);
				}
				else
				{
					return new ActionResult(StatusCodes.Error, message: "Document Upload failed - " + upload_result.ErrorMessage);
				}

				#endregion
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return new ActionResult(StatusCodes.Error, message: ex.Message);
			}
			finally
			{
				conn?.Dispose();
			}
		}

		private static string BuildObjectHandle(string object_type, int handle_num)
		{
			// Every occurrence of "DOCUMENT" in any letter case is replaced, not just the whole
			// word, so "Document" becomes "File" and other text is left as is.
			object_type = Regex.Replace(object_type, "DOCUMENT", "File", RegexOptions.IgnoreCase);

			return $"{object_type}-{handle_num}";
		}

		#endregion
	}
}
