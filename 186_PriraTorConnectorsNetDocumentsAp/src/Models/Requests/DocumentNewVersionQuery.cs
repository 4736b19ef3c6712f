namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>Query parameters of a new version.</summary>
public class DocumentNewVersionQuery : RequestParameters
{
    public string? Extension { get; set; }

    public bool? Official { get; set; }

    public bool? CheckoutRequired { get; set; }
}
