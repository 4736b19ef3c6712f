namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A signature on a document version.</summary>
public interface ISignatureInformation
{
}
