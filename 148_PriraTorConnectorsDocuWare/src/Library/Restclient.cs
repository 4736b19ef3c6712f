using DocuWare.Platform.ServerClient;
using PriraTor.Connectors.DocuWare.Library.Exceptions;
using PriraTor.Connectors.DocuWare.Library.Models;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Timers;
using FileCabinetField = PriraTor.Connectors.DocuWare.Library.Models.FileCabinetField;

namespace PriraTor.Connectors.DocuWare.Library;

/// <summary>
/// DocuWare REST API Client Wrapper
/// </summary>
internal class RestClient(ILogger logger) : IDisposable
{
    /// <summary>
    /// Instance of the connector logger
    /// </summary>
    private readonly ILogger _logger = logger;

    /// <summary>
    /// DocuWare server session instance
    /// </summary>
    private ServiceConnection? _session = null;


    #region Private Methods

    /// <summary>
    /// Get cabinet by name
    /// </summary>
    /// <param name="file_cabinet_name"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private FileCabinet GetFileCabinetByName(string file_cabinet_name)
    {
        // Only the first organisation of the session is searched, and the name match ignores case
        // under the current culture. When two cabinets differ only by case, the first one listed
        // wins.
        var file_cabinet = _session!.Organizations.First().GetFileCabinetsFromFilecabinetsRelation().FileCabinet.FirstOrDefault(i => i.Name.Equals(file_cabinet_name, StringComparison.CurrentCultureIgnoreCase));
        if (file_cabinet == null)
        {
            throw new Exception($"Unable to find FileCabinet {file_cabinet_name}");
        }
        // The list entry is only a summary, so the full cabinet is loaded through its self
        // relation. Callers read Fields and the dialog relations from the full object.
        return file_cabinet.GetFileCabinetFromSelfRelation();
    }

    /// <summary>
    /// Get a file cabinet dialog by its display name
    /// </summary>
    /// <param name="file_cabinet"></param>
    /// <param name="display_name"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private Dialog GetFileCabinetDialogByName(FileCabinet file_cabinet, string display_name)
    {
        // The dialog is matched on its display name, not its id, ignoring case under the current
        // culture. The first match wins when names repeat.
        var dialog_info = file_cabinet.GetDialogInfosFromStoresRelation().Dialog.FirstOrDefault(dialog => dialog.DisplayName.Equals(display_name, StringComparison.CurrentCultureIgnoreCase));

        if (dialog_info == null)
        {
            throw new Exception($"Unable to find FileCabinet Dialog {display_name}");
        }

        _logger.LogInformation("Found Dialog Definition:" + display_name + " GUID:" + dialog_info.Id);

        // The dialog info is reloaded as a full Dialog so that its Fields and select-list relation
        // can be used.
        return dialog_info.GetDialogFromSelfRelation();
    }

    private static CabinetFieldTypes ConvertFieldType(DWFieldType field_type)
    {
        // Any field type not listed, and Text itself, is reported as String, so new server types
        // never throw here.
        return field_type switch
        {
            DWFieldType.Date => CabinetFieldTypes.DateTime,

            DWFieldType.Numeric => CabinetFieldTypes.Numeric,

            DWFieldType.Table => CabinetFieldTypes.Table,

            DWFieldType.Text => CabinetFieldTypes.String,

            _ => CabinetFieldTypes.String,
        };
    }

    private FileCabinetField ConvertToFileCabinetField(global::DocuWare.Platform.ServerClient.FileCabinetField file_cabinet_field)
    {
        // The base conversion runs first and supplies the shared properties. Only the
        // document-name flag and the table columns are added on top.
        FileCabinetField field = ConvertToFileCabinetField((FileCabinetFieldBase)file_cabinet_field);
        
        CabinetFieldFlags flags = field.FieldFlags;
        
        if (file_cabinet_field.UsedAsDocumentName)
        {
            flags |= CabinetFieldFlags.DocName;
        }

        FileCabinetField[]? table_columns = default;
        if (field.FieldType == CabinetFieldTypes.Table)
        {
            // Columns are converted only for Table fields. A table with no column list gives null
            // columns rather than an empty array.
            table_columns = file_cabinet_field.TableFieldColumns?.Select(ConvertToFileCabinetField).ToArray();
        }

        return field with { FieldFlags = flags, TableColumns = table_columns };
    }

    private FileCabinetField ConvertToFileCabinetField(FileCabinetFieldBase file_cabinet_field)
    {
        CabinetFieldTypes field_type = ConvertFieldType(file_cabinet_field.DWFieldType);

        // Every field starts with AllInList. NotEmpty and DocName are only ever added to it, never
        // removed.
        CabinetFieldFlags flags = CabinetFieldFlags.AllInList;

        if (file_cabinet_field.NotEmpty)
        {
            flags |= CabinetFieldFlags.NotEmpty;
        }

        return new FileCabinetField()
        {
            Name = file_cabinet_field.DisplayName,
            DatabaseName = file_cabinet_field.DBFieldName,
            Length = file_cabinet_field.Length,
            DecimalPlaces = file_cabinet_field.Precision,
            FieldRights = CabinetFieldRights.Create | CabinetFieldRights.Modify | CabinetFieldRights.Read,
            FieldType = field_type,
            FieldFlags = flags
        };
    }

    private FileCabinetField ConvertToFileCabinetField(DialogField dialog_field)
    {
        FileCabinetField field = ConvertToFileCabinetField((DialogFieldBase)dialog_field);

        CabinetFieldFlags flags = field.FieldFlags;

        if (dialog_field.UsedAsDocumentName)
        {
            flags |= CabinetFieldFlags.DocName;
        }

        FileCabinetField[]? table_columns = default;
        if (field.FieldType == CabinetFieldTypes.Table)
        {
            // Dialog table columns go through the base dialog conversion, so a column never has
            // its own columns.
            table_columns = dialog_field.DialogTableFieldColumns?.Select(ConvertToFileCabinetField).ToArray();
        }

        return field with { FieldFlags = flags, TableColumns = table_columns };
    }

#pragma warning disable IDE0060
    private FileCabinetField ConvertToFileCabinetField(DialogFieldBase dialog_field)
    {
        CabinetFieldTypes field_type = ConvertFieldType(dialog_field.DWFieldType);

        CabinetFieldFlags flags = CabinetFieldFlags.AllInList;

        if (dialog_field.NotEmpty)
        {
            flags |= CabinetFieldFlags.NotEmpty;
        }

        return new FileCabinetField()
        {
            Name = dialog_field.DlgLabel,
            DatabaseName = dialog_field.DBFieldName,
            Length = dialog_field.Length,
            DecimalPlaces = dialog_field.Precision,
            FieldRights = CabinetFieldRights.Create | CabinetFieldRights.Modify | CabinetFieldRights.Read,
            FieldType = field_type,
            FieldFlags = flags,
        };
    }
#pragma warning restore IDE0060

    #endregion Private Methods


    /// <summary>
    /// Login to DocuWare
    /// </summary>
    /// <param name="connection_info">Connection parameters</param>
    public void Login(ConnectionParams connection_info)
    {
        // Anything other than an HTTP request error is logged and rethrown unchanged.
        try
        {
            // Ensure existing connection is closed before opening an new one
            Logout();

            // Open a connection to a DocuWare system
            // The credentials are not stored anywhere in the Platform
            // service or the Connector

            switch (connection_info.AuthMethod)
            {
                case (AuthMethods.Credentials):
                {
                    // Create connection with Username / Password Credentials
                    _logger.LogInformation($"Connecting to service {connection_info.ServiceUrl} as user {connection_info.Username}. Organisation={connection_info.Organisation}");

                    _session = ServiceConnection.Create(new Uri(connection_info.ServiceUrl),
                                                                    connection_info.Username,
                                                                    connection_info.Password,
                                                                    connection_info.Organisation);
                    break;
                }

                case (AuthMethods.WindowsAuthentication):
                {
                    // Create NTLM connection with Windows Current User
                    _logger.LogInformation($"Connecting to service {connection_info.ServiceUrl} " +
                                            $"using Windows Authentication. Organisation={connection_info.Organisation}");

                    // The process identity's default credentials are sent, so the signed-in
                    // account depends on the account the host runs under.
                    _session = ServiceConnection.CreateWithWindowsAuthentication(new Uri(connection_info.ServiceUrl),
                                                                                                CredentialCache.DefaultCredentials,
                                                                                                connection_info.Organisation);
                    break;
                }

                default:
                {
                    // An unknown auth method leaves _session null without raising, so the caller
                    // only sees the failure later through IsConnected.
                    break;
                }
            }
        }
        catch (global::DocuWare.Services.Http.Client.HttpClientRequestException ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            // This always throws, so Login never returns normally after an HTTP error.
            ProcessRequestException(ex);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            throw;
        }
    }

    /// <summary>
    /// Process the login exception
    /// </summary>
    /// <param name="ex"></param>
    /// <exception cref="UnauthorisedException"></exception>
    /// <exception cref="ForbiddenException"></exception>
    /// <exception cref="RestClientException"></exception>
    private void ProcessRequestException(global::DocuWare.Services.Http.Client.HttpClientRequestException ex)
    {
        // 401 and 403 get their own exception types so callers can tell bad credentials apart from
        // missing permission. Every other status becomes RestClientException.
        switch (ex.StatusCode)
        {
            case HttpStatusCode.Unauthorized:
                throw new UnauthorisedException(ex);

            case HttpStatusCode.Forbidden:
                throw new ForbiddenException(ex);

            default:
                throw new RestClientException(ex);
        }
    }

    /// <summary>
    /// Logout from DocuWare platform
    /// </summary>
    public void Logout()
    {
        if (_session != null)
        {
            try
            {
                // Close the connection if open
                _logger.LogInformation("Disconnecting service");
                // A failed disconnect is only logged, and the session is dropped regardless, so
                // Logout never throws.
                _session.Disconnect();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
            }

            _session = null;
        } 
    }

    /// <summary>
    /// Get a list of file cabinet names within an Organisation
    /// </summary>
    /// <returns></returns>
    public List<string> GetFileCabinetNames()
    {
        // This needs a prior successful Login. With a null session it throws, because nothing
        // catches here.
        return _session!.Organizations
            .First()
            .GetFileCabinetsFromFilecabinetsRelation()
            .FileCabinet.Select(i => i.Name).ToList();
    }

    /// <summary>
    /// Get a list of all visible dialog names in the file cabinet
    /// </summary>
    /// <param name="file_cabinet_name"></param>
    /// <returns></returns>
    public List<string>? GetFileCabinetDialogNames(string file_cabinet_name)
    {
        // Any failure, including an unknown cabinet, gives null rather than an empty list, so
        // callers can tell an error from a cabinet with no dialogs.
        try
        {
            return GetFileCabinetByName(file_cabinet_name)
                .GetDialogInfosFromStoresRelation()
                .Dialog
                .Select(i => i.DisplayName)
                .ToList();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            _logger.LogWarning($"GetFileCabinetDialogNames Error: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Gets the list of items from a file cabinet dialog select field.
    /// </summary>
    /// <param name="file_cabinet_name"></param>
    /// <param name="dialog_name"></param>
    /// <param name="field_name"></param>
    /// <returns></returns>
    public List<string> GetFileCabinetDialogFieldSelectList(string file_cabinet_name, string dialog_name, string field_name, bool recent_items_only)
    {
        List<string> select_list = [];

        try
        {
            _logger.LogInformation($"Selecting file cabinet '{file_cabinet_name}'");

            var file_cabinet = GetFileCabinetByName(file_cabinet_name);

            _logger.LogInformation($"Selecting dialog '{dialog_name}'");
            var dialog = GetFileCabinetDialogByName(file_cabinet, dialog_name);

            if (dialog != null)
            {
                _logger.LogInformation($"Selecting input field '{field_name}'");
                // The field is looked up by database name, not label, and the same name is sent to
                // the server as the select-list field.
                var input_field = dialog.Fields.FirstOrDefault(i => i.DBFieldName.Equals(field_name, StringComparison.CurrentCultureIgnoreCase));

                if (input_field != null)
                {
                    _logger.LogInformation($"Retrieving select list for field '{field_name}'. RecentItemsOnly={recent_items_only}");

                    var select_list_param = new SelectListExpression
                    {
                        FieldName = field_name,
                        Limit = recent_items_only ? 5 : 0
                    };

                    var select_list_result = dialog.PostToSelectListRelationForSelectListResult(select_list_param);

                    // Items are text. Date and number items are reformatted from that text, and text
                    // that does not parse is kept as it is. A null item throws only in the default
                    // case, and the catch then empties the whole list.
                    List<string?> items = select_list_result.Value!;

                    _logger.LogInformation($"No of select list items found = {items.Count}");

                    for (int index = 0; index < items.Count; index++)
                    {
                        string value = "";

                        object obj = items[index]!;

                        switch (input_field.DWFieldType)
                        {
                            case DWFieldType.Date:
                                value = DateTime.TryParse((string)obj, out DateTime date_value) ? date_value.ToShortDateString() : (string)obj;
                                break;

                            case DWFieldType.Numeric:
                                // need to remove decimal place manually: 932000 -> 9320.00
                                value = (string)obj;

                                if (long.TryParse(value, out _) && value.Length > input_field.Precision)
                                {
                                    int insert_at = value.Length - input_field.Precision;
                                    value = value.Insert(insert_at, ".");
                                }

                                break;

                            case DWFieldType.Text:
                                value = (string)obj;
                                break;
                            default:
                                value = obj.ToString()!;
                                break;
                        }

                        select_list.Add(value);

                        _logger.LogDebug($"Extracting select list item '{value}'");
                    }
                }
                else
                {
                    _logger.LogWarning($"Get select list values failed! Unable to locate Field '{field_name}'");
                }
            }
            else
            {
                _logger.LogWarning($"Get select list values failed! Unable to locate Dialog '{dialog_name}'");
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            _logger.LogWarning($"GetFileCabinetDialogFieldSelectList Error: {ex.Message}");
            // On any error the partial list is cleared, so callers get either every item or none.
            select_list.Clear();
        }

        return select_list;
    }

    /// <summary>
    /// Get the list of cabinet fields (inc. tables)
    /// </summary>
    /// <param name="file_cabinet_name"></param>
    /// <param name="fields"></param>
    /// <returns></returns>
    public bool GetFileCabinetFields(string file_cabinet_name, out FileCabinetField[]? fields)
    {
        fields = null;

        try
        {
            var file_cabinet = GetFileCabinetByName(file_cabinet_name);

            // Only public-scope fields are returned, which leaves system fields out.
            fields = file_cabinet.Fields
                        .Where(field => field.Scope == FileCabinetFieldScope.Public)
                        .Select(field => ConvertToFileCabinetField(field))
                        .ToArray();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            _logger.LogWarning($"GetFileCabinetFields Error: {ex.Message}");
        }

        return false;
    }

    /// <summary>
    /// Get the list of cabinet dialog fields (exclude hidden)
    /// </summary>
    /// <param name="file_cabinet_name"></param>
    /// <param name="dialog_name"></param>
    /// <param name="fields"></param>
    /// <returns></returns>
    public bool GetFileCabinetDialogVisibleFields(string file_cabinet_name, string dialog_name, out FileCabinetField[]? fields)
    {
        fields = null;

        try
        {
            var file_cabinet = GetFileCabinetByName(file_cabinet_name);
            var dialog = GetFileCabinetDialogByName(file_cabinet, dialog_name);

            fields = dialog.Fields
                        .Where(field => field.Visible == true)
                        .Select(field => ConvertToFileCabinetField(field))
                        .ToArray();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            _logger.LogWarning($"GetFileCabinetDialogVisibleFields Error: {ex.Message}");
        }

        return false;
    }

    /// <summary>
    /// Stores a file into a DocuWare assigning indexes and using a file cabinet dialog
    /// </summary>
    /// <param name="file_name">Path to the document</param>
    /// <param name="file_cabinet_name">String value of the target file cabinet name</param>
    /// <param name="field_values">Index values to assign to the document</param>
    /// <returns></returns>
    public bool StoreDocument(string file_name, string file_cabinet_name, IReadOnlyList<ICabinetFieldValue> field_values, out long new_document_id)
    {
        bool success = false;
        new_document_id = 0;

        try
        {
            // Get file cabinet
            var file_cabinet = GetFileCabinetByName(file_cabinet_name);

            // Create the indexes
            Document document = new Document
            {
                Fields = []
            };

            DocumentIndexFieldMapper mapper = new DocumentIndexFieldMapper();

            // Add field values to document
            foreach (var field_value in field_values)
            {
                // Determine the index field type from the field name
                if (file_cabinet.Fields.Any(x => string.Equals(x.DBFieldName, field_value.FieldName, StringComparison.CurrentCultureIgnoreCase)))
                {
                    var index_field = mapper.Map(field_value);

                    document.Fields.Add(index_field);
                }
                else
                {
                    throw new Exception($"Could not resolve file cabinet field '{field_value.FieldName}'");
                }
            }

            // Set chunk size
            int chunk_size = 1024 * 1024 * 2; // 2MB

            _logger.LogInformation($"Uploading file {file_name} (Chunk Size = {chunk_size} bytes)");

            // Upload the document with indexes
            document = file_cabinet.ChunkUploadDocument(document, new FileInfo(file_name), chunk_size);

            // new_document_id stays 0 on every failure path, so 0 together with a false result
            // means nothing was stored.
            new_document_id = document.Id;
            success = true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            _logger.LogWarning($"StoreDocument Error: {ex.Message}");
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Upload a new version of a document / create a file cabinet revision
    /// </summary>
    /// <param name="file_path"></param>
    /// <param name="file_cabinet_name"></param>
    /// <param name="document_id"></param>
    /// <param name="new_document_id"></param>
    /// <returns></returns>
    public bool UploadNewVersion(string file_path, string file_cabinet_name, long document_id, out long new_document_id)
    {
        bool success = false;

        new_document_id = 0;

        try
        {
            // Locate the file cabinet within the organisation
            _logger.LogInformation($"Searching for file cabinet: {file_cabinet_name}");
            
            var file_cabinet = GetFileCabinetByName(file_cabinet_name);

            if (file_cabinet == null)
            {
                throw new Exception($"Unable to find FileCabinet {file_cabinet_name}");
            }

            // Get the document details by doc id
            _logger.LogInformation($"Loading document by id: {document_id}");
            // The id is narrowed to int for the client call, so ids above int.MaxValue wrap
            // around. Result blocks the calling thread until the request completes.
            Document document = (Document)_session!.GetFromDocumentForDocumentAsync((int)document_id, file_cabinet.Id).Result;

            // An existing checkout has to be cancelled before the checkout below, and any changes
            // pending in that checkout are thrown away.
            if (document.Flags.IsCheckedOut || document.VersionStatus == VersionManagementStatus.CheckedOut)
            {
                // If document is checked out, document checkin needs to be ensured before

                document.PutToProcessDocumentActionRelationForDocument(
                                                        new DocumentActionInfo
                                                        {
                                                            DocumentAction = DocumentAction.CancelCheckout
                                                        });
            }

            // Check out the document
            var check_out_result = _session.EasyCheckOutToFileSystemAsync(file_cabinet.Id, (int)document_id).Result;

            _logger.LogInformation($"Creating revision file {file_path}");

            // Check in the new version
            var check_in_param = new CheckInActionParameters
            {
                DocumentVersion = new DocumentVersion
                {
                    // Supply version info for a revision
                    Major = document.Version.Major + 1
                }
            };

            // The name must be the encoded file name returned by the checkout, which ties the
            // check-in to that checkout. The content type is kept from the stored document.
            var upload_info = new UploadInfo(new FileInfo(file_path), check_out_result.EncodedFileName, document.ContentType);

            var new_version = (Document)_session.EasyCheckInFromFileSystemAsync(upload_info, check_in_param).Result;

            // Get the document from the new version
            var new_document = new_version.GetDocumentFromSelfRelation();

            // Get the latest revision for the document
            var latest_rev = new_document.GetDocumentFromLatestVersionRelation();

            // The id returned is the latest version's, which can differ from document_id.
            new_document_id = latest_rev.Id;
            success = true;
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
            _logger.LogWarning($"UploadNewVersion Error: {ex.Message}");
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Returns true if the _session object is not null and therefore believed to be still connected
    /// </summary>
    /// <returns></returns>
    public bool IsConnected()
    {
        // This only tests for a session object; it does not contact the server.
        return (_session != null);
    }

    /// <summary>
    /// IDisposable
    /// </summary>
    public void Dispose()
    {
    }
}
