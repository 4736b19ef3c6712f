/*
 * Wraps one TRIM SDK database connection and the record operations that run against it. Connect
 * builds a Database from ConnectionOptions, applies credentials chosen by authentication method,
 * optionally swaps in an impersonated database, and opens it into the shared _database field. The
 * record methods open records through that field, so Connect must succeed before any of them is
 * called. Those methods replace a record's document, add a rendition or a version, create a new
 * record, or read record info and field values. They report failure through return values and
 * error message parameters, and catch exceptions instead of letting them escape.
 */
using System.Runtime.Versioning;
using TRIM.SDK;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.TrimNet.NetClient;

public partial class RecordsManagerClient : IRecordsManagerClient, IDisposable
{
    /// <summary>
    /// The connection used by every record method. It is null before Connect, after a failed
    /// Connect and after Disconnect. When impersonation is requested, it holds the spawned
    /// impersonated database rather than the one first built.
    /// </summary>
    private Database? _database;
    /// <summary>
    /// Set to the impersonated login in Connect and reset to an empty string in Disconnect.
    /// </summary>
    private string _impersonatedLoginName;
    private bool _isDisposed = false;

    /// <summary>
    /// Settable after construction. Every method writes its progress and warnings through it.
    /// </summary>
    public ILogger? Logger { get ; set ; }

    /// <summary>
    /// Only code in the same assembly can construct this. The constructor opens no connection, so
    /// Connect has to be called before the record methods.
    /// </summary>
    internal RecordsManagerClient(ILogger? log)
    {
        Logger = log;
    }

    /// <summary>
    /// Returns (true, null) once the database reports connected. Otherwise it returns false with a
    /// message, after disposing _database and setting it to null so IsDatabaseConnected and the
    /// record methods see no connection.
    /// </summary>
    public (bool success, string? error_message) Connect(ConnectionOptions options)
    {
        try
        {
            // Releases any earlier connection first, so calling Connect again replaces the old
            // database instead of leaving it open.
            Disconnect();

            // AutoConnect is off so the connection opens only at the explicit Connect call below,
            // after credentials and impersonation have been applied.
            _database = new Database()
            {
                Id = options.DatabaseId,
                WorkgroupServerURL = options.WorkgroupServerUrl,
                AuthenticationMethod = AuthenticationMethodConverter.Convert(options.AuthenticationMethod),
                AutoConnect = false
            };

            //set client id and other stuff for OAuth
            switch (options.AuthenticationMethod)
            {
                // The three OAuth-style methods pass ClientId and ClientSecret as the credential
                // pair, but only when ClientId is non-empty. With an empty ClientId no credentials
                // are set here.
                case AuthenticationMethods.Adfs:
                case AuthenticationMethods.GoogleApps:
                case AuthenticationMethods.OpenIdConnect:
                    if (!string.IsNullOrEmpty(options.ClientId))
                    {
                        Logger.LogInformation("Setting authentication credentials: ClientId='{ClientId}'", options.ClientId);
                        _database.SetAuthenticationCredentials(options.ClientId, options.ClientSecret);
                    }

                    //set TrustedUser if used - requires the workgroup server config file to have a corresponding entry
                    if (!string.IsNullOrEmpty(options.TrustedUser))
                    {
                        Logger.LogInformation("Setting trusted user '{TrustedUser}'", options.TrustedUser);
                        _database.TrustedUser = options.TrustedUser;
                    }

                    break;

                // Windows credentials are set only when UserName is non-empty. Any authentication
                // method not listed in this switch gets no explicit credentials at all.
                case AuthenticationMethods.ExplicitWindows:
                    if (!string.IsNullOrEmpty(options.UserName))
                    {
                        Logger.LogInformation("Setting authentication credentials: UserName='{UserName}'", options.UserName);
                        _database.SetAuthenticationCredentials(options.UserName, options.Password);
                    }

                    break;
            }

            // The field is replaced by the spawned database, so the Connect call below runs on the
            // impersonated database, not the one configured above.
            if (!string.IsNullOrEmpty(options.ImpersonateUser))
            {
                Logger.LogInformation("Impersonating login '" + options.ImpersonateUser + "'");
                _database = _database.SpawnImpersonatedDatabase(options.ImpersonateUser);
                _impersonatedLoginName = options.ImpersonateUser;
            }

            Logger.LogInformation("Attempting connection to database");
            // Opens the connection only now that credentials and any impersonation are in place.
            // It then waits 100 ms before IsConnected is read.
            _database.Connect();
            Thread.Sleep(100);

            Logger.LogDebug("Verifying connection to database");
            // A false IsConnected is treated as a failure: the database is disposed and cleared so
            // no half-open object stays in the field.
            if (_database.IsConnected)
            {
                return (true, null);
            }
            else
            {
                var message = "Could not connect to the database.";
                Logger.LogWarning(message);
                _database.Dispose();
                _database = null;
                return (false, message);
            }
        }
        catch (Exception ex)
        {
            // Any exception while building, authenticating, impersonating or connecting is logged.
            // It is returned as the exception message, and whatever database was assigned is
            // disposed and cleared.
            Logger.LogWarning(ex, ex.ToString());
            _database?.Dispose();
            _database = null;
            return (false, ex.Message);
        }
    }

    /// <summary>
    /// Does nothing when no database is held, so a second call is a no-op. It calls Disconnect only
    /// if still connected, but disposes and clears the field either way. Exceptions are logged and
    /// swallowed; if one occurs before the field is cleared, _database keeps its value.
    /// </summary>
    public void Disconnect()
    {
        try
        {
            if (_database != null)
            {
                if (_database.IsConnected)
                {
                    Logger.LogDebug("Disconnecting Database");
                    _database.Disconnect();
                }
                _impersonatedLoginName = "";
                _database.Dispose();
                _database = null;
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
        }
    }

    /// <summary>
    /// Returns true only when a database is held, its Id matches case-insensitively and it reports
    /// connected. For example, "DB1" matches an Id of "db1", while "DB2" or no connection gives
    /// false.
    /// </summary>
    public bool IsDatabaseConnected(string database_id)
    {
        bool is_connected = false;
        try
        {
            if ((_database != null) && string.Compare(database_id, _database.Id, true) == 0)
            {
                Logger.LogDebug("Checking if database is still connected");
                is_connected = _database.IsConnected;
            }
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
            is_connected = false;
        }
        return is_connected;
    }

    /// <summary>
    /// Replaces the electronic document of an existing record. Each step runs only while success is
    /// still true, so error_message keeps the first failure and later steps are skipped.
    /// record_info is set only when every step, including Save, succeeds.
    /// </summary>
    public bool ReplaceRecord(
        string document_path,
        long record_uri,
        ref string? error_message,
        out RecordInfo? record_info)
    {
        bool result = false;
        record_info = null;
        // Starts as an empty string rather than null, so a caller sees "" on success.
        error_message = "";

        try
        {
            bool success = true;

            // first open the record in the workplace
            Record rec = new Record(_database, record_uri);
            if (rec == null)
            {
                error_message = "Record number not found";
                success = false;
            }

            // A non-empty CheckedOutPath means the record is checked out, and replacement is
            // refused.
            if (success && !string.IsNullOrEmpty(rec.CheckedOutPath))
            {
                error_message = "This is currently checked out";
                success = false;
            }

            if (success && !rec.IsElectronic)
            {
                // Paper records have no electronic document to replace, so they are rejected here.
                error_message = "This option is not allowed for paperdocs";
                success = false;
            }

            // now try to get the doc into TEMP then delete it (we don't need it)
            if (success)
            {
                // Downloads the current document to the temp folder only to test that it can be
                // retrieved. The copy is deleted before the error code is read, so no local file
                // is left whichever way the check goes.
                string localFile = rec.GetDocument("%TEMP%", true, "", "");
                if (File.Exists(localFile))
                {
                    Logger.LogDebug("Deleting temporary file: " + localFile);
                    File.Delete(localFile);
                }

                if (rec.Error.ErrorCode != 0)
                {
                    error_message = rec.ErrorMessage;
                    success = false;
                }
            }

            // if ready, then check if the extensions are different and warn the international version users
            if (success)
            {
                // The extension is compared case-insensitively without its dot. For example,
                // "report.docx" against a stored "DOC" logs "from DOC to DOCX", while "pdf"
                // against "PDF" logs nothing. A mismatch is only logged and never stops the
                // replacement.
                string ext = Path.GetExtension(document_path);
                ext = ext.TrimStart(new char[] { '.' });

                if (string.Compare(rec.Extension, ext, true) != 0)
                {
                    string msg = "Your new document is changing the file type from "
                                 + rec.Extension.ToUpper()
                                 + " to " + ext.ToUpper();
                    Logger.LogInformation(msg);
                }
            }

            // if ready, attach the new file
            if (success)
            {
                Logger.LogInformation("Document.SetAsFile " + document_path);
                InputDocument doc = new InputDocument();
                doc.SetAsFile(document_path);

                Logger.LogInformation("Executing Record.SetDocument");
                // The second argument is false here. AttachVersion passes !replace_existing in the
                // same position.
                rec.SetDocument(doc, false, false, "");
            }

            // save
            if (success)
            {
                Logger.LogInformation("Executing Record.Save");
                // Save reports problems through rec.Error rather than an exception, so the error
                // code is checked right after it.
                rec.Save();
                if (rec.Error.ErrorCode != 0)
                {
                    error_message = "Save failed - " + rec.ErrorMessage;
                    success = false;
                }
            }

            // fetch record info
            if (success)
            {
                Logger.LogInformation("Parsing record info");
                record_info = RecordInfo.FromRecord(rec);
            }

            result = success;
        }
        catch (Exception ex)
        {
            error_message = "ReplaceRecord Exception: " + ex.Message;
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Adds the file as a child rendition of an existing record. It returns early on the first
    /// failure instead of using a success flag, and leaves error_message null on success, unlike
    /// the empty string the other update methods use.
    /// </summary>
    public bool AttachRendition(
        IntPtr parent_handle,
        string document_path,
        long record_uri,
        string notes_text,
        string? rendition_description,
        ref string? error_message,
        out RecordInfo? record_info)
    {
        record_info = null;
        error_message = null;

        try
        {
            Logger.LogInformation("Getting record by URI {Uri}", record_uri);
            Record? rec = new Record(_database, record_uri);

            if (rec == null)
            {
                error_message = $"Could not get record with URI = {record_uri}";
                return false;
            }

            if (!string.IsNullOrEmpty(rec.CheckedOutPath))
            {
                error_message = $"Record is currently checked out";
                return false;
            }

            // The rendition type is chosen from the document path before the upload.
            RenditionType renditionType = GetRenditionType(document_path);
            
            Logger.LogInformation("Uploading file '{Path}' as new rendition of type {Type}. Description='{Description}'", 
                document_path, renditionType, rendition_description);
            
            rec.ChildRenditions.NewRendition(document_path, renditionType, rendition_description);

            // Notes are applied after the rendition is added, so the single Save below commits
            // both together.
            if (!string.IsNullOrEmpty(notes_text))
            {
                Logger.LogInformation("Applying record notes with rendition enabled");
                ApplyRecordNotes(rec, notes_text);
            }

            Logger.LogInformation("Saving record changes");
            rec.Save();
            
            // A non-zero error code after Save makes the call fail with the SDK message, and
            // record_info stays null.
            if (rec.Error.ErrorCode != 0)
            {
                error_message = $"Save failed - {rec.ErrorMessage}";
                return false;
            }
            
            Logger.LogInformation("Parsing record info");
            record_info = RecordInfo.FromRecord(rec);
            return true;
        }
        catch (Exception ex)
        {
            // Unlike ReplaceRecord and AttachVersion, this catch also logs the exception before
            // returning its message.
            Logger.LogWarning(ex, ex.ToString());
            error_message = "AttachRendition Exception: " + ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Adds the file as a new version or replaces the current document, depending on
    /// replace_existing. Unlike ReplaceRecord, paper records are not rejected: the retrieval test
    /// and extension check run only for electronic records. Steps are gated by success, as in
    /// ReplaceRecord.
    /// </summary>
    public bool AttachVersion(
        IntPtr parent_handle,
        string document_path,
        long record_uri,
        string notes_text,
        bool replace_existing,
        ref string? error_message,
        out RecordInfo? record_info)
    {
        bool result = false;
        record_info = null;
        error_message = "";

        try
        {
            bool success = true;

            // first open the record in the workplace
            Logger.LogInformation("Getting record by URI = " + record_uri);
            Record rec = new Record(_database, record_uri);
            if (rec == null)
            {
                error_message = "Could not get record with URI = " + record_uri;
                success = false;
            }

            if (success && !string.IsNullOrEmpty(rec.CheckedOutPath))
            {
                error_message = "This is currently checked out";
                success = false;
            }

            // now try to get the doc into TEMP then delete it (we don't need it)
            if (success && rec.IsElectronic)
            {
                string localFile = rec.GetDocument("%TEMP%", true, "", "");
                if (File.Exists(localFile))
                {
                    Logger.LogDebug("Deleting temporary file: " + localFile);
                    File.Delete(localFile);
                }

                if (rec.Error.ErrorCode != 0)
                {
                    error_message = "Get document failed - " + rec.ErrorMessage;
                    success = false;
                }

                // if ready, then check if the extensions are different and warn the international version users
                if (success)
                {
                    string ext = Path.GetExtension(document_path);
                    ext = ext.TrimStart(new char[] { '.' });

                    if (string.Compare(rec.Extension, ext, true) != 0)
                    {
                        string msg = "Your new document is changing the file type from "
                                     + rec.Extension.ToUpper()
                                     + " to " + ext.ToUpper();
                        Logger.LogInformation(msg);
                    }
                }
            }

            // if ready, then add notes to the record prior to adding version (because the version means you can't add notes anymore!)
            if (success)
            {
                if (!string.IsNullOrEmpty(notes_text))
                {
                    Logger.LogInformation("Applying record notes");
                    ApplyRecordNotes(rec, notes_text);
                }

                // if ready, attach the new file
                Logger.LogInformation("Document.SetAsFile " + document_path);
                InputDocument doc = new InputDocument();
                doc.SetAsFile(document_path);

                Logger.LogInformation("Executing Record.SetDocument");
                // replace_existing true passes false, the same as ReplaceRecord. replace_existing
                // false passes true.
                rec.SetDocument(doc, !replace_existing, false, "");
            }

            // save
            if (success)
            {
                Logger.LogInformation("Executing Record.Save");
                rec.Save();
                // Save errors come back through rec.Error and are turned into a "Save failed"
                // message.
                if (rec.Error.ErrorCode != 0)
                {
                    error_message = "Save failed - " + rec.ErrorMessage;
                    success = false;
                }
            }

            // fetch record info
            if (success)
            {
                Logger.LogInformation("Parsing record info");
                record_info = RecordInfo.FromRecord(rec);
            }

            result = success;
        }
        catch (Exception ex)
        {
            error_message = "AttachVersion Exception: " + ex.Message;
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Builds and saves a new record. It returns Success, Error, or Cancel when the property editor
    /// is dismissed. Every step is gated by success, and record_info is set only after the final
    /// save succeeds. Steps 7 and 8 call Save themselves, so when inheritance is requested the
    /// record is already saved before the property editor is shown; Cancel there skips only the
    /// final save.
    /// </summary>
    public TrimActionResult CreateRecord(
        IntPtr parent_handle,
        string document_path,
        CreateRecordOptions options,
        bool show_ui,
        ref string? error_message,
        out RecordInfo? record_info)
    {
        TrimActionResult result = TrimActionResult.Success;
        error_message = null;
        record_info = null;

        try
        {
            bool success = true;
            RecordType? old_record_type = null;
            Record? record = null;
            Record? original_record = null;

            // --- STEP 1: Resolve the record type ---
            Logger.LogInformation($"Getting record type - {options.RecordType}");
            // Only types that pass the records-or-containers filter are accepted. A null result
            // means the name did not resolve, and the method ends with Error.
            old_record_type = GetRecordType(options.RecordType, RecordTypeFilter.ETofRecordsOrContainers);
            if (old_record_type == null)
            {
                error_message = $"An invalid record type '{options.RecordType}' was specified.";
                result = TrimActionResult.Error;
                success = false;
            }

            // --- STEP 2: Create the record ---
            if (success)
            {
                Logger.LogInformation("Creating record object");
                record = new Record(old_record_type);
                if (record == null)
                {
                    error_message = "Unable to create new record object.";
                    result = TrimActionResult.Error;
                    success = false;
                }
            }

            // --- STEP 3: Set the title ---
            if (success)
            {
                // With DefaultTitleToFileName and a path such as "C:\docs\Minutes.docx", the title
                // becomes "Minutes". Otherwise DefaultTitle is used, even when a path is given. A
                // TITLE entry in step 7 can overwrite either value.
                if (options.DefaultTitleToFileName && !string.IsNullOrEmpty(document_path))
                {
                    Logger.LogInformation("Setting record title to filename (no ext)");
                    record.Title = Path.GetFileNameWithoutExtension(document_path);
                }
                else
                {
                    Logger.LogInformation("Setting record title to default value");
                    record.Title = options.DefaultTitle;
                }
            }

            // --- STEP 4: Set container if specified ---
            if (success && !string.IsNullOrWhiteSpace(options.DefaultContainer))
            {
                Logger.LogInformation($"Getting container - {options.DefaultContainer}");
                // The container is looked up by its record number string. A CONTAINER entry in
                // step 7 can later replace it.
                Record container = new Record(_database, options.DefaultContainer);
                if (container != null)
                {
                    record.SetContainer(container, true);
                    Logger.LogInformation("Record Container set to = " + container.Number);
                }
                else
                {
                    error_message = "Failed to set the default container";
                    result = TrimActionResult.Error;
                    success = false;
                }
            }

            // --- STEP 5: Set date and field defaults ---
            if (success)
            {
                // Builds today's date plus the current hour and minute, dropping seconds. For
                // example, at 14:37:52 DateCreated becomes 14:37:00.
                DateTime now_time = DateTime.Today;
                now_time = now_time.AddHours(DateTime.Now.Hour);
                now_time = now_time.AddMinutes(DateTime.Now.Minute);
                record.DateCreated = now_time;

                // A custom field is set only when both the field name and the value are non-blank.
                // Otherwise the step is skipped without an error.
                if (!string.IsNullOrWhiteSpace(options.InField) && !string.IsNullOrWhiteSpace(options.UseValue))
                {
                    FieldDefinition fd = new FieldDefinition(_database, options.InField);
                    if (fd != null)
                    {
                        Logger.LogInformation("Settings custom field value");
                        record.SetFieldValue(fd, new UserFieldValue(options.UseValue));
                    }
                    else
                    {
                        error_message = "Failed to find the field called " + options.InField;
                        result = TrimActionResult.Error;
                        success = false;
                    }
                }
            }

            // --- STEP 6: Resolve parent record for inheritance and relationships ---
            if (success && options.ParentRecordUri > 0)
            {
                Logger.LogInformation("Getting parent record, uri=" + options.ParentRecordUri);
                original_record = new Record(_database, options.ParentRecordUri);
            }

            // --- STEP 7: Inherit SDF values ---
            if (success && !string.IsNullOrWhiteSpace(options.InheritSDFValues) && original_record != null)
            {
                Logger.LogInformation("Applying Inherited SDF values");
                // The list is split on "||" with empty entries dropped, and each name is
                // upper-cased. For example, "Author||title||" yields AUTHOR and TITLE. An unknown
                // name sets Error but the loop goes on, so the last unknown name sets the message,
                // and the Save after the loop still runs.
                var items = options.InheritSDFValues.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in items)
                {
                    var name = item.ToUpper();
                    switch (name)
                    {
                        // Author, container and retention schedule are copied only when the parent
                        // has one. Title is always copied.
                        case "AUTHOR":
                            if (original_record.Author != null)
                            {
                                Logger.LogInformation("Inheriting SDF value " + original_record.Author.FullFormattedName + " for field " + name + " from existing record " + original_record.Number);
                                record.Author = original_record.Author;
                            }
                            break;
                        case "CONTAINER":
                            if (original_record.Container != null)
                            {
                                Logger.LogInformation("Inheriting SDF value " + original_record.Container.Number + " for field " + name + " from existing record " + original_record.Number);
                                record.Container = original_record.Container;
                            }
                            break;
                        case "RETENTION SCHEDULE":
                            if (original_record.RetentionSchedule != null)
                            {
                                Logger.LogInformation("Inheriting SDF value " + original_record.RetentionSchedule.Name + " for field " + name + " from existing record " + original_record.Number);
                                record.RetentionSchedule = original_record.RetentionSchedule;
                            }
                            break;
                        case "TITLE":
                            Logger.LogInformation("Inheriting SDF value " + original_record.Title + " for field " + name + " from existing record " + original_record.Number);
                            record.Title = original_record.Title;
                            break;
                        default:
                            error_message = "Currently unsupported SDF field " + name;
                            result = TrimActionResult.Error;
                            success = false;
                            break;
                    }
                }
                Logger.LogInformation("Saving inherited SDF values");
                record.Save();
            }

            // --- STEP 8: Inherit UDF values ---
            if (success && !string.IsNullOrWhiteSpace(options.InheritUDFValues) && (original_record != null))
            {
                Logger.LogInformation("Applying Inherited UDF values");
                var items = options.InheritUDFValues.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in items)
                {
                    var name = item.ToUpper();
                    // Field names are upper-cased before lookup. The parent's value is copied as
                    // returned, and a lookup failure sets Error without stopping the loop or the
                    // Save below.
                    FieldDefinition fd = new FieldDefinition(_database, name);
                    if (fd != null)
                    {
                        var val = original_record.GetFieldValue(fd);
                        Logger.LogInformation($"Inheriting UDF value {val} for field {name} from existing record {original_record.Number}");
                        record.SetFieldValue(fd, val);
                    }
                    else
                    {
                        error_message = "Inherit UDF value failed, unable to find the field called " + name;
                        result = TrimActionResult.Error;
                        success = false;
                    }
                }
                Logger.LogInformation("Saving inherited UDF values");
                record.Save();
            }

            // --- STEP 9: Apply notes and set document ---
            if (success)
            {
                if (!string.IsNullOrEmpty(options.NotesText))
                {
                    Logger.LogInformation("Applying record notes");
                    ApplyRecordNotes(record, options.NotesText);
                }

                // The document is attached only when the path is non-empty and the file exists. A
                // missing file leaves the record without a document and sets no error.
                if (!string.IsNullOrEmpty(document_path) && File.Exists(document_path))
                {
                    Logger.LogInformation("Setting document file");
                    InputDocument doc = new InputDocument();
                    doc.SetAsFile(document_path);
                    record.SetDocument(doc, false, false, "");
                }
            }

            // --- STEP 10: Apply Relationship ---
            if (success && (original_record != null))
            {
                // RedactionOf and RelatedTo each attach their SDK relationship. Any other value
                // attaches nothing, though the error code below is still checked.
                switch (options.ParentRelationship)
                {
                    case RelationshipType.RedactionOf:
                        Logger.LogInformation("Applying Relationship between this redacted record and the original record");
                        record.AttachRelationship(original_record, RecordRelationshipType.IsRedactedVersionOfRecord);
                        break;
                    case RelationshipType.RelatedTo:
                        Logger.LogInformation("Applying Relationship between this record and the original record");
                        record.AttachRelationship(original_record, RecordRelationshipType.RelatedTo);
                        break;
                }

                if (record.Error.ErrorCode != 0)
                {
                    error_message = "Attach Relationship failed - " + record.ErrorMessage;
                    result = TrimActionResult.Error;
                    success = false;
                }
            }

            // --- STEP 11: Make as Final ---
            if (success && options.MakeRecord)
            {
                Logger.LogInformation("Finalising Record, retaining any prior versions");
                // Finalisation is requested only when MakeRecord is set, and its result is checked
                // through the record's error code.
                record.SetAsFinal(false);

                if (record.Error.ErrorCode != 0)
                {
                    error_message = "Finalising Record failed - " + record.ErrorMessage;
                    result = TrimActionResult.Error;
                    success = false;
                }
            }

            // The property editor is shown only when every earlier step succeeded and show_ui is
            // true. If EditModal returns false, the result is Cancel, the final save is skipped,
            // and error_message stays null.
            if (success & show_ui)
            {
                Logger.LogInformation("Showing record properties UI");
                if (!PropertyEditor.EditModal(parent_handle, record))
                {
                    result = TrimActionResult.Cancel;
                    success = false;
                }
            }

            // Save
            if (success)
            {
                Logger.LogInformation("Saving record");
                // This is the save that commits the title, fields, document, relationship and
                // finalisation. Its error code decides whether record_info is filled.
                record.Save();
                if (record.Error.ErrorCode != 0)
                {
                    error_message = "Save failed - " + record.ErrorMessage;
                    result = TrimActionResult.Error;
                    success = false;
                }
            }

            // Fetch record info
            if (success)
            {
                Logger.LogInformation("Parsing record info");
                record_info = RecordInfo.FromRecord(record);
            }
        }
        catch (Exception ex)
        {
            // Any exception becomes Error with a prefixed message, and record_info stays null.
            error_message = "CreateRecord Exception: " + ex.Message;
            result = TrimActionResult.Error;
        }

        return result;
    }

    /// <summary>
    /// Returns what RecordInfo.FromRecord builds for the record at that URI, or null if opening or
    /// parsing throws. The exception is logged.
    /// </summary>
    public RecordInfo? GetRecordInfoByUri(long record_uri)
    {
        RecordInfo? rec_info = null;
        try
        {
            rec_info = RecordInfo.FromRecord(new Record(_database, record_uri));
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
        }

        return rec_info;
    }

    /// <summary>
    /// Same as the URI lookup, but opens the record by its number string.
    /// </summary>
    public RecordInfo? GetRecordInfoByNumber(string record_number)
    {
        RecordInfo? rec_info = null;
        try
        {
            rec_info = RecordInfo.FromRecord(new Record(_database, record_number));
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
        }

        return rec_info;
    }

    /// <summary>
    /// Opens the record by number and hands it to GetRecordPropertyValue for the named field. It
    /// returns null after logging if anything throws.
    /// </summary>
    public string? GetRecordFieldValue(string record_number, string field_name)
    {
        try
        {
            Record rec = new Record(_database, record_number);
            if (rec == null)
            {
                Logger.LogWarning("Record not found: " + record_number);
                return null;
            }

            return GetRecordPropertyValue(rec, field_name);
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, ex.ToString());
            return null;
        }
    }
}
