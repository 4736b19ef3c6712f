using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.QuabeVex.ContentManager.Library;
using PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions.Uploads;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Shared.Core;
using HP.HPTRIM.ServiceModel;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.QuabeVex.ContentManager.Service.Actions;

/// <summary>
/// Upload and revise existing record with an associated file
/// </summary>
internal class NewRecordVersionUploadProvider : IUpload
{
    #region Constants

    /// <summary>
    /// Names of the built-in upload fields; these strings are the keys used to look fields up in
    /// BuiltinFields, so renaming one changes the key the field is stored and read under.
    /// </summary>
    private const string RECORD = "Record";
    private const string COMMENTS = "Comments";
    private const string FINALISE = "Finalise";

    #endregion

    #region Member Data

    private readonly Connector _connector;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public NewRecordVersionUploadProvider( Connector? connector )
    {
        // Fails at construction rather than on first use, because every action creates its service
        // client through this connector.
        _connector = connector ?? throw new ArgumentNullException( nameof( connector ) );
    }

    #endregion

    /// <summary>
    /// Define the upload settings and built-in field mapping settings needed for the upload 
    /// </summary>
    /// <param name="context">SDK Context</param>
    /// <param name="setting_definitions">The empty settings that need to be filled with setting definitions</param>
    public bool SettingDefinitions( IContext context, ISettings setting_definitions )
    {
        // No upload settings are defined for this action; returning true still reports the
        // definitions as complete.
        return true;
    }

    /// <summary>
    /// Defines the available fields using the <paramref name="upload_field_set"/>
    /// </summary>
    /// <param name="context">SDK Context</param>
    /// <param name="connection_settings">Settings entered and defined by directory settings</param>
    /// <param name="client_authorisation">Client credentials object</param>
    /// <param name="upload_settings">Settings entered and defined by upload settings</param>
    /// <param name="upload_field_set">Fields to be used for upload</param>
    /// <param name="cancellation_token">Cancellation token</param>
    public Task<Connectors.Sdk.Service.ActionResult> GetBuiltinUploadFieldsAsync( IContext context, ISettings connection_settings, Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSetDefinition upload_field_set, CancellationToken cancellation_token )
    {
        // Record is the only required field and accepts record identifier types, since the target
        // record must be located before a revision can be made.
        upload_field_set.AddField( RECORD, "", true, UploadFieldTypes.RECORD_IDENTIFIER_TYPES, "Record Number", 0, 0, ValueRequiredTypes.Required );
        upload_field_set.AddField( COMMENTS, "", false, UploadFieldTypes.STRING_FIELD_TYPES, "String", 0, 0, ValueRequiredTypes.NotRequired );
        upload_field_set.AddField( FINALISE, "", false, UploadFieldTypes.BOOLEAN_FIELD_TYPES, "Boolean", 0, 0, ValueRequiredTypes.NotRequired );

        // Arbitrary field names are allowed so custom record fields can be mapped by name; the
        // type list therefore combines custom field types with record identifier types.
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        upload_field_set.AvailableFieldTypes = UploadFieldTypes.CUSTOM_FIELD_TYPES.Concat( UploadFieldTypes.RECORD_IDENTIFIER_TYPES ).ToList();

        return Task.FromResult( new Connectors.Sdk.Service.ActionResult( StatusCodes.Success ) );
    }

    /// <summary>
    /// Get the available custom fields for the type of destination 
    /// </summary>
    /// <param name="context">SDK Context</param>
    /// <param name="connection_settings">Settings entered and defined by directory settings</param>
    /// <param name="client_authorisation">Client credentials object</param>
    /// <param name="upload_settings">Settings entered and defined by upload settings</param>
    /// <param name="current_field_set">Builtin fields and target field name currently known</param>
    /// <param name="custom_fields">Custom fields to be set using the call back to provide options</param>
    /// <param name="cancellation_token">Cancellation token</param>
    public Task<Connectors.Sdk.Service.ActionResult> GetCustomUploadFieldsAsync( IContext context, ISettings connection_settings, Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet current_field_set, ICustomFields? custom_fields, CancellationToken cancellation_token )
    {
        return Task.FromResult( new Connectors.Sdk.Service.ActionResult( StatusCodes.Success ) );
    }

    /// <summary>
    /// Upload a file with the associated metadata 
    /// </summary>
    /// <param name="context">SDK Context</param>
    /// <param name="connection_settings">Settings entered and defined by directory settings</param>
    /// <param name="client_authorisation">Client credentials object</param>
    /// <param name="upload_settings">Settings entered and defined by upload settings</param>
    /// <param name="upload_field_set">Metadata for upload</param>
    /// <param name="document_path">Path of the document file to be uploaded</param>
    /// <param name="index_file_path">Path of the associated index file (dat file) with metadata to be uploaded</param>
    /// <param name="document_references">Enriched information supplied by the upload provider on completion for ECMPlus to use</param>
    /// <param name="cancellation_token">Cancellation token</param>
    public async Task<Connectors.Sdk.Service.ActionResult> UploadDocumentAsync( IContext context, ISettings connection_settings, Connectors.Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, CancellationToken cancellation_token )
    {
        // Returns null for an ignored field so callers can treat ignored and blank values alike;
        // indexing BuiltinFields assumes the field was registered in GetBuiltinUploadFieldsAsync.
        string? GetBuiltinFieldValue( string field_name )
        {
            if ( !upload_field_set.BuiltinFields[ field_name ].IsIgnored )
            {
                return upload_field_set.BuiltinFields[ field_name ].Value;
            }
            else
            {
                return null;
            }
        }

        void LogUpdateError( UpdateErrorResponse e )
        {
            context.Logger.LogWarning( $"[{e.ErrorCode}] {e.Message}" );
        }

        // Any exception, including file or network failures and cancellation, is logged and turned
        // into an Error result rather than propagated to the caller.
        try
        {
            using var client = _connector.CreateServiceClient( context, connection_settings );

            var version_request = new Record();

            var record_field = upload_field_set.BuiltinFields[ RECORD ];

            var uploadHelper = new UploadHelper( context.Logger, client );

            // The target record is resolved first; if it cannot be found the upload stops before
            // the file is opened or sent.
            FluentResults.Result<Record> get_record_result = await uploadHelper.GetTargetRecord( record_field, cancellation_token ).ConfigureAwait( false );
            if ( !get_record_result.IsSuccess )
            {
                return new Connectors.Sdk.Service.ActionResult( StatusCodes.Error, get_record_result.Errors.Select( x => x.Message ) );
            }

            var record = get_record_result.Value;

            var record_uri = record.Uri;

            // Posting a Record with an existing Uri and makeNewRevision set revises that record
            // instead of creating a new one.
            version_request.Uri = record_uri;
            version_request.makeNewRevision = true;

            // Only Comments is applied here; Record was used for the lookup and Finalise is
            // handled below, so other built-in names fall through the switch untouched.
            foreach ( var field_object in upload_field_set.BuiltinFields )
            {
                if ( !field_object.IsIgnored )
                {
                    switch ( field_object.Name )
                    {
                        case COMMENTS:
                            {
                                context.Logger.LogInformation( $"Setting '{COMMENTS}' = '{field_object.Value}'" );
                                version_request.comments = field_object.Value;
                            }
                            break;
                    }
                }
            }

            context.Logger.LogInformation( "Parsing custom fields" );
            // Custom fields are parsed against the existing record's type, so field names are
            // checked against that type rather than a type chosen in the upload.
            version_request.Fields = await UploadHelper.ParseCustomFieldsAsync( context.Logger, client, record.RecordType, upload_field_set.CustomFields, cancellation_token ).ConfigureAwait( false );

            string? finalise = GetBuiltinFieldValue( FINALISE );
            // A blank or ignored Finalise leaves the revision editable; only a value that converts
            // to true marks it final.
            if ( !string.IsNullOrEmpty( finalise ) && StringConverter.ConvertToBoolean( finalise ) )
            {
                context.Logger.LogInformation( "Setting as final" );
                version_request.SetAsFinal = new SetAsFinal();
            }

            context.Logger.LogInformation( $"Opening file stream '{document_path}'" );
            // FileShare.Read lets other readers open the scanned file while it is being sent, but
            // blocks writers from changing it mid-upload.
            using var stream = new FileStream( document_path, FileMode.Open, FileAccess.Read, FileShare.Read );
            context.Logger.LogInformation( "Uploading file: FileSize={Length}", stream.Length );
            // The file is sent in a separate call first; the returned server-side path is what the
            // record revision refers to, so this must complete before PostRecordAsync.
            var pfr = await client.PostFileAsync( stream, Path.GetFileName( document_path ), cancellation_token ).ConfigureAwait( false );
            version_request.FilePath = pfr.FilePath;

            context.Logger.LogInformation( "Creating new version of record: Uri={Uri} TrimPath={FilePath}", record_uri, pfr.FilePath );
            RecordsResponse version_record_response = await client.PostRecordAsync( version_request, cancellation_token ).ConfigureAwait( false );
            // Success is judged only by the absence of update errors; a null list and an empty
            // list both count as success.
            if ( version_record_response.UpdateErrorResults is null || !version_record_response.UpdateErrorResults.Any() )
            {
                context.Logger.LogInformation( "Create new version was successful" );
                // Assumes the response carries at least one result whenever there are no update
                // errors.
                var new_record = version_record_response.Results[ 0 ];
                // The record number is reported only when the response includes one, whereas the
                // Uri below is always reported because it came from the looked-up record.
                if ( new_record.Number is not null && new_record.Number.Value is not null )
                {
                    string record_number = new_record.Number.Value;

                    document_references.Add( "RecordNumber", "Record Number", record_number, record_number, record_number, DocumentReferenceTypes.SystemGenerated );

                }

                document_references.Add( "Uri", "Record URI", record_uri.ToString(), record_uri.ToString(), record_uri.ToString(), DocumentReferenceTypes.SystemStore1 );
                return new Connectors.Sdk.Service.ActionResult( StatusCodes.Success );
            }
            else
            {
                context.Logger.LogWarning( "Create new version failed" );
                version_record_response.UpdateErrorResults.ForEach( LogUpdateError );
                List<string> errors = version_record_response.UpdateErrorResults.Select( e => $"[{e.ErrorCode}] {e.Message}" ).ToList();

                // The summary line goes first so it leads the list of server error messages shown
                // to the user.
                errors.Insert( 0, "Create new version failed" );
                return new Connectors.Sdk.Service.ActionResult( StatusCodes.Error, errors );
            }
        }
        catch ( Exception ex )
        {
            context.Logger.LogWarning( ex, ex.ToString() );
            return new Connectors.Sdk.Service.ActionResult( StatusCodes.Error, $"Create record version failed, Error={ex.Message}" );
        }
    }
}
