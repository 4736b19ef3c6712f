/*
 * Holds the document id and file extension given when a document is checked back in.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>A document check-in's parameters.</summary>
public class DocumentCheckin : RequestParameters
{
    public string? Id { get; set; }

    public string? Extension { get; set; }
}
