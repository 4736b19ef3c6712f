/*
 * Runs an ODBC query into in-memory records, then, one record at a time, copies the file named by
 * that record's fields into a target folder, writes an XML index of the record beside it, and
 * optionally runs an update statement for that row. FindRecordsAsync produces the Record list.
 * ImportRecord builds the source path from a format string with {field} placeholders and reports
 * its outcome in an ImportRecordResult instead of throwing. Both files are written before the
 * update runs. Any later failure, or an update that affects no rows, flags both new files for
 * deletion on close.
 */
namespace PriraTor.Connectors.Odbc;

using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Shared.Core.IO.Windows;
using PriraTor.Connectors.Shared.Core.Xml;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;

/// <summary>
/// Outcome of one ImportRecord call, filled in step by step, so on failure the path properties show
/// how far it got. Success stays false unless the copy, the index and any update all completed;
/// otherwise ErrorMessage holds the reason.
/// </summary>
class ImportRecordResult
{
	public ImportRecordResult(Record record)
	{
		Record = record ?? throw new ArgumentNullException(nameof(record));
	}

	public Record Record { get; }
	public string SourceFile { get; set; }
	public string TargetFile { get; set; }
	public string IndexFile { get; set; }
	public bool Success { get; set; }
	public string ErrorMessage { get; set; }
}

static class BulkImporter
{
	/// <summary>
	/// Buffer size shared by the two created file streams and by the index StreamWriter.
	/// </summary>
	private const int DEFAULT_BUFFER_SIZE = 4096;

	private const FileSystemRights FILE_ACCESS_RIGHTS = FileSystemRights.ReadData | FileSystemRights.WriteData
		| FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes
		| FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete
		| FileSystemRights.ReadPermissions;

	/// <summary>
	/// Executes the query and turns each row read into a Record, numbered from 1 in read order,
	/// keeping every column's name and raw value. Cancellation is checked once per row, after
	/// ReadAsync returns, and throws OperationCanceledException; the token is not passed to
	/// ExecuteReaderAsync or ReadAsync.
	/// </summary>
	public static async System.Threading.Tasks.Task<List<Record>> FindRecordsAsync(Microsoft.Extensions.Logging.ILogger logger,
		OdbcConnection connection, string search_query, int command_timeout,
		CancellationToken cancellation_token = default)
	{
		using OdbcCommand? command = connection.CreateCommand();
		logger.LogInformation($@"Search Query = {search_query}");
		command.CommandText = search_query;
		logger.LogInformation($@"Command Timeout = {command_timeout}");
		command.CommandTimeout = command_timeout;
		logger.LogInformation("Executing query");

		using var reader = await
			command.ExecuteReaderAsync().ConfigureAwait(false);
		var records = new List<Record>();
		int record_number = 1;
		while (await reader.ReadAsync().ConfigureAwait(false))
		{
			cancellation_token.ThrowIfCancellationRequested();
			//Costs a little performance but gives us safety
			try
			{
				var record = new Record(record_number);
				logger.LogDebug($"Reading record #{record_number} field values");
				for (int fieldIndex = 0; fieldIndex < reader.FieldCount; fieldIndex++)
					record.Fields.Add(new RecordFieldValue
					{
						Name = reader.GetName(fieldIndex),
						Value = reader.GetValue(fieldIndex)
					});

				records.Add(record);
			}
			catch (Exception e)
			{
				// A row that fails to read is logged and skipped, but the counter still advances,
				// so numbers can have gaps: if row 2 fails, the list holds records 1 and 3.
				logger.LogWarning(e, e.ToString());
			}

			record_number++;
		}

		return records;
	}

	public static ImportRecordResult ImportRecord(Microsoft.Extensions.Logging.ILogger logger,
		OdbcConnection connection, Record record,
		string target_folder, string file_path_format, string update_statement_format, int command_timeout)
	{
		ImportRecordResult importStatus = new(record);
		try
		{
			logger.LogInformation($"Processing record #{record.Number}");
			// Example: the format "C:\docs\{DocId}.pdf" with field DocId = 42 gives
			// "C:\docs\42.pdf". A placeholder that names no field throws, and the outer catch
			// turns that into the error message.
			importStatus.SourceFile = ReplaceRecordFieldPlaceholders(file_path_format, record);
			if (string.IsNullOrEmpty(importStatus.SourceFile))
			{
				logger.LogWarning("Record file path is empty.");
				importStatus.ErrorMessage = "Record file path is empty.";
				return importStatus;
			}

			if (!File.Exists(importStatus.SourceFile))
			{
				logger.LogWarning($"Record file '{importStatus.SourceFile}' does not exist.");
				importStatus.ErrorMessage = $"Record file '{importStatus.SourceFile}' does not exist.";
				return importStatus;
			}

			logger.LogInformation($"Opening source file stream '{importStatus.SourceFile}' for read");
			using FileStream sourceStream = new(importStatus.SourceFile, FileMode.Open, FileAccess.Read, FileShare.Read);

			// The target keeps the source file name and is then passed through
			// GenerateVersionedFilePath; CreateNew below still throws if a file exists at the
			// resulting path.
			importStatus.TargetFile = Path.Combine(target_folder, Path.GetFileName(importStatus.SourceFile));
			importStatus.TargetFile = new UniqueFilePathGenerator(logger).GenerateVersionedFilePath(importStatus.TargetFile);

			// The index shares the target's path with an .xml extension, so "out\42.pdf" gives
			// "out\42.xml"; FileMode.Create overwrites an existing index file.
			importStatus.IndexFile = Path.ChangeExtension(importStatus.TargetFile, ".xml");
			logger.LogInformation($"Opening target file stream '{importStatus.TargetFile}' for write");
			using FileStream targetStream = new FileInfo(importStatus.TargetFile).Create(FileMode.CreateNew, FILE_ACCESS_RIGHTS,
				FileShare.None, DEFAULT_BUFFER_SIZE, FileOptions.None, null);
			using FileStream indexStream = new FileInfo(importStatus.IndexFile).Create(FileMode.Create, FILE_ACCESS_RIGHTS,
				FileShare.None, DEFAULT_BUFFER_SIZE, FileOptions.None, null);
			try
			{
				logger.LogInformation($"Copying file contents. Length={ByteFormatter.FormatValue((int)sourceStream.Length, ByteFormats.Auto, "#,##0")}");
				sourceStream.CopyTo(targetStream);
				targetStream.Flush();
				// The index is written and flushed before the update as well, so a failed write
				// leaves the row unprocessed; failure paths flag both files for deletion.
				WriteRecordInfoToXml(logger, importStatus.SourceFile, record, indexStream);
				indexStream.Flush();
				//Files now copied, update the database
				if (!string.IsNullOrEmpty(update_statement_format))
				{
					using var updateCommand = connection.CreateCommand();
					// Placeholders become positional "?" parameters, so field values are bound
					// rather than spliced into the SQL, and the logged statement shows "?" instead
					// of the values.
					var updateCommandText = ReplaceRecordFieldPlaceholdersWithParameters(update_statement_format, record, updateCommand);
					logger.LogInformation($"Update Statement = {updateCommandText}");
					updateCommand.CommandText = updateCommandText;
					updateCommand.CommandTimeout = command_timeout;
					logger.LogInformation("Executing command");
					int rowsAffected = updateCommand.ExecuteNonQuery();
					// Zero affected rows is reported as a concurrency conflict; the new files are
					// flagged for deletion and Success stays false.
					if (rowsAffected == 0)
					{
						logger.LogWarning("No rows were affected by update command, flagging imported file for deletion");
						new StreamHelper(logger).SetStreamToBeDeletedOnClose(targetStream);
						new StreamHelper(logger).SetStreamToBeDeletedOnClose(indexStream);
						importStatus.ErrorMessage = "Concurrency conflict detected";
						return importStatus;
					}
				}
				// With no update statement, success needs only the copy and the index.
				importStatus.Success = true;
				return importStatus;
			}
			catch
			{
				// Flags both files for deletion, then rethrows so the outer catch logs the error
				// and records its message; the using declarations then close the streams.
				new StreamHelper(logger).SetStreamToBeDeletedOnClose(targetStream);
				new StreamHelper(logger).SetStreamToBeDeletedOnClose(indexStream);
				throw;
			}
		}
		catch (Exception ex)
		{
			// Also catches failures that occur before any target stream exists, such as opening
			// the source or creating the files, so ImportRecord returns a result for these too.
			logger.LogWarning(ex, ex.ToString());
			importStatus.ErrorMessage = ex.Message;
			return importStatus;
		}
	}

	/// <summary>
	/// Writes record metadata to Xml file
	/// </summary>
	static void WriteRecordInfoToXml(Microsoft.Extensions.Logging.ILogger context, string source_file_path, Record record, Stream output_stream)
	{
		SimpleXmlDocument document = new(context);
		var record_node = document.CreateDefaultDocumentNode("record");
		record_node.AppendChildNodeWithText("sourceFile", source_file_path);
		var fields_node = record_node.AppendChildNode("fields");
		foreach (var field in record.Fields)
		{
			string fieldValueString;
			if (field.Value is DateTime dateTime)
				fieldValueString = dateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
			else
				fieldValueString = field.Value?.ToString();
			var field_node = fields_node.AppendChildNode("field");
			field_node.AppendChildNodeWithText("name", field.Name);
			field_node.AppendChildNodeWithText("value", fieldValueString);
		}
		using StreamWriter writer = new(output_stream, Encoding.UTF8, DEFAULT_BUFFER_SIZE, true);
		document.Save(writer, true);
	}

	/// <summary>
	/// Replaces placeholders (optionally single-quoted) with positional ODBC parameters bound to the record field values
	/// </summary>
	private static string ReplaceRecordFieldPlaceholdersWithParameters(string input_string, Record record, OdbcCommand command)
	{
		// The quoted alternative comes first, so the quotes around '{Id}' are consumed as well:
		// "UPDATE t SET k={K} WHERE id='{Id}'" becomes "UPDATE t SET k=? WHERE id=?" with @p0 = K
		// and @p1 = Id. ODBC binds "?" by position, so parameters are added in match order; a
		// missing or null field is bound as DBNull.
		return Regex.Replace(input_string ?? "", @"'\{(?<name>[^\}]+)\}'|\{(?<name>[^\}]+)\}", (match) =>
		{
			var value = record.GetFieldValueByName(match.Groups["name"].Value);
			command.Parameters.AddWithValue("@p" + command.Parameters.Count, value ?? DBNull.Value);
			return "?";
		});
	}

	/// <summary>
	/// Substitutes field text directly, with no quoting. A placeholder naming a missing field, or a
	/// field whose value is null, makes value.ToString() throw NullReferenceException. Null input
	/// returns an empty string.
	/// </summary>
	public static string ReplaceRecordFieldPlaceholders(string input_string, Record record)
	{
		//Parse placeholders into field values
		return Regex.Replace(input_string ?? "", @"\{(?<name>[^\}]+)\}", (match) =>
		{
			var groupName = match.Groups["name"].Value;
			var value = record.GetFieldValueByName(groupName);
			return (value as string) ?? value.ToString();
		});
	}
}
