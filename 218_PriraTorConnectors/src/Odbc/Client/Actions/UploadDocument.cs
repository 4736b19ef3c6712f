/*
 * Runs a user-configured SQL script against an ODBC data source for each uploaded document. The
 * upload entry point reads the settings, expands field placeholders and splits the script into
 * statements with BuildSqlStatements, opens a connection through the injected factory, then hands
 * the list to RunOdbcStatements, which runs each statement in order through
 * RunNextUploadOdbcStatement. One row count is shared across that loop, so a statement prefixed
 * with an IF QRYROWS condition can test the result of the last successful SELECT. Statements with
 * the UPDATE_WITH_IMAGE or UPDATE_WITH_ZONE_IMAGE keyword load the document, or a zone image next
 * to it, into a blob field.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Odbc.Client;
using PriraTor.Connectors.Odbc.Data;
using PriraTor.Connectors.Odbc.Text.Placeholders;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Shared.Core.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Odbc.Client.Actions;

#pragma warning disable SS003 // Field name is not PascalCased.
/// <summary>
/// Upload action behind IUploadDocument; the setting definitions and browse handling are declared
/// here, while the work happens in the explicit UploadDocument method.
/// </summary>
internal class UploadDocument: IUploadDocument
{
	/// <summary>
	/// ODBC command timeout in seconds
	/// </summary>
	private const string COMMAND_TIMEOUT = "CommandTimeout";

	/// <summary>
	/// Use ODBC transaction
	/// </summary>
	private const string USE_TRANSACTION = "UseTransaction";

	/// <summary>
	/// SQL INSERT Statement
	/// </summary>
	private const string SQL_STATEMENT = "SqlStatement";

	/// <summary>
	/// Used once per upload call to open a new ODBC connection; never replaced after construction.
	/// </summary>
	private readonly IOdbcConnectionFactory _connectionFactory;

	/// <summary>
	/// A null factory throws at once, so later uploads can rely on the field being set.
	/// </summary>
	internal UploadDocument(IOdbcConnectionFactory connection_factory) =>
		_connectionFactory = connection_factory
			?? throw new ArgumentNullException(nameof(connection_factory));

	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		// Stored as text limited to digits; ReadUploadSettings converts it to an int with 100 as
		// the fallback value.
		setting_definitions.AddTextSetting(
			COMMAND_TIMEOUT,
			"Command Timeout",
			"Enter the maximum time in seconds that will be allowed to complete each SQL statmenet, default is 100, 0 is unlimited.",
			ConnectorTextBoxValidations.NumbersOnly,
			"100"
		);
		// Read back through Checked; when true the whole statement list runs in one transaction
		// that is committed only if every statement succeeds.
		setting_definitions.AddCheckBoxSetting(
			USE_TRANSACTION,
			"Use Transaction",
			"Check this to use an ODBC transaction for statements (required by some ODBC drivers to raise validation errors on commit)",
			"Yes",
			"No",
			false
		);
		// The text can hold several statements separated by ';', field placeholders, and the
		// <<DOCBLOBDATA>>, IF QRYROWS, UPDATE_WITH_IMAGE and UPDATE_WITH_ZONE_IMAGE forms handled
		// further down.
		setting_definitions.AddBrowseSetting(
			SQL_STATEMENT,
			"SQL Statement",
			"The SQL statement to execute (e.g. insert into tablename (columnname1, columnname2, columnname3) values ('<<(Field 1)>>','<<(Field 2)>>','<<(Field 3)>>' )",
			ConnectorBrowseButtons.NoBrowseButton,
			ConnectorEditModes.ComboBox,
			string.Empty
		);

		// OnSettingBrowsing receives the browse requests raised for these settings.
		setting_definitions.SettingBrowsing += OnSettingBrowsing;

		return true;
	}

	/// <summary>
	/// Reads the three settings once per upload into an UploadSettings, so later steps don't go
	/// back to the settings collection.
	/// </summary>
	private UploadSettings ReadUploadSettings(ISettings upload_settings) =>
		new()
		{
			CommandTimeout = upload_settings[COMMAND_TIMEOUT].ValueAsInt32(
				fallback_value: 100
			),
			UseTransaction = upload_settings[USE_TRANSACTION].Checked,
			RawSqlStatement = upload_settings[SQL_STATEMENT].Value
		};

	/// <summary>
	/// Handles browsing of the SQL Statement setting
	/// </summary>
	private void OnSettingBrowsing(object sender, SettingBrowsingEventArgs e)
	{
		try
		{
			if (e.CurrentSetting.Id == SQL_STATEMENT)
			{
			}
		}
		catch (Exception ex)
		{
			// Any exception while browsing is logged and the browse is cancelled instead of
			// reaching the caller.
			e.Context.Logger.LogError(ex, ex.ToString());
			e.Cancel = true;
		}
	}

	/// <summary>
	/// There are no static field values to browse; field_value is left as passed in.
	/// </summary>
	public ActionResult BrowseStaticFieldValue(IContext context, 
		ISettings connection_settings, ISettings upload_settings, 
		IFieldSet current_field_set, string field_name, ref string field_value) => ActionResult.Success;

	public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, 
		ISettings upload_settings, IFieldSetDefinition upload_field_set)
	{
		// Only the defined fields can be mapped; users can't type their own field names.
		upload_field_set.AllowArbitraryFieldNameEntry = false;
		return ActionResult.Success;
	}
	
	/// <summary>
	/// Adds no custom fields.
	/// </summary>
	public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, 
		ISettings upload_settings, IFieldSet current_field_set, ICustomFields custom_fields) => ActionResult.Success;

	ActionResult IUploadDocument.UploadDocument(
		IContext context,
		ISettings connection_settings,
		ISettings upload_settings,
		IFieldSet upload_field_set,
		string document_path,
		string index_file_path,
		IDocumentReferenceCollection document_references,
		IDocumentInfo document_info)
	{
		try
		{
			var settings = ReadUploadSettings(upload_settings);
			// An empty or whitespace script counts as success, so uploads with no SQL configured
			// pass through without opening a connection.
			if (string.IsNullOrWhiteSpace(settings.RawSqlStatement))
			{
				context.Logger.LogDebug("Skipping ODBC upload, SQL statement is empty");
				return ActionResult.Success;
			}

			// Statements are built before the connection opens, so a placeholder or file read
			// error fails the upload without touching the data source.
			var odbc_statements = BuildSqlStatements(context.Logger, context, settings.RawSqlStatement, document_path);
			var open_connection = _connectionFactory.OpenConnection(context, connection_settings);
			// The factory signals failure with a null connection; the upload fails here without an
			// extra user message.
			if (open_connection.connection is null)
			{
				return ActionResult.Failure;
			}
			// The using declaration disposes the wrapper when the method exits, on every return
			// path.
			using var odbc_connection = new DbConnectionUtil(
				context.Logger,
				OdbcFactory.Instance,
				open_connection.connection);
			context.Logger.LogInformation("ODBC connection successfully opened");
			// A statement failure returns Failure; the failing step has already logged its own
			// message, so nothing more is reported here.
			if (!RunOdbcStatements(context.Logger, odbc_connection, odbc_statements, document_path, 
				settings, out string error_message))
			{
				return ActionResult.Failure;
			}
		}
		catch (Exception ex)
		{
			context.Logger.LogError(ex, ex.ToString());
			// Exceptions not handled deeper, such as from reading settings, expanding placeholders
			// or opening the connection, are logged in full and their message is also shown to the
			// user.
			context.LogUserErrorMessage(ex.Message);
			return ActionResult.Failure;
		}

		return ActionResult.Success;
	}

	/// <summary>
	/// Breaks up sql_statement into individual ODBC statements and expands placeholders
	/// placeholders are SQL escaped if needed
	/// </summary>
	/// <param name="logger"></param>
	/// <param name="context">Used to expand placeholders</param>
	/// <param name="sql_statement"></param>
	/// <returns></returns>
	private static IList<string> BuildSqlStatements(ILogger logger, IContext context, string sql_statement, string document_path)
	{
		// Order matters: placeholders are expanded with single quotes escaped before splitting on
		// ';', and the blob token is replaced only afterwards, so the hex text is never escaped;
		// it holds only 0-9 and A-F, so it needs none. Whitespace-only pieces are dropped, so a
		// trailing ';' adds no empty statement, and the document file is read only when the token
		// appears.
		logger.LogInformation("Building SQL statement");

		// remove new line characters
		string raw_sql = sql_statement.Replace("\r\n", " ");

		// expand the placeholders to it's corresponding field value
		// when value replaces a placeholder it is SQL escaped
		raw_sql = context.ReplacePlaceholders(raw_sql, null, PlaceholderEscapes.SingleQuotes);

		// break up multiple ODBC statements
		var statements = raw_sql.SplitExtended(";")
			.Where(s => !string.IsNullOrWhiteSpace(s))
			.Select(s => s.Trim()).ToArray();

		// document blob data (not SQL escaped - replaces `<<DOCBLOBDATA>>`)
		if (raw_sql.Contains("<<DOCBLOBDATA>>"))
		{
			// convert the image file into a blob string value
			string document_blob_data = FileToBlobData(document_path);

			// load the blob data
			statements = statements.Select(s => 
				s.Replace("<<DOCBLOBDATA>>", document_blob_data, StringComparison.CurrentCultureIgnoreCase)).ToArray();
		}

		for (int i = 0; i < statements.Length; i++)
		{
            // Each statement is logged with at most its first 16000 characters, which keeps
            // entries bounded when blob data has been inlined; the number shown is 1-based.
            logger.LogInformation($"SQL Statement {i +1} = {statements[i][..Math.Min(16000, statements[i].Length)]}");
		}

		return statements;
	}

	/// <summary>
	/// Execute ODBC_SQL_STATEMENTS
	/// </summary>
	/// <param name="logger"></param>
	/// <param name="odbc_connection">Opened ODBC connection</param>
	/// <param name="odbc_statements">ODBC statements to execute</param>
	/// <param name="document_path">Path to document being exported</param>
	/// <param name="upload_settings">upload settings</param>
	/// <param name="error_message">error message of the failed statement</param>
	/// <returns>returns whether all statements succeeded</returns>
	private static bool RunOdbcStatements(ILogger logger, DbConnectionUtil odbc_connection,
		IList<string> odbc_statements, string document_path, UploadSettings upload_settings, out string error_message)
	{
		try
		{
			// Set on the wrapper before any statement runs, so it covers every statement in the
			// batch; the effective value is logged.
			odbc_connection.CommandTimeout = upload_settings.CommandTimeout;
			logger.LogInformation($"ODBC Command Timeout - {odbc_connection.CommandTimeout}");
			if (upload_settings.UseTransaction)
			{
				// The transaction starts only when the setting is on; with it off each statement
				// stands on its own.
				odbc_connection.BeginTransaction();
			}

			error_message = null;
			bool success = true;

			// this is used when checking for 'IF QRYROWS...' statement conditions
			int qry_row_count = 0;

			// Statements run strictly in list order and the first one returning false ends the
			// loop, so nothing after a failure runs. qry_row_count is passed by ref so a SELECT's
			// row count stays visible to the statements after it; before any SELECT it is 0.
			for (int i = 0; i < odbc_statements.Count; i++)
			{
				if (!RunNextUploadOdbcStatement(logger, odbc_connection, odbc_statements[i], i, document_path, ref qry_row_count, ref error_message))
				{
					success = false;
					break;
				}
			}

			// Commit happens only when every statement succeeded; after a failure it is skipped
			// and false is returned.
			if (upload_settings.UseTransaction && success)
			{
				odbc_connection.Commit();
			}

			return success;
		}
		catch (Exception ex)
		{
			logger.LogError(ex, ex.ToString());
			// An exception here, for example from BeginTransaction or Commit, becomes a false
			// result with its message in error_message.
			error_message = ex.Message;
			return false;
		}
	}

	/// <summary>
	/// Execute statement
	/// </summary>
	/// <param name="logger"></param>
	/// <param name="odbc_connection">Open ODBC connection</param>
	/// <param name="odbc_statement">ODBC statement to execute</param>
	/// <param name="statement_index">Statement index, 0 is 1st</param>
	/// <param name="document_path">Path to document being exported</param>
	/// <param name="last_rows_returned">please use this to detect if the query returned enough rows</param>
	/// <param name="upload_error_message">Error message to store if the export fails</param>
	/// <returns></returns>
	internal static bool RunNextUploadOdbcStatement(ILogger logger, DbConnectionUtil odbc_connection, 
		string odbc_statement, int statement_index, string document_path, 
		ref int last_rows_returned, ref string upload_error_message)
	{
		try
		{
			// get nth
			string nth = $"{WithOrdinalSuffix(statement_index + 1)}";

			// Statement numbers are logged as ordinals, e.g. index 0 gives "1st" and index 10
			// gives "11th".
			logger.LogInformation($"Executing {nth} SQL statement");

			// Trimmed so the condition and keyword checks below, and the StartsWith("SELECT ")
			// test, see the statement's first real character.
			odbc_statement = odbc_statement.Trim();

			// previously the old ODBC import used 'QRY1ROWS' however this could have been causing issues with
			// some ODBC drivers which assume a result set must come from a query, with a result set including rows and columns
			// we will now use QRYROWS instead to avoid any drivers throwing errors due to 1 being parsed as a column name (no such thing as a 1 column), 
			// to support backward compatitility we'll simply replace 'QRY1ROWS' with 'QRYROWS'
			if (odbc_statement.Contains("IF QRY1ROWS"))
			{
				odbc_statement = odbc_statement.Replace("IF QRY1ROWS", "IF QRYROWS");
			}


			bool skip_statement = false;

			if (odbc_statement.Contains("IF QRYROWS"))
			{
				// supported condition statements
				// IF QRYROWS <> [N]
				// IF QRYROWS = [N]
				// IF QRYROWS < [N]
				// IF QRYROWS > [N]

				// we need check for the matched rows returned in the prior statement and compare
				// the returned rows against the condition matching value
				// if the condition operator and value match, continue with the statement
				// otherwise log this and continue with the next statement

				var match = Regex.Match(odbc_statement, @"IF QRYROWS\s*(?<operator>[<>=]+)\s*(?<rows>\d+)\s+THEN ");
				// The pattern needs whitespace between the row count and THEN and a space after
				// THEN. Example: "IF QRYROWS > 0 THEN (UPDATE t SET a=1)" gives operator ">" and
				// rows "0". When it doesn't match, nothing is stripped and the statement goes on
				// with the condition text still in it.
				if (match.Success)
				{
					// [<>=]+ accepts any run of these characters; a run the switch below doesn't
					// list, such as "==" or "=>", leaves condition_succeeded false and so skips
					// the statement.
					var condition_operator = match.Groups["operator"].Value;
					// \d+ guarantees digits, so TryParse fails only when the number overflows an
					// int; the count is then compared against 0.
					if (!int.TryParse(match.Groups["rows"].Value, out int conditional_matching_rows))
					{
						conditional_matching_rows = 0;
					}

					// strip out 'IF QRYROWS <row_count> THEN', leaving the remaining odbc statment
					logger.LogDebug($"Removing condition '{match.Value}' from ODBC statement");
					// Keeps everything after "THEN ", e.g. "(UPDATE t SET a=1)" from the example
					// above.
					odbc_statement = odbc_statement[(match.Index + match.Length)..];

					// check for matching
					bool condition_succeeded = false;
					switch (condition_operator)
					{
						case "=":
							logger.LogInformation($"Evaluating condition: {last_rows_returned} = {conditional_matching_rows}");
							// Example: a prior SELECT that returned 2 rows makes "IF QRYROWS = 2
							// THEN" pass and "IF QRYROWS = 0 THEN" skip.
							condition_succeeded = (last_rows_returned == conditional_matching_rows);
							break;

						case "<>":
							logger.LogInformation($"Evaluating condition: {last_rows_returned} <> {conditional_matching_rows}");
							condition_succeeded = (last_rows_returned != conditional_matching_rows);
							break;

						case "<":
							logger.LogInformation($"Evaluating condition: {last_rows_returned} < {conditional_matching_rows}");
							condition_succeeded = (last_rows_returned < conditional_matching_rows);
							break;

						case ">":
							logger.LogInformation($"Evaluating condition: {last_rows_returned} > {conditional_matching_rows}");
							condition_succeeded = (last_rows_returned > conditional_matching_rows);
							break;

						case ">=":
							logger.LogInformation($"Evaluating condition: {last_rows_returned} >= {conditional_matching_rows}");
							condition_succeeded = (last_rows_returned >= conditional_matching_rows);
							break;

						case "<=":
							logger.LogInformation($"Evaluating condition: {last_rows_returned} <= {conditional_matching_rows}");
							condition_succeeded = (last_rows_returned <= conditional_matching_rows);
							break;
					}

					if (!condition_succeeded)
					{
						// condition failed, log it let's continue with the next statement
						logger.LogInformation($"QRYROWS condition returned False, skipping {nth} SQL statement");
						// A skipped statement still returns true, so the batch carries on, and
						// last_rows_returned is left unchanged.
						skip_statement = true;
					}
				}

				// Runs whether or not the pattern matched, so a body wrapped in parentheses after
				// THEN goes through StripSurroundingText before execution.
				odbc_statement = odbc_statement.Trim().StripSurroundingText("(", ")");
			}

			/* 
			   UPDATE_WITH_IMAGE recordset=[qry1] UPDATERS=qry1 blobfield="BLOB-FIELD-NAME" blobvalue=#<<(Document)>>#
			   check for a Select Statement that has returned one row

			   OR
			   UPDATE_WITH_ZONE_IMAGE
			 */

			if (!skip_statement)
			{
				string smart_update_keyword = default;
				bool zone_image_mode = false;
				// Each keyword must be followed by a space; "UPDATE_WITH_ZONE_IMAGE " doesn't
				// contain "UPDATE_WITH_IMAGE ", so the two checks can't both match.
				if (odbc_statement.Contains("UPDATE_WITH_IMAGE "))
				{
					smart_update_keyword = "UPDATE_WITH_IMAGE";
				}
				else if (odbc_statement.Contains("UPDATE_WITH_ZONE_IMAGE "))
				{
					smart_update_keyword = "UPDATE_WITH_ZONE_IMAGE";
					zone_image_mode = true;
				}

				if (string.IsNullOrWhiteSpace(smart_update_keyword))
				{
					// straight up execute statement
					logger.LogInformation("Executing: " + odbc_statement[..Math.Min(16000, odbc_statement.Length)]);
					// Only statements starting with upper-case "SELECT " take the query path;
					// everything else, including a lower-case select, goes through
					// ExecuteNonQuery.
					if (odbc_statement.StartsWith("SELECT "))
					{
						using var odbc_query_result = odbc_connection.ExecuteQuery(odbc_statement);

						if (odbc_query_result.Succeeded)
						{
							// The only place the shared row count changes, and only on a
							// successful query; later IF QRYROWS conditions compare against it.
							last_rows_returned = odbc_query_result.RowsAffected;
						}
						else
						{
							upload_error_message = "ODBC ExecuteQuery failed - " + odbc_query_result.ErrorMessage;
							logger.LogWarning(upload_error_message);
						}
						// A failed SELECT records a warning and a message but still returns true,
						// so the batch goes on to the next statement.
						return true;
					}


					// no recordset returned
					var result = odbc_connection.ExecuteNonQuery(odbc_statement);
					if (result.Succeeded)
					{
						logger.LogInformation($"ODBC ExecuteNonQuery was successful - Rows affected = {result.RowsAffected}");
					}
					else
					{
						upload_error_message = "ODBC ExecuteNonQuery failed - " + result.ErrorMessage;
						logger.LogWarning(upload_error_message);
					}

					// For non-queries the driver's success alone decides whether the batch
					// continues, whatever the affected row count.
					return result.Succeeded;
				}


				logger.LogInformation("Detected " + smart_update_keyword + " statement");

				// Removes the keyword and its space, so "UPDATE_WITH_IMAGE (...)" becomes "(...)"
				// before the parentheses are stripped.
				odbc_statement = odbc_statement.Replace(smart_update_keyword + " ", "");
				odbc_statement = odbc_statement.Trim().StripSurroundingText("(", ")");

				// extract the image zone
				if (zone_image_mode)
				{
					logger.LogInformation("Building Zone Image File");

					// searched for supported image zone files
					string folder_path = Path.GetDirectoryName(document_path);
					// For a document "C:\scan\inv001.tif" this searches "C:\scan" for
					// "inv001_Z*.*", which matches a file such as "inv001_Z1.tif".
					string file_wild_card =
						Path.GetFileNameWithoutExtension(document_path) + "_Z*.*";
					logger.LogInformation($"Searching for zone image file {Path.Combine(folder_path, file_wild_card)}");
					// find the zone image
					var wild_card = new Shared.Core.IO.Wildcard(file_wild_card);

					string[] matching_files = wild_card.MatchingFilesInFolder(folder_path);
					if (matching_files.Length > 0)
					{
						// When several zone files match, the first one returned is used;
						// document_path is a by-value parameter, so the caller's path is
						// unchanged.
						document_path = matching_files[0];
						logger.LogInformation($"Using Zone Image File = {document_path}");
					}
					else
					{
						// Without a zone file the statement still runs, but with the full
						// document.
						logger.LogWarning("Unable to locate zone image file, loading full image file instead");
						zone_image_mode = false;
					}
				}

				var updated_rows = odbc_connection.UpdateWithImage(odbc_statement, document_path);
				// Success means more than zero rows affected; zero rows counts as failure even
				// when the driver reported no error, and the message tells the two cases apart.
				if (updated_rows.RowsAffected > 0)
				{
					logger.LogInformation($"{smart_update_keyword} Sql Query returned one row");
					return true;
				}

				upload_error_message = updated_rows.Succeeded
					? $"{smart_update_keyword} Sql Query failed to return one row"
					: $"ODBC {smart_update_keyword} failed - " + updated_rows.ErrorMessage;
				logger.LogWarning(upload_error_message);

				return false;
			}

			return true;
		}
		catch (Exception ex)
		{
			// Exceptions are logged and become false, ending the batch; upload_error_message is
			// left as it was.
			logger.LogError(ex, ex.ToString());
			return false;
		}
	}

	/// <summary>
	/// Load document and convert to swap placeholders
	/// </summary>
	/// <param name="file_path"></param>
	/// <returns></returns>
	private static string FileToBlobData(string file_path)
	{
		// Reads the whole file into memory in one call.
		using var fs = new FileStream(file_path, FileMode.Open, FileAccess.Read);
		using var br = new BinaryReader(fs);
		var raw_df = br.ReadBytes((int)fs.Length);
		// BitConverter.ToString yields dash-separated hex pairs; removing the dashes turns bytes
		// 0x0A, 0xFF into "0AFF", two upper-case characters per byte.
		string hex_image_data = BitConverter.ToString(raw_df).Replace("-", "");
		return hex_image_data;
	}
	
	/// <summary>
	/// Returns nth for a number, 
	/// https://en.wikipedia.org/wiki/Ordinal_indicator
	/// </summary>
	/// <param name="value">must be 1 or larger</param>
	/// <returns></returns>
	private static string WithOrdinalSuffix(int value) => $"{value}{OrdinalSuffix(value)}";

	/// <summary>
	/// Returns nth for a number, 
	/// https://en.wikipedia.org/wiki/Ordinal_indicator
	/// </summary>
	/// <param name="value">must be 1 or larger</param>
	/// <returns></returns>
    private static string OrdinalSuffix(int value)
    {
        // Zero and negative values throw; the only caller passes statement_index + 1, which is at
        // least 1.
        if (value < 1)
        {
			throw new ArgumentOutOfRangeException($"value {value} for {nameof(value)} is not valid - must 1 or greater");
        }

        // Taking the value mod 100 first catches the teens: 111 becomes 11, which lies in 4 to 20
        // and gets "th", not "st".
        value %= 100;
        if ((value > 3) && (value < 21))
		{
			return "th";
		}

		// Otherwise the last digit decides: 22 gives 2 and "nd", 103 gives 3 and "rd", 100 gives 0
		// and "th".
		value %= 10;
		switch (value)
		{
			case 1:
				return "st";
			case 2:
				return "nd";
			case 3:
				return "rd";
			default:
				return "th";
		}
	}

	/// <summary>
	/// Snapshot of the upload settings built by ReadUploadSettings and passed to RunOdbcStatements.
	/// </summary>
	private class UploadSettings
	{
        public int CommandTimeout { get; set; }
        public bool UseTransaction { get; set; }
        public string RawSqlStatement { get; set; }
    }
}
#pragma warning restore SS003 // Field name is not PascalCased.
