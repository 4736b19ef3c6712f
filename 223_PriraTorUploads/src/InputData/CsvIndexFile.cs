/*
 * Adapts a delimited text index file to the upload index-file interface. All state lives in the
 * wrapped PopCsvFile: a caller opens the file, reads CurrentRecord, consumes it with
 * ReadNextRecord, and finally calls SaveChanges to write back the rows that remain. Each current
 * row is wrapped in a CsvRecordEntry, which resolves upload field values either from static text
 * with placeholders or from a column index.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.IO;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads.InputData {
	
	public class CsvIndexFile : IUploadIndexFile {

		public class CsvRecordEntry : IUploadIndexRecord {

			public PopCsvRecord Record { get; }

			public CsvRecordEntry(CsvIndexFile index_file, PopCsvRecord record) {
				_indexFile = index_file ?? throw new ArgumentNullException(nameof(index_file));
				Record = record ?? throw new ArgumentNullException(nameof(record));
			}

			public IUploadIndexFile IndexFile => _indexFile;

			/// <summary>
			/// A row is ignorable when its raw text starts with the comment token "#", compared
			/// case-insensitively under the current culture. The raw text is the parsed fields
			/// joined again with the delimiter.
			/// </summary>
			public bool CanIgnore => Record.RawText.StartsWith(PopCsvFile.CommentsToken, StringComparison.CurrentCultureIgnoreCase);

			public string Description => Record.RawText;

			/// <summary>
			/// A record with null values reports an empty sequence rather than null.
			/// </summary>
			public IEnumerable<string> CsvValues => Record.Values ?? new List<string>();

			public IEnumerable<IUploadIndexRecord> GetXmlRecords(UploadFieldSources value_source, string xml_mapping) {
				// CSV rows have no nested records, so every call throws, whatever the source.
				throw new NotSupportedException($"Field value source {value_source} cannot be used with CSV index files");
			}

			/// <summary>
			/// Static text has its placeholders replaced first, then any literal text \0x13 becomes
			/// a CR LF line break; a null result becomes empty. Index reads a column, None gives
			/// empty, and every other source (the XML ones) throws.
			/// </summary>
			string IUploadIndexRecord.GetValue(UploadFieldSources value_source, string static_value, int csv_column_index, string xml_mapping, PlaceholderReplacer placeholder_replacer) {
				switch (value_source) {
					case UploadFieldSources.Static:
						if (String.IsNullOrEmpty(static_value)) {
							return String.Empty;
						}
						return placeholder_replacer.Replace(static_value)?.Replace(@"\0x13", "\r\n") ?? String.Empty;

					case UploadFieldSources.Index:
						return GetValue(csv_column_index);
					
					case UploadFieldSources.None:
						return String.Empty;

					default:
						throw new NotSupportedException($"Field value source {value_source} cannot be used with CSV index files");
				}
			}

			/// <summary>
			/// Out-of-range indexes give an empty string instead of throwing. For example, on a row
			/// with 3 values, both index 3 and index -1 return "".
			/// </summary>
			public string GetValue(int csv_column_index) {
				if (csv_column_index > -1 && csv_column_index <  Record.Values.Count) {
					return Record.Values[csv_column_index] ?? String.Empty;
				}
				return string.Empty;
			}

			private readonly CsvIndexFile _indexFile;
		}
		
		/// <summary>
		/// Only the path is stored here; nothing is read until OpenFile.
		/// </summary>
		public CsvIndexFile(string path, ILogger logger) {
			_csvFile = new PopCsvFile(path, new LoggedSafeFileDeleter(logger), logger);
		}

		public string Path => _csvFile.Path;

		public string Name => _csvFile.Name;

		public string Directory => _csvFile.Directory;

		public string FileDelimiter {
			get => _csvFile.FileDelimiter;
			set => _csvFile.FileDelimiter = value;
		}

		public bool ReadBackwards {
			get => _csvFile.ReadBackwards;
			set => _csvFile.ReadBackwards = value;
		}

		public bool ReadOnly {
			get => _csvFile.ReadOnly;
			set => _csvFile.ReadOnly = value;
		}

		public bool HasRecords => _csvFile.HasRecords;

		/// <summary>
		/// A new wrapper is built on each access, and the result is null before a successful open
		/// or once every row has been consumed.
		/// </summary>
		public IUploadIndexRecord CurrentRecord => _csvFile.CurrentRecord == null ? null : new CsvRecordEntry(this, _csvFile.CurrentRecord);

		public bool OpenFile() {
			return _csvFile.OpenFile();
		}

		public bool ReadNextRecord() {
			return _csvFile.ReadNextRecord();
		}

		public bool SaveChanges() {
			return _csvFile.SaveChanges();
		}

		private readonly PopCsvFile _csvFile;
	}
}
