/*
 * Uploads a file into a document repository as either a new document with category index values or
 * a new version of an existing document, and tells the host which fields such an upload needs. The
 * built-in fields (category, parent document, comment, line items CSV path) are declared up front,
 * and custom fields are discovered from the chosen category's field definitions. Both
 * GetCustomUploadFieldsAsync and UploadDocumentAsync first parse the built-in fields through
 * LoadFields into a DocumentUploadFields record, then obtain a client from the connector, and turn
 * failures into error ActionResults rather than letting exceptions escape. During upload, custom
 * field values pass through CategoryUploadFieldReader, which calls CreateCategoryFieldValue for
 * each value, optionally with rows from a line-items CSV. The new document's ID is reported back
 * as a document reference.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Csv;
using PriraTor.Connectors.Shared.Core.CustomExceptions;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;
using PriraTor.Connectors.Therefore.Common;
using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.Therefore.Service.Actions
{
    /// <summary>
    /// Stateless apart from the connector, so each call builds its own client and parsed field
    /// record.
    /// </summary>
    internal class DocumentUpload : IUpload
    {
		/// <summary>
		/// Type names offered for custom fields; each entry must match one of the type constants
		/// below, because CreateCategoryFieldValue switches on these exact strings.
		/// </summary>
		private static readonly string[] FIELD_TYPES = new[]
			{
				"String", "Boolean", "Currency", "Date", "Integer", "Keyword", "Keyword Multi",
			};

        /// <summary>
        /// Restricts the built-in fields to plain text, so their values are parsed by LoadFields
        /// rather than by CreateCategoryFieldValue.
        /// </summary>
        private static readonly string[] STRING_FIELD_TYPES = new[]
            {
                "String",
            };

		/// <summary>
		/// These names are the keys GetFieldValue uses to index IFieldSet.Fields, so renaming one
		/// changes which value LoadFields reads.
		/// </summary>
		private const string CATEGORY_FIELD_NAME = "Category";
		private const string PARENT_DOCUMENT_FIELD_NAME = "Parent Document";
		private const string COMMENT_FIELD_NAME = "Comment";
		private const string LINE_ITEMS_INDEX_PATH_FIELD_NAME = "Line Items Index Path";

        /// <summary>
        /// Upload type names; they double as the output of GetFieldType and the case labels in
        /// CreateCategoryFieldValue, so the three places must stay in step.
        /// </summary>
        private const string BOOLEAN_FIELD_TYPE = "Boolean";
        private const string CURRENCY_FIELD_TYPE = "Currency";
        private const string DATE_FIELD_TYPE = "Date";
        private const string INTEGER_FIELD_TYPE = "Integer";
        private const string KEYWORD_FIELD_TYPE = "Keyword";
        private const string KEYWORD_MULTI_FIELD_TYPE = "Keyword Multi";
        private const string STRING_FIELD_TYPE = "String";

		/// <summary>
		/// Source of a fresh client for every custom-field lookup and upload.
		/// </summary>
		private readonly Connector _connector;

		public DocumentUpload(Connector connector)
		{
			_connector = connector;
		}

		/// <summary>
		/// No upload settings are defined, so this always reports success.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings upload_settings)
		{
			return true;
		}

		/// <summary>
		/// Declares the four built-in fields and allows arbitrary custom field names of any type in
		/// FIELD_TYPES; only Category is column-mappable and required.
		/// </summary>
		public Task<ActionResult> GetBuiltinUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token)
		{
			upload_field_set.AvailableFieldTypes = FIELD_TYPES;
			upload_field_set.AllowArbitraryFieldNameEntry = true;

			upload_field_set.AddField(
                name: CATEGORY_FIELD_NAME,
				value: "",
				can_column_map: true,
                available_field_types: STRING_FIELD_TYPES,
                default_type: STRING_FIELD_TYPE,
				min_field_length: 255,
				max_field_length: 255,
				required: ValueRequiredTypes.True
			);

			upload_field_set.AddField(
				name: PARENT_DOCUMENT_FIELD_NAME,
				value: "",
                can_column_map: false,
				available_field_types: STRING_FIELD_TYPES,
                default_type: STRING_FIELD_TYPE,
				min_field_length: 255,
				max_field_length: 255,
				required: ValueRequiredTypes.False
			);

			upload_field_set.AddField(
				name: COMMENT_FIELD_NAME,
				value: "",
				can_column_map: false,
				available_field_types: STRING_FIELD_TYPES,
                default_type: STRING_FIELD_TYPE,
				min_field_length: 255,
				max_field_length: 255,
				required: ValueRequiredTypes.False
			);

            // Unlike the other built-in fields, this one has a minimum length of 0, so leaving it
            // empty is valid and simply means no line-items CSV.
            upload_field_set.AddField(
                name: LINE_ITEMS_INDEX_PATH_FIELD_NAME,
				value: string.Empty,
				can_column_map: false,
                available_field_types: STRING_FIELD_TYPES,
                default_type: STRING_FIELD_TYPE,
                min_field_length: 0,
                max_field_length: 255,
                required: ValueRequiredTypes.False
            );
			
			return Task.FromResult(new ActionResult(StatusCodes.Success, null));
		}
		
		public Task<ActionResult> GetCustomUploadFieldsAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token)
		{
			// Field kinds that can't be filled from an upload value are skipped. A Table field
			// itself is skipped, but its child columns are kept and named through their parent
			// table below.
			bool IgnoredCheck(CategoryFieldTypes field_type)
			{
				switch (field_type)
				{
					case CategoryFieldTypes.Custom:
						return true;
					case CategoryFieldTypes.Label:
						return true;
					case CategoryFieldTypes.NumericCounter:
						return true;
					case CategoryFieldTypes.Table:
						return true;
					case CategoryFieldTypes.TextCounter:
						return true;
					default:
						return false;
				}
			}

			// Maps a category field kind to the upload type name; any kind not listed falls back
			// to String.
			string GetFieldType(CategoryFieldTypes field_type)
			{
				switch (field_type)
				{
					case CategoryFieldTypes.Date:
						return DATE_FIELD_TYPE;
					case CategoryFieldTypes.Integer:
						return INTEGER_FIELD_TYPE;
					case CategoryFieldTypes.Boolean:
						return BOOLEAN_FIELD_TYPE;
					case CategoryFieldTypes.Currency:
						return CURRENCY_FIELD_TYPE;
					case CategoryFieldTypes.String:
						return STRING_FIELD_TYPE;
					case CategoryFieldTypes.SingleKeyword:
						return KEYWORD_FIELD_TYPE;
					case CategoryFieldTypes.MultipleKeyword:
						return KEYWORD_MULTI_FIELD_TYPE;
					default:
						return STRING_FIELD_TYPE;
				}
			}

			try
			{
				// Parsed only to test whether a category was given; the category itself is
				// resolved from the raw field value below.
				var field_set = LoadFields(current_field_set);

                var result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);

                if (result.Status != StatusCodes.Success)
				{
					context.Logger.LogWarning("Error logging on");
					return Task.FromResult(new ActionResult(result.Status, new string[] { "Error logging on" }.Concat(result.Errors)));
				}					

				// CategoryName comes from LoadFields, so a reference input counts as present when
				// its name part is non-empty.
				if (!string.IsNullOrEmpty(field_set.CategoryName))
				{
                    var category_result = GetCategoryByReferenceOrName(client, GetFieldValue(current_field_set, CATEGORY_FIELD_NAME, ""));

					if (!category_result.Success)
					        return Task.FromResult(
                                new ActionResult(StatusCodes.Error, category_result.ErrorMessage));

                    var category = category_result.Value;

					context.Logger.LogInformation("Getting custom fields for category '" + category.Name + "'");
					
					var fields = category.GetFields();

					foreach (var field in fields)
					{
						context.Logger.LogInformation(string.Format("Processing category field: Caption='{0}'; ColumnName='{1}'; FieldType='{2}'", field.Caption, field.ColumnName, field.FieldType));

						bool ignored = IgnoredCheck(field.FieldType);
						var field_type = GetFieldType(field.FieldType);
						// Only String fields carry a maximum length; every other type gets 0.
						int field_length = field_type == STRING_FIELD_TYPE ? field.MaxLength : 0;

						if (!ignored)
						{
							var fieldRef = CategoryFieldRef.FromField(field);
							var fieldName = fieldRef.ToString();
							var valueRequired = field.Mandatory ? ValueRequiredTypes.True : ValueRequiredTypes.False;

							// A column inside a table is named "<table caption>:1:<field ref>",
							// pointing it at row 1 of that table, so the name can be resolved back
							// to a table cell at upload time.
							if (field.ParentTableFieldNumber > 0)
							{
								var parentTableField = category.GetFieldByFieldNumber(field.ParentTableFieldNumber);
								fieldName = string.Format("{0}:1:{1}", parentTableField.Caption, fieldRef);
							}
							
							// Fields that already exist in custom_fields are left untouched, so a
							// repeated lookup neither duplicates nor overwrites them.
							if (!custom_fields.Contains(fieldName))
							{
								custom_fields.AddField(fieldName, "", false, FIELD_TYPES, field_type, 0, field_length, valueRequired);
								context.Logger.LogInformation("Added custom field: " + field.ColumnName);
							}
						}
					}
				}
				else
				{
					context.Logger.LogWarning("Category is required to get custom fields");
					return Task.FromResult(new ActionResult(StatusCodes.Error, "Category is required to get custom fields"));
				}
			}
			catch (Exception ex)
			{
				// Any exception becomes an Error result whose message is prefixed with the method
				// name; nothing is rethrown.
				context.Logger.LogWarning(ex, ex.ToString());
				return Task.FromResult(new ActionResult(StatusCodes.Error, "GetCustomUploadFieldsAsync Ex: " + ex.Message));
			}

			return Task.FromResult(new ActionResult(StatusCodes.Success, null));
		}

		/// <summary>
		/// A null or empty value is replaced by default_value, so callers only ever see a real
		/// value or their chosen default.
		/// </summary>
		private static string GetFieldValue(IFieldSet action_field_set, string field_name, string default_value = "")
		{
            var value = action_field_set.Fields[field_name].Value;

            if (string.IsNullOrEmpty(value))
                value = default_value;

            return value;
		}

		/// <summary>
		/// A category given as a reference is split into its name and ID; plain text is kept as the
		/// name with ID 0. For example, an empty category field yields name "" and ID 0, which the
		/// callers treat as no category.
		/// </summary>
		private static DocumentUploadFields LoadFields(IFieldSet action_field_set)
        {
            var category_input = GetFieldValue(action_field_set, CATEGORY_FIELD_NAME, "");
            var category_name = category_input;
            int category_id = 0;

            if (ObjectReferenceUtil.IsReference(category_input))
                ObjectReferenceUtil.Split(category_input, out category_name, out category_id);

            // Parent Document defaults to "-1" and is converted with -1 as the fallback, so an
            // empty field leaves ParentDocument at -1, which means no parent.
            return new DocumentUploadFields
            {
                CategoryId = category_id,
                CategoryName = category_name,
				ParentDocument = StringConverter.ForceConvertToInteger(GetFieldValue(action_field_set, PARENT_DOCUMENT_FIELD_NAME, "-1"), -1),
				Comment = GetFieldValue(action_field_set, COMMENT_FIELD_NAME, ""),
				LineItemsIndexPath = GetFieldValue(action_field_set, LINE_ITEMS_INDEX_PATH_FIELD_NAME, "")
			};
        }

		/// <summary>
		/// Order matters: parse the built-in fields, log on, open the optional line-items CSV,
		/// build the category values, then either add a version or create a document, and finally
		/// record the new ID.
		/// </summary>
		public Task<ActionResult> UploadDocumentAsync(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token)
		{
			try
			{
				var field_set = LoadFields(upload_field_set);

				var result = _connector.CreateClient(context, connection_settings, client_authorisation, out var client);

                if (result.Status != StatusCodes.Success)
                {
                    context.Logger.LogWarning("Error logging on");
                    return Task.FromResult(new ActionResult(result.Status, new string[] { "Error logging on" }.Concat(result.Errors)));
                }

				int document_id = 0;
				CsvReader csv_reader = null;

				// Attempt to open line items CSV if defined

                if (!string.IsNullOrEmpty(field_set.LineItemsIndexPath))
				{
					// A relative line-items path is resolved against the folder that holds the
					// uploaded document.
					var line_item_file_path = PathUtil.GetFullPath(field_set.LineItemsIndexPath, Path.GetDirectoryName(document_path));

					context.Logger.LogInformation("Line items file path = '" + line_item_file_path + "'");

					// The first CSV row is read as headers, and both headers and values are
					// trimmed.
					csv_reader = CsvReader.Open(line_item_file_path, firstRowIsHeaders: true, trimHeaders: true, trimValues: true, context.Logger);
				}

				// Custom fields with a null or empty value are dropped here, so they are never
				// passed to the field reader.
				var fields = upload_field_set.CustomFields.Where(field => !string.IsNullOrEmpty(field.Value));

                // Process category fields

                var category_values = CategoryUploadFieldReader.ReadValues(context.Logger, fields, CreateCategoryFieldValue, csv_reader);

                // New/Update document

                if (field_set.ParentDocument > -1)
				{
					var version_result = client.AddVersion(document_path, field_set.ParentDocument, field_set.Comment);

					// The ID is taken before Success is checked; on failure the method returns
					// early, so that value is never used.
					document_id = version_result.Value;

					if (!version_result.Success)
					    return Task.FromResult(
                            new ActionResult(StatusCodes.Error, version_result.ErrorMessage));
                }
				else if (!string.IsNullOrEmpty(field_set.CategoryName))
				{
					// The category is passed as both name and ID from LoadFields, together with
					// the converted category values.
					var doc_result = client.CreateDocument(document_path, field_set.CategoryName, field_set.CategoryId, field_set.Comment, category_values, false);

					document_id = doc_result.Value;

					if (!doc_result.Success)
						return Task.FromResult(
							new ActionResult(StatusCodes.Error, doc_result.ErrorMessage));
				}
				else
				{
					context.Logger.LogWarning("Category is required to create new document");
					return Task.FromResult(new ActionResult(StatusCodes.Error, "Category is required to create new document"));
				}

				// The numeric ID is turned into text and stored under the "DOCID" reference, used
				// as the value in all three slots.
				var doc_id = $"{document_id}";

				context.Logger.LogDebug("Document ID = " + doc_id);

				document_references.Add("DOCID", "Document ID", doc_id, doc_id, doc_id, DocumentReferenceTypes.Id);
			}
			catch (Exception ex)
			{
				context.Logger.LogWarning(ex, ex.ToString());
				return Task.FromResult(new ActionResult(StatusCodes.Error, ex.Message));
			}

			return Task.FromResult(new ActionResult(StatusCodes.Success, null));
		}

		/// <summary>
		/// Builds one category value. The field_type string chooses both the target kind and the
		/// text conversion; table caption and row number pass through unchanged for table cells.
		/// </summary>
		private static CategoryFieldValue CreateCategoryFieldValue(ILogger logger, string table_caption, int row_number, CategoryFieldRef field_ref, string field_value, string field_type)
        {
            var result = new CategoryFieldValue();
            result.TableCaption = table_caption;
            result.RowNumber = row_number;
            result.FieldRef = field_ref;

            switch (field_type)
            {
                // Boolean is converted even when the text is empty, whereas Currency, Date and
                // Integer leave FieldValue unset for empty text.
                case BOOLEAN_FIELD_TYPE:
                    result.FieldType = CategoryFieldTypes.Boolean;
                    result.FieldValue = StringConverter.ConvertToBoolean(field_value);
                    break;

                case CURRENCY_FIELD_TYPE:
                    result.FieldType = CategoryFieldTypes.Currency;
                    if (!string.IsNullOrEmpty(field_value))
                        result.FieldValue = StringConverter.ConvertToCurrency(field_value);
                    break;

                case DATE_FIELD_TYPE:
                    result.FieldType = CategoryFieldTypes.Date;
                    if (!string.IsNullOrEmpty(field_value))
                        result.FieldValue = StringConverter.ConvertToDate(field_value);
                    break;

                case INTEGER_FIELD_TYPE:
                    result.FieldType = CategoryFieldTypes.Integer;
                    if (!string.IsNullOrEmpty(field_value))
                        result.FieldValue = StringConverter.ConvertToInteger(field_value);
                    break;

                // A single keyword is read in one of three ways: digits only is a keyword ID, a
                // "FindOrCreate:" prefix (any case) looks up by text and creates the keyword if it
                // is missing, and anything else is a lookup by text.
                case KEYWORD_FIELD_TYPE:
                    result.FieldType = CategoryFieldTypes.SingleKeyword;

                    // Confirm the string queried is a number
                    if (Regex.IsMatch(field_value, @"^\d+$"))
                    {
                        logger.LogDebug($"Converting keyword value '{field_value}' to integer");
                        result.FieldValue = new KeywordValue(
                            keyword_id: StringConverter.ConvertToInteger(field_value)
                            );
                    }
                    //Confirm the string queried is a create/upsert
                    else if (Regex.IsMatch(field_value, @"^FindOrCreate:", RegexOptions.IgnoreCase))
                    {
                        // Splitting at the first colon only keeps later colons, so
                        // "FindOrCreate:Red:Blue" gives the keyword "Red:Blue", and
                        // "FindOrCreate:" alone gives an empty string.
                        var keyword = field_value.Split(new char[] { ':' }, 2).ElementAtOrDefault(1);
                        result.FieldValue = new KeywordValue(
                            keyword_id: 0,
                            keyword_value: keyword,
                            create_if_missing: true 
                            );
                        

                    }
                    else //Query by keyword value (text)
                    {
                        result.FieldValue = new KeywordValue(
                            keyword_id: 0,
                            keyword_value: field_value
                            );
                    }
                    

                    break;

                // Splitting "12 || FindOrCreate:A||B" gives "12", "FindOrCreate:A" and "B"; only
                // spaces next to the separator are removed, not other whitespace.
                case KEYWORD_MULTI_FIELD_TYPE:
                    // Separate keywords by '||' with optional spaces on either side
                    string[] values = Regex.Split(field_value, @" *\|\| *");
                    
                    result.FieldType = CategoryFieldTypes.MultipleKeyword;
                    // Each part is read with the same three rules as a single keyword, giving an
                    // array of keyword values in input order.
                    result.FieldValue = values
                        .Select(
                        keyword_value =>
                        {
                            // Confirm the string queried is a number
                            if (Regex.IsMatch(keyword_value, @"^\d+$"))
                            {
                                logger.LogDebug($"Converting keyword value '{keyword_value}' to integer");
                                return new KeywordValue(
                                    keyword_id: StringConverter.ConvertToInteger(keyword_value)
                                    );
                            }
                            //Confirm the string queried is a create/upsert
                            else if (Regex.IsMatch(keyword_value, @"^FindOrCreate:", RegexOptions.IgnoreCase))
                            {
                                var keyword = keyword_value.Split(new char[] { ':' }, 2).ElementAtOrDefault(1);
                                return new KeywordValue(
                                    keyword_id: 0,
                                    keyword_value: keyword,
                                    create_if_missing: true
                                    );


                            }
                            else //Query by keyword value (text)
                            {
                                return new KeywordValue(
                                    keyword_id: 0,
                                    keyword_value: keyword_value
                                    );
                            }
                            
                        })
                        .ToArray();
                    break;

                // String and any unrecognised type name pass the raw text through unchanged.
                case STRING_FIELD_TYPE:
                default:
                    result.FieldType = CategoryFieldTypes.String;
                    result.FieldValue = field_value;
                    break;
            }

            return result;
		}

        /// <summary>
        /// A reference is resolved by its ID alone, ignoring its name part; any other text is
        /// looked up by category name.
        /// </summary>
        private ClientResult<ICategoryClient> GetCategoryByReferenceOrName(IThereforeClient client, string input_text)
        {
            if (ObjectReferenceUtil.IsReference(input_text))
            {
                ObjectReferenceUtil.Split(input_text, out var category_name, out int category_id);
                return client.GetCategory(category_id);
            }
            else
                return client.GetCategory(input_text);
        }
    }
}
