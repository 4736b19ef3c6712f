/*
 * Loads an XML file into an XmlDocument, selects record nodes with a configurable XPath, and hands
 * them out one at a time. Consuming a record detaches its node from the document as well as
 * dropping it from the list. SaveChanges therefore writes back a document without the consumed
 * records, or deletes the file when none remain. PopXmlRecord wraps one node and answers lookups
 * relative to it, while the file-level lookups query the whole current document. The namespace
 * managers created here have no prefixes added, so XPath queries can only use unprefixed names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads.InputData {
	
	public class PopXmlFile {

		/// <summary>
		/// Read only by OpenFile, so it must be set before the file is opened.
		/// </summary>
		public string XPath { get; set; } = RootPath;

		public PopXmlFile(string path, ILogger logger) {
			if (String.IsNullOrEmpty(path)) {
				throw new ArgumentNullException(nameof(path));
			}
			
			Path = path;

			_safeFileDeleter = new LoggedSafeFileDeleter(logger);
			_logger = logger;
		}

		public string Path { get; }

		public string Name => System.IO.Path.GetFileName(Path);

		public string Directory => System.IO.Path.GetDirectoryName(Path);

		public bool ReadBackwards { get; set; }

		public bool ReadOnly { get; set; }

		public bool OpenFile() {
			_records = null;
			try {
				_logger.LogInformation("Opening file stream '" + Path + "' for read");
				// The file is opened with no sharing, so a file held open elsewhere makes OpenFile
				// log the error and return false.
				using (var stream = new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.None)) {

					// We can't load document with XmlDataDocument due to "data at the root level is invalid. Line 1, position 1" problem
					// So we need to use XmlDocument instead
					_logger.LogInformation("Loading XmlDocument from stream");
					// With no resolver, external resources such as DTDs or entities referenced by
					// the file are not fetched.
					_document = new XmlDocument { XmlResolver = null };
					_document.Load(stream);
				}
				
				var xpath = XPath;
				// An empty XPath falls back to "/". That selects the document node itself as the
				// single record, and because it has no parent, consuming it removes nothing from
				// the document.
				if (String.IsNullOrEmpty(XPath)) {
					xpath = RootPath;
				}
				_logger.LogInformation($"Reading records using XPath query '{xpath}'");
				
				var namespace_manager = new XmlNamespaceManager(_document.NameTable);
				var nodes = _document.SelectNodes(xpath, namespace_manager).Cast<XmlNode>();
				// The selection is materialised once, so the record list is fixed at open time.
				_records = nodes.Select(node => new PopXmlRecord(this, node, namespace_manager, _logger)).ToList();
				return true;
			}
			catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				return false;
			}
		}

		public bool HasRecords => (_records ?? new List<PopXmlRecord>()).Any();

		public bool ReadNextRecord() {
			try {
				if (HasRecords) {
					var record = CurrentRecord;
					// Node removal logs its own errors, so the record still leaves the list and
					// reading moves on even if detaching fails.
					RemoveRecordFromDocument(record);
					_records.Remove(record);
					return true;
				}
			}
			catch (Exception ex) {
				_logger.LogError("{ex}", ex);
			}
			return false;
		}

		public PopXmlRecord CurrentRecord {
			get {
				return ReadBackwards ? _records?.LastOrDefault() : _records?.FirstOrDefault();
			}
		}

		/// <summary>
		/// Nodes without a parent, such as the document node, stay in the document.
		/// </summary>
		private void RemoveRecordFromDocument(PopXmlRecord record) {
			try {
				var node = record.RootNode;
				var parent = node.ParentNode;
				if (parent != null) {
					_logger.LogDebug($"Deleting child node '{node.LocalName}' from parent '{parent.LocalName}'");
					parent.RemoveChild(node);
				}
			}
			catch (Exception ex) {
				_logger.LogError("{ex}", ex);
			}
		}
		
		/// <summary>
		/// Because this is an iterator, the null check runs only when enumeration starts. It
		/// requires a successful OpenFile, and it sees the document as currently modified, so nodes
		/// of consumed records are no longer found.
		/// </summary>
		public IEnumerable<PopXmlRecord> GetRecordsByXPath(string xpath) {
			if (String.IsNullOrEmpty(xpath)) {
				throw new ArgumentNullException(nameof(xpath));
			}
			var namespace_manager = new XmlNamespaceManager(_document.NameTable);
			XmlNodeList nodes = _document.SelectNodes(xpath, namespace_manager);
			foreach (XmlNode node in nodes.OfType<XmlNode>()) {
				yield return new PopXmlRecord(this, node, namespace_manager, _logger);
			}
		}
		
		/// <summary>
		/// Returns the InnerText of the first matching node, or null when nothing matches.
		/// </summary>
		public string GetValueByXPath(string xpath) {
			if (String.IsNullOrEmpty(xpath)) {
				throw new ArgumentNullException(nameof(xpath));
			}
			var namespace_manager = new XmlNamespaceManager(_document.NameTable);
			return _document.SelectSingleNode(xpath, namespace_manager)?.InnerText;
		}

		public bool SaveChanges() {
			try {
				if (!ReadOnly) {
					// Truncate mode empties the existing file before the document is saved, and it
					// requires the file to already exist.
					if (_records.Any()) {
						_logger.LogInformation("Opening file stream '" + Path + "' for write");
						using (var stream = new FileStream(Path, FileMode.Truncate, FileAccess.Write, FileShare.None)) {
							_logger.LogInformation("Saving changes to file '" + Path + "'");
							_document.Save(stream);
						}
					}
					else {
						// File should be empty
						_safeFileDeleter.Delete(Path);
					}
				}
				// ReadOnly skips all writing and still reports success.
				return true;
			} catch (Exception ex) {
				_logger.LogError("{ex}", ex);
				return false;
			}
		}

		private List<PopXmlRecord> _records;
		private XmlDocument _document;

		private readonly SafeFileDeleter _safeFileDeleter;
		private readonly ILogger _logger;

		private const string RootPath = "/";
	}

	public class PopXmlRecord {
	
		public PopXmlRecord(PopXmlFile index_file, XmlNode root_node, XmlNamespaceManager namespace_manager, ILogger logger) {
			IndexFile = index_file ?? throw new ArgumentNullException(nameof(index_file));
			RootNode = root_node ?? throw new ArgumentNullException(nameof(root_node));
			_namespaceManager = namespace_manager ?? throw new ArgumentNullException(nameof(namespace_manager));
			_logger = logger;
		}
		
		public PopXmlFile IndexFile { get; }

		public XmlNode RootNode { get; }

		/// <summary>
		/// Looks only at direct children, matching local names case-insensitively and ignoring
		/// namespaces. Like other iterators, its argument check is deferred until enumeration.
		/// </summary>
		public IEnumerable<PopXmlRecord> GetRecordsByName(string name) {
			if (String.IsNullOrEmpty(name)) {
				throw new ArgumentNullException(nameof(name));
			}
			foreach (XmlNode node in RootNode.ChildNodes) {
				if (node.LocalName.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
					yield return new PopXmlRecord(IndexFile, node, _namespaceManager, _logger);
				}
			}
		}
		
		public IEnumerable<PopXmlRecord> GetRecordsByXPath(string xpath) {
			if (String.IsNullOrEmpty(xpath)) {
				throw new ArgumentNullException(nameof(xpath));
			}
			XmlNodeList nodes = RootNode.SelectNodes(xpath, _namespaceManager);
			foreach (XmlNode node in nodes.OfType<XmlNode>()) {
				yield return new PopXmlRecord(IndexFile, node, _namespaceManager, _logger);
			}
		}
		
		/// <summary>
		/// Attributes are searched before child nodes and the first match wins. For example, on an
		/// element with attribute id="1" and a child element id holding 2, the name "id" returns
		/// "1". Null is returned when nothing matches.
		/// </summary>
		public string GetValueByName(string name) {
			if (String.IsNullOrEmpty(name)) {
				throw new ArgumentNullException(nameof(name));
			}
			if (RootNode.Attributes != null)
				foreach (XmlNode node in RootNode.Attributes) {
					if (node.LocalName.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
						return node.InnerText;
					}
				}
			if (RootNode.ChildNodes != null)
				foreach (XmlNode node in RootNode.ChildNodes) {
					if (node.LocalName.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
						return node.InnerText;
					}
				}
			return null;
		}
		
		public string GetValueByXPath(string xpath) {
			if (String.IsNullOrEmpty(xpath)) {
				throw new ArgumentNullException(nameof(xpath));
			}
			// The XPath is evaluated relative to this record's node; null means no match.
			return RootNode.SelectSingleNode(xpath, _namespaceManager)?.InnerText;
		}

		private readonly ILogger _logger;
		private readonly XmlNamespaceManager _namespaceManager;
	}
}
