using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

/// <summary>
/// Shares Naming and Outputs with the PriraTor server output; IncludeMetadata and MetadataFileName
/// are the settings that one lacks.
/// </summary>
public class IntegrationServerOutputConfiguration : OutputConfiguration
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputConfiguration.IntegrationServer";

    public UploadFunctionSettings Integration { get; set; }

    public UploadNamingSettings Naming { get; set; }

    public OutputSelection Outputs { get; set; }
    
    public bool IncludeMetadata { get; set; }
    
    public string MetadataFileName { get; set; }
}
