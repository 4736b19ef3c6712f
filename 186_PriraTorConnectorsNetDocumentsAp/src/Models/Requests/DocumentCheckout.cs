/*
 * Holds the document id and a comment given when a document is checked out.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>A document check-out's parameters.</summary>
public class DocumentCheckout : RequestParameters
{
    public string? Id { get; set; }

    public string? Comment { get; set; }
}
