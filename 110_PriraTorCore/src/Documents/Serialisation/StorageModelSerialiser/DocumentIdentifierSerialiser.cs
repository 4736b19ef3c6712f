/*
 * Converts a document identifier to its cached string value and back into a value-only identifier.
 */
using PriraTor.Documents;

namespace PriraTor.Core.Documents.Serialisation.StorageModelSerialiser;

internal static class DocumentIdentifierSerialiser
{
	public static string Serialise(IDocumentIdentifier document_identifier)
	{
		if (document_identifier == null)
			return null;

		// Null input gives null. Otherwise the cached value is returned.
		return document_identifier.GetCachedValue();
	}

	public static IDocumentIdentifier Deserialise(string document_identifier)
	{
		// Both null and empty strings map back to null. Any other string is wrapped without
		// further checks.
		if (string.IsNullOrEmpty(document_identifier))
			return null;

		return new DocumentIdentifierValueOnly(document_identifier);
	}
}
