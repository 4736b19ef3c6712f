namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

/// <summary>
/// A custom column whose Type is "fileInfo", naming the file detail it shows.
/// </summary>
public class FileInformationColumn : CustomColumn
{
    public FileInformationType Information { get; set; }
    public override string Type => "fileInfo";
}
