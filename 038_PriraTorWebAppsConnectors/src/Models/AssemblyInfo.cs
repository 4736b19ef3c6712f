namespace PriraTor.WebApps.Connectors.Models;

/// <summary>
/// One connector assembly in the catalogue: its file, version details and the connectors it holds.
/// The catalogue file stores it as JSON.
/// </summary>
public class AssemblyInfo
{
    public string FilePath { get; set; }

    public long FileSize { get; set; }

    public DateTime LastModifiedDate { get; set; }

    public string AssemblyVersion { get; set; }

    public string FileVersion { get; set; }

    public string CompanyName { get; set; }

    public string LegalCopyright { get; set; }

    public string ProductName { get; set; }

    public List<ConnectorInfo> Connectors { get; set; } = new List<ConnectorInfo>();

    public AssemblyInfo DeepClone()
    {
        var clone = (AssemblyInfo)MemberwiseClone();
        clone.Connectors = Connectors.Select(connector => connector.DeepClone()).ToList();
        return clone;
    }
}
