/*
 * Describes a form session through its identifiers, its attachments, its metadata and its creation
 * and modification times.
 */
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Forms.Sessions
{
    public interface IFormSession
    {
        Guid Id { get; }
        /// <summary>
        /// Nullable, so a session may exist without any form linked to it.
        /// </summary>
        Guid? FormId { get; }
        string PageId { get; }
        
        IEnumerable<ISessionAttachment> Attachments { get; }

        IReadOnlyMetadataCollection Metadata { get; }

        DateTimeOffset Created { get; }
        DateTimeOffset Modified { get; }
    }
}
