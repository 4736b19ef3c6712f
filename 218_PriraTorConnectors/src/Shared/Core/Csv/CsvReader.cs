/*
 * Loads a whole CSV file into memory and exposes its lines as ICsvLineData. OpenFile parses with
 * FileDelimiter, optionally drops blank lines and strips surrounding quotes, then takes the first
 * line as column names when HasHeaderRow is set. These properties are read only during OpenFile,
 * so they must be set before calling it. Each OpenFile call replaces the lines loaded before.
 */
namespace PriraTor.Connectors.Shared.Core.Csv;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;

internal class CsvReader
{
	private readonly Microsoft.Extensions.Logging.ILogger _logger;
	private static readonly string _quote = "\"";
	private static readonly string _escapedQuote = _quote + _quote;
	private CsvLineData[] _csvLines;

	public string FilePath { get; private set; } = string.Empty;

	public CsvReader(Microsoft.Extensions.Logging.ILogger logger)
	{
		_logger = logger;
		// Defaults: blank lines dropped, quotes removed, comma delimiter, no header row.
		IgnoreBlankLines = true;
		RemoveQuotes = true;
		FileDelimiter = ",";
	}

	/// <summary>
	/// Characters to delimit between values on a single line.
	/// Default is ",". You could use "\t"
	/// </summary>
	public string FileDelimiter { get; set; }

	public bool IgnoreBlankLines { get; set; }

	public bool RemoveQuotes { get; set; }

	public bool HasHeaderRow { get; set; }

	/// <summary>
	/// An index past the end also gets null from ElementAtOrDefault and so throws the same
	/// NullReferenceException as an unloaded reader.
	/// </summary>
	public ICsvLineData this[int index]
	{
		get
		{
			var line = _csvLines?.ElementAtOrDefault(index);
			if (line == null) throw new NullReferenceException("_csvLines is null");
			return line;
		}
	}

	public void OpenFile(string file_path)
	{
		OpenFile(file_path, Encoding.Default);
	}

	public void OpenFile(string file_path, Encoding encoding)
	{
		FilePath = file_path;
		_logger.LogInformation("Reading lines from file: {0}", file_path);
		// A byte order mark in the file overrides the given encoding.
		using (StreamReader streamReader = new(file_path, encoding ?? Encoding.Default, true))
		{
			CsvParser parser = new(streamReader, FileDelimiter);
			// A line is blank if it has no fields, or one field that is whitespace; ",," has three
			// empty fields and is kept.
			string[][] csvLines = IgnoreBlankLines
				? parser.ParseLines().Where(l => l.Length > 1 || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray()
				: parser.ParseLines().ToArray();

			if (RemoveQuotes)
			{
				csvLines = csvLines.Select(StripSurroundingColumnStringsQuotes).ToArray();
			}

			// A file with no lines gives no column names when HasHeaderRow is set. Without a header
			// the names are empty, so only index lookups return values.
			string[] column_names = HasHeaderRow && csvLines.Length > 0 ? csvLines[0] : [];
			int startIndex = HasHeaderRow ? 1 : 0;
			_csvLines = csvLines.Skip(startIndex)
					.Select(l => new CsvLineData(column_names, l))
					.ToArray();
		}
	}

	private static string[] StripSurroundingColumnStringsQuotes(string[] line)
	{
		return line.Select(StripSurroundingQuotes).ToArray();
	}

	/// <summary>
	/// Example: "say ""hi""" with its outer quotes becomes say "hi". The length check keeps a lone
	/// quote unchanged, and text that does not both start and end with a quote, such as a"b", is
	/// returned as is.
	/// </summary>
	private static string StripSurroundingQuotes(string text)
	{
		if (!string.IsNullOrEmpty(text) && text.Length >= _escapedQuote.Length
		 && text.StartsWith(_quote) && text.EndsWith(_quote))
		{
			text = text[_quote.Length..^_quote.Length];
			return text.Replace(_escapedQuote, _quote);
		}
		return text;
	}

	public int LineCount => _csvLines?.Length ?? 0;

	public IEnumerable<ICsvLineData> Lines => _csvLines;

	#region Public Static Methods

	/// <summary>
	/// Opens with the default-encoding overload.
	/// </summary>
	public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines,
		bool remove_quotes, Microsoft.Extensions.Logging.ILogger logger)
	{
		var reader = new CsvReader(logger)
		{
			HasHeaderRow = has_header_row,
			IgnoreBlankLines = ignore_blank_lines,
			RemoveQuotes = remove_quotes
		};

		reader.OpenFile(file_path);
		return reader;
	}

	#endregion Public Static Methods
}
