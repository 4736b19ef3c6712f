/*
 * Implements a document upload action: it declares a hidden form-position setting, a fixed set of
 * built-in fields, and custom fields built from the server's non-system class properties for the
 * chosen object type. BrowseStaticFieldValue opens pickers for the parent location, the object
 * type, or a property's menu items, and writes the choice back through its ref parameter.
 * UploadDocument turns the field set into DocumentUploadFields and CreateDocumentOptions and
 * creates a client. It then either acts on a handle parsed from a trailing modifier and number in
 * the parent field, or walks a backslash path from the root, creating missing collections, before
 * creating the file. The field type strings are shared both ways: GetFieldType maps server schema
 * types to them, and PropertyTypeFromString maps them back when the upload is built.
 * GetCustomUploadFields, BrowseStaticFieldValue and UploadDocument log any exception and return
 * Failure, while an unsuccessful server result gives Retry.
 */
using PriraTor.Connectors.DocuShare.Common;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.Library.Models;
using PriraTor.Connectors.DocuShare.UI.Forms;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.DocuShare.Client.Actions
{
	/// <summary>
	/// Holds only the connector, so each call builds its own client and reads settings and fields
	/// afresh, and nothing carries over between calls.
	/// </summary>
	internal class DocumentUpload: IUploadDocument
	{
		/// <summary>
		/// These names are the keys LoadFields reads and the cases BrowseStaticFieldValue switches
		/// on, so renaming one changes both lookups.
		/// </summary>
		private const string FIELD_NAME_PARENT = "DocuShare Folder/File";
		private const string FIELD_NAME_TYPE = "Object Type";
		private const string FIELD_NAME_TITLE = "Title";
		private const string FIELD_NAME_AUTHOR = "Author";
		private const string FIELD_NAME_COMMENT = "Comment";
		private const string FIELD_NAME_DESCRIPTION = "Description";
		private const string FIELD_NAME_KEYWORDS = "Keywords";
		private const string FIELD_NAME_SUMMARY = "Summary";
		private const string FIELD_NAME_COLLECTION_TYPE = "Collection Type";

		/// <summary>
		/// Type choices offered for custom fields and for the field set as a whole; the constants
		/// it lists are declared further down, which works because they are compile-time constants.
		/// </summary>
		private static readonly string[] FIELD_TYPES = new string[]
		{
			FIELD_TYPE_STRING,
			FIELD_TYPE_BOOLEAN,
			FIELD_TYPE_CURRENCY,
			FIELD_TYPE_DATE,
			FIELD_TYPE_EMAIL,
			FIELD_TYPE_FLOAT,
			FIELD_TYPE_INTEGER,
			FIELD_TYPE_MENU,
			FIELD_TYPE_URL
		};

		/// <summary>
		/// Built-in fields may only ever be String typed.
		/// </summary>
		private static readonly string[] SYSTEM_FIELD_TYPES = new string[]
		{
			FIELD_TYPE_STRING
		};

		/// <summary>
		/// These exact strings are what PropertyTypeFromString matches, so a field whose selected
		/// type is not one of them makes LoadFields throw.
		/// </summary>
		private const string FIELD_TYPE_STRING = "String";
		private const string FIELD_TYPE_BOOLEAN = "Boolean";
		private const string FIELD_TYPE_CURRENCY = "Currency";
		private const string FIELD_TYPE_DATE = "Date";
		private const string FIELD_TYPE_EMAIL = "Email";
		private const string FIELD_TYPE_FLOAT = "Float";
		private const string FIELD_TYPE_INTEGER = "Integer";
		private const string FIELD_TYPE_MENU = "Menu";
		private const string FIELD_TYPE_URL = "URL";

		/// <summary>
		/// Lowercases the schema type before matching, so "Text", "TEXT" and "text" all give
		/// String; a missing Length becomes 0. Example: Type "Menu", Length null gives ("Menu", 0).
		/// </summary>
		internal static (string type, int length) GetFieldType(PropSchema schema)
		{
			switch (schema.Type.ToLower())
			{
				case "boolean":
					return (type: FIELD_TYPE_BOOLEAN, length: schema.Length ?? 0);
				case "currency":
					return (type: FIELD_TYPE_CURRENCY, length: schema.Length ?? 0);
				case "date":
					return (type: FIELD_TYPE_DATE, length: schema.Length ?? 0);
				case "email":
					return (type: FIELD_TYPE_EMAIL, length: schema.Length ?? 0);
				case "float":
					return (type: FIELD_TYPE_FLOAT, length: schema.Length ?? 0);
				case "integer":
					return (type: FIELD_TYPE_INTEGER, length: schema.Length ?? 0);
				case "menu":
					return (type: FIELD_TYPE_MENU, length: schema.Length ?? 0);
				case "string":
					return (type: FIELD_TYPE_STRING, length: schema.Length ?? 0);
				// "text" has no type of its own here and is offered as String.
				case "text":
					return (type: FIELD_TYPE_STRING, length: schema.Length ?? 0);
				case "url":
					return (type: FIELD_TYPE_URL, length: schema.Length ?? 0);
				// Any schema type not listed falls back to String rather than failing.
				default:
					return (type: FIELD_TYPE_STRING, length: schema.Length ?? 0);
			}
		}

		/// <summary>
		/// Used as the initial Object Type value and appended to the type picker;
		/// GetCustomUploadFields queries it as "File", and BuildObjectHandle rewrites it to "File".
		/// </summary>
		private const string DOCUMENT_TYPE_NAME = "Document";
		/// <summary>
		/// Fallback for Collection Type when that field is left empty (see LoadFields).
		/// </summary>
		private const string COLLECTION_TYPE_NAME = "Collection";

		/// <summary>
		/// Key of the hidden setting whose value is passed as the position to every dialog shown
		/// here.
		/// </summary>
		private const string FORM_POSITION = "FormPosition";

		private readonly Connector _connector;

		public DocumentUpload(Connector connector)
		{
			_connector = connector;
		}

		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			// Hidden so the value is kept in the upload settings but not shown for editing.
			upload_settings.AddTextSetting(FORM_POSITION, "Form Position", "", ConnectorTextBoxValidations.None, "");
			upload_settings[FORM_POSITION].Visible = false;

			return true;
		}

		private static DocumentUploadSettings LoadSettings(ISettings upload_settings)
		{
			var upload_settings_collection = new DocumentUploadSettings
			{
				FormPosition = upload_settings[FORM_POSITION],
			};

			return upload_settings_collection;
		}

		public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
		{
			// The user may add fields under any name and pick any of FIELD_TYPES for them.
			upload_field_set.AvailableFieldTypes = FIELD_TYPES;
			upload_field_set.AllowArbitraryFieldNameEntry = true;

			// Parent and Object Type are read-only, always required and limited to predefined
			// values, so they can only be filled through the pickers in BrowseStaticFieldValue.
			upload_field_set.AddField(FIELD_NAME_PARENT, initial_field_value: "", is_read_only: true, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 0, value_required_type: ValueRequiredTypes.Always, predefined_values_only: true);

			upload_field_set.AddField(FIELD_NAME_TYPE, initial_field_value: DOCUMENT_TYPE_NAME, is_read_only: true, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 0, value_required_type: ValueRequiredTypes.Always, predefined_values_only: true);

			// Title must have a value at store time and is capped at 256 characters; the fields
			// below are optional.
			upload_field_set.AddField(FIELD_NAME_TITLE, initial_field_value: "", is_read_only: false, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 256, value_required_type: ValueRequiredTypes.RequiredOnStore, predefined_values_only: false);
			upload_field_set.AddField(FIELD_NAME_AUTHOR, initial_field_value: "", is_read_only: false, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 128, value_required_type: ValueRequiredTypes.None, predefined_values_only: false);
			upload_field_set.AddField(FIELD_NAME_COMMENT, initial_field_value: "", is_read_only: false, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 1024, value_required_type: ValueRequiredTypes.None, predefined_values_only: false);
			upload_field_set.AddField(FIELD_NAME_DESCRIPTION, initial_field_value: "", is_read_only: false, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 0, value_required_type: ValueRequiredTypes.None, predefined_values_only: false);
			upload_field_set.AddField(FIELD_NAME_KEYWORDS, initial_field_value: "", is_read_only: false, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 0, value_required_type: ValueRequiredTypes.None, predefined_values_only: false);
			upload_field_set.AddField(FIELD_NAME_SUMMARY, initial_field_value: "", is_read_only: false, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 1024, value_required_type: ValueRequiredTypes.None, predefined_values_only: false);
			// Left empty here; LoadFields substitutes "Collection" when it is still empty.
			upload_field_set.AddField(FIELD_NAME_COLLECTION_TYPE, initial_field_value: "", is_read_only: false, available_field_types: SYSTEM_FIELD_TYPES, initial_field_type: FIELD_TYPE_STRING, max_field_length: 0, value_required_type: ValueRequiredTypes.None, predefined_values_only: false);

			return ActionResult.Success;
		}

		/// <summary>
		/// Adds one custom field for each non-system property the server reports for the selected
		/// object type; an empty Object Type fails before any client is created.
		/// </summary>
		public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
		{
			string object_type = current_field_set.Fields[FIELD_NAME_TYPE].Value;
			if (string.IsNullOrEmpty(object_type))
			{
				context.Logger.LogWarning($"A valid value for the field '{FIELD_NAME_TYPE}' is required to perform custom fields auto populate");
				context.LogUserErrorMessage($"A valid value for the field '{FIELD_NAME_TYPE}' is required to perform custom fields auto populate");
				return ActionResult.Failure;
			}

			context.Logger.LogInformation($"Loading Class properties for type '{object_type}'");
			// The built-in Document choice is looked up as the "File" class; custom class names
			// pass through unchanged.
			if (object_type == DOCUMENT_TYPE_NAME)
				object_type = "File";

			try
			{
				if (!_connector.CreateClient(context, connection_settings, out WebClient client))
				{
					return ActionResult.Failure;
				}

				var result = client.GetClassProperties(object_type);
				if (result.Success)
				{
					// System properties are dropped, so only the remaining properties become
					// custom fields.
					var properties = result.Value.Where(x => !x.System).ToArray();

					context.Logger.LogInformation($"Found {properties.Length} custom {(properties.Length == 1 ? "property" : "properties")}");
					foreach (var property in properties)
					{
						var fieldProperties = GetFieldType(property);
						var fieldType = fieldProperties.type;

						var length = fieldProperties.length;

						// A required server property becomes a field that must have a value on
						// store.
						var required = property.Required ? ValueRequiredTypes.RequiredOnStore : ValueRequiredTypes.None;

						// Menu-typed fields accept predefined values only, which must then be
						// chosen through the menu picker in BrowseStaticFieldValue's default
						// branch.
						custom_fields.AddField(property.Name, max_field_length: length, initial_field_value: "", is_read_only: false, available_field_types: FIELD_TYPES, initial_field_type: fieldType, value_required_type: required, predefined_values_only: fieldType == FIELD_TYPE_MENU);
						context.Logger.LogInformation($"Added custom field: {property.Name}");
					}

					return ActionResult.Success;
				}
				else
				{
					// A failed class-property lookup is reported as Retry, not Failure.
					return ActionResult.Retry;
				}
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"{nameof(GetCustomUploadFields)} Ex: {ex.Message}");
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Shows a picker for the requested field and returns Success with field_value set, Retry
		/// when the dialog is cancelled or a server lookup fails, and Failure on any exception.
		/// </summary>
		public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
		{
			try
			{
				if (!_connector.CreateClient(context, connection_settings, out WebClient client))
				{
					return ActionResult.Failure;
				}

				// Read before the switch so the default branch can use ObjectType; it also
				// converts every custom field's type, so an unknown type throws here and ends as
				// Failure.
				var fields = LoadFields(current_field_set);

				var settings = LoadSettings(upload_settings);

				switch (field_name)
				{
					case FIELD_NAME_PARENT:
						{
							var optionsParams = new BrowseCollectionsParams()
							{
								FormCaption = "Select a Collection",
								CanCreateCollections = true,
								CanSelectCollections = true,
								CanSelectFiles = true,
								SearchFormReturnType = SearchFormReturnType.SelectedObjectOnly
							};

							using var form = new BrowseCollections_Form(context.Logger, client, optionsParams);

							context.Logger.LogInformation("Showing Browse Collections Form");

							if (context.GetService<IWindowManager>().ShowDialog(form, settings.FormPosition, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
							{
								context.Logger.LogInformation("Item returned = " + form.SelectedItem.Handle);
								// The "-cf" argument is the create-file modifier that
								// UploadDocument's switch recognises in the parent value.
								field_value = form.SelectedItem.GetHandleString("-cf");
								return ActionResult.Success;
							}

							return ActionResult.Retry;
						}
					case FIELD_NAME_TYPE:
						{
							// Offers the server's custom classes plus the built-in Document type,
							// with the current value passed as the initial choice.
							var result = client.GetCustomClasses();

							if (result.Success)
							{
								result.Value.Add(DOCUMENT_TYPE_NAME);

								using var form = new ChooseFromList_Form("Choose Document Type", result.Value.ToArray(), true, field_value);

								context.Logger.LogInformation("Showing Choose From List Form");

								if (context.GetService<IWindowManager>().ShowDialog(form, settings.FormPosition, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
								{
									field_value = form.SelectedItem;
									return ActionResult.Success;
								}
							}

							// Reached when the class lookup fails or the dialog is cancelled.
							return ActionResult.Retry;
						}
					// Any other field is treated as a custom property with menu items, which needs
					// an object type; the exception is caught below and returned as Failure.
					default:
						{
							if (string.IsNullOrWhiteSpace(fields.ObjectType))
							{
								throw new Exception("Object Type is required");
							}

							break;
						}
				}

				context.Logger.LogInformation("Getting field menu items");

				// Only the default branch reaches this point, because the parent and type cases
				// always return.
				var resultItems = client.GetPropertyMenuItems(fields.ObjectType, field_name);
				if (resultItems.Success)
				{
					var strArr = client.FormatPropertyItems(resultItems.Value);
					using var form = new ChooseFromList_Form($"Select a menu item", strArr, true, field_value);
					{
						context.Logger.LogInformation("Showing Choose From List form");
						if (context.GetService<IWindowManager>().ShowDialog(form, settings.FormPosition, context.OwnerWindowHandle) == System.Windows.Forms.DialogResult.OK)
						{
							field_value = form.SelectedItem;
							return ActionResult.Success;
						}
					}
				}

				// Retry when the menu lookup fails or the user cancels.
				return ActionResult.Retry;
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"{nameof(BrowseStaticFieldValue)} Ex: {ex.Message}");
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Builds DocumentUploadFields from the field set; empty values become defaults and the
		/// parent path is trimmed. PropertyTypeFromString throws for a custom field whose selected
		/// type is unknown.
		/// </summary>
		private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
		{
			var doc_upload_fields = new DocumentUploadFields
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

			return doc_upload_fields;
		}

		/// <summary>
		/// Treats null and empty the same, but keeps whitespace-only values. Example: an empty
		/// Collection Type with default "Collection" returns "Collection".
		/// </summary>
		private static string GetFieldValue(IFieldSet action_field_set, string field_name, string default_value = "")
		{
			var value = action_field_set.Fields[field_name].Value;
			if (string.IsNullOrEmpty(value))
			{
				value = default_value;
			}
			return value;
		}

		/// <summary>
		/// Exact, case-sensitive match against the type constants, unlike GetFieldType's lowercased
		/// match: "String" maps, but "string" throws.
		/// </summary>
		private static PropertyTypes PropertyTypeFromString(string field_type_name)
		{
			return field_type_name switch
			{
				FIELD_TYPE_BOOLEAN => PropertyTypes.Boolean,
				FIELD_TYPE_CURRENCY => PropertyTypes.Currency,
				FIELD_TYPE_DATE => PropertyTypes.Date,
				FIELD_TYPE_EMAIL => PropertyTypes.Email,
				FIELD_TYPE_FLOAT => PropertyTypes.Float,
				FIELD_TYPE_INTEGER => PropertyTypes.Integer,
				FIELD_TYPE_MENU => PropertyTypes.Menu,
				FIELD_TYPE_STRING => PropertyTypes.String,
				FIELD_TYPE_URL => PropertyTypes.Url,
				_ => throw new Exception($"Unknown field type - {field_type_name}"),
			};
		}

		/// <summary>
		/// Empty text values become null, and custom properties with an empty value are left out.
		/// Example: three custom fields with one left blank send two properties.
		/// </summary>
		private static CreateDocumentOptions LoadUploadOptions(DocumentUploadFields document_upload_fields)
		{
			return new CreateDocumentOptions
			{
				Title = string.IsNullOrEmpty(document_upload_fields.Title) ? null : document_upload_fields.Title,
				Author = string.IsNullOrEmpty(document_upload_fields.Author) ? null : document_upload_fields.Author,
				Comment = string.IsNullOrEmpty(document_upload_fields.Comment) ? null : document_upload_fields.Comment,
				Description = string.IsNullOrEmpty(document_upload_fields.Description) ? null : document_upload_fields.Description,
				Keywords = string.IsNullOrEmpty(document_upload_fields.Keywords) ? null : document_upload_fields.Keywords,
				Summary = string.IsNullOrEmpty(document_upload_fields.Summary) ? null : document_upload_fields.Summary,
				CustomProperties = document_upload_fields.CustomProperties.Where(x => !string.IsNullOrEmpty(x.PropertyValue)).ToArray()
			};
		}

		/// <summary>
		/// Creates, appends, prepends or replaces a file on the server according to the parent
		/// field; returns Success or Retry by the server result, and Failure on any exception,
		/// including a bad parent value.
		/// </summary>
		public ActionResult UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
		{
			try
			{
				bool result = false;

				// Fields and options are built before the client, so a field error fails without
				// creating a client.
				var upload_fields = LoadFields(upload_field_set);
				var settings = LoadSettings(upload_settings);

				var upload_options = LoadUploadOptions(upload_fields);

				if (!_connector.CreateClient(context, connection_settings, out WebClient client))
				{
					return ActionResult.Failure;
				}

				// The modifier tokens become a regex alternation such as "cf|af|pf|rf".
				var modifiers = String.Join("|", UploadModifiers.Tokens);

				// Matches a value ending in a space, a hyphen, a modifier, a space and digits.
				// Example: "Reports -cf 1234" gives group 1 "cf" and group 2 "1234"; the match
				// itself is case-sensitive, and only the switch below lowercases.
				var match = Regex.Match(upload_fields.ParentPath, $$$""".* -({{{modifiers}}}) (\d+)$""");
				if (match.Success)
				{
					var uploadModifier = match.Groups[1].Value;
					// A digit run beyond int range throws OverflowException, which the catch turns
					// into Failure.
					var num = int.Parse(match.Groups[2].Value);

					string objectPath = "";

					// A token that matches none of these cases leaves result false, so the call
					// returns Retry.
					switch (uploadModifier.ToLower())
					{
						case "cf":
							context.Logger.LogInformation("Creating file on DocuShare server");
							// Creating targets a collection, so the handle is built from
							// Collection Type: "Collection" and 1234 give "Collection-1234".
							objectPath = BuildObjectHandle(upload_fields.CollectionType, num);
							var uploadResult = client.CreateFile(objectPath, document_path, upload_fields.ObjectType, upload_options);
							result = uploadResult.Success;
							var createHandle = uploadResult.Value;
							context.Logger.LogInformation($"Create file success = {result}");
							break;
						case "af":
							context.Logger.LogInformation("Appending file on DocuShare server");
							// Append, prepend and replace target an existing object, so the handle
							// comes from Object Type, and the combiner service merges the
							// documents.
							objectPath = BuildObjectHandle(upload_fields.ObjectType, num);
							result = client.AppendFile(CreateDocumentCombiner(), objectPath, document_path, upload_options).Success;
							context.Logger.LogInformation($"Append file success = {result}");
							break;
						case "pf":
							context.Logger.LogInformation("Prepending file on DocuShare server");
							objectPath = BuildObjectHandle(upload_fields.ObjectType, num);
							result = client.PrependFile(CreateDocumentCombiner(), objectPath, document_path, upload_options).Success;
							context.Logger.LogInformation($"Prepend file success = {result}");
							break;
						case "rf":
							context.Logger.LogInformation("Replacing file on DocuShare server");
							objectPath = BuildObjectHandle(upload_fields.ObjectType, num);
							result = client.ReplaceFile(CreateDocumentCombiner(), objectPath, document_path, upload_options).Success;
							context.Logger.LogInformation($"Replace file success = {result}");
							break;
					}
				}
				else
				{
					// Without a modifier suffix, the value must be a backslash path that is
					// resolved to a collection handle.
					if (upload_fields.ParentPath.StartsWith(@"\"))
					{
						context.Logger.LogInformation("Building upload path: " + upload_fields.ParentPath);
						var parentCollectionHandle =
							GetCollectionHandleFromPath(client, upload_fields.ParentPath, upload_fields.CollectionType);

						context.Logger.LogInformation("Creating file on DocuShare server");
						var uploadResult = client.CreateFile(parentCollectionHandle, document_path, upload_fields.ObjectType, upload_options);
						result = uploadResult.Success;
						var createHandle = uploadResult.Value;
						context.Logger.LogInformation($"Create file success = {result}");
					}
					else
					{
						throw new Exception("Invalid DocuShare Folder/File argument syntax");
					}
				}

				// Splits the path on backslashes, trims segments and drops empty ones, then
				// descends from "Server", matching collection titles case-insensitively and
				// creating missing levels with the given collection type. Example:
				// "\Projects\Reports" finds Projects under Server, then finds or creates Reports.
				// A path of just "\" returns "Server".
				string GetCollectionHandleFromPath(WebClient client, string collection_path, string collection_type)
				{
					var parts = collection_path.Split(['\\'], StringSplitOptions.RemoveEmptyEntries).Select(su => su.Trim()).Where(sv => !string.IsNullOrEmpty(sv)).ToArray();

					string parentCollectionHandle = "Server";

					foreach (var dir in parts)
					{
						context.Logger.LogInformation("Getting contents of  " + parentCollectionHandle);
						var getResult = client.GetCollectionChildren(parentCollectionHandle);
						if (!getResult.Success)
						{
							throw new Exception($"Failed to load children of parent collection '{parentCollectionHandle}'");
						}

						bool collectionFound = false;

						// Only collections are compared, so a file with the same title does not
						// count as a match.
						foreach (var child in getResult.Value)
						{
							if (child.IsCollection)
							{
								if (string.Compare(dir, child.Title, true) == 0)
								{
									collectionFound = true;
									parentCollectionHandle = child.Handle;
									break;
								}
							}
						}

						if (!collectionFound)
						{
							// The handle is still "Server" only while the first segment is being
							// resolved, so the top-level collection must already exist and is
							// never created.
							if (parentCollectionHandle == "Server")
							{
								throw new Exception("Root collection in upload path doesn't exist!");
							}

							context.Logger.LogInformation($"Creating new collection '{dir}'");
							var createResult = client.CreateCollection(parentCollectionHandle, dir, collection_type);
							if (createResult.Success)
							{
								parentCollectionHandle = createResult.Value;
								context.Logger.LogInformation($"Created collection. Handle = {parentCollectionHandle}");
							}
							else
							{
								throw new Exception($"Unable to create collection '{dir}'!");
							}
						}
					}

					return parentCollectionHandle;
				}

				// Resolves the combiner from the context each time it is needed.
				IDocumentCombiner CreateDocumentCombiner()
				{
					return context.GetService<IDocumentCombiner>();
				}

				// A false result, including from an unhandled modifier, is reported as Retry.
				if (result)
				{
					return ActionResult.Success;
				}
				else
				{
					return ActionResult.Retry;
				}
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"{nameof(UploadDocument)} Ex: {ex.Message}");
				return ActionResult.Failure;
			}
		}

		/// <summary>
		/// Replaces "DOCUMENT" anywhere in the type name, ignoring case, with "File", then appends
		/// the number. Example: "Document" and 42 give "File-42"; "MyDocumentType" and 42 give
		/// "MyFileType-42".
		/// </summary>
		private static string BuildObjectHandle(string object_type, int handle_num)
		{
			object_type = Regex.Replace(object_type, "DOCUMENT", "File", RegexOptions.IgnoreCase);
			return $"{object_type}-{handle_num}";
		}
	}
}
