using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

/// <summary>
/// Destination that sends the completed form to an indexing queue.
/// </summary>
public class IndexingDestination : Destination
{
    public override string TypeId => "PriraTor.OutputConfiguration.Indexing";

    public QueueLookup Target { get; set; }

    /// <summary>
    /// Together with Target, decides whether the queue is created as well.
    /// </summary>
    public bool CreateQueue { get; set; }

    public string SubjectName { get; set; }
    
    /// <summary>
    /// Default value true to model BRILELINClient default behavior.
    /// </summary>
    public bool IncludeAttachments { get; set; } = true;
}
