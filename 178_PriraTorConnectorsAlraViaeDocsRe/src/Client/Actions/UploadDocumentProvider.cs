/*
 * Uploads a local file to a document library through the REST client, and supplies the upload
 * field definitions and pickers the host uses before an upload. The host first asks for built-in
 * fields, then for custom fields read from the chosen profile form's columns, and may open browse
 * dialogs to fill single field values. UploadDocumentAsync turns the final field set into a
 * profile and takes one of three routes: adding a new version to a parent document, replacing the
 * latest version's contents, or creating a new document in a folder. Every entry point gets its
 * client from the shared connector, and every entry point returns Failure if the client cannot be
 * obtained.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.UI.BrowseWindow;
using AlraVia.eDocs.RestApi;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI.Wpf;

namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Client.Actions
{
	/// <summary>
	/// Implements the host's asynchronous upload contract. Holds no state besides the connector, so
	/// calls do not depend on each other except through the field set values the host passes back
	/// in.
	/// </summary>
	internal class UploadDocumentProvider : IAsyncUploadDocument
	{
		/// <summary>
		/// The constant values double as field names. The string fields below are matched by these
		/// exact names in the switch statements, so renaming one changes the field key the host
		/// stores.
		/// </summary>
		private const string DOCUMENT_NAME = "DOCNAME";
		private const string APPLICATION_ID = "APP_ID";
		private const string AUTHOR_ID = "AUTHOR_ID";
        private const string DOCUMENT_TRUSTEES = "Document Trustees";
		private const string PARENT_DOCUMENT_NUMBER = "Parent Document Number";
        private const string REPLACE_DOCUMENT = "Replace Parent Document Number";
		private const string PARENT_FOLDER_NUMBER = "Parent Folder Number";
        private const string DOCUMENT_IS_RELATED_TO = "Document Is Related To";
		private const string PROFILE_FORM = "PROFILE_FORM";
        private const string STORAGE = "STORAGE";
        private const string TYPIST_ID = "TYPIST_ID";
		private const string TYPE_ID = "TYPE_ID";
		private const string VERSION_COMMENT = "VERSION_COMMENT";
		/// <summary>
		/// Special value for the trustees field: when it matches ignoring case, default rights are
		/// requested and no explicit trustee list is parsed.
		/// </summary>
		private const string INHERIT_FROM_DEFAULTS = "INHERIT_FROM_DEFAULTS";
		private const string FIELD_TYPE_STRING = "String";
		private const string FIELD_TYPE_BOOLEAN = "Boolean";
		private const string FIELD_TYPE_CURRENCY = "Currency";
		private const string FIELD_TYPE_DATE = "Date";
		private const string FIELD_TYPE_DECIMAL = "Decimal";
		private const string FIELD_TYPE_INTEGER = "Integer";
		private const string FIELD_TYPE_TEXT = "Text";

		private readonly Connector _connector;
		/// <summary>
		/// Offered as the only allowed type for every built-in field, while custom fields may take
		/// any of UPLOAD_FIELD_TYPES.
		/// </summary>
		private readonly string[] STRING_ONLY = new string[] { FIELD_TYPE_STRING };
		private readonly string[] UPLOAD_FIELD_TYPES = new string[] { FIELD_TYPE_STRING, FIELD_TYPE_BOOLEAN, FIELD_TYPE_CURRENCY, FIELD_TYPE_DATE, FIELD_TYPE_DECIMAL, FIELD_TYPE_INTEGER, FIELD_TYPE_TEXT };

		public UploadDocumentProvider( Connector connector )
		{
			_connector = connector ?? throw new ArgumentNullException( nameof( connector ) );
		}

		public bool SettingDefinitions( IContext context, ISettings setting_definitions )
		{
			// Registers browse window settings under an empty key. BrowseStaticFieldValue loads
			// them with the same empty key, so the two must stay in step.
			setting_definitions.AddBrowseWindowSettings( "" );
			return true;
		}

		public ActionResult GetBuiltinUploadFields( IContext context,
			ISettings connection_settings, ISettings upload_settings,
			IFieldSetDefinition upload_field_set )
		{
			// DOCUMENT_NAME is the only built-in field marked Required. APPLICATION_ID defaults to
			// "ACROBAT" and PROFILE_FORM to "DEF_PROF", and the other built-in fields start empty.
			upload_field_set.AddField( DOCUMENT_NAME,				"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.Required, false );
			upload_field_set.AddField( APPLICATION_ID,				"ACROBAT",	true,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( AUTHOR_ID,					"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( DOCUMENT_TRUSTEES,			"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( PARENT_DOCUMENT_NUMBER,		"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( REPLACE_DOCUMENT,			"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( PARENT_FOLDER_NUMBER,		"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( PROFILE_FORM,				"DEF_PROF", false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( STORAGE,						"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( TYPIST_ID,					"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( TYPE_ID,						"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );
			upload_field_set.AddField( VERSION_COMMENT,				"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, false );
            upload_field_set.AddField( DOCUMENT_IS_RELATED_TO,		"",		false,	STRING_ONLY,		FIELD_TYPE_STRING,		0,		0,		ValueRequiredTypes.NotRequired, true );

			// Lets users type field names that are not in the list. UploadDocumentAsync sends such
			// names as extra profile properties only when their definition is flagged as user
			// custom.
			upload_field_set.AllowArbitraryFieldNameEntry = true;
			upload_field_set.AvailableFieldTypes = UPLOAD_FIELD_TYPES;

			return ActionResult.Success;
		}

		public async Task<ActionResult> GetCustomUploadFieldsAsync( IContext context,
			ISettings connection_settings, ISettings upload_settings,
			IFieldSet current_field_set, ICustomFields custom_fields, CancellationToken cancellation_token )
		{
			try
			{
				if( !_connector.GetOrCreateClient( context, connection_settings, out EdocsClient client ) )
				{
					return ActionResult.Failure;
				}

				// The profile form value chooses which form's columns become custom fields. This
				// value is read, not checked for emptiness, so an empty form name goes straight to
				// the server call.
				string form_name = current_field_set.BuiltinFields[PROFILE_FORM].Value;
				string application_id = current_field_set.BuiltinFields[APPLICATION_ID].Value;

				context.Logger.LogInformation( $"Get profile column details for form '{form_name}'" );

				var profile_columns = await client.FormsColumnsByIdGetAsync( form_name, client.ConnectionInfo.Library ).ConfigureAwait(false);

				// Each profile column becomes a custom field. Date and Integer columns keep their
				// type, and every other column type falls back to String.
				foreach( var item in profile_columns )
				{
					string name = item.Key;
					string profile_column_type = FIELD_TYPE_STRING;

					switch( item.Value.Type )
					{
						case ColumnTypes.Date:
							profile_column_type = FIELD_TYPE_DATE;
							break;
						case ColumnTypes.Integer:
							profile_column_type = FIELD_TYPE_INTEGER;
							break;
						default:
							profile_column_type = FIELD_TYPE_STRING;
							break;
					}

					// Skips columns already present as built-in or custom fields. Calling this
					// again, or having a column named like a built-in field, therefore adds no
					// duplicates.
					if( !current_field_set.Contains( name ) && !custom_fields.Contains(name))
					{
						custom_fields.AddField(name, "", false, UPLOAD_FIELD_TYPES, profile_column_type, 0, 0, ValueRequiredTypes.NotRequired, true);
					}
				}

				return ActionResult.Success;
			}
			catch( Exception ex )
			{
				context.Logger.LogWarning( ex, ex.ToString() );
				context.LogUserErrorMessage( $"Get Custom Fields Error = {ex.Message}" );
			}

			return ActionResult.Failure;
		}

		public ActionResult BrowseStaticFieldValue( IContext context,
			ISettings connection_settings, ISettings upload_settings,
			IFieldSet current_field_set, string field_name, ref string field_value )
		{
			try
			{
				if( !_connector.GetOrCreateClient( context, connection_settings, out EdocsClient client ) )
				{
					return ActionResult.Failure;
				}

				// Each case either returns its own result or, for trustees, breaks out to the
				// unsupported-selection messages below. A cancelled dialog yields Cancelled and
				// leaves field_value unchanged.
				switch( field_name )
				{
					case DOCUMENT_TRUSTEES:
						// Trustees need a profile form before any lookup. Without one, the user
						// gets an error and Failure right away.
						if(string.IsNullOrEmpty( current_field_set.BuiltinFields[PROFILE_FORM].Value ) )
						{
							context.LogUserErrorMessage( $"{PROFILE_FORM} is required to display lookup for {field_name}" );
							return ActionResult.Failure;
						}
						break;
					// These three fields all hold a document id, so they share one document-only
					// picker. Its selected item's Id becomes the field value.
					case DOCUMENT_IS_RELATED_TO:
					case PARENT_DOCUMENT_NUMBER:
                    case REPLACE_DOCUMENT:
						IBrowseWindowSettings browseWindowSettings = upload_settings.LoadBrowseWindowSettings( "" );
                        Item? item = DialogUtil.SelectDocumentOrFolder( context, client, browseWindowSettings, context.OwnerWindowHandle, new IBrowseObjectDefinition[] { BrowseTypes.DOCUMENT } );
                        if( item != null )
                        {
                            field_value = item.Id;
                            return ActionResult.Success;
                        }
                        return ActionResult.Cancelled;
					// Same flow as above, but only folders can be picked, so the field ends up
					// holding a folder id.
					case PARENT_FOLDER_NUMBER:
						browseWindowSettings = upload_settings.LoadBrowseWindowSettings( "" );
                        item = DialogUtil.SelectDocumentOrFolder( context, client, browseWindowSettings, context.OwnerWindowHandle, new IBrowseObjectDefinition[] { BrowseTypes.FOLDER } );
						if( item != null )
						{
							field_value = item.Id;
							return ActionResult.Success;
						}
						return ActionResult.Cancelled;
					case PROFILE_FORM:
						// Passes the current value in as the starting selection and overwrites
						// field_value with the dialog's choice through the out parameter.
						return DialogUtil.SelectProfileForm( context, client, field_value, context.OwnerWindowHandle, out field_value );
					default:
						// Any other field, built-in or custom, is treated as a lookup column of
						// the current profile form. Lookup values therefore depend on PROFILE_FORM
						// having been set first.
						string profile_form_name = current_field_set.BuiltinFields[PROFILE_FORM].Value;
						return DialogUtil.SelectFieldLookupValue( context, client, null, profile_form_name, field_name, context.OwnerWindowHandle, out field_value );
				}

				context.Logger.LogWarning( "Select Trustees is currently not supported" );
				context.LogUserErrorMessage( "Select Trustees is currently not supported" );

			}
			catch( Exception ex )
			{
				context.Logger.LogWarning( ex, ex.ToString() );
				context.LogUserErrorMessage( $"Browse Static Field Error = {ex.Message}" );
			}

			return ActionResult.Failure;
		}

		public async Task<ActionResult> UploadDocumentAsync( IContext context,
			ISettings connection_settings, ISettings upload_settings,
			IFieldSet upload_field_set, string document_path, string index_file_path,
			IDocumentReferenceCollection document_references, IDocumentInfo document_info, CancellationToken cancellation_token )
		{
			try
			{
				if( !_connector.GetOrCreateClient( context, connection_settings, out EdocsClient client ) )
				{
					return ActionResult.Failure;
				}

				context.Logger.LogInformation( $"Gathering system and user defined field values." );
				// FormName starts as "DEFAULT" and is replaced only when a non-empty PROFILE_FORM
				// value is present in the field set.
				DocumentProfile document_profile = new DocumentProfile {
					AdditionalProperties = new Dictionary<string, object>(),
					NewProfileData = new NewProfileData
					{
						FormName = "DEFAULT"
					}
				};
				// Collects related-document ids as "library:id" strings. They are attached only
				// after the upload succeeds, because they need the new document's number.
				var document_associations = new List<string>();

				foreach( ITargetField field in upload_field_set.Fields )
				{
					// Empty values are skipped entirely, so a blank field leaves the profile
					// property unset rather than clearing it.
					if( !string.IsNullOrEmpty( field.Value ) )
					{
						context.Logger.LogInformation( $"Setting '{field.Name}' = '{field.Value}'" );

						// Parent, replace, folder and version comment fields have no case here and
						// fall to default. Being built-in, they are ignored here and read from
						// BuiltinFields after this loop to choose the upload route.
						switch( field.Name )
						{
							case APPLICATION_ID:
								document_profile.ApplicationId	= field.Value;
								break;
							case AUTHOR_ID:
								document_profile.AuthorId		= field.Value;
								break;
							case DOCUMENT_NAME:
								document_profile.DocumentName	= field.Value;
								break;
							case DOCUMENT_IS_RELATED_TO:
								// For example, the value "101|||202" in library L yields "L:101"
								// and "L:202". Empty pieces from doubled separators are dropped.
								var related_documents = field.Value.Split( ["|||"], StringSplitOptions.RemoveEmptyEntries );
								for (int i = 0; i < related_documents.Length; i++)
								{
									string id = related_documents[i];
									document_associations.Add( $"{client.ConnectionInfo.Library}:{id}" );
								}
								break;
							case DOCUMENT_TRUSTEES:
								// Both branches add DEFAULT_RIGHTS = "1". Only the non-inherit
								// branch also parses an explicit trustee list into the new
								// profile's security.
								if( field.Value.Equals( INHERIT_FROM_DEFAULTS, StringComparison.CurrentCultureIgnoreCase ) )
								{
									context.Logger.LogInformation( $"Setting 'DEFAULT_RIGHTS' = '1'" );
									document_profile.AdditionalProperties.Add("DEFAULT_RIGHTS", "1");
								}
								else {
									context.Logger.LogInformation( $"Setting 'DEFAULT_RIGHTS' = '1'" );
									document_profile.AdditionalProperties.Add("DEFAULT_RIGHTS", "1");

									List<Trustee> trustees = ParseDocumentTrustees( context.Logger, field.Value );
									document_profile.NewProfileData.Security = trustees;
								}
								break;
							case PROFILE_FORM:
								document_profile.NewProfileData.FormName = field.Value;
								break;
							case STORAGE:
								document_profile.StorageId = field.Value;
								break;
							case TYPE_ID:
								document_profile.TypeId		= field.Value;
								break;
							case TYPIST_ID:
								document_profile.TypistId	= field.Value;
								break;
							default:
                                // Only user-defined custom fields reach the profile as additional
                                // properties. Placeholders are expanded first, then the value is
                                // formatted for its selected type. Dictionary.Add throws if the
                                // same key was already added, such as DEFAULT_RIGHTS, and the
                                // outer catch then reports failure.
                                if( field.Definition.IsUserCustom )
								{
									string profile_column_value = FormatProfileColumnValue( context.Logger,
										context.ReplacePlaceholders( field.Value, null, null ), field.SelectedType);

									document_profile.AdditionalProperties.Add(field.Name, profile_column_value);
								}
								break;
						}
					}
				}

				ListResponse<Item> list_response;

				// Route precedence: a parent document number wins over a replace number, which
				// wins over creating a new document. The new version carries only name, author and
				// typist from the gathered profile, and the remaining profile data is not sent.
				if( !string.IsNullOrEmpty( upload_field_set.BuiltinFields[PARENT_DOCUMENT_NUMBER].Value ) )
				{
					string document_number = upload_field_set.BuiltinFields[PARENT_DOCUMENT_NUMBER].Value;
					var version_profile = new VersionProfile()
					{
						DocumentName        = document_profile.DocumentName,
						AuthorId            = document_profile.AuthorId,
						TypistId            = document_profile.TypistId,
					};
					if( !string.IsNullOrEmpty( upload_field_set.BuiltinFields[VERSION_COMMENT].Value ) )
					{
						version_profile.Comment	= upload_field_set.BuiltinFields[VERSION_COMMENT].Value;
						context.Logger.LogInformation( $"Setting '{VERSION_COMMENT}' = '{version_profile.Comment}'" );
					}

					context.Logger.LogInformation( "Upload new version: DOCNUMBER=" + document_number );
					// The file is opened read-only with shared read access, and the stream is
					// disposed once the call completes or fails.
					using( var file_stream = new FileStream( document_path, FileMode.Open, FileAccess.Read, FileShare.Read ) )
					{
						try
						{
							string filename = Path.GetFileName(document_path);
							// The request is sent with "0" as its version argument and the file's
							// name without its directory.
							list_response = await client.DocumentsVersionsByIdAndVersionPostAsync( document_number, "0", client.ConnectionInfo.Library, file_stream, filename, version_profile ).ConfigureAwait(false);
						}
						catch( Exception ex )
						{
							context.Logger.LogWarning( ex, ex.ToString() );
							context.LogUserErrorMessage( $"Upload new version failed. Error = {ex.Message}" );
							return ActionResult.Failure;
						}
					}
				}
				else if( !string.IsNullOrEmpty( upload_field_set.BuiltinFields[REPLACE_DOCUMENT].Value ) )
				{
					string parent_document_number = upload_field_set.BuiltinFields[REPLACE_DOCUMENT].Value;

					Item document;
					string version_id;
					string version_label;

					try
					{
						context.Logger.LogInformation( "Getting document info: DOCNUMBER=" + parent_document_number );
						document = await client.DocumentsProfileByIdGetAsync( parent_document_number, client.ConnectionInfo.Library ).ConfigureAwait( false );

						context.Logger.LogInformation( "Getting latest version info" );
						// Fetches up to 100 versions ordered by VERSION_ID, then takes the one
						// with the greatest Version. An empty list makes Last throw, which is
						// caught below and reported as a replace failure.
						var versions = await client.DocumentsVersionsByIdGetAsync( parent_document_number, client.ConnectionInfo.Library, 0, 100, null, "VERSION_ID", null ).ConfigureAwait( false );

						var latest_version = versions.List.OrderBy( version => version.Version ).Last();

						// The id is needed for the lock request and the label for the content
						// replacement, so both must be read before either step.
						version_id = Convert.ToString( latest_version.AdditionalProperties["VERSION_ID"] );
						version_label = Convert.ToString( latest_version.AdditionalProperties["VERSION_LABEL"] );

						context.Logger.LogInformation( $"Latest Version: Id={version_id} Label={version_label}" );
					}
					catch( Exception ex )
					{
						context.Logger.LogWarning( ex, ex.ToString() );
						context.LogUserErrorMessage( $"Replace version contents failed. Error = {ex.Message}" );
						return ActionResult.Failure;
					}

					try
					{
						// Status "3" with the current user as typist is treated as already checked
						// out to this user. Any other state triggers a lock request on the latest
						// version first.
						if( document.Status == "3" && string.Equals( document.TypistId, client.ConnectionInfo.UserId, StringComparison.CurrentCultureIgnoreCase ) )
						{
							context.Logger.LogInformation( $"Document is already checked out to {client.ConnectionInfo.UserId}" );
						}
						else
						{
							context.Logger.LogInformation( $"Locking document" );
							var document_operation = new DocumentOperation
							{
                                Status = "%LOCK",
								VersionId = version_id
							};

							await client.DocumentsProfileByIdPutAsync( parent_document_number, client.ConnectionInfo.Library, document_operation ).ConfigureAwait( false );
						}
					}
					catch( Exception ex )
					{
						context.Logger.LogWarning( ex, ex.ToString() );
						context.LogUserErrorMessage( $"Replace version contents failed. Error = {ex.Message}" );
						return ActionResult.Failure;
					}

					using( var file_stream = new FileStream( document_path, FileMode.Open, FileAccess.Read, FileShare.Read ) )
					{
						try
						{
							context.Logger.LogInformation( "Replacing version contents: DOCNUMBER=" + parent_document_number );
							string filename = Path.GetFileName(document_path);
							// Overwrites the contents of the version identified by its label. No
							// new version is created, and the profile fields gathered above are
							// not sent on this route.
							list_response = await client.DocumentsVersionsByIdAndVersionPutAsync( parent_document_number, version_label, client.ConnectionInfo.Library, file_stream, filename ).ConfigureAwait( false );
						}
						catch( Exception ex )
						{
							context.Logger.LogWarning( ex, ex.ToString() );
							context.LogUserErrorMessage( $"Replace version contents failed. Error = {ex.Message}" );
							return ActionResult.Failure;
						}
					}
				}
				else
				{
					string parent_folder_number = upload_field_set.BuiltinFields[PARENT_FOLDER_NUMBER].Value;

					// With no folder chosen, the document is filed in the folder with id "public".
					if( string.IsNullOrEmpty( parent_folder_number ) )
					{
						parent_folder_number = "public";
					}

					// The folder reference is the only place the new document is tied to a
					// location. It is set on the profile just before posting.
					document_profile.NewProfileData.Reference = new Reference { Library = client.ConnectionInfo.Library, Type = "folders", Id = parent_folder_number };
					context.Logger.LogInformation( $"Uploading new document to folder '{parent_folder_number}'" );
					using( var file_stream = new FileStream( document_path, FileMode.Open, FileAccess.Read, FileShare.Read ) )
					{
						try
						{
							string filename = Path.GetFileName(document_path);
							list_response = await client.DocumentsPostAsync( client.ConnectionInfo.Library, file_stream, filename, document_profile ).ConfigureAwait( false );
						}
						catch( Exception ex )
						{
							// Unwraps an AggregateException to its first inner exception, so the
							// user sees the underlying server error rather than the wrapper's
							// message.
							if (ex is AggregateException agg) ex = agg.Flatten().InnerException ?? ex;
							context.Logger.LogWarning( ex, ex.ToString() );
							context.LogUserErrorMessage( $"Upload new document failed. Error = {ex.Message}" );
							return ActionResult.Failure;
						}
					}
				}

				// Each route is taken to return the resulting document as the first list item. Its
				// Id serves as the document number for associations and references.
				Item profiled_document = list_response.List[0];
				string profiled_document_number = profiled_document.Id;

				if( document_associations.Any() )
				{
					try
					{
						context.Logger.LogInformation( $"Adding associations to profiled document {profiled_document_number}" );
						// Ids are joined with a single bar, e.g. "L:101|L:202". A failure here
						// returns Failure even though the document itself was already uploaded.
						string associations = string.Join( "|", document_associations );
						await client.DocumentsAssociationsByIdPostAsync( profiled_document_number, client.ConnectionInfo.Library, associations ).ConfigureAwait( false );
					}
					catch( Exception ex )
					{
						if (ex is AggregateException agg) ex = agg.Flatten().InnerException ?? ex;
						context.Logger.LogWarning( ex, ex.ToString() );
						context.LogUserErrorMessage( $"Add references to document failed. Error = {ex.Message}" );
						return ActionResult.Failure;
					}
				}

				// The document number is recorded as the preferred reference, and the same value
				// is passed in all three value slots.
				document_references.Add( "DocumentId",  "Document Number",  profiled_document_number, profiled_document_number, profiled_document_number, DocumentReferenceTypes.Preferred);

				// A version reference is added only when the server's response includes
				// VERSION_ID.
				if( profiled_document.AdditionalProperties.ContainsKey( "VERSION_ID" ) )
				{
					string version_id = Convert.ToString( profiled_document.AdditionalProperties["VERSION_ID"] );
					document_references.Add( "VersionId",  "Version ID",  version_id, version_id, version_id, DocumentReferenceTypes.Other);
				}

				return ActionResult.Success;
			}
			catch( Exception ex )
			{
				context.Logger.LogWarning(ex, ex.ToString());
				context.LogUserErrorMessage( $"Upload Document Error = {ex.Message}" );
			}

			return ActionResult.Failure;
		}

		/// <summary>
		/// Parses "|||"-separated trustee entries, each split on "||" into user or group, flag and
		/// rights. For example, "U1||P||255|||G1||G||63" yields two trustees with rights 255 and
		/// 63.
		/// </summary>
		private static List<Trustee> ParseDocumentTrustees( ILogger logger, string field_value )
		{
			logger.LogInformation( $"Parsing document security values" );
			string[] trustees_list = field_value.Split(new string[] { "|||" }, StringSplitOptions.RemoveEmptyEntries);
			List<Trustee> trustees = new List<Trustee>();
			for( int i = 0; i < trustees_list.Length; i++ )
			{
				logger.LogInformation( $"Trustee index = {i+1}" );
				// Entries without exactly three parts are skipped with a warning rather than
				// failing the upload.
				string[] trustee_string = trustees_list[i].Split(new string[] { "||" }, StringSplitOptions.None);
				if( trustee_string.Length == 3 )
				{
					var trustee = new Trustee
					{
						UserId = trustee_string[0],
						Rights = int.Parse( trustee_string[2] ),
					};

					// Person and group trustees are stored the same way. The flag only decides
					// whether the entry is kept, and unknown flags drop the entry.
					switch( trustee_string[1] )
					{
						case "P": // person
							logger.LogInformation( $"Applying person trustee name = {trustee.UserId}, rights = {trustee.Rights}" );
							trustees.Add( trustee );
							break;
						case "G": // group
							logger.LogInformation( $"Applying group trustee name = {trustee.UserId}, rights = {trustee.Rights}" );
							trustees.Add( trustee );
							break;
						default:
							logger.LogWarning( $"Unknown trustee flag '{trustee_string[1]}'" );
							break;
					}
				}
				else
				{
					logger.LogWarning( "Invalid document security parameters, should be in format DMADMIN||P||1|||TEST GROUP||G|3" );
				}
			}

			return trustees;
		}

		/// <summary>
		/// Converts custom field values into the form the profile expects. Types other than Boolean
		/// and Date, and empty values, pass through unchanged.
		/// </summary>
		private static string FormatProfileColumnValue( ILogger logger, string field_value, string field_type )
		{
			if( !string.IsNullOrEmpty( field_value ) )
			{
				switch( field_type.ToUpperInvariant() )
				{
					case "BOOLEAN":
						// Convert.ToBoolean accepts "true" or "false" in any case and throws on
						// other text. The result is sent as "1" or "0".
						return Convert.ToBoolean( field_value ) == false ? "0" : "1";
					case "DATE":
						logger.LogInformation( "Date before formatting: " + field_value );
						// Day-first slash dates are reordered before parsing. For example,
						// "aa/bb/cccc" becomes "cccc-bb-aa", so the current culture cannot read
						// the day as the month.
						if( Regex.IsMatch( field_value, @"^\d{2}/\d{2}/(\d{4}|\d{2})$", RegexOptions.IgnoreCase ) )
						{
							field_value = Regex.Replace( field_value, @"^(\d{2})/(\d{2})/(\d{4}|\d{2})$", "$3-$2-$1", RegexOptions.IgnoreCase );
						}

						// Values not matching the pattern are parsed with the current culture. The
						// result is emitted in round-trip ISO 8601 form.
						return Convert.ToDateTime( field_value ).ToString("o");
				}
			}

			return field_value;
		}
	}
}
