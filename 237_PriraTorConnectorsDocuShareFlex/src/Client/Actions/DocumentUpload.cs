/*
 * Defines the fields of an upload action and uploads documents to a remote repository through an
 * IFlexClient. GetBuiltinUploadFields declares the fixed fields. GetCustomUploadFieldsAsync asks
 * the server for the properties of the chosen document class and turns each mixin into a custom
 * field set. BrowseStaticFieldValue lets the user pick field values through browse windows or list
 * forms. UploadDocumentAsync reads the fields, builds a Document whose extra XML elements come
 * from the custom field sets, and dispatches on the upload mode. The static Aliases cache, keyed
 * by class name, lets ReadActionFields map a field set's label back to its mixin name.
 */
using PriraTor.Connectors.DocuShare.Flex.Common;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.DocuShare.Flex.Utils.Extensions;
using PriraTor.Connectors.DocuShare.Flex.Utils.Extensions.CustomExtensions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.Logging;
using System.Xml;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions
{
	internal class DocumentUpload : IAsyncUploadDocument
	{
		#region Fields

		private const string FIELD_NAME_UPLOAD_MODE = "Upload Mode";
		private const string FIELD_NAME_FOLDER = "Folder";
		private const string FIELD_NAME_PARENT_DOCUMENT = "Parent Document";
		private const string FIELD_NAME_DOCUMENT_TYPE = "Document Type";
		private const string FIELD_NAME_NAME = "Name";
		private const string FIELD_NAME_REVISION_COMMENT = "Revision Comment";

		private const string FIELD_TYPE_STRING = "String";
		private const string FIELD_TYPE_BOOLEAN = "Boolean";
		private const string FIELD_TYPE_CURRENCY = "Currency";
		private const string FIELD_TYPE_DATE = "Date";
		private const string FIELD_TYPE_DATETIME = "DateTime";
		private const string FIELD_TYPE_EMAIL = "Email";
		private const string FIELD_TYPE_FLOAT = "Float";
		private const string FIELD_TYPE_INTEGER = "Integer";
		private const string FIELD_TYPE_LONG = "Long";
		private const string FIELD_TYPE_MENU = "Menu";
		private const string FIELD_TYPE_URL = "URL";

		/// <summary>
		/// The field types every field set offers; ToFieldType only ever returns values from this
		/// list.
		/// </summary>
		private static readonly string[] FIELD_TYPES = [FIELD_TYPE_STRING, FIELD_TYPE_BOOLEAN, FIELD_TYPE_CURRENCY, FIELD_TYPE_DATE, FIELD_TYPE_DATETIME, FIELD_TYPE_EMAIL, FIELD_TYPE_FLOAT, FIELD_TYPE_INTEGER, FIELD_TYPE_LONG, FIELD_TYPE_MENU, FIELD_TYPE_URL];

		private readonly Connector _connector;

		/// <summary>
		/// Static, so it is shared by every instance for the life of the process. It maps a
		/// document class name to the mixins returned by GetClassPropertiesAsync. Because entries
		/// are only added when the key is missing, the first fetch for a class is kept and never
		/// refreshed.
		/// </summary>
		private static readonly Dictionary<string, List<Mixin>> Aliases = [];

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Each action method uses the connector to create a fresh client from the connection
		/// settings.
		/// </summary>
		public DocumentUpload(Connector connector) => _connector = connector;

		#endregion Constructors

		/// <summary>
		/// Only browse-window settings are registered; LoadSettings reads the same settings back.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			upload_settings.AddBrowseWindowSettings();
			return true;
		}

		private static DocumentUploadSettings LoadSettings(ISettings action_settings)
		{
			return new DocumentUploadSettings()
			{
				BrowseWindowSettings = action_settings.LoadBrowseWindowSettings()
			};
		}

		#region GetBuiltinUploadFields

		public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
		{
			upload_field_set.AvailableFieldTypes = FIELD_TYPES;
			upload_field_set.AllowArbitraryFieldNameEntry = true;

			// LoadFields parses this value with Enum.TryParse and falls back to CreateNew on any
			// text it can't parse.
			var mode = UploadMode.CreateNew.GetDisplayName();
			
			// The four fields whose final argument is true each have their own case in
			// BrowseStaticFieldValue; Name and Revision Comment pass false.
			upload_field_set.AddField(FIELD_NAME_UPLOAD_MODE, mode, true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, default, true);
			upload_field_set.AddField(FIELD_NAME_PARENT_DOCUMENT, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, default, true);
			upload_field_set.AddField(FIELD_NAME_FOLDER, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, default, true);
			// The default class name here is the same string LoadDocument always sets as Class,
			// and the prefix the Document Type picker strips for display.
			upload_field_set.AddField(FIELD_NAME_DOCUMENT_TYPE, "com.xerox.xcm.falcon.Document", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, default, true);
			upload_field_set.AddField(FIELD_NAME_NAME, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, default, false);
			upload_field_set.AddField(FIELD_NAME_REVISION_COMMENT, "", true, FIELD_TYPES, FIELD_TYPE_STRING, 0, 0, default, false);

			return ActionResult.Ok;
		}

		#endregion GetBuiltinUploadFields

		public async Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
		{
			// A null Document Type value becomes an empty string before it is sent to the server.
			var type_name = current_field_set.Fields.Where(x => x.Name == FIELD_NAME_DOCUMENT_TYPE).First()?.Value ?? "";

			try
			{
				context.Logger.LogInformation("Loading output settings");

				if (!_connector.CreateClient(context, connection_settings, out IFlexClient client))
					return ActionResult.Error;

				var flex_result = await client.GetClassPropertiesAsync(type_name).ConfigureAwait(false);

				if (flex_result.Success)
				{
					// UploadDocumentAsync fills this cache the same way, so whichever method runs
					// first for a class decides the cached mixins.
					if (!Aliases.ContainsKey(type_name))
						Aliases[type_name] = flex_result.Value;

					foreach (var mixin in flex_result.Value)
					{
						// The mixin label becomes the field set name; ReadActionFields later
						// translates that label back to the mixin's Name.
						var mixed_in = custom_fields.AddFieldSet(mixin.Label.Value, FIELD_TYPES, allowPdfPagesSelection: false);
						mixed_in.AvailableFieldTypes = FIELD_TYPES;

						foreach (var prop in mixin.Properties)
						{
							var (type, size) = ToFieldType(prop);
							// For example, a property whose Dstype is "Menu" gets the Menu type
							// and a true final flag, so its value is picked in the default case of
							// BrowseStaticFieldValue.
							mixed_in.AddField(prop.Name, "", false, FIELD_TYPES, type, 0, size, default, type is FIELD_TYPE_MENU);
							context.Logger.LogInformation("Added custom field: " + prop.Name);
						}
					}
				}

				// On failure no field sets are added and the client result alone decides the
				// action result.
				return flex_result.ToActionResult();
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"GetCustomUploadFieldsAsync Ex: {ex.Message}");
				return ActionResult.Error;
			}
		}

		/// <summary>
		/// This method is synchronous and blocks on the async client calls. field_value changes
		/// only when the user picks something. A dialog that returns nothing gives None, and any
		/// exception is logged and becomes Error.
		/// </summary>
		public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
		{
			try
			{
				var settings = LoadSettings(upload_settings);
				var fields = LoadFields(current_field_set);

				if (!_connector.CreateClient(context, connection_settings, out IFlexClient client))
					return ActionResult.Error;

				switch (field_name)
				{
					case FIELD_NAME_PARENT_DOCUMENT:

						// Browsing starts in the folder that contains the current parent document;
						// when that lookup yields no parent, it starts at the Folder field
						// instead.
						var current_rs = client.GetObjectInfoAsync<Document>(fields.ParentDocument).GetAwaiter().GetResult();
						var starting = current_rs?.Value?.Containable?.Parent ?? fields.Folder;

						var doc_med = new FlexBrowseWindowMediator(context, client, BrowseTypes.DOCUMENT);
						var doc_rs = DialogUtil.ShowBrowseWindow<FoundObject>(context, doc_med, starting, settings.BrowseWindowSettings);

						if (doc_rs is not null)
						{
							// The handle is stored rather than a title, because LoadFields passes
							// this text straight to the upload calls as ParentDocument or Folder.
							field_value = doc_rs.Handle;

							context.Logger.LogInformation("Item returned = " + field_value);
							return ActionResult.Ok;
						}
						break;

					case FIELD_NAME_FOLDER:

						var folder_med = new FlexBrowseWindowMediator(context, client, BrowseTypes.FOLDER);
						var folder_rs = DialogUtil.ShowBrowseWindow<FoundObject>(context, folder_med, fields.Folder, settings.BrowseWindowSettings);
						
						if (folder_rs is not null)
						{
							field_value = folder_rs.Handle;

							context.Logger.LogInformation("Item returned = " + field_value);
							return ActionResult.Ok;
						}
						break;

					case FIELD_NAME_UPLOAD_MODE:

						var mode_rs = UploadModeExtensions.PickUploadModeName(context);

						if (mode_rs is not null)
						{
							field_value = mode_rs;

							context.Logger.LogInformation("Item returned = " + field_value);
							return ActionResult.Ok;
						}

						break;

					case FIELD_NAME_DOCUMENT_TYPE:

						var class_result = client.GetDocumentClassesAsync().GetAwaiter().GetResult();

						if (!class_result.Success)
						{
							if (!class_result.Cancelled)
								context.Logger.LogWarning(class_result.ErrorMessage);

							return class_result.ToActionResult();
						}

						// The array keeps the order of the display list, so the index the user
						// picks maps back to the full class name. An entry has its class prefix
						// removed and passes through FromCamelCase for display only.
						var classes = class_result.Value.ToArray();

						var list = classes
							.Select(x => x.Replace("com.xerox.xcm.falcon.", "").FromCamelCase())
							.ToList();

						var options = context.GetService<IFormTools>()
							.ShowChooseFromListForm("Choose Document Type", "", list, (IEnumerable<int>)null, false, out var indices, null, context.OwnerWindowHandle);

						if (options == ActionResult.Ok)
						{
							// Only the first selected index is used.
							field_value = classes[indices.First()];
							context.Logger.LogInformation("Item returned = " + field_value);
							return ActionResult.Ok;
						}

						break;
					// Any other field name is treated as a menu property of the chosen document
					// type. A blank type throws, and the catch turns that into Error with a "Type
					// is required" message.
					default:

						if (string.IsNullOrWhiteSpace(fields.DocumentType))
							throw new Exception("Type is required");

						context.Logger.LogInformation("Getting field menu items");

						var items_result = client.GetPropertyMenuItemsAsync(fields.DocumentType, field_name).GetAwaiter().GetResult();

						if (items_result.Success)
						{
							var items = client.FormatPropertyItems(items_result.Value);

							if (context.GetService<IFormTools>().ShowChooseFromListForm("Select a menu item", "", items, null, out var selected_item, null, context.OwnerWindowHandle) == ActionResult.Ok)
							{
								field_value = selected_item;
								return ActionResult.Ok;
							}
						}
						else if (!items_result.Cancelled)
						{
							context.Logger.LogWarning(items_result.ErrorMessage);
						}

						// Reached when the fetch failed or the list form did not return Ok;
						// field_value is left untouched.
						return items_result.ToActionResult();
				}
				
				// Reached when a browse window or the mode picker returns nothing.
				return ActionResult.None;
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
				return ActionResult.Error;
			}
		}

		#region UploadDocumentAsync

		/// <summary>
		/// The client is created and the fields read first, then a progress item with two steps is
		/// opened. The mixin cache is filled if needed, a Document is built, and the call is
		/// dispatched by mode. Create, append and prepend send the folder and document metadata.
		/// The replace modes send only the parent document and revision comment. Combining modes
		/// also receive the IDocumentCombiner service.
		/// </summary>
		public async Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token)
		{
			try
			{
				if (!_connector.CreateClient(context, connection_settings, out IFlexClient client))
					return ActionResult.Error;

				FlexClientResult<string>? upload_result = null;

				var server_steps = 2;
				
				var fields = LoadFields(upload_field_set);

				using var progress = context.ProgressItems.CreateItem("Uploading file to DocuShare Flex ... Please wait", steps: server_steps, threshold: 0);

				progress.StatusMessage = "Uploading document to DocuShare Flex";

				// The cache is filled here so label-to-name mapping works even when
				// GetCustomUploadFieldsAsync never ran in this process. A failed fetch is ignored,
				// and ReadActionFields then uses the labels as element names.
				if (!Aliases.ContainsKey(fields.DocumentType))
				{
					var cmp = await client.GetClassPropertiesAsync(fields.DocumentType).ConfigureAwait(false);

					if (cmp.Success)
						Aliases[fields.DocumentType] = cmp.Value;
				}

				// The document is built before the mode is known, so custom fields are read even
				// for replace modes, which don't pass it on.
				var document = LoadDocument(fields, upload_field_set);

				switch (fields.UploadMode)
				{
					case UploadMode.CreateNew:
						upload_result = await client
							.UploadFileAsync(document_path, fields.Folder, document)
							.ConfigureAwait(false);
						break;

					case UploadMode.AppendNew:
						upload_result = await client
							.AppendNewFileAsync(context.GetService<IDocumentCombiner>(), fields.ParentDocument, document_path, fields.Folder, document)
							.ConfigureAwait(false);
						break;

					case UploadMode.PrependNew:
						upload_result = await client
							.PrependNewFileAsync(context.GetService<IDocumentCombiner>(), fields.ParentDocument, document_path, fields.Folder, document)
							.ConfigureAwait(false);
						break;

					case UploadMode.Replace:
						upload_result = await client
							.ReplaceFileAsync(fields.ParentDocument, document_path, fields.RevisionComment)
							.ConfigureAwait(false);
						break;

					case UploadMode.AppendReplace:
						upload_result = await client
							.AppendReplaceFileAsync(context.GetService<IDocumentCombiner>(), fields.ParentDocument, document_path, fields.RevisionComment)
							.ConfigureAwait(false);
						break;

					case UploadMode.PrependReplace:
						upload_result = await client
							.PrependReplaceFileAsync(context.GetService<IDocumentCombiner>(), fields.ParentDocument, document_path, fields.RevisionComment)
							.ConfigureAwait(false);
						break;
				}

				if (upload_result.Success)
				{
					progress.Complete("Uploading document completed");

					context.Logger.LogDebug($"Adding document reference: DocumentId={upload_result.Value}");

					// The returned id string is used for all three value arguments of the
					// reference.
					document_references.Add("DOCID", "Document ID", upload_result.Value, upload_result.Value, upload_result.Value);
				}
				else if (!upload_result.Cancelled)
				{
					context.LogUserErrorMessage(upload_result?.ErrorMessage);
				}

				return upload_result.ToActionResult();
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage($"UploadDocumentAsync Ex: {ex.Message}");
				return ActionResult.Error;
			}
		}

		#endregion UploadDocumentAsync

		#region Utils

		/// <summary>
		/// Empty values become null through the null default, and non-empty values are trimmed. For
		/// example, "  " in Folder is not empty, so it is kept and trimmed to "" rather than null.
		/// Upload Mode uses the "" default, which TryParse rejects, so an empty mode becomes
		/// CreateNew.
		/// </summary>
		private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
		{
			if (!Enum.TryParse<UploadMode>(GetFieldValue(FIELD_NAME_UPLOAD_MODE, action_field_set), out var mode))
				mode = UploadMode.CreateNew;

			return new DocumentUploadFields()
			{
				UploadMode = mode,
				ParentDocument = GetFieldValue(FIELD_NAME_PARENT_DOCUMENT, action_field_set, null)?.Trim(),
				Folder = GetFieldValue(FIELD_NAME_FOLDER, action_field_set, null)?.Trim(),
				DocumentType = GetFieldValue(FIELD_NAME_DOCUMENT_TYPE, action_field_set, null)?.Trim(),
				Name = GetFieldValue(FIELD_NAME_NAME, action_field_set, null)?.Trim(),
				RevisionComment = GetFieldValue(FIELD_NAME_REVISION_COMMENT, action_field_set, null)?.Trim()
			};
		}

		/// <summary>
		/// Null and empty values are both replaced by default_value; whitespace is kept.
		/// </summary>
		private static string GetFieldValue(string field_name, IFieldSet action_field_set, string default_value = "")
		{
			var result = action_field_set.Fields[field_name].Value;

			if (string.IsNullOrEmpty(result))
				result = default_value;

			return result;
		}

		/// <summary>
		/// Class is fixed. ClassType and BaseClassType both carry the chosen type, Parent carries
		/// the Folder handle, and Title carries Name, which is null when blank. Custom XML is
		/// attached only when a field set is passed.
		/// </summary>
		private static Document LoadDocument(DocumentUploadFields document_upload_fields, IFieldSet? action_field_set = null)
		{
			Document result = new Document()
			{
				Class = "com.xerox.xcm.falcon.Document",
				ClassType = document_upload_fields.DocumentType,
				BaseClassType = new BaseClassType() { ClassType = document_upload_fields.DocumentType },
				Containable = new Containable() { Parent = document_upload_fields.Folder },
				Displayable = new Displayable() { Title = document_upload_fields.Name }
			};

			if (action_field_set is not null)
			{
				XmlElement[]? any = ReadActionFields(document_upload_fields.DocumentType, action_field_set);

				result.Any = any;
			}

			return result;
		}

		/// <summary>
		/// Produces one element per custom field set that isn't ignored. Each element has one child
		/// per field that isn't ignored, with the field value as text. For example, a set labelled
		/// "Contract Info" whose cached mixin has Name "contract" yields a contract element.
		/// </summary>
		private static XmlElement[] ReadActionFields(string document_type, IFieldSet field_set)
		{
			var doc = new XmlDocument();
			var elements = new List<XmlElement>();
			List<Mixin>? mixins = null;

			if (Aliases.ContainsKey(document_type))
				mixins = Aliases[document_type];

			foreach (var mixin_field in field_set.CustomFieldSets)
			{
				if (mixin_field.IsIgnored)
					continue;

				string name = mixin_field.Name;

				if (mixins is not null)
				{
					// TryGetValue sets name to null on a miss, which is why the next line restores
					// the label.
					if (!mixins.ToDictionary(k => k.Label.Value, v => v.Name).TryGetValue(mixin_field.Name, out name))
					{
						name = mixin_field.Name;
					}
				}


				var mixin_element = doc.CreateElement(name, "");

				foreach (var child_field in mixin_field.Fields)
				{
					if (child_field.IsIgnored)
						continue;

					// A field name that isn't a valid XML name makes CreateElement throw, and the
					// callers' catch turns that into Error.
					var child_element = doc.CreateElement(child_field.Name);
					// InnerText escapes the value, so markup characters end up as text rather than
					// elements.
					child_element.InnerText = child_field.Value;

					mixin_element.AppendChild(child_element);
				}

				elements.Add(mixin_element);
			}

			return elements.ToArray();
		}

		/// <summary>
		/// Dstype is lowercased before matching, so "BigDecimal" maps to Currency. A null Size
		/// becomes 0, "text" and any unknown type map to String, and the size is passed through
		/// unchanged.
		/// </summary>
		private static (string, int) ToFieldType(Property prop)
		{
			var size = prop.Type.Size.GetValueOrDefault();

			return prop.Type.Dstype.ToLower() switch
			{
				"boolean" => (FIELD_TYPE_BOOLEAN, size),
				"bigdecimal" => (FIELD_TYPE_CURRENCY, size),
				"currency" => (FIELD_TYPE_CURRENCY, size),
				"date" => (FIELD_TYPE_DATE, size),
				"datetime" => (FIELD_TYPE_DATETIME, size),
				"email" => (FIELD_TYPE_EMAIL, size),
				"float" => (FIELD_TYPE_FLOAT, size),
				"integer" => (FIELD_TYPE_INTEGER, size),
				"long" => (FIELD_TYPE_LONG, size),
				"menu" => (FIELD_TYPE_MENU, size),
				"string" => (FIELD_TYPE_STRING, size),
				"text" => (FIELD_TYPE_STRING, size),
				"url" => (FIELD_TYPE_URL, size),
				_ => (FIELD_TYPE_STRING, size)
			};
		}

		#endregion Utils
	}
}
