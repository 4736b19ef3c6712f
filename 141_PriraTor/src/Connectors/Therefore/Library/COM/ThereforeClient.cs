/*
 * Wraps one Therefore API COM server connection. Its methods connect, let the user pick documents,
 * categories and case definitions in dialogs, download and import documents, add versions and run
 * full-text searches. Most methods catch exceptions, log them as warnings and return a
 * ClientResult: Ok with a value, Cancel when a dialog is dismissed, or Error with the exception
 * message. Connect must run before the other instance calls, because they all pass the shared
 * _server object. That includes the CategoryClient and CaseDefinitionClient objects built here,
 * which also receive this client. Each document operation creates its own TheDocument and releases
 * it in a finally block.
 */
using PriraTor.Connectors.Therefore.Library.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Therefore.API;

namespace PriraTor.Connectors.Therefore.Library.COM
{
    /// <summary>
    /// Client to manage Theretore-api COM connection
    /// </summary>
    public class ThereforeClient : IThereforeClient
    {
        /// <summary>
        /// Shared with every CategoryClient and CaseDefinitionClient this class creates, so their
        /// log output goes to the same logger.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Created once in the constructor and not connected until Connect succeeds; every API call
        /// here and every category client built here uses this same instance.
        /// </summary>
        private readonly TheServer _server;

        /// <summary>
        /// Set only when Connect is given an explicit user name, so both stay null after a
        /// current-user connection. They are never cleared, so a later current-user Connect keeps
        /// the earlier values.
        /// </summary>
        private string _username;
        private string _password;

        /// <summary>
        /// Connected user name (blank for current user)
        /// </summary>
        public string Username => _username;

        /// <summary>
        /// Connected user password (blank for current user)
        /// </summary>
        public string Password => _password;

        /// <summary>
        /// Whether the client is connected
        /// </summary>
        public bool IsConnected => _server.Connected;

        /// <summary>
        /// ThereforeClient constructor
        /// </summary>
        /// <param name="logger"></param>
        public ThereforeClient(ILogger logger)
        {
            // The constructor only creates the COM server object; no connection is attempted until
            // Connect is called.
            _logger = logger;
            _server = new TheServer();
        }

        /// <summary>
        /// Connect to the server
        /// </summary>
        /// <param name="connection_info"></param>
        /// <returns></returns>
        public ClientResult<bool> Connect(ConnectionParams connection_info)
        {
            try
            {
                _logger.LogInformation("Initialising Therefore class");

                // A null or empty user name selects the current-user overload, and the password is
                // ignored in that case.
                if (string.IsNullOrEmpty(connection_info.Username))
                {
                    _logger.LogInformation("Connecting to server as current user");
                    _server.Connect(TheClientType.CustomApplication);
                }
                else
                {
                    _logger.LogInformation($"Connecting to server as user '{connection_info.Username}'");
                    _server.Connect(TheClientType.CustomApplication, connection_info.Username, connection_info.Password);
                    // These are stored only after the server's Connect returned without throwing,
                    // so a failed attempt leaves any earlier credentials in place.
                    _username = connection_info.Username;
                    _password = connection_info.Password;
                }

                // The value is the server's own connected flag rather than a literal true, so
                // Ok(false) is possible; callers need to check Value as well as Success.
                return ClientResult<bool>.Ok(IsConnected);
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the caller receives only
                // ex.Message inside the Error result.
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<bool>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Disconnect from the server
        /// </summary>
        /// <returns></returns>
        public void Disconnect()
        {
            _logger.LogInformation("Disconnecting from server");
            // Unlike the other instance methods, this call is not wrapped in try/catch, so any
            // exception from the server reaches the caller.
            _server.Disconnect(true);
        }

        /// <summary>
        ///  Check that client is installed
        /// </summary>
        /// <returns></returns>
        public static bool IsClientInstalled()
        {
            // Static and needs no connection. It only tests whether this type library registration
            // key exists under HKEY_CLASSES_ROOT; OpenSubKey returns null when the key is missing,
            // which gives false.
            return Registry.ClassesRoot.OpenSubKey(@"TypeLib\{37687F89-8603-4E42-A5F4-4FBAB011D5F3}\3.0\0") != null;
        }

        /// <summary>
        /// Allow user to select document
        /// </summary>
        /// <returns></returns>
        public ClientResult<(int, int)> SelectDocument()
        {
            // Created before the try so the finally block can always Close it. If this constructor
            // throws, the exception goes to the caller instead of becoming an Error result.
            var selector = new TheDocument();
            try
            {
                var id = 0;
                // Both locals are overwritten by the out parameters of SelectDocument; the initial
                // values only matter for the compiler's definite-assignment rule.
                var stream_no = -1;

                _logger.LogInformation("Showing SelectDocument dialog");
                selector.SelectDocument(0, _server, out id, out stream_no);
                // An id of zero or less is treated as the user cancelling, which gives Cancel
                // rather than Error. A negative stream number returned with a valid id is handled
                // later by DownloadDocument.
                if (id > 0)
                {
                    return ClientResult<(int id, int stream_no)>.Ok((id, stream_no));
                }

                return ClientResult<(int id, int stream_no)>.Cancel();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<(int id, int stream_no)>.Error(ex.Message);
            }
            finally
            {
                // Runs on every path, including the Ok and Cancel returns above, so the selector
                // is closed before the caller sees the result.
                selector.Close();
            }
        }

        /// <summary>
        /// Download the document
        /// </summary>
        /// <param name="document_id"></param>
        /// <param name="stream_no"></param>
        /// <param name="output_folder"></param>
        /// <returns></returns>
        public ClientResult<string> DownloadDocument(int document_id, int stream_no, string output_folder)
        {
            // A fresh document object per call, disposed in the finally block whether extraction
            // succeeds or fails.
            var doc = new TheDocument();
            try
            {
                _logger.LogInformation($"Retrieving document by id '{document_id}'");
                doc.Retrieve(document_id, "", _server);

                // A negative stream number falls back to the first stream. For example, the -1
                // that SelectDocument can pass on becomes 0.
                if (stream_no < 0)
                {
                    stream_no = 0;
                }

                _logger.LogInformation($"Extracting file stream {stream_no}");
                // The file is written into output_folder, and the path the API returns becomes the
                // result value.
                var file = doc.ExtractStream(stream_no, output_folder);

                _logger.LogInformation($"File extracted to '{file}'");
                return ClientResult<string>.Ok(file);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<string>.Error(ex.Message);
            }
            finally
            {
                doc.Dispose();
            }
        }

        /// <summary>
        /// Get names of all categories with archive permission
        /// </summary>
        /// <returns></returns>
        public ClientResult<List<string>> GetCategoryNames()
        {
            try
            {
                _logger.LogInformation($"Getting category names with archive permission");
                // Only categories the connected user may archive into are listed. A returned item
                // that is not a TheFolderItem makes Cast throw, which becomes an Error result.
                var folder_items = _server.GetCategories(ThePermissionType.CategoryArchivePermission);
                // Only the names are kept; GetCategories later reloads each category by this name.
                return ClientResult<List<string>>.Ok(folder_items.Cast<TheFolderItem>().Select(x => x.Name).ToList());
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<List<string>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Allow user to select category
        /// </summary>
        /// <returns></returns>
        public ClientResult<(string, int)> SelectCategory()
        {
            try
            {
                var category_name = "";
                var category_id = 0;

                _logger.LogInformation("Showing SelectCategory dialog");
                // The dialog returns the id and supplies the name through the out parameter. An id
                // of zero or less counts as a cancel, and the name is then discarded.
                category_id = _server.ShowCategorySelectionDialog(ThePermissionType.CategoryArchivePermission, 0, out category_name);
                if (category_id > 0)
                {
                    return ClientResult<(string name, int id)>.Ok((category_name, category_id));
                }

                return ClientResult<(string name, int id)>.Cancel();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<(string name, int id)>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Load category information by category name
        /// </summary>
        /// <param name="category_name"></param>
        /// <returns></returns>
        public ClientResult<ICategoryClient> GetCategory(string category_name)
        {
            try
            {
                _logger.LogInformation($"Getting category by name '{category_name}'");
                // Load throws when no category matches the name, and the catch turns that into an
                // Error result.
                var category = new TheCategory();
                category.Load(category_name, _server);
                // The loaded category is handed to a CategoryClient together with this client and
                // the shared server, so that object keeps using the same connection.
                return ClientResult<ICategoryClient>.Ok(new CategoryClient(_logger, this, _server, category));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<ICategoryClient>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Load category information by category ID
        /// </summary>
        /// <param name="category_id"></param>
        /// <returns></returns>
        public ClientResult<ICategoryClient> GetCategory(int category_id)
        {
            try
            {
                _logger.LogInformation($"Getting category by id '{category_id}'");
                // Same as the name overload, except the category is looked up by its numeric id.
                var category = new TheCategory();
                category.Load(category_id, _server);
                return ClientResult<ICategoryClient>.Ok(new CategoryClient(_logger, this, _server, category));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<ICategoryClient>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Load all categories
        /// </summary>
        /// <returns></returns>
        public ClientResult<List<ICategoryClient>> GetCategories()
        {
            try
            {
                // Works in two passes: first the archive-permitted names, then one server load per
                // name. The cost therefore grows with the number of categories.
                var category_names = GetCategoryNames();
                var categories = new List<ICategoryClient>();
                if (!category_names.Success)
                {
                    return ClientResult<List<ICategoryClient>>.Error(category_names.ErrorMessage);
                }

                // The first category that fails to load aborts the loop, and the categories
                // already loaded are discarded. An empty name list gives Ok with an empty list.
                foreach (var item in category_names.Value)
                {
                    var result = GetCategory(item);
                    if (result.Success)
                    {
                        categories.Add(result.Value);
                    }
                    else
                    {
                        return ClientResult<List<ICategoryClient>>.Error(result.ErrorMessage);
                    }
                }

                return ClientResult<List<ICategoryClient>>.Ok(categories);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<List<ICategoryClient>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Allow user to select case definition
        /// </summary>
        /// <returns></returns>
        public ClientResult<int> SelectCaseDefinition()
        {
            try
            {
                var case_definition_id = 0;

                _logger.LogInformation("Showing SelectCategory dialog");
                // Returns the chosen case definition id; zero or less is treated as a cancel.
                case_definition_id = _server.ShowCaseDefinitionSelectionDialog();
                if (case_definition_id > 0)
                {
                    return ClientResult<int>.Ok(case_definition_id);
                }

                return ClientResult<int>.Cancel();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<int>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Load all case defintions where the user has access permision
        /// </summary>
        /// <returns></returns>
        public ClientResult<List<ICategoryClient>> GetCaseDefinitions()
        {
            try
            {
                // Asks for case definitions the user can access, excluding folders; the second out
                // value is discarded.
                _server.GetObjects(TheObjectType.CaseDefinition, ThePermissionType.AccessPermission, TheGetObjectFlags.GetNoFolders, out var folder_items, out var _);

                var items = folder_items.Cast<TheFolderItem>();
                var case_definitions = new List<ICategoryClient>();
                foreach (var item in items)
                {
                    // Each item is loaded again by its ID. The first failure returns that error
                    // and drops every definition loaded so far.
                    var result = GetCaseDefinition(item.ID);
                    if (result.Success)
                    {
                        case_definitions.Add(result.Value);
                    }
                    else
                    {
                        return ClientResult<List<ICategoryClient>>.Error(result.ErrorMessage);
                    }
                }

                return ClientResult<List<ICategoryClient>>.Ok(case_definitions);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<List<ICategoryClient>>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Load case definition by case definition no
        /// </summary>
        /// <param name="case_definition_no"></param>
        /// <returns></returns>
        public ClientResult<ICategoryClient> GetCaseDefinition(int case_definition_no)
        {
            try
            {
                _logger.LogInformation($"Getting case definition by no '{case_definition_no}'");
                var case_definition = new TheCaseDefinition();
                case_definition.Load(case_definition_no, _server);
                // A CaseDefinitionClient is returned through the ICategoryClient interface, so
                // callers can handle case definitions and categories the same way.
                return ClientResult<ICategoryClient>.Ok(new CaseDefinitionClient(_logger, this, _server, case_definition));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<ICategoryClient>.Error(ex.Message);
            }
        }

        /// <summary>
        /// Import document into Therefore
        /// </summary>
        /// <param name="file_path"></param>
        /// <param name="category_name"></param>
        /// <param name="category_id"></param>
        /// <param name="comments"></param>
        /// <param name="field_values"></param>
        /// <param name="show_profile_form"></param>
        /// <returns></returns>
        public ClientResult<int> CreateDocument(string file_path, string category_name, int category_id, string comments, List<CategoryFieldValue> field_values, bool show_profile_form)
        {
            // Created outside the try so the finally block disposes it on every path, including
            // the Cancel return after the profile form.
            var new_doc = new TheDocument();
            try
            {
                var error_message = "";
                _logger.LogInformation("Creating new document");
                // Create fills error_message by reference, but the message is not inspected. Only
                // an exception stops the import.
                new_doc.Create(ref error_message);

                // A positive id takes precedence and the name is then only logged. For example, id
                // 12 with any name sets category 12, while id 0 falls back to looking up the
                // category by name.
                if (category_id > 0)
                {
                    _logger.LogInformation($"Setting category '{category_name}' Id={category_id}");
                    new_doc.IndexData.SetCategory(category_id, _server);
                }
                else
                {  
                    _logger.LogInformation($"Setting category '{category_name}'");
                    new_doc.IndexData.SetCategory(category_name, _server);
                }

                _logger.LogInformation($"Adding stream for file '{file_path}'");
                // The file is attached as a stream before any index data is set, so it is part of
                // the document even when field_values is null.
                new_doc.AddStream(file_path, "", 0);

                // When field_values is null, all field handling below is skipped, including
                // FillDependentFields.
                if (field_values != null)
                {
                    _logger.LogInformation("Loading category");
                    // Read back from the document after SetCategory. It is used for table-field
                    // lookup and for resolving keywords.
                    var cat = new_doc.IndexData.Category;

                    _logger.LogInformation("Grouping category fields");
                    // Fields are grouped by table caption. The group with a null or empty caption
                    // holds ordinary fields, and each other caption is one table field whose cells
                    // are filled together.
                    foreach (var table_grp in field_values.GroupBy(field => field.TableCaption))
                    {
                        // Sorting by row number, then by the field reference text, fills table
                        // rows in ascending order. For example, rows given as 2, 1, 2 are written
                        // as 1, 2, 2.
                        var fields = table_grp.OrderBy(field => field.RowNumber).ThenBy(field => field.FieldRef.ToString()).ToList();
                        TheTableDataType table_data = null;
                        TheCategoryField table_field = null;

                        // Only table groups get a table value object. For ordinary fields
                        // table_data stays null, and that null later selects SetValueByFieldNo.
                        if (!string.IsNullOrEmpty(table_grp.Key))
                        {
                            _logger.LogInformation($"Initialising table '{table_grp.Key}'");
                            table_field = CategoryClient.GetTableField(cat, table_grp.Key);
                            // The table value is fetched once per group and changed in memory; it
                            // is written back only after all its cells are set.
                            table_data = new_doc.IndexData.GetTableValue(table_field.FieldNo);
                        }

                        foreach (var field in fields)
                        {
                            CategoryFieldRef field_ref = field.FieldRef;
                            TheCategoryField field_definition = null;

                            // A column name takes precedence over a field number. If neither is
                            // set, FieldNumber.Value throws, and the outer catch turns that into
                            // an Error result.
                            if (!string.IsNullOrEmpty(field.FieldRef.ColumnName))
                            {
                                _logger.LogDebug($"Getting field by column name '{field_ref.ColumnName}'");
                                field_definition = new_doc.IndexData.Category.GetFieldByColName(field_ref.ColumnName);
                            }
                            else
                            {
                                _logger.LogDebug($"Getting field by field number '{field_ref.FieldNumber}'");
                                field_definition = new_doc.IndexData.Category.GetFieldByFieldNo(field_ref.FieldNumber.Value);
                            }

                            // Null values skip conversion and are passed to the setters unchanged.
                            if (field.FieldValue != null)
                            {
                                // Converts .NET values into the forms the API accepts. The
                                // converted value replaces FieldValue on the caller's own
                                // CategoryFieldValue objects, and types not listed here pass
                                // through unchanged.
                                switch (field.FieldType)
                                {
                                    case CategoryFieldTypes.Boolean:
                                        // The unboxing cast needs an actual bool; any other boxed
                                        // type throws InvalidCastException, which becomes an Error
                                        // result. For example, true is stored as 1.
                                        var bool_value = (bool)field.FieldValue;
                                        _logger.LogDebug($"Converting boolean value '{bool_value}' to integer");
                                        field.FieldValue = bool_value ? 1 : 0;
                                        break;
                                    case CategoryFieldTypes.Currency:
                                        // The unboxing cast needs an actual decimal; for example,
                                        // 12.50m becomes the double 12.5.
                                        var decimal_value = (decimal)field.FieldValue;
                                        _logger.LogDebug($"Converting currency value '{decimal_value}' to double");
                                        field.FieldValue = (double)decimal_value;
                                        break;
                                    case CategoryFieldTypes.SingleKeyword:
                                        // A KeywordValue is replaced by the keyword id; any other
                                        // value, such as a plain int, is passed through as given.
                                        if (field.FieldValue is KeywordValue keyword_value)
                                        {
                                            field.FieldValue = EnsureKeywordId(cat, field_definition, keyword_value);
                                        }
                                        break;
                                    case CategoryFieldTypes.MultipleKeyword:
                                        // Unlike the single-keyword case, each keyword is resolved
                                        // to its name, and the names are passed as an object
                                        // array.
                                        if (field.FieldValue is IList<KeywordValue> keyword_values)
                                        {
                                            var values = new List<object>();
                                            foreach (var keyword in keyword_values)
                                            {
                                                values.Add(EnsureKeywordName(cat, field_definition, keyword));
                                            }
                                            field.FieldValue = values.ToArray();
                                        }
                                        break;
                                }
                            } 

                            // A null table_data means the field belongs to the ordinary-field
                            // group and is set directly on the index data.
                            if (table_data == null)
                            {
                                _logger.LogInformation($"Setting field '{field_ref}' value '{field.FieldValue}'");
                                new_doc.IndexData.SetValueByFieldNo(field_definition.FieldNo, field.FieldValue);
                            }
                            else
                            {
                                _logger.LogInformation($"Setting row {field.RowNumber} column '{field_ref}' value '{field.FieldValue}'");
                                // RowNumber is 1-based in the input while the table index is
                                // 0-based, so row 1 is written to index 0.
                                table_data.SetValue(field_definition.FieldNo, field.RowNumber - 1, field.FieldValue);                            
                            }
                        }

                        if (table_data != null)
                        {
                            _logger.LogInformation($"Setting table field '{table_grp.Key}' value");
                            // The whole table is written back once, after all its cells are set,
                            // using the field's index-data name rather than its number.
                            new_doc.IndexData.SetTableValue(table_field.IndexDataFieldName, table_data);
                        }
                    }

                    _logger.LogInformation("Filling dependency fields");
                    // Runs once, after every group has been applied, so dependent fields are
                    // filled from the final values.
                    new_doc.IndexData.FillDependentFields(_server);
                }

                if (show_profile_form)
                {
                    _logger.LogInformation($"Displaying edit index data form");
                    // Any return value other than 1 is treated as cancellation. The document is
                    // then not archived and is only disposed in the finally block. The form is
                    // given the file name without its folder.
                    if (new_doc.IndexData.EditIxData(_server, "", "", System.IO.Path.GetFileName(file_path)) != 1)
                    {
                        _logger.LogInformation("User cancelled");
                        return ClientResult<int>.Cancel();
                    }
                }

                // When the category's auto-append mode is enabled and the server finds a matching
                // document (DocNo > 0), that index data is copied over the document's data. This
                // can replace values set above or in the profile form.
                if (new_doc.IndexData.Category.AutoAppendMode != TheAutoAppendMode.Disabled)
                {
                    _logger.LogInformation("Getting auto append index data");
                    var ix_data = new_doc.IndexData.GetAutoAppendIxData(_server);
                    if (ix_data.DocNo > 0)
                    {
                        _logger.LogInformation($"Applying auto append index data: {ix_data}");
                        new_doc.IndexData.CopyFrom(ix_data); 
                    }
                }

                _logger.LogInformation("Archiving document");
                // The integer returned by Archive becomes the Ok value.
                return ClientResult<int>.Ok(new_doc.Archive(_server, 0, comments, false));
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<int>.Error(ex.Message);
            }
            finally
            {
                new_doc.Dispose();
            }
        }

        /// <summary>
        /// Resolve keyword by value
        /// </summary>
        /// <param name="category"></param>
        /// <param name="field_definition"></param>
        /// <param name="keyword_value"></param>
        /// <returns></returns>
        private int EnsureKeywordId(TheCategory category, TheCategoryField field_definition, KeywordValue keyword_value)
        {
            // A positive id is used as is, without checking that it exists. Otherwise the keyword
            // is looked up by name and may be created.
            if (keyword_value.Id > 0)
            {
                return keyword_value.Id;
            }
            else
            {
                _logger.LogInformation($"Resolving keyword by name '{keyword_value.Name}'");
                // GetKeywordByName throws when the name is missing and auto-create is off; the
                // exception reaches CreateDocument's catch and becomes an Error result.
                return GetKeywordByName(category, field_definition, keyword_value.Name, keyword_value.AutoCreate).Id;
            }
        }

        /// <summary>
        /// Resolve keyword by value
        /// </summary>
        /// <param name="category"></param>
        /// <param name="field_definition"></param>
        /// <param name="keyword_value"></param>
        /// <returns></returns>
        private string EnsureKeywordName(TheCategory category, TheCategoryField field_definition, KeywordValue keyword_value)
        {
            // Unlike EnsureKeywordId, a positive id is checked against the keyword list, so an
            // unknown id throws instead of being passed on.
            if (keyword_value.Id > 0)
            {
                _logger.LogInformation($"Resolving keyword by id '{keyword_value.Id}'");
                return GetKeywordById(category, field_definition, keyword_value.Id).Name;
            }
            else
            {
                _logger.LogInformation($"Resolving keyword by name '{keyword_value.Name}'");
                return GetKeywordByName(category, field_definition, keyword_value.Name, keyword_value.AutoCreate).Name;
            }
        }

        /// <summary>
        /// Add version to an existing document in Therefore
        /// </summary>
        /// <param name="file_path"></param>
        /// <param name="document_id"></param>
        /// <param name="comments"></param>
        /// <returns></returns>
        public ClientResult<int> AddVersion(string file_path, int document_id, string comments)
        {
            var doc = new TheDocument();
            try
            {
                _logger.LogInformation($"Opening document {document_id}");
                // Opens the document with the shared server; the document must load before its
                // stream information can be read.
                doc.Retrieve(document_id, 0, "", _server, false);

                _logger.LogInformation("Checking stream file type");
                var stream_name = "";
                // Only stream 0 is replaced, and only when the new file's extension matches,
                // ignoring case; for example .PDF matches .pdf. It is checked before the
                // check-out, so a mismatch does not leave the document checked out.
                doc.GetStreamInfo(0, out stream_name);
                // Path.GetExtension returns an empty string when there is no extension, so two
                // extensionless names also match here.
                var stream_type = Path.GetExtension(stream_name);
                var file_type = Path.GetExtension(file_path);

                if (!string.Equals(stream_type, file_type, StringComparison.CurrentCultureIgnoreCase))
                {
                    return ClientResult<int>.Error($"File type '{file_type}' is incompatible with stream type '{stream_type}'");
                }

                var current_user_name = "";
                var check_out_code = 0;

                _logger.LogInformation("Checking out document");
                // A result of 1 means the check-out succeeded; any other result returns an Error
                // naming the user reported through the out parameter.
                var check_out_result = doc.CheckOut(_server, 0, out current_user_name, out check_out_code);
                if (check_out_result == 1)
                {
                    using (var filestream = File.OpenRead(file_path))
                    {                      
                        _logger.LogInformation("Getting stream 0");
                        // The first stream is taken as a COM IStream and overwritten in place; if
                        // the object does not support that interface, the cast throws and becomes
                        // an Error result.
                        var stream = (System.Runtime.InteropServices.ComTypes.IStream)doc.GetStream(0);

                        _logger.LogInformation($"Setting stream size = {filestream.Length}");
                        // The stream is resized to the new file's length before writing, so
                        // content from the old stream beyond that length is not kept.
                        stream.SetSize(filestream.Length);

                        // A 204,800-byte buffer. For example, a 500,000-byte file is read as
                        // 204,800, 204,800 and 90,400 bytes, and countdown_length goes from
                        // 295,200 to 90,400 and then to 0.
                        var buffer = new byte[1024 * 200];
                        var countdown_length = filestream.Length;
                        var count = 0;

                        _logger.LogInformation("Writing bytes to stream");
                        while (countdown_length > 0)
                        {
                            count = filestream.Read(buffer, 0, buffer.Length);
                            countdown_length = countdown_length - count;
                            // Only the count bytes just read are written. The zero pointer means
                            // the number of bytes written is not reported back.
                            stream.Write(buffer, count, new IntPtr());
                        }
                    }

                    _logger.LogInformation("Checking in document");
                    // Check-in happens after the using block has closed the file; the integer
                    // CheckIn returns becomes the Ok value.
                    return ClientResult<int>.Ok(doc.CheckIn(_server, comments));
                }
                else
                {
                    return ClientResult<int>.Error($"Document is checked out to user '{current_user_name}'");
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<int>.Error(ex.Message);
            }
            finally
            {
                doc.Dispose();
            }
        }

        /// <summary>
        /// Get keyword value by value
        /// </summary>
        /// <param name="category"></param>
        /// <param name="the_field"></param>
        /// <param name="keyword_id"></param>
        /// <returns></returns>
        private Keyword GetKeywordById(TheCategory category, TheCategoryField the_field, int keyword_id)
        {
            // Fetches the field's full keyword list on every call and takes the first keyword with
            // a matching id; if none matches, it throws, and the message includes the id.
            return CategoryClient.GetKeywords(_logger, this, _server, category, the_field).FirstOrDefault(item => item.Id == keyword_id) ?? throw new Exception($"Could not find keyword by id '{keyword_id}");
        }

        /// <summary>
        /// Get keyword value by name
        /// </summary>
        /// <param name="category"></param>
        /// <param name="the_field"></param>
        /// <param name="keyword_name"></param>
        /// <param name="auto_create"></param>
        /// <returns></returns>
        private Keyword GetKeywordByName(TheCategory category, TheCategoryField the_field, string keyword_name, bool auto_create)
        {
            // Names are compared ignoring case under the current culture; if several keywords
            // match, the first in the list wins.
            var keyword = CategoryClient.GetKeywords(_logger, this, _server, category, the_field).FirstOrDefault(item => string.Equals(item.Name, keyword_name, StringComparison.CurrentCultureIgnoreCase));
            if (keyword == null)
            {
                if (auto_create)
                {
                    // With auto-create set, a missing name is added through
                    // CategoryClient.CreateKeyword, and the new keyword is returned instead of
                    // throwing.
                    keyword = CategoryClient.CreateKeyword(_logger, this, _server, category, the_field, keyword_name);
                }
                else
                {
                    throw new Exception($"Could not find keyword by name '{keyword_name}");
                }
            }
            return keyword;
        }

        /// <summary>
        /// Search for documents
        /// </summary>
        /// <param name="query"></param>
        /// <param name="category_ids"></param>
        /// <param name="search_index"></param>
        /// <param name="search_content"></param>
        /// <returns></returns>
        public ClientResult<List<(int DocNo, string Title)>> SearchDocuments(string query, List<int> category_ids = null, bool search_index = true, bool search_content = false)
        {
            try
            {
                var ft_query = new TheFullTextQuery();
                // Context mode is switched on and the context size limit is set to 0; the API
                // interprets both settings.
                ft_query.ContextMode = TheFullTextContext.FTContextOn;
                ft_query.ContextMaxSizeKB = 0;
                // With the default arguments only index data is searched; search_content also
                // includes document content.
                ft_query.SetSearchScope(search_index, search_content);
                ft_query.Search = query;

                // A null or empty list is replaced by the ids of all archive-permitted categories
                // that have full-text search enabled. Filling the list this way loads every
                // category through GetCategories.
                if (category_ids == null || !category_ids.Any())
                {
                    var category_result = GetCategories();
                    if (category_result.Success)
                    {
                        category_ids = category_result.Value.Where(x => x.FullTextEnabled).Select(x => x.Id).ToList();
                    }
                }

                // The ids are copied into a TheIntArray because the query's Categories property
                // takes that COM collection type.
                TheIntArray categories = new TheIntArray();

                foreach (var item in category_ids)
                {
                    categories.Add(item);
                }

                ft_query.Categories = categories;

                var result = ft_query.Execute(_server);
                var hit_list = new List<(int doc_no, string title)>();
                // Each result row is reduced to its document number and title, in the order the
                // query returns them.
                foreach (TheFullTextQueryResultRow hit_item in result)
                {
                    hit_list.Add((hit_item.DocNo, hit_item.Title));
                }

                return ClientResult<List<(int doc_no, string title)>>.Ok(hit_list);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, ex.ToString());
                return ClientResult<List<(int doc_no, string title)>>.Error(ex.Message);
            }
        }
    }
}
