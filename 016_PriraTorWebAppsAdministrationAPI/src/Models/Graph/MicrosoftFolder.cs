namespace PriraTor.WebApps.Administration.API.Models.Graph;

/// <summary>
/// A mailbox folder as the administration API returns it (mapped from the Graph query service's folder).
/// </summary>
public class MicrosoftFolder
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string ParentFolderId { get; set; }
    public int? ChildFolderCount { get; set; }
}
