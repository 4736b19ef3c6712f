/*
 * Runs a user-configured SQL upload against the database that backs a set of lookups. Settings
 * supply a timeout, an optional transaction and a SQL template. At upload time, placeholders are
 * filled, the template is split into statements, document bytes may be inlined as hex, and the
 * statements run in order. A shared row count lets an "IF QRYROWS" prefix skip a statement based
 * on the last SELECT. Image keywords send the document file as a blob. Lookup tables named in the
 * SQL are locked for the run and saved only when every statement succeeds.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Core.Data;
using PriraTor.Data;
using PriraTor.Data.Windows;
using PriraTor.IO;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Formatting;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations.Connectors.CsvLookups
{
    internal class UploadDocument : IUploadDocument
    {
        // setting names
        private const string COMMAND_TIMEOUT = "CommandTimeout";
        private const string USE_TRANSACTION = "UseTransaction";
        private const string SQL_STATEMENT = "SqlStatement";

        
        /// <summary>
        /// Supplies the database connection, table locking and saving; a null provider is rejected
        /// at construction.
        /// </summary>
        private readonly ICsvLookupsProvider _lookupsProvider;
        
        internal UploadDocument(ICsvLookupsProvider lookups_provider)
        {
            if (lookups_provider == null) throw new ArgumentNullException(nameof(lookups_provider));

            _lookupsProvider = lookups_provider;
        }

        /// <summary>
        /// Registers the three upload settings under the constants above, which ReadUploadSettings
        /// reads back by the same ids. The browse handler is attached to the same settings object.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(
                COMMAND_TIMEOUT,
                "Command Timeout",
                "Enter the maximum time in seconds that will be allowed to complete each SQL statmenet, default is 100, 0 is unlimited.",
                ConnectorTextBoxValidations.Numeric,
                "100"
            );

            setting_definitions.AddCheckBoxSetting(
                USE_TRANSACTION,
                "Use Transaction",
                "Check this to use a transaction for statements (required by some drivers to raise validation errors on commit)",
                "Yes",
                "No"
            );

            setting_definitions.AddBrowseSetting(
                SQL_STATEMENT,
                "SQL Statement",
                "The SQL statement to execute (e.g. insert into tablename (columnname1, columnname2, columnname3) values ('<<(Field 1)>>','<<(Field 2)>>','<<(Field 3)>>' )",
                ConnectorBrowseButtons.None,
                empty_value: string.Empty
            );

            setting_definitions.SettingBrowsing += OnSettingBrowsing;

            return true;
        }

        /// <summary>
        /// A typed snapshot of the upload settings, read once per upload.
        /// </summary>
        private class UploadSettings
        {
            public required int CommandTimeout { get; init; }
            public required bool UseTransaction { get; init; }
            public required string RawSqlStatement { get; init; }
        }

        /// <summary>
        /// ValueAsInt32 is given 100 as its fallback, matching the setting's default text; per the
        /// setting description, 0 means no limit.
        /// </summary>
        private UploadSettings ReadUploadSettings(ISettings upload_settings) =>
            new()
            {
                CommandTimeout = upload_settings[COMMAND_TIMEOUT].ValueAsInt32(100),
                UseTransaction = upload_settings[USE_TRANSACTION].Checked,
                RawSqlStatement = upload_settings[SQL_STATEMENT].Value
            };
        
        private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                string this_setting = e.CurrentSetting.Id;
                switch (this_setting)
                {
                    case SQL_STATEMENT:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while handling a browse is logged, and the browse is cancelled
                // instead of the exception propagating.
                e.Context.Logger.LogError("{ex}", ex);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Returns a static value for a custom upload field
        /// </summary>
        public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, string field_name, ref string field_value)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Returns additional built-in fields for a field set
        /// </summary>
        public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSetDefinition upload_field_set)
        {
            // Free-typed field names are turned off, so only fields the provider defines can be
            // used.
            upload_field_set.AllowArbitraryFieldNameEntry = false; 

            return ActionResult.Success;
        }

        /// <summary>
        /// Returns any custom fields for a field set
        /// </summary>
        public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields)
        {
            return ActionResult.Success;
        }

        ActionResult IUploadDocument.UploadDocument(IContext context, ISettings connection_settings, ISettings upload_settings, IFieldSet upload_field_set, string document_path, string index_file_path, IDocumentReferenceCollection document_references, IDocumentInfo document_info)
        {
            try
            {
                UploadSettings settings = ReadUploadSettings(upload_settings);

                // A blank SQL template ends the upload as a success without loading lookups or
                // opening a connection.
                if (!string.IsNullOrWhiteSpace(settings.RawSqlStatement))
                {
                    // Statements are built before the lookups are loaded. This includes reading
                    // the document for <<DOCBLOBDATA>>, so an unreadable document fails here and
                    // is handled by the catch below.
                    IList<string> sql_statements = BuildSqlStatements(context.Logger, context, settings.RawSqlStatement, document_path);

                    if (!_lookupsProvider.Lookups.Load())
                    {
                        context.LogUserErrorMessage("Failed to open lookups");
                        return ActionResult.Error;
                    }

                    DbConnection db_connection = _lookupsProvider.Lookups.BackingDatabase.Connection;
                    // The factory is resolved from the existing connection; a null result becomes
                    // an exception, which the outer catch reports as an error.
                    DbProviderFactory db_provider = new DbProviderFactoriesExtensions().SaferGetFactory(db_connection) ??
                                                    throw  new Exception("Could not resolve DbProviderFactory");

                    using (var connection = new DbConnectionUtil(context.Logger, db_provider, db_connection))
                    {
                        context.Logger.LogInformation("ODBC connection successfully opened");

                        // Table names are taken from the raw template, not from the expanded
                        // statements.
                        string[] sql_tables = _lookupsProvider.Lookups.ExtractTableNamesFromQuery(settings.RawSqlStatement).ToArray() ?? [];
                        
                        // The lock lasts until the statements have run and the tables are saved;
                        // it ends when the returned object is disposed.
                        using (_lookupsProvider.Lookups.LockTables(sql_tables))
                        {
                            bool upload_result =
                                RunOdbcStatements(context.Logger, connection, sql_statements, document_path, settings, out string error_message);

                            if (upload_result)
                            {
                                // Tables are saved one by one only after all statements succeed;
                                // after a failure nothing is saved and Error is returned.
                                foreach (string sql_table in sql_tables)
                                {
                                    context.Logger.LogInformation($"Saving changes to lookup '{sql_table}'");
                                    _lookupsProvider.Lookups.Save(sql_table);
                                }
                            }
                            
                            return upload_result ? ActionResult.Success : ActionResult.Error;
                        }
                    }
                }
                else
                {
                    context.Logger.LogDebug("Skipping ODBC upload, SQL statement is empty");
                    return ActionResult.Success;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from locking or saving, is logged in full and its
                // message is shown to the user, which yields Error.
                context.Logger.LogError("{ex}", ex);
                context.LogUserErrorMessage(ex.Message);
            }

            return ActionResult.Error;
        }

        /// <summary>
        /// Doubles single quotes, so a placeholder value such as O'Brien becomes O''Brien inside a
        /// quoted SQL literal; null stays null.
        /// </summary>
        private static string EscapeSingleQuotes(string? result) => result?.Replace("'", "''");
        
        private static IList<string> BuildSqlStatements(ILogger logger, IContext context, string sql_statement, 
            string document_path)
        {
            logger.LogInformation("Building SQL statement");

            // Windows line breaks become spaces, so a multi-line template yields single-line
            // statements.
            string raw_sql_statement = sql_statement.Replace("\r\n", " ");

            raw_sql_statement = context.ReplacePlaceholders(raw_sql_statement, escapeResult: EscapeSingleQuotes);
            
            // The text is split on semicolons, blank pieces are dropped, and the rest are trimmed.
            // For example, "insert ...; ;update ...;" yields two statements.
            var sql_statements = raw_sql_statement.SplitExtended(";")
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Trim()).ToArray();
            
            // The file is read only when the expanded text contains the marker in exactly this
            // case. Each statement then has the marker replaced, ignoring case, by the file's hex
            // text.
            if (raw_sql_statement.Contains("<<DOCBLOBDATA>>"))
            {
                string document_blob_data = FileToBlobData(document_path);
                
                sql_statements = sql_statements
                    .Select(s =>
                        s.Replace("<<DOCBLOBDATA>>", document_blob_data, StringComparison.CurrentCultureIgnoreCase)
                    ).ToArray();
            }

            for (var i = 0; i < sql_statements.Length; i++)
            {
                // Each statement is logged with a 16000-character cap, so large hex blobs stay
                // short in the log.
                logger.LogInformation($"SQL Statement {i+1} = {sql_statements[i].Substring(0, Math.Min(16000, sql_statements[i].Length))}");
            }

            return sql_statements;
        }
        
        private static bool RunOdbcStatements(ILogger logger, DbConnectionUtil db_connection, 
            IList<string> odbc_statements, string document_path, 
            UploadSettings upload_settings,
            out string error_message)
        {
            try
            {
                db_connection.CommandTimeout = upload_settings.CommandTimeout;

                logger.LogInformation($"ODBC Command Timeout - {db_connection.CommandTimeout}");

                // begin transaction if configured
                if (upload_settings.UseTransaction) db_connection.BeginTransaction();

                error_message = null;

                bool result = true;

                // This count is shared across statements by ref. Only a successful SELECT updates
                // it, and it starts at 0, so a QRYROWS condition before any SELECT tests against
                // 0.
                int last_rows_returned = 0;
                
                // The loop stops at the first statement that returns false, and the transaction is
                // committed only when every statement succeeded.
                for (int i = 0; i < odbc_statements.Count; i++)
                {
                    if (!RunNextUploadOdbcStatement(logger, db_connection, odbc_statements[i], i,
                            document_path, ref last_rows_returned, ref error_message)) { result = false; break; }
                }

                // commit transaction
                if (upload_settings.UseTransaction && result) db_connection.Commit();

                return result;
            }
            catch (Exception ex)
            {
                // Exceptions from setting the timeout, beginning the transaction or committing it
                // give false, with the exception message as the error.
                logger.LogError("{ex}", ex);
                error_message = ex.Message;
            }

            return false;
        }
        
        /// <summary>
        /// Executes a single upload statement, evaluating any QRYROWS condition and image update keyword
        /// </summary>
        internal static bool RunNextUploadOdbcStatement(ILogger logger, DbConnectionUtil db_connection,
            string odbc_statement, int statement_index, string document_path,
            ref int last_rows_returned, ref string upload_error_message)
        {
            try
            {
                string statement_number = (statement_index + 1).WithOrdinalSuffix();

                logger.LogInformation($"Executing {statement_number} SQL statement");

                odbc_statement = odbc_statement.Trim();

                // "IF QRY1ROWS" is accepted as another spelling and normalised before the check
                // below.
                if (odbc_statement.Contains("IF QRY1ROWS")) odbc_statement = odbc_statement.Replace("IF QRY1ROWS", "IF QRYROWS");

                bool skip_statement = false;
                
                if (odbc_statement.Contains("IF QRYROWS"))
                {
                    // Expects text such as "IF QRYROWS >= 2 THEN ": an operator made of <, > and
                    // =, then a whole number. Text of any other shape evaluates no condition, and
                    // the statement runs with the text left in place.
                    var match = Regex.Match(odbc_statement, @"IF QRYROWS\s*(?<operator>[<>=]+)\s*(?<rows>\d+)\s+THEN ");
                    
                    if (match.Success)
                    {
                        string op = match.Groups["operator"].Value;
                       
                        int operand;

                        // Parsing fails only when the digits exceed the int range, and then the
                        // operand is 0.
                        if (!int.TryParse(match.Groups["rows"].Value, out operand))
                        {
                            operand = 0;
                        }
                            
                        logger.LogDebug($"Removing condition '{match.Value}' from ODBC statement");

                        // Everything up to and including "THEN " is dropped, including any text
                        // before the condition. For example, "IF QRYROWS > 0 THEN (UPDATE t SET
                        // a=1)" becomes "(UPDATE t SET a=1)".
                        odbc_statement = odbc_statement.Substring(match.Index + match.Length);

                        bool condition = false;

                        // An operator string not listed here, such as "=>" or "<<", leaves the
                        // condition false, so the statement is skipped.
                        switch (op)
                        {
                            case "=":
                                logger.LogInformation($"Evaluating condition: {last_rows_returned} = {operand}");
                                condition = ((last_rows_returned) == operand);
                                break;
                            case "<>":
                                logger.LogInformation($"Evaluating condition: {last_rows_returned} <> {operand}");
                                condition = ((last_rows_returned) != operand);
                                break;
                            case "<":
                                logger.LogInformation($"Evaluating condition: {last_rows_returned} < {operand}");
                                condition = ((last_rows_returned) < operand);
                                break;
                            case ">":
                                logger.LogInformation($"Evaluating condition: {last_rows_returned} > {operand}");
                                condition = ((last_rows_returned) > operand);
                                break;
                            case ">=":
                                logger.LogInformation($"Evaluating condition: {last_rows_returned} >= {operand}");
                                condition = ((last_rows_returned) >= operand);
                                break;
                            case "<=":
                                logger.LogInformation($"Evaluating condition: {last_rows_returned} <= {operand}");
                                condition = ((last_rows_returned) <= operand);
                                break;
                        }

                        // For example, after a SELECT that returned 3 rows, "IF QRYROWS > 0" runs
                        // the statement and "IF QRYROWS = 0" skips it.
                        if (!condition) 
                        { 
                            logger.LogInformation($"QRYROWS condition returned False, skipping {statement_number} SQL statement");
                            skip_statement = true;
                        }
                    }

                    // remove any remaining brackets around statement,  this is to cater for times where statements were wrapped in brackets
                    odbc_statement = odbc_statement.Trim().StripSurroundingText("(", ")");
                }

                if (!skip_statement)
                {
                    string keyword = string.Empty;
                    bool zone_image = false;

                    // Each keyword is recognised only when followed by a space. Both cannot match,
                    // since neither text contains the other.
                    if (odbc_statement.Contains("UPDATE_WITH_IMAGE "))
                    {
                        keyword = "UPDATE_WITH_IMAGE";
                    }
                    else if (odbc_statement.Contains("UPDATE_WITH_ZONE_IMAGE "))
                    {
                        keyword = "UPDATE_WITH_ZONE_IMAGE";
                        zone_image = true;
                    }

                    if (string.IsNullOrWhiteSpace(keyword))
                    {
                        // perform a regular execute non query
                        logger.LogInformation($"Executing: " + odbc_statement.Substring(0, Math.Min(16000, odbc_statement.Length)));

                        // Only statements starting with upper-case "SELECT " take the query path.
                        if (odbc_statement.StartsWith("SELECT "))
                        {
                            // perform a query, needed for any queries that return one row, because the ODBC driver insists
                            // on executing scalar on queries using ExecuteNonQuery, causing an error
                            using (DbQueryResult selectResult = db_connection.ExecuteQuery(odbc_statement))
                            {
                                if (selectResult.Succeeded)
                                {
                                    // The query's row count becomes the value that later QRYROWS
                                    // conditions compare against.
                                    last_rows_returned = selectResult.RowsAffected;
                                }
                                else
                                {
                                    upload_error_message = $"ODBC ExecuteQuery failed - {selectResult.ErrorMessage}";
                                    logger.LogWarning(upload_error_message);
                                }

                                return true;
                            }
                        }
                        else
                        {
                            // perform a non query
                            DbResult result = db_connection.ExecuteNonQuery(odbc_statement);

                            if (result.Succeeded)
                            {
                                logger.LogInformation($"ODBC ExecuteNonQuery was successful - Rows affected = {result.RowsAffected}");
                            }
                            else
                            {
                                upload_error_message = $"ODBC ExecuteNonQuery failed - {result.ErrorMessage}";
                                logger.LogWarning(upload_error_message);
                            }

                            // The non-query's success decides whether the remaining statements
                            // run.
                            return result.Succeeded;
                        }
                        
                    }
                    else
                    {
                        // perform a db query with image/zone image

                        logger.LogInformation($"Detected {keyword} statement");

                        // Every occurrence of the keyword and its trailing space is removed,
                        // leaving plain SQL for the blob update.
                        odbc_statement = odbc_statement.Replace(
                            $"{keyword} ", string.Empty);
                        
                            // remove any " surrounding brackets", this is to cater for times where statements were wrapped in brackets
                            odbc_statement = odbc_statement.Trim().StripSurroundingText("(", ")");

                        // if the document is a zone image, look for its _Z* zone image file beside it and upload that instead
                        if (zone_image)
                        {
                            logger.LogInformation($"Building Zone Image File");

                            // For example, a document scans\doc1.tif gives the mask doc1_Z*.*
                            // searched in scans; the first matching file replaces the document
                            // path, for this statement only.
                            string folder = Path.GetDirectoryName(document_path);
                            string zone_mask = Path.GetFileNameWithoutExtension(document_path) + "_Z*.*";

                            logger.LogInformation($@"Searching for zone image file {Path.Combine(folder, zone_mask)}");

                            var wildcard = new Wildcard(zone_mask);

                            string[] files = wildcard.MatchingFilesInFolder(folder);

                            if (files.Length > 0)
                            {
                                document_path = files.First();

                                logger.LogInformation($"Using Zone Image File = {document_path}");
                            }
                            else
                            {
                                // When no zone file is found, the whole document is uploaded
                                // instead.
                                logger.LogWarning($"Unable to locate zone image file, loading full image file instead");
                                
                                zone_image = false;
                            }
                        }
                        
                        {
                            // upload blob
                            DbResult result = db_connection.UpdateWithImage(odbc_statement, document_path);

                            // Success requires at least one affected row. A successful call that
                            // affects zero rows and a failed call get different messages, and both
                            // return false.
                            if (result.RowsAffected > 0)
                            {
                                logger.LogInformation($"{keyword} Sql Query returned one row");

                                return true;
                            }
                            else
                            {
                                upload_error_message = result.Succeeded
                                    ? $"{keyword} Sql Query failed to return one row"
                                    : $"ODBC {keyword} failed - {result.ErrorMessage}";

                                logger.LogWarning(upload_error_message);

                                return false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from a single statement is logged and reported as failure without
                // setting the error message.
                logger.LogError("{ex}", ex);

                return false;
            }

            // Reached only when a QRYROWS condition skipped the statement, and a skip counts as
            // success.
            return true;
        }
        
        /// <summary>
        /// Convert a file to a string of hexadecimal representation
        /// </summary>
        private static string FileToBlobData(string file_path)
        {
            using (var fs = new FileStream(file_path, FileMode.Open, FileAccess.Read))
            {
                using (var br = new BinaryReader(fs))
                {
                    // The whole file is read into memory at once.
                    var arrayBytes = br.ReadBytes((int) fs.Length);

                    // BitConverter writes bytes as "0A-FF"; removing the dashes gives continuous
                    // upper-case hex such as "0AFF".
                    return BitConverter.ToString(arrayBytes).Replace("-", string.Empty);
                }
            }
        }
    }
}
