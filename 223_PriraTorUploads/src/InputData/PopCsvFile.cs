/*
 * Loads a whole delimited file into memory as a list of records and hands them out one at a time,
 * from the front or, with ReadBackwards, from the back. OpenFile must succeed first.
 * ReadNextRecord drops the current record from the list, and SaveChanges either rewrites the file
 * with the remaining records or deletes it when none are left. PopCsvRecord holds each row's
 * joined text together with its field values, which have their quotes stripped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PriraTor.Data.Parsing.Csv;
using PriraTor.IO;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads.InputData {

	public class PopCsvFile {

		public PopCsvFile(string path, SafeFileDeleter safe_file_deleter, ILogger logger) {
			if (String.IsNullOrEmpty(path)) {
				throw new ArgumentNullException(nameof(path));
			}

			Path = path;
			_safeFileDeleter = safe_file_deleter;
			_logger = logger;
		}

		public string Path { get; }

		public string Name => System.IO.Path.GetFileName(Path);

		public string Directory => System.IO.Path.GetDirectoryName(Path);

		public string FileDelimiter { get; set; } = DefaultFileDelimiter;

		public bool IgnoreBlankLines { get; set; } = true;

		public bool ReadBackwards { get; set; }

		public bool ReadOnly { get; set; }

		public bool OpenFile() {
			_records = null;
			try {
				// The detected encoding is kept only for writing back. Reading uses the default
				// encoding, with byte-order-mark detection turned on.
				_encoding = FileUtil.DetectEncoding(Path);
				using (var stream_reader = new StreamReader(Path, Encoding.Default, true)) {
					var parser = new CsvParser(stream_reader, FileDelimiter);
					// A line is dropped only when it parses to a single field that is empty or
					// whitespace. A line such as "," has two fields and is kept.
					var fields = IgnoreBlankLines ? parser.ParseLines().Where(l => l.Length > 1 || !String.IsNullOrWhiteSpace(l.FirstOrDefault())) : parser.ParseLines();
					// RawText is rebuilt by joining the parsed fields with the delimiter, so this
					// rebuilt text, not the original line, is what SaveChanges writes.
					_records = fields.Select(l => new PopCsvRecord(this, String.Join(FileDelimiter, l), l.Select(f => f.StripSurroundingQuotes("\"") ?? String.Empty).ToArray())).ToList();
				}
				return true;
			} catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				return false;
			}
		}

		/// <summary>
		/// Safe to call before OpenFile, and false in that case.
		/// </summary>
		public bool HasRecords => (_records ?? new List<PopCsvRecord>()).Any();

		public bool ReadNextRecord() {
			try {
				if (HasRecords) {
					var record = CurrentRecord;
					// List.Remove matches by reference here, because records do not override
					// Equals, so the exact current instance is removed even when reading
					// backwards.
					_records.Remove(record);
					return true;
				}
			}
			catch (Exception ex) {
				_logger.LogError("{ex}", ex);
			}
			return false;
		}

		public PopCsvRecord CurrentRecord {
			get {
				return ReadBackwards ? _records?.LastOrDefault() : _records?.FirstOrDefault();
			}
		}

		public bool SaveChanges() {
			try {
				if (!ReadOnly) {
					if (_records.Any()) {
						// The new content goes to a temp file in the same directory first. The
						// original is deleted and replaced only after that write has completed.
						string safe_path = PathUtil.GenerateTempFilePath(Directory, "tmp");
						// Lines are joined with the platform newline and no trailing newline,
						// using the detected encoding, or the default one if detection gave
						// nothing.
						File.WriteAllText(safe_path, String.Join(System.Environment.NewLine, _records.Select(r => r.RawText)), _encoding ?? Encoding.Default);
						_safeFileDeleter.Delete(Path);
						File.Move(safe_path, Path);
					}
					else {
						// File should be empty
						_safeFileDeleter.Delete(Path);
					}
				}
				// With ReadOnly set, the file is left untouched and the call still reports
				// success.
				return true;
			} catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				return false;
			}
		}

		private List<PopCsvRecord> _records;
		private Encoding _encoding;

		private readonly SafeFileDeleter _safeFileDeleter;
		private readonly ILogger _logger;
		
		private const string DefaultFileDelimiter = ",";

		internal const string CommentsToken = "#";
	}

	public class PopCsvRecord {

		public PopCsvRecord(PopCsvFile index_file, string raw_text, IList<string> values) {
			IndexFile = index_file ?? throw new ArgumentNullException(nameof(index_file));
			RawText = raw_text ?? String.Empty;
			Values = values;
		}

		public PopCsvFile IndexFile { get; }

		public string RawText { get; }

		public IList<string> Values { get; }
	}
}
