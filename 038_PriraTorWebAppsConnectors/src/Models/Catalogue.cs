namespace PriraTor.WebApps.Connectors.Models;

/// <summary>
/// The catalogue file's content: the build that wrote it and the connector assemblies found.
/// </summary>
public class Catalogue
{
    public int BuildVersion { get; set; }

    public List<AssemblyInfo> Assemblies { get; set; }
}
