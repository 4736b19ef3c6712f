/*
 * Loads a whole delimited file into memory as rows addressable by index, optionally taking the
 * first kept row as column names. OpenFile parses with CsvParser, then drops blank rows and strips
 * surrounding quotes when those options are set. This happens before the header is taken, so the
 * header row is filtered and unquoted too.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Csv
{
	internal class CsvReader
	{
		public CsvReader(ILogger logger)
		{
			_logger = logger;
			IgnoreBlankLines = true;
			RemoveQuotes = true;
			FileDelimiter = ",";
		}

		private static readonly string _quote = "\"";
		private static readonly string _escapedQuote = _quote + _quote;

		public string FilePath { get; private set; } = string.Empty;

		public string FileDelimiter { get; set; }

		public bool IgnoreBlankLines { get; set; }

		public bool RemoveQuotes { get; set; }

		public bool HasHeaderRow { get; set; }

		/// <summary>
		/// An index past the end, or any index before a file is opened, throws
		/// NullReferenceException with this message.
		/// </summary>
		public ICsvLineData this[int index] => _csvLines?.ElementAtOrDefault(index)
			?? throw new NullReferenceException("_csvLines is null");

		public void OpenFile(string file_path)
			=> OpenFile(file_path, System.Text.Encoding.Default);

		public void OpenFile(string file_path, System.Text.Encoding encoding)
		{
			FilePath = file_path;
			_logger.LogInformation("Reading lines from file: {0}", file_path);

			// The reader is disposed when OpenFile returns; the ToArray calls below make the lazy
			// parse finish first.
			using var file_reader = new StreamReader(file_path, encoding, detectEncodingFromByteOrderMarks: true);

			var parser = new CsvParser(file_reader, FileDelimiter);

			var lines = parser.ParseLines();
			// A row is blank when it has at most one field and that field is missing or
			// whitespace; an empty line arrives as an empty array.
			var filtered_lines = IgnoreBlankLines
				? lines.Where(l => (l.Length > 1) || !string.IsNullOrWhiteSpace(l.FirstOrDefault())).ToArray()
				: lines.ToArray();

			if (RemoveQuotes)
			{
				filtered_lines = filtered_lines.Select(StripSurroundingColumnStringsQuotes).ToArray();
			}

			// With a header row, a file with no non-blank lines gives no column names and no lines.
			var column_names = HasHeaderRow && filtered_lines.Length > 0 ? filtered_lines[0] : Array.Empty<string>();
			_csvLines = filtered_lines
				.Skip(HasHeaderRow ? 1 : 0)
				.Select(l => new CsvLineData(column_names, l))
				.ToArray();
		}

		private static string[] StripSurroundingColumnStringsQuotes(string[] line)
			=> line.Select(StripSurroundingQuotes).ToArray();

		/// <summary>
		/// Example: a field holding "a""b" with outer quotes becomes a"b; a lone quote is shorter
		/// than two characters and is kept.
		/// </summary>
		private static string StripSurroundingQuotes(string text)
		{
			if (!string.IsNullOrEmpty(text)
				&& (text.Length >= _escapedQuote.Length)
				&& text.StartsWith(_quote)
				&& text.EndsWith(_quote))
			{
				// remove leading and trailing quotes
				text = text.Substring(_quote.Length, text.Length - _escapedQuote.Length);
				// replace internal double quotes with one double quote
				return text.Replace(_escapedQuote, _quote);
			}

			return text;
		}

		/// <summary>
		/// Zero before any file is opened.
		/// </summary>
		public int LineCount => _csvLines?.Length ?? 0;

		public IEnumerable<ICsvLineData> Lines => _csvLines;

		private readonly ILogger _logger;
		private CsvLineData[]? _csvLines;

		/// <summary>
		/// Sets the options before opening, because OpenFile applies them only while loading.
		/// </summary>
		public static CsvReader Open(string file_path, bool has_header_row, bool ignore_blank_lines, bool remove_quotes, ILogger logger)
		{
			var reader = new CsvReader(logger) { HasHeaderRow = has_header_row, IgnoreBlankLines = ignore_blank_lines, RemoveQuotes = remove_quotes };
			reader.OpenFile(file_path);

			return reader;
		}
	}
}
