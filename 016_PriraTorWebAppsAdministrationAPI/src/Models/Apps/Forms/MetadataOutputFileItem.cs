namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

/// <summary>
/// Output item for metadata files; TypeId must match the converter case.
/// </summary>
public sealed class MetadataOutputFileItem : OutputFileItem
{
    public override string TypeId => "PriraTor.OutputItem.Metadata";

    /// <summary>
    /// If true, history will be included in the output.
    /// </summary>
    public bool History { get; set; }

    /// <summary>
    /// If true, a details file will be included.
    /// </summary>
    public bool Info { get; set; }
}
