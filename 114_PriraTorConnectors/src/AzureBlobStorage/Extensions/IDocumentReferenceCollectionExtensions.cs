/*
 * Adds a blob URI to a document reference collection as a text reference, using the URI string as
 * the value, the path and the file name alike. AddDocumentUri and AddIndexFileUri differ only in
 * the id and description they record; the output action uses AddDocumentUri.
 */
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.AzureBlobStorage.Extensions;

internal static class IDocumentReferenceCollectionExtensions
{
    public static void AddDocumentUri(this IDocumentReferenceCollection document_references, Uri uri)
    {
        string uri_string = uri.ToString();
        document_references.Add(
            id: "DocumentUri",
            description: "Document URI",
            value: uri_string,
            path: uri_string,
            file_name: uri_string,
            type: DocumentReferenceTypes.Text
        );
    }

    public static void AddIndexFileUri(this IDocumentReferenceCollection document_references, Uri uri)
    {
        string uri_string = uri.ToString();
        document_references.Add(
            id: "IndexFileUri",
            description: "Index File URI",
            value: uri_string,
            path: uri_string,
            file_name: uri_string,
            type: DocumentReferenceTypes.Text
        );
    }
}
