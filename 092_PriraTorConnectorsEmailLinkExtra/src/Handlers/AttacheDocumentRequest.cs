/*
 * JSON body {"documentId": ...} posted to create an Attaché viewer session.
 */
namespace PriraTor.Connectors.EmailLinkExtractor.Handlers;

using System.Text.Json.Serialization;

internal class AttacheDocumentRequest
{
    [JsonPropertyName("documentId")]
    public string DocumentId { get; set; }
}
