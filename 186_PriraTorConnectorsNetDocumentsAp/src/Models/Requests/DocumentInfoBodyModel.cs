/*
 * Holds the standard and custom attributes to set on a document; either one may stay null.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>A document's information to set.</summary>
public class DocumentInfoBodyModel : RequestParameters
{
    public StandardAttributes? Attributes { get; set; }

    public List<CustomAttributeInfoModel>? CustomAttributes { get; set; }
}
