/*
 * Adapts an XML index file to the upload index-file interface by delegating to PopXmlFile. Each
 * current record is wrapped in an XmlRecordEntry, which resolves values and nested records in
 * three scopes. XmlName looks at the record's direct attributes and children by name, XmlPath runs
 * an XPath relative to the record node, and XmlPathRoot runs an XPath against the whole document.
 * Entries are never ignorable and carry no CSV values.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads.InputData {
	
	public class XmlIndexFile : IUploadIndexFile {

		public class XmlRecordEntry : IUploadIndexRecord {
			
			public XmlRecordEntry(XmlIndexFile index_file, PopXmlRecord record) {
				_indexFile = index_file ?? throw new ArgumentNullException(nameof(index_file));
				_record = record ?? throw new ArgumentNullException(nameof(record));
			}
			
			public IUploadIndexFile IndexFile => _indexFile;

			public bool CanIgnore => false;

			/// <summary>
			/// InnerXml gives the node's content without the element's own tag.
			/// </summary>
			public string Description => _record.RootNode.InnerXml;

			public IEnumerable<string> CsvValues => null;

			/// <summary>
			/// Because of yield, even the NotSupportedException for an unsupported source is raised
			/// only when the result is enumerated. An empty mapping yields nothing, and each nested
			/// record is wrapped with the same index file.
			/// </summary>
			public IEnumerable<IUploadIndexRecord> GetXmlRecords(UploadFieldSources value_source, string xml_mapping) {
				IEnumerable<PopXmlRecord> xml_records = null;
				switch (value_source) {
					case UploadFieldSources.XmlName:
						if (!String.IsNullOrEmpty(xml_mapping)) {
							xml_records = _record.GetRecordsByName(xml_mapping);
						}
						break;

					case UploadFieldSources.XmlPath:
						if (!String.IsNullOrEmpty(xml_mapping)) {
							xml_records = _record.GetRecordsByXPath(xml_mapping);
						}
						break;
					
					case UploadFieldSources.XmlPathRoot:
						if (!String.IsNullOrEmpty(xml_mapping)) {
							xml_records = _record.IndexFile.GetRecordsByXPath(xml_mapping);
						}
						break;

					default:
						throw new NotSupportedException($"Field value source {value_source} cannot be used with XML index files");
				}

				if (xml_records != null) {
					foreach (var record in xml_records) {
						yield return new XmlRecordEntry(_indexFile, record);
					}
				}
			}

			/// <summary>
			/// Static text only has its placeholders replaced, with no \0x13 conversion as in CSV
			/// entries. The Index source is not accepted here and throws.
			/// </summary>
			string IUploadIndexRecord.GetValue(UploadFieldSources value_source, string static_value, int csv_column_index, string xml_mapping, PlaceholderReplacer placeholder_replacer) {
				switch (value_source) {
					case UploadFieldSources.Static:
						if (String.IsNullOrEmpty(static_value)) {
							return String.Empty;
						}
						return placeholder_replacer.Replace(static_value) ?? String.Empty;

					case UploadFieldSources.XmlName:
					case UploadFieldSources.XmlPath:
					case UploadFieldSources.XmlPathRoot:
						return GetValue(value_source, xml_mapping);
						
					case UploadFieldSources.None:
						return String.Empty;

					default:
						throw new NotSupportedException($"Field value source {value_source} cannot be used with XML index files");
				}
			}

			/// <summary>
			/// An empty mapping or a missing node gives an empty string. For example, XmlName
			/// "code" on a record with no matching attribute or child returns "". Any non-XML
			/// source throws ArgumentException.
			/// </summary>
			public string GetValue(UploadFieldSources value_source, string xml_mapping) {
				switch (value_source) {
					case UploadFieldSources.XmlName: {
						if (!String.IsNullOrEmpty(xml_mapping)) {
							return _record.GetValueByName(xml_mapping) ?? String.Empty;
						}
						break;
					}
					case UploadFieldSources.XmlPath: {
						if (!String.IsNullOrEmpty(xml_mapping)) {
							return _record.GetValueByXPath(xml_mapping) ?? String.Empty;
						}
						break;
					}
					case UploadFieldSources.XmlPathRoot: {
						if (!String.IsNullOrEmpty(xml_mapping)) {
							return _record.IndexFile.GetValueByXPath(xml_mapping) ?? String.Empty;
						}
						break;
					}
					default:
						throw new ArgumentException($"Param {nameof(value_source)} has an unsupported value of {value_source}", nameof(value_source));
				}
				return String.Empty;
			}

			private readonly XmlIndexFile _indexFile;
			private readonly PopXmlRecord _record;
		}
		
		public XmlIndexFile(string path, ILogger logger) {
			_xmlFile = new PopXmlFile(path, logger);
		}

		public string Path => _xmlFile.Path;

		public string Name => _xmlFile.Name;
		
		public string Directory => _xmlFile.Directory;

		/// <summary>
		/// Must be set before OpenFile, because that is when records are selected.
		/// </summary>
		public string XPath {
			get => _xmlFile.XPath;
			set => _xmlFile.XPath = value;
		}

		public bool ReadBackwards {
			get => _xmlFile.ReadBackwards;
			set => _xmlFile.ReadBackwards = value;
		}

		public bool ReadOnly {
			get => _xmlFile.ReadOnly;
			set => _xmlFile.ReadOnly = value;
		}

		public bool HasRecords => _xmlFile.HasRecords;

		/// <summary>
		/// A new wrapper is created on each access, and the result is null when nothing is loaded
		/// or left.
		/// </summary>
		public IUploadIndexRecord CurrentRecord => _xmlFile.CurrentRecord == null ? null : new XmlRecordEntry(this, _xmlFile.CurrentRecord);

		public bool OpenFile() {
			return _xmlFile.OpenFile();
		}

		public bool ReadNextRecord() {
			return _xmlFile.ReadNextRecord();
		}

		public bool SaveChanges() {
			return _xmlFile.SaveChanges();
		}

		private readonly PopXmlFile _xmlFile;
	}
}
