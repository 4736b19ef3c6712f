/*
 * Configuration naming a target queue via QueueLookup, with flags for creating that queue and
 * including attachments, plus a subject name.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

public class IndexingOutputConfiguration : OutputConfiguration
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputConfiguration.Indexing";

    public QueueLookup Target { get; set; }

    public bool CreateQueue { get; set; }
    
    public string SubjectName { get; set; }
    
    public bool IncludeAttachments { get; set; }
}
