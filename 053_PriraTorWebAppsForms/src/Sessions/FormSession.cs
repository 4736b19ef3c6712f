using System.Collections.Concurrent;

namespace PriraTor.WebApps.Forms.Sessions;

public partial class FormSession
{
    public Guid Id { get; internal set; } = Guid.NewGuid();
    public Guid? FormId { get; set; }
    /// <summary>
    /// Starts as the shared empty collection, so a new session never has null metadata.
    /// </summary>
    public Metadata.IMetadataCollection Metadata { get; set; } = PriraTor.WebApps.Metadata.Values.MetadataCollection.Empty;

    public string PageId { get; set; } = null!;

    public ICollection<FormSessionAttachmentBase> Attachments { get; set; } = new List<FormSessionAttachmentBase>();

    /// <summary>
    /// Both timestamps are set at construction; Created is get-only, while Updated can be moved forward
    /// when the session is modified.
    /// </summary>
    public DateTimeOffset Created { get; } = DateTimeOffset.UtcNow;
    public DateTimeOffset Updated { get; set; } = DateTimeOffset.UtcNow;
}

public abstract class FormSessionAttachmentBase
{
    public Guid Id { get; set; }
}
