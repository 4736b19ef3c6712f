/*
 * Resolves stored Guids to source files and input documents while a batch is rebuilt. Source files
 * are indexed by their Guid. Input documents come from a given list keyed by their source file's
 * Guid. When no list is given, each one is instead created on its first query and appended to
 * InputDocuments, so later queries return that same instance.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

public class SourceDocumentLookup
{
	private readonly Dictionary<Guid, SourceFile> _sourceFileLookup;
	private readonly Dictionary<Guid, InputDocument> _inputDocumentLookup;
	/// <summary>
	/// True only when the constructor received a null input document list.
	/// </summary>
	private readonly bool _createMissingInputDocuments;

	public List<InputDocument> InputDocuments { get; }

	public SourceDocumentLookup(IReadOnlyList<SourceFile> all_source_files, List<InputDocument> input_documents)
	{
		// ToDictionary throws if two source files share a Guid.
		_sourceFileLookup = all_source_files.ToDictionary(source_file => source_file.Guid);
		// With a null list, a new empty list is used so that created documents can be collected.
		InputDocuments = input_documents ?? [];
		if (input_documents != null)
		{
			// Throws if two input documents share a source file Guid.
			_inputDocumentLookup = input_documents.ToDictionary(d => d.SourceFile.Guid);
		}
		else
		{
			_inputDocumentLookup = new Dictionary<Guid, InputDocument>();
			_createMissingInputDocuments = true;
		}
	}

	public InputDocument QueryInputDocument(Guid source_file_guid, Guid? index_file_guid, Guid? zone_exceptions_file_guid, IReadOnlyList<Guid> companion_file_guids)
	{
		if (!_inputDocumentLookup.TryGetValue(source_file_guid, out var input_document))
		{
			if (_createMissingInputDocuments)
			{
				// Every Guid given must name a known source file, or the indexer throws
				// KeyNotFoundException. A null companion list stays null.
				input_document = new InputDocument
				{
					SourceFile = _sourceFileLookup[source_file_guid],
					IndexFile = index_file_guid == null ? null : _sourceFileLookup[index_file_guid.Value],
					ZoneExceptionsFile = zone_exceptions_file_guid == null ? null : _sourceFileLookup[zone_exceptions_file_guid.Value],
					CompanionFiles = companion_file_guids?.Select(companion_file_guid => _sourceFileLookup[companion_file_guid]).ToList()
				};

				// Caching the new document makes a later query for the same source Guid take the
				// found path and its index-file check.
				_inputDocumentLookup.Add(source_file_guid, input_document);
				InputDocuments.Add(input_document);
			}
			else
			{
				throw new KeyNotFoundException($"The input document with id '{source_file_guid}' was not found in the list of stored input documents");
			}
		}
		else if (input_document.IndexFile?.Guid != index_file_guid)
		{
			// Reached when a found document's index file Guid differs from the one asked for,
			// where null matches only null. Zone-exceptions and companion Guids are not compared.
			throw new InvalidOperationException($"Stored input document '{source_file_guid}' has index file '{input_document.IndexFile?.Guid}' that does not match the provided '{index_file_guid}'");
		}

		return input_document;
	}

	public SourceFile QuerySourceFile(Guid source_file_guid)
	{
		// Throws KeyNotFoundException for an unknown Guid.
		return _sourceFileLookup[source_file_guid];
	}
}
