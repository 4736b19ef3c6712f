namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A document, folder or workspace as the API lists it.</summary>
public class DocumentModel
{
    public string? Id { get; set; }

    public string? DocId { get; set; }

    public string? EnvId { get; set; }

    public StandardAttributes? Attributes { get; set; }

    public List<CustomAttributeInfoModel>? CustomAttributes { get; set; }

    public LocationsModel? Locations { get; set; }

    /// <summary>The containers above the item, the nearest first.</summary>
    public List<BasicContainerInformation>? Ancestors { get; set; }
}
